// Stand-in for Unity's UnityEngine.WWW and WWWForm (engine not available here): real HTTP through one HttpClient
// (no cookie container: headers go as given; one connection per server, so replies come in the order asked)
// and file:// reads; response header names upper-cased as Unity does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		/// <summary>
		/// After 30 seconds a request here ends with the error "Request timeout". Unity's WWW sets
		/// no such limit of its own.
		/// </summary>
		static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseCookies = false, AllowAutoRedirect = true, MaxConnectionsPerServer = 1 }) { Timeout = TimeSpan.FromSeconds(30) };
		static int pending;

		// Requests in flight (for the host's `wait` command).
		public static int PendingCount => Volatile.Read(ref pending);

		readonly string m_url;
		readonly CancellationTokenSource cts = new CancellationTokenSource();
		readonly Task task;
		volatile bool done;
		byte[] data = new byte[0];
		string err;
		Dictionary<string, string> m_headers = new Dictionary<string, string>();

		public WWW(string url) : this(url, null, null) { }

		// postData null: GET; else POST (application/x-www-form-urlencoded unless the headers say otherwise).
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_url = url;
			if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				ReadFile(url);
				done = true;
				task = Task.CompletedTask;
				return;
			}
			Interlocked.Increment(ref pending);
			Dictionary<string, string> sent = headers == null ? null : new Dictionary<string, string>(headers);
			task = Task.Run(() => Send(url, postData, sent));
		}

		void ReadFile(string url)
		{
			string path = Uri.UnescapeDataString(url.Substring("file://".Length));
			string trimmed = path.TrimStart('/');
			// file:///C:/x -> C:/x on Windows; file:///tmp/x and file:////tmp/x -> /tmp/x elsewhere.
			path = trimmed.Length > 1 && trimmed[1] == ':' ? trimmed : "/" + trimmed;
			try
			{
				data = File.ReadAllBytes(path);
			}
			catch (Exception e)
			{
				err = "Couldn't open file " + path + ": " + e.Message;
			}
		}

		async Task Send(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				using (HttpRequestMessage req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url))
				{
					if (postData != null)
					{
						req.Content = new ByteArrayContent(postData);
						req.Content.Headers.ContentType = MediaTypeHeaderValue.Parse("application/x-www-form-urlencoded");
					}
					if (headers != null)
					{
						foreach (KeyValuePair<string, string> pair in headers)
						{
							if (req.Content != null && pair.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
							{
								req.Content.Headers.Remove(pair.Key);
								req.Content.Headers.TryAddWithoutValidation(pair.Key, pair.Value);
							}
							else if (!pair.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
							{
								req.Headers.TryAddWithoutValidation(pair.Key, pair.Value);
							}
						}
					}
					using (HttpResponseMessage resp = await client.SendAsync(req, cts.Token))
					{
						data = await resp.Content.ReadAsByteArrayAsync(cts.Token);
						Dictionary<string, string> hs = new Dictionary<string, string>();
						hs["STATUS"] = "HTTP/" + resp.Version + " " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
						// One value per name; for a repeated header (several Set-Cookie) the last one stays.
						foreach (KeyValuePair<string, HeaderStringValues> h in resp.Headers.NonValidated)
							foreach (string v in h.Value) hs[h.Key.ToUpperInvariant()] = v;
						foreach (KeyValuePair<string, HeaderStringValues> h in resp.Content.Headers.NonValidated)
							foreach (string v in h.Value) hs[h.Key.ToUpperInvariant()] = v;
						m_headers = hs;
						int code = (int)resp.StatusCode;
						if (code < 200 || code > 299)
							err = code + " " + resp.ReasonPhrase;
					}
				}
			}
			catch (OperationCanceledException)
			{
				err = cts.IsCancellationRequested ? "Request aborted" : "Request timeout";
			}
			catch (Exception e)
			{
				err = e.Message;
			}
			finally
			{
				done = true;
				Interlocked.Decrement(ref pending);
			}
		}

		// Reading the result before the request has finished waits for it (as early Unity versions did).
		void Finish()
		{
			if (!done)
				task.Wait();
		}

		public override bool keepWaiting => !done;
		public string url => m_url;
		public string error { get { Finish(); return err; } }
		public byte[] bytes { get { Finish(); return data; } }
		public Dictionary<string, string> responseHeaders { get { Finish(); return m_headers; } }

		public string text
		{
			get
			{
				Finish();
				int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(data, skip, data.Length - skip);
			}
		}

		// A new texture from the downloaded image at each call; data that is no PNG/JPG gives
		// Unity's small 8x8 error texture (plain red here).
		public Texture2D texture
		{
			get
			{
				Texture2D tex = new Texture2D(2, 2);
				if (!tex.LoadImage(bytes))
				{
					tex.Resize(8, 8);
					Color[] red = new Color[64];
					for (int i = 0; i < red.Length; i++) red[i] = Color.red;
					tex.SetPixels(red);
				}
				return tex;
			}
		}

		public void LoadImageIntoTexture(Texture2D tex)
		{
			if (!tex.LoadImage(bytes))
				Debug.LogError("WWW.LoadImageIntoTexture: the data at " + m_url + " is no PNG/JPG image");
		}

		public void Dispose()
		{
			if (!done)
				cts.Cancel();
		}
	}

	public class WWWForm
	{
		readonly List<string> names = new List<string>();
		readonly List<byte[]> values = new List<byte[]>();
		readonly List<string> fileNames = new List<string>();
		readonly List<string> types = new List<string>();
		readonly string boundary;
		bool hasFiles;

		public WWWForm()
		{
			const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
			char[] b = new char[40];
			for (int i = 0; i < b.Length; i++) b[i] = chars[System.Random.Shared.Next(chars.Length)];
			boundary = new string(b);
		}

		public void AddField(string fieldName, string value) => Add(fieldName, Encoding.UTF8.GetBytes(value ?? ""), null, "text/plain; charset=\"utf-8\"");

		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			hasFiles = true;
			Add(fieldName, contents ?? new byte[0], fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream");
		}

		void Add(string name, byte[] value, string fileName, string type)
		{
			names.Add(name);
			values.Add(value);
			fileNames.Add(fileName);
			types.Add(type);
		}

		public Dictionary<string, string> headers
		{
			get
			{
				Dictionary<string, string> h = new Dictionary<string, string>();
				h["Content-Type"] = hasFiles ? "multipart/form-data; boundary=" + boundary : "application/x-www-form-urlencoded";
				return h;
			}
		}

		public byte[] data
		{
			get
			{
				using (MemoryStream ms = new MemoryStream())
				{
					if (!hasFiles)
					{
						for (int i = 0; i < names.Count; i++)
						{
							string pair = (i > 0 ? "&" : "") + WebUtility.UrlEncode(names[i]) + "=" + WebUtility.UrlEncode(Encoding.UTF8.GetString(values[i]));
							ms.Write(Encoding.UTF8.GetBytes(pair));
						}
						return ms.ToArray();
					}
					for (int i = 0; i < names.Count; i++)
					{
						StringBuilder head = new StringBuilder();
						head.Append("--").Append(boundary).Append("\r\n");
						head.Append("Content-Type: ").Append(types[i]).Append("\r\n");
						head.Append("Content-disposition: form-data; name=\"").Append(names[i]).Append('"');
						if (fileNames[i] != null)
							head.Append("; filename=\"").Append(fileNames[i]).Append('"');
						head.Append("\r\n\r\n");
						ms.Write(Encoding.UTF8.GetBytes(head.ToString()));
						ms.Write(values[i]);
						ms.Write(Encoding.UTF8.GetBytes("\r\n"));
					}
					ms.Write(Encoding.UTF8.GetBytes("--" + boundary + "--\r\n"));
					return ms.ToArray();
				}
			}
		}
	}
}
