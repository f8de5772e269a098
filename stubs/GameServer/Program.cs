// Stands in for the game's server (the real one cannot be had). A plain HTTP server on 127.0.0.1 that answers
// every API the game sends through BBwww (POST <address>/<category>/<method>, JSON body, "0" when empty) with a
// JSON reply of the shape its RDH* class reads (resultCode 0), and keeps in memory what the game sends it, so
// what the game reads back is what it wrote. Start: dotnet run --project stubs/GameServer [-- --port N]
// (or GAME_SERVER_PORT; default 8931), then start the game with GAME_SERVER_URL=http://127.0.0.1:8931/api/
// (and GAME_ASSET_URL=http://127.0.0.1:8931/assets/ for the asset bundles, answered by Bundles.cs).
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServerStub
{
	public static class Program
	{
		public const int DEFAULT_PORT = 8931;

		public static void Main(string[] args)
		{
			int port = DEFAULT_PORT;
			string envPort = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
			if (!string.IsNullOrEmpty(envPort))
			{
				port = int.Parse(envPort);
			}
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--port" && i + 1 < args.Length)
				{
					port = int.Parse(args[++i]);
				}
			}
			Serve(port, new Store());
		}

		public static void Serve(int port, Store store)
		{
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			Console.WriteLine("GameServer stand-in listening on http://127.0.0.1:" + port + "/api/");
			for (;;)
			{
				HttpListenerContext ctx = listener.GetContext();
				try
				{
					Answer(ctx, store);
				}
				catch (Exception e)
				{
					Console.WriteLine(e);
					ctx.Response.StatusCode = 500;
					ctx.Response.Close();
				}
			}
		}

		static void Answer(HttpListenerContext ctx, Store store)
		{
			// Asset bundles: see Bundles.cs.
			if (Bundles.Answer(ctx))
			{
				return;
			}
			string body;
			using (StreamReader reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
			{
				body = reader.ReadToEnd();
			}
			// The path is /api/<category>/<method>; the /api/ part is optional.
			string api = ctx.Request.Url.AbsolutePath.Trim('/').ToLowerInvariant();
			if (api.StartsWith("api/"))
			{
				api = api.Substring(4);
			}
			JsonObject request = null;
			if (body.TrimStart().StartsWith("{"))
			{
				request = JsonNode.Parse(body) as JsonObject;
			}
			string sessionId = ctx.Request.Headers["X-BC-SESSIONID"];

			JsonObject reply;
			string newSessionId;
			lock (store)
			{
				reply = store.Handle(api, request ?? new JsonObject(), sessionId, out newSessionId);
			}
			Console.WriteLine(api + " " + body + " -> resultCode " + reply["resultCode"]);

			if (newSessionId != null)
			{
				ctx.Response.AddHeader("X-BC-SESSIONID", newSessionId);
			}
			// BBwww reads the Date header in this form and takes it as the server's clock.
			ctx.Response.AddHeader("Date", DateTime.UtcNow.ToString("r"));
			byte[] bytes = Encoding.UTF8.GetBytes(reply.ToJsonString());
			ctx.Response.ContentType = "application/json; charset=utf-8";
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.Close();
		}
	}
}
