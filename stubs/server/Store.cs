// Stand-in for the web server's data (the real server can't be had): the catalogue read from catalog.json, placeholder pictures made at start, and users, sessions, uploads and results kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

class Named { public int id; public string name; }
class UserDto { public string username, password, permission; }
class ServerDto { public string code, name; }
class ShapeDto { public string name, shape; public int[][] boxes; }
class ProductDto : Named { public int[] layers; }
class SideDto : Named { public string shapes; public List<ProductDto> products; }
class LeafDto : Named { public SideDto front, back; }
class GroupDto : Named { public List<LeafDto> children; }
class FabricCatDto : Named { public List<Named> fabrics; }
class MatchNode : Named { public List<MatchNode> children; public int[] products; }
class ModelDto : Named { public string category; }

class CatalogFile
{
	public int[] pictureSize;
	public List<UserDto> users;
	public List<ServerDto> servers;
	public Dictionary<string, List<ShapeDto>> layerShapes;
	public List<GroupDto> productTree;
	public int[] topCategories;
	public List<FabricCatDto> fabricCategories;
	public List<MatchNode> layerMatching;
	public List<ModelDto> models;
}

/// <summary>
/// A picture that can fill a layer: a catalogue fabric, a user's upload or a resized tile.
/// </summary>
class Fabric
{
	public int Id, CategoryId;
	public string Name, Path, Owner;
	public bool Hidden;
	public Pic Tile;
}

/// <summary>
/// One layer of a product: the catalogue's ECTS with its mask and its own default look.
/// </summary>
class Ects
{
	public int Id;
	public ShapeDto Shape;
	public Pic Mask, Tile;
}

class User { public string Password, Permission; }

sealed class Store
{
	public readonly object Lock = new object();
	public readonly CatalogFile Cat;
	public readonly int W, H;
	public readonly Dictionary<string, Lazy<byte[]>> Media = new Dictionary<string, Lazy<byte[]>>();
	public readonly Dictionary<int, ProductDto> Products = new Dictionary<int, ProductDto>();
	public readonly Dictionary<int, Pic> ProductPics = new Dictionary<int, Pic>();
	public readonly Dictionary<int, Ects> EctsById = new Dictionary<int, Ects>();
	public readonly Dictionary<int, Fabric> Fabrics = new Dictionary<int, Fabric>();
	public readonly Dictionary<string, User> Users = new Dictionary<string, User>();
	public readonly Dictionary<string, string> Sessions = new Dictionary<string, string>();
	readonly Queue<string> results = new Queue<string>();
	int nextId = 50000;

	public Store()
	{
		string file = Path.Combine(Path.GetDirectoryName(typeof(Store).Assembly.Location), "catalog.json");
		Cat = JsonSerializer.Deserialize<CatalogFile>(File.ReadAllText(file), new JsonSerializerOptions { IncludeFields = true, ReadCommentHandling = JsonCommentHandling.Skip });
		W = Cat.pictureSize[0];
		H = Cat.pictureSize[1];
		foreach (UserDto u in Cat.users)
			Users[u.username] = new User { Password = u.password, Permission = u.permission };

		Dictionary<ShapeDto, Pic> masks = new Dictionary<ShapeDto, Pic>();
		foreach (SideDto side in Cat.productTree.SelectMany(g => g.children).SelectMany(l => new[] { l.front, l.back }))
		{
			List<ShapeDto> shapes = Cat.layerShapes[side.shapes];
			foreach (ProductDto p in side.products)
			{
				Products[p.id] = p;
				ProductPics[p.id] = Pic.Plain(W, H, Pic.Colour(p.id, 0.15, 0.96));
				Put(ProductPath(p.id), ProductPics[p.id]);
				Put(ProductThumb(p.id), ProductPics[p.id].Scale(W / 3, H / 3));
				for (int i = 0; i < p.layers.Length && i < shapes.Count; i++)
				{
					ShapeDto s = shapes[i];
					if (!masks.ContainsKey(s))
					{
						Pic m = new Pic(W, H);
						foreach (int[] box in s.boxes)
							m.Fill(box, s.shape == "ellipse", new byte[] { 255, 255, 255, 255 });
						masks[s] = m;
					}
					Ects e = new Ects { Id = p.layers[i], Shape = s, Mask = masks[s] };
					byte[] c = Pic.Colour(e.Id, 0.35, 0.85);
					e.Tile = Pic.Plain(64, 64, c);
					EctsById[e.Id] = e;
					Put(EctsPath(e.Id, ""), e.Tile);
					Put(EctsPath(e.Id, "-mask"), e.Mask);
					Put(EctsPath(e.Id, "-thumb"), e.Mask.Scale(W / 3, H / 3).Tint(c));
				}
			}
		}
		foreach (FabricCatDto fc in Cat.fabricCategories)
			foreach (Named f in fc.fabrics)
				AddFabric(f.id, f.name, fc.id, null, Pic.Tile(64, Pic.Colour(f.id, 0.55, 0.85)), false);
		foreach (ModelDto m in Cat.models)
			Put(ModelPath(m.id), Pic.Plain(W, H, Pic.Colour(m.id * 7919, 0.1, 0.9)));
	}

