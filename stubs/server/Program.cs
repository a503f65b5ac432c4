// Stand-in for the app's web server (the real one can't be had): an ASP.NET Core minimal API that speaks the protocol in DESIGN.md from its own state.
//
// Start: `dotnet run --project stubs/server [--urls http://host:port]` (default http://localhost:8080);
// in-process: `WebApplication app = StandInServer.Start("http://127.0.0.1:PORT"); ... app.StopAsync()`.
// Every endpoint takes GET or POST; arguments come from the query string or the form
// (application/x-www-form-urlencoded or multipart/form-data). The session is the `sessionid` cookie
// (a `Cookie: sessionid=...` header).
// Form fields:
//   POST /login                  username, password
//   POST /logout                 (session cookie)
//   POST /manager/user/create    username, passwd, email, profileName, userFabricCount, userType, cgid
//   POST /manager/fabric/create  CID, Visible, file qqfile (session cookie)
//   POST /manager/fabric/delete  fid (session cookie)
//   GET  /fabric/list            [cid] (session cookie for the user's own)
//   GET  /product/picture cid; /product/list cid; /product/layer pid; /ects id; /fabric/picture cid, n
//   POST /simulation/run         pid, fids (fabric id per layer, comma-separated, in layer order), key
//   POST /simulation/resize      pid, layer (index), mode (s|o|l), fids (as above, the resized layer's
//                                original fabric id at its index)
//   GET  /search                 fid | url
//   POST /search/temp            file (any file field name)
//   GET  /server code; /layermatching/models; /product/category[/tree]; /layermatching/category/tree
// URLs in replies are server paths (/media/...) that the app prefixes with BaseURL, except the
// search URLs (absolute: the app opens them as they are).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

WebApplication app = StandInServer.Build(args, StandInServer.DefaultUrl);
app.Start();
Console.WriteLine("Stand-in server listening on " + string.Join(", ", app.Urls));
app.WaitForShutdown();

/// <summary>
/// The request's arguments: query string and form together, plus the posted files.
/// </summary>
sealed class Args
{
	public HttpRequest Req;
	public IFormCollection Form;

	public string this[string key]
	{
		get
		{
			string v = Form[key];
			if (string.IsNullOrEmpty(v))
				v = Req.Query[key];
			return string.IsNullOrEmpty(v) ? null : v;
		}
	}

	public int? Int(string key)
	{
		return int.TryParse(this[key], out int v) ? v : null;
	}

	public string Absolute(string path)
	{
		return path.StartsWith("/") ? Req.Scheme + "://" + Req.Host + path : path;
	}
}

public static class StandInServer
{
	public const string DefaultUrl = "http://localhost:8080";
	static readonly JsonSerializerOptions jsonOut = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

	/// <summary>
	/// Builds and starts a server on url (e.g. http://127.0.0.1:5123); StopAsync stops it.
	/// </summary>
	public static WebApplication Start(string url)
	{
		WebApplication app = Build(new[] { "--urls", url }, url);
		app.StartAsync().GetAwaiter().GetResult();
		return app;
	}

	/// <summary>
	/// Builds a server with its own fresh state; url is used unless args carry --urls.
	/// </summary>
	public static WebApplication Build(string[] args, string url)
	{
		WebApplicationBuilder builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
		if (string.IsNullOrEmpty(builder.Configuration["urls"]))
			builder.WebHost.UseUrls(url);
		builder.Logging.ClearProviders();
		WebApplication app = builder.Build();
		Map(app, new Store());
		return app;
	}

