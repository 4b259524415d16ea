// Stands in for the game's server (軒轅神魔傳): an HttpListener on loopback serving the game endpoints, news/help pages and asset bundles.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Web;

namespace GameServer
{
	public class Server
	{
		public State State = new State();
		HttpListener listener;
		static readonly JsonSerializerOptions json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
		static readonly string[] bundles = { "sound", "card", "magic", "scene", "monster" };

		public string Start()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			string url = "http://127.0.0.1:" + port + "/";
			listener = new HttpListener();
			listener.Prefixes.Add(url);
			listener.Start();
			HttpListener l = listener;
			new Thread(() => Loop(l)) { IsBackground = true, Name = "GameServer" }.Start();
			return url;
		}

		public void Stop()
		{
			if (listener != null) listener.Close();
			listener = null;
		}

		void Loop(HttpListener l)
		{
			while (l.IsListening)
			{
				HttpListenerContext c;
				try { c = l.GetContext(); } catch (Exception) { return; }
				try { Serve(c); } catch (Exception) { c.Response.StatusCode = 500; }
				try { c.Response.Close(); } catch (Exception) { }
			}
		}

		void Serve(HttpListenerContext c)
		{
			string path = c.Request.Url.AbsolutePath;
			string type = "application/json; charset=utf-8";
			byte[] body;
			if (!path.StartsWith("/SWDCard/")) { c.Response.StatusCode = 404; return; }
			string name = path.Substring(9);
			if (name.StartsWith("asset_bundles/"))
			{
				string kind = name.Substring(14).Replace("asset_", "").Replace("_android_v4.unity3d", "");
				if (Array.IndexOf(bundles, kind) < 0 || !name.EndsWith("_android_v4.unity3d")) { c.Response.StatusCode = 404; return; }
				type = "application/octet-stream";
				body = Encoding.ASCII.GetBytes("UnityFS placeholder " + kind);
			}
			else if (name == "news.jsp" || name == "help.jsp")
			{
				type = "text/html; charset=utf-8";
				StringBuilder sb = new StringBuilder("<html><body><h1>" + (name == "news.jsp" ? "最新消息" : "遊戲說明") + "</h1>");
				lock (State) if (name == "news.jsp") foreach (JsonNode n in State.L("News")) sb.Append("<h2>" + n["NewsTitle"] + "</h2><p>" + n["NewsDate"] + "</p><p>" + n["NewsContent"] + "</p>");
				else sb.Append("<p>探索、召喚、合成神魔，與好友一同討伐變異神魔。</p>");
				body = Encoding.UTF8.GetBytes(sb.Append("<a href=\"/close\">關閉</a></body></html>").ToString());
			}
			else
			{
				var form = HttpUtility.ParseQueryString(c.Request.Url.Query);
				if (c.Request.HasEntityBody)
					using (StreamReader r = new StreamReader(c.Request.InputStream, Encoding.UTF8)) form.Add(HttpUtility.ParseQueryString(r.ReadToEnd()));
				JsonNode reply;
				lock (State) reply = State.Handle(name, form);
				body = Encoding.UTF8.GetBytes(reply.ToJsonString(json));
			}
			c.Response.StatusCode = 200;
			c.Response.ContentType = type;
			c.Response.ContentLength64 = body.Length;
			c.Response.OutputStream.Write(body, 0, body.Length);
		}
	}
}