	public static string ProductPath(int id) { return "/media/product-" + id + ".png"; }
	public static string ProductThumb(int id) { return "/media/product-" + id + "-thumb.png"; }
	public static string EctsPath(int id, string kind) { return "/media/ects-" + id + kind + ".png"; }
	public static string ModelPath(int id) { return "/media/model-" + id + ".png"; }

	/// <summary>
	/// Keeps pic under path; it is encoded to PNG when first asked for.
	/// </summary>
	public void Put(string path, Pic pic)
	{
		Media[path] = new Lazy<byte[]>(pic.Png);
	}

	public int NewId()
	{
		return nextId++;
	}

	public void AddFabric(int id, string name, int cid, string owner, Pic tile, bool hidden)
	{
		Fabric f = new Fabric { Id = id, Name = name, CategoryId = cid, Owner = owner, Tile = tile, Hidden = hidden };
		f.Path = "/media/fabric-" + id + ".png";
		Put(f.Path, tile);
		Fabrics[id] = f;
	}

	public void RemoveFabric(Fabric f)
	{
		Fabrics.Remove(f.Id);
		Media.Remove(f.Path);
	}

	/// <summary>
	/// The tile that fills layer i of p for the id the app sent: a known fabric, or else the
	/// layer's own default look (the app sends the layer's ECTS id before a fabric is chosen).
	/// </summary>
	public Pic TileFor(ProductDto p, int i, int fid)
	{
		if (Fabrics.TryGetValue(fid, out Fabric f))
			return f.Tile;
		return EctsById[p.layers[i]].Tile;
	}

	/// <summary>
	/// Renders a simulation: the product picture with each layer's mask area filled by its tile
	/// repeated, plus the cloth alone on a transparent ground in the same frame. Returns the two
	/// media paths and the cloth's bounds (inclusive pixel indices, y from the top).
	/// </summary>
	public Dictionary<string, object> Simulate(ProductDto p, int[] fids, int layer, Pic layerTile)
	{
		Pic full = new Pic(W, H);
		Buffer.BlockCopy(ProductPics[p.id].Px, 0, full.Px, 0, full.Px.Length);
		Pic cloth = new Pic(W, H);
		int x0 = W, y0 = H, x1 = -1, y1 = -1;
		for (int i = 0; i < p.layers.Length; i++)
		{
			Ects e = EctsById[p.layers[i]];
			Pic tile = i == layer ? layerTile : TileFor(p, i, i < fids.Length ? fids[i] : 0);
			full.PaintTiled(e.Mask, tile);
			cloth.PaintTiled(e.Mask, tile);
			for (int y = 0; y < H; y++)
				for (int x = 0; x < W; x++)
					if (e.Mask.Px[(y * W + x) * 4 + 3] != 0)
					{
						x0 = Math.Min(x0, x); x1 = Math.Max(x1, x);
						y0 = Math.Min(y0, y); y1 = Math.Max(y1, y);
					}
		}
		if (x1 < 0)
		{
			x0 = y0 = x1 = y1 = 0;
		}
		string name = "/media/sim-" + NewId();
		Put(name + ".png", full);
		Put(name + "-cloth.png", cloth);
		// Only the latest results are kept.
		results.Enqueue(name);
		while (results.Count > 40)
		{
			string old = results.Dequeue();
			Media.Remove(old + ".png");
			Media.Remove(old + "-cloth.png");
		}
		return new Dictionary<string, object>
		{
			["url"] = name + ".png", ["png_url"] = name + "-cloth.png",
			["x_min"] = x0, ["x_max"] = x1, ["y_min"] = y0, ["y_max"] = y1,
		};
	}
}