	static void Map(WebApplication app, Store s)
	{
		void On(string path, Func<Args, object> handler)
		{
			app.MapMethods(path, new[] { "GET", "POST" }, async (HttpContext c) =>
			{
				Args a = new Args { Req = c.Request, Form = FormCollection.Empty };
				if (c.Request.HasFormContentType)
					a.Form = await c.Request.ReadFormAsync();
				object r;
				lock (s.Lock)
					r = handler(a);
				return r is XElement x
					? Results.Text(x.ToString(SaveOptions.DisableFormatting), "application/xml; charset=utf-8")
					: Results.Text(r as string ?? JsonSerializer.Serialize(r, jsonOut), "application/json; charset=utf-8");
			});
		}

		app.MapGet("/media/{name}", (string name) =>
		{
			Lazy<byte[]> png;
			lock (s.Lock)
				s.Media.TryGetValue("/media/" + name, out png);
			return png == null ? Results.NotFound() : Results.Bytes(png.Value, "image/png");
		});

		// Accounts and sessions.
		On("/manager/user/create", a =>
		{
			string name = a["username"], pw = a["passwd"];
			if (name == null || pw == null)
				return Fail("InsufficientParameter");
			if (s.Users.ContainsKey(name))
				return Fail("NameAlreadyExists");
			s.Users[name] = new User { Password = pw, Permission = "일반회원" };
			return new { success = true };
		});
		On("/login", a =>
		{
			string name = a["username"], pw = a["password"];
			if (name == null || pw == null)
				return Fail("InsufficientParameter");
			if (!s.Users.TryGetValue(name, out User u) || u.Password != pw)
				return Fail("InvalidIdPasswd");
			string sid = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
			s.Sessions[sid] = name;
			a.Req.HttpContext.Response.Headers.Append("Set-Cookie", "sessionid=" + sid + "; Path=/");
			return new { success = true, permission = u.Permission };
		});
		On("/logout", a =>
		{
			string sid = SessionId(a.Req);
			if (sid == null || !s.Sessions.Remove(sid))
				return Fail("NotLoggedIn");
			return new { success = true };
		});

		// Catalogue: products.
		List<LeafDto> leaves = s.Cat.productTree.SelectMany(g => g.children).ToList();
		List<MatchNode> matchNodes = Flatten(s.Cat.layerMatching).ToList();
		On("/product/category", a => Records(s.Cat.topCategories.Select(id => leaves.First(l => l.id == id))
			.Select(l => new XElement("Record", new XAttribute("Name", l.name), new XAttribute("ID", l.id)))));
		On("/product/category/tree", a => new { children = s.Cat.productTree.Select(g => Node(g.id, g.name, g.children.Select(l => Node(l.id, l.name, null)))) });
		On("/layermatching/category/tree", a => new { children = s.Cat.layerMatching.Select(MatchTree) });
		On("/product/picture", a =>
		{
			// A leaf answers its front and back sub-categories; a category that holds products
			// itself (a side, or a layer-matching leaf) answers front and back both as one list.
			int cid = a.Int("cid") ?? -1;
			LeafDto leaf = leaves.FirstOrDefault(l => l.id == cid || l.front.id == cid || l.back.id == cid);
			Named[] sides = leaf != null ? new Named[] { leaf.front, leaf.back }
				: matchNodes.Where(m => m.id == cid && m.products != null).SelectMany(m => new[] { m, m }).ToArray();
			return Records(sides.Select(n => new XElement("Record", new XAttribute("ID", n.id), new XAttribute("Name", n.name))));
		});
		On("/product/list", a =>
		{
			int cid = a.Int("cid") ?? -1;
			IEnumerable<int> ids = s.Cat.productTree.Where(g => g.id == cid).SelectMany(g => g.children).Select(l => l.front)
				.Concat(leaves.Where(l => l.id == cid).Select(l => l.front))
				.Concat(leaves.SelectMany(l => new[] { l.front, l.back }).Where(d => d.id == cid))
				.SelectMany(d => d.products).Select(p => p.id)
				.Concat(Flatten(matchNodes.Where(m => m.id == cid)).Where(m => m.products != null).SelectMany(m => m.products));
			return Records(ids.Distinct().Where(s.Products.ContainsKey).Select(id => new XElement("Record",
				new XAttribute("Name", s.Products[id].name), new XAttribute("path", Store.ProductPath(id)),
				new XAttribute("thumb_url", Store.ProductThumb(id)), new XAttribute("ID", id))));
		});
		On("/product/layer", a =>
		{
			if (!s.Products.TryGetValue(a.Int("pid") ?? -1, out ProductDto p))
				return Fail("NoSuchProduct");
			// Written by hand: LayerInfoHandler cuts the ids from 9 characters after "slist" to the last '}'.
			string names = string.Join(", ", p.layers.Select(id => JsonSerializer.Serialize(s.EctsById[id].Shape.name, jsonOut)));
			return "{\"layerList\": [" + names + "], \"ectslist\": [" + string.Join(", ", p.layers) + "]}";
		});
		On("/ects", a =>
		{
			if (!s.EctsById.TryGetValue(a.Int("id") ?? -1, out Ects e))
				return Fail("NoSuchEcts");
			return new { id = e.Id, width = s.W, height = s.H, name = e.Shape.name, mask = Store.EctsPath(e.Id, "-mask"),
				thum_url = Store.EctsPath(e.Id, "-thumb"), path = Store.EctsPath(e.Id, "") };
		});

		// Catalogue: fabrics, and the user's own.
		On("/fabric/category", a => Records(s.Cat.fabricCategories.Select(c => new XElement("Record", new XAttribute("Name", c.name), new XAttribute("ID", c.id)))));
		On("/fabric/picture", a =>
		{
			// A fabric category holds its fabrics itself, so it answers itself.
			int cid = a.Int("cid") ?? -1;
			return Records(s.Cat.fabricCategories.Where(c => c.id == cid).Select(c => new XElement("Record", new XAttribute("ID", c.id), new XAttribute("Name", c.name))));
		});
		On("/fabric/list", a =>
		{
			string user = User(s, a.Req);
			int? cid = a.Int("cid");
			IEnumerable<Fabric> all = s.Fabrics.Values.Where(f => !f.Hidden).OrderBy(f => f.Id);
			XElement own = new XElement("Records", all.Where(f => user != null && f.Owner == user).Select(f => FabricRecord("Record", f)));
			XElement manager = new XElement("ManagerRecords", all.Where(f => f.Owner == null && (cid == null || f.CategoryId == cid)).Select(f => FabricRecord("ManagerRecord", f)));
			return new XElement("Result", own, manager);
		});
		On("/manager/fabric/create", a =>
		{
			string user = User(s, a.Req);
			if (user == null)
				return Fail("NotLoggedIn");
			IFormFile file = a.Form.Files["qqfile"];
			if (file == null)
				return Fail("InsufficientParameter");
			Pic pic = Pic.Decode(ReadAll(file.OpenReadStream()));
			if (pic == null)
				return Fail("InvalidImage");
			if (s.Fabrics.Values.Count(f => f.Owner == user && !f.Hidden) >= 3)
				return Fail("UploadMax3");
			int id = s.NewId();
			string name = Path.GetFileNameWithoutExtension(file.FileName ?? "");
			s.AddFabric(id, name == "" ? "내 원단 " + id : name, a.Int("CID") ?? 0, user, pic, false);
			return new { success = true };
		});
		On("/manager/fabric/delete", a =>
		{
			string user = User(s, a.Req);
			if (user == null)
				return Fail("NotLoggedIn");
			if (!s.Fabrics.TryGetValue(a.Int("fid") ?? -1, out Fabric f) || f.Hidden)
				return Fail("NoSuchFabric");
			if (f.Owner != user)
				return Fail("NotOwner");
			s.RemoveFabric(f);
			return new { success = true };
		});

		// Simulation.
		On("/simulation/run", a =>
		{
			if (!s.Products.TryGetValue(a.Int("pid") ?? -1, out ProductDto p))
				return Fail("NoSuchProduct");
			Dictionary<string, object> r = s.Simulate(p, Ids(a["fids"]), -1, null);
			if (a["key"] != null)
				r["key"] = a["key"];
			return r;
		});
		On("/simulation/resize", a =>
		{
			if (!s.Products.TryGetValue(a.Int("pid") ?? -1, out ProductDto p))
				return Fail("NoSuchProduct");
			int layer = a.Int("layer") ?? -1;
			string mode = a["mode"];
			if (layer < 0 || layer >= p.layers.Length)
				return Fail("InvalidLayer");
			if (mode != "s" && mode != "o" && mode != "l")
				return Fail("InvalidMode");
			int[] fids = Ids(a["fids"]);
			int fid = layer < fids.Length ? fids[layer] : 0;
			// The app sends the layer's catalogue fabric (or 0 for the layer's own look).
			Fabric source = s.Fabrics.GetValueOrDefault(fid);
			Pic tile = source != null ? source.Tile : s.TileFor(p, layer, 0);
			int newFid = source != null ? source.Id : 0;
			if (mode != "o" || source == null)
			{
				double k = mode == "s" ? 0.5 : mode == "l" ? 2 : 1;
				tile = tile.Scale(Math.Min(2048, (int)Math.Round(tile.W * k)), Math.Min(2048, (int)Math.Round(tile.H * k)));
				newFid = s.NewId();
				// Kept hidden: only simulations use it.
				s.AddFabric(newFid, null, 0, null, tile, true);
			}
			Dictionary<string, object> r = s.Simulate(p, fids, layer, tile);
			r["belongIndex"] = layer;
			r["newFid"] = newFid;
			return r;
		});

		// Search.
		On("/search", a =>
		{
			string url = a["url"];
			if (url == null && a.Int("fid") is int fid)
				url = s.Fabrics.TryGetValue(fid, out Fabric f) ? f.Path : null;
			if (url == null)
				return Fail(a["fid"] == null ? "InsufficientParameter" : "NoSuchFabric");
			return new { url = SearchUrl(a.Absolute(url)) };
		});
		On("/search/temp", a =>
		{
			IFormFile file = a.Form.Files.FirstOrDefault();
			Pic pic = file == null ? null : Pic.Decode(ReadAll(file.OpenReadStream()));
			if (pic == null)
				return Fail(file == null ? "InsufficientParameter" : "InvalidImage");
			string path = "/media/temp-" + s.NewId() + ".png";
			s.Put(path, pic);
			// SaveTempImageHandler opens "url" as it is, so it is the search URL for the kept picture.
			return new { success = true, url = SearchUrl(a.Absolute(path)) };
		});

		// Servers and layer-matching models.
		On("/server", a =>
		{
			ServerDto sv = s.Cat.servers.FirstOrDefault(x => x.code == a["code"]);
			if (sv == null)
				return Fail("NoSuchServer");
			return new { success = true, serverName = sv.name, domainName = a.Req.Host.Value, authenticationCode = sv.code };
		});
		On("/layermatching/models", a => s.Cat.models.Select(m => new { category = m.category, image = Store.ModelPath(m.id), id = m.id, name = m.name }).ToList());
	}

	static object Fail(string reason)
	{
		return new { success = false, reason };
	}

	static XElement Records(IEnumerable<XElement> records)
	{
		List<XElement> list = records.ToList();
		return new XElement("Result", new XElement("Records", new XAttribute("Count", list.Count), list));
	}

	static XElement FabricRecord(string tag, Fabric f)
	{
		return new XElement(tag, new XAttribute("Name", f.Name), new XAttribute("path", f.Path), new XAttribute("thum_url", f.Path), new XAttribute("id", f.Id));
	}

	/// <summary>
	/// A category node; a leaf's children are written as {} (ProductAllCategoriesHandler reads that as a leaf).
	/// </summary>
	static Dictionary<string, object> Node(int id, string name, IEnumerable<object> children)
	{
		List<object> list = children?.ToList();
		return new Dictionary<string, object> { ["id"] = id, ["categoryName"] = name, ["children"] = list != null && list.Count > 0 ? list : new Dictionary<string, object>() };
	}

	static object MatchTree(MatchNode m)
	{
		return Node(m.id, m.name, m.children?.Select(MatchTree));
	}

	static IEnumerable<MatchNode> Flatten(IEnumerable<MatchNode> nodes)
	{
		return nodes.SelectMany(m => new[] { m }.Concat(Flatten(m.children ?? new List<MatchNode>())));
	}

	static int[] Ids(string list)
	{
		return (list ?? "").Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(x => int.TryParse(x, out int v) ? v : 0).ToArray();
	}

	static string SearchUrl(string imageUrl)
	{
		return "https://images.google.com/searchbyimage?image_url=" + Uri.EscapeDataString(imageUrl);
	}

	static byte[] ReadAll(Stream stream)
	{
		using MemoryStream ms = new MemoryStream();
		stream.CopyTo(ms);
		return ms.ToArray();
	}

	static string SessionId(HttpRequest r)
	{
		return r.Cookies["sessionid"];
	}

	static string User(Store s, HttpRequest r)
	{
		string sid = SessionId(r);
		return sid != null && s.Sessions.TryGetValue(sid, out string user) ? user : null;
	}
}
