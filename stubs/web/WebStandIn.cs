// Stand-in for the internet hosts that WWW calls (google.com, baidu.com, Facebook's picture lookup), served on 127.0.0.1.
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>A tiny HTTP/1.1 server that answers requests sent to it as a proxy (absolute URL in the request line) or directly (Host header); one answer a connection.</summary>
public static class WebStandIn
{
	static TcpListener _listener;
	static Thread _thread;
	static readonly byte[] Png = MakePng();

	public static string ProxyUrl { get; private set; }

	/// <summary>Starts the server on an ephemeral loopback port (once) and returns the port.</summary>
	public static int Start()
	{
		if (_listener != null)
			return ((IPEndPoint)_listener.LocalEndpoint).Port;
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		_listener = listener;
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		ProxyUrl = "http://127.0.0.1:" + port;
		_thread = new Thread(() => Serve(listener)) { IsBackground = true, Name = "WebStandIn" };
		_thread.Start();
		return port;
	}

	public static void Stop()
	{
		TcpListener listener = _listener;
		_listener = null;
		ProxyUrl = null;
		if (listener != null)
			listener.Stop();
		if (_thread != null)
			_thread.Join(1000);
		_thread = null;
	}

	static void Serve(TcpListener listener)
	{
		while (true)
		{
			TcpClient client;
			try { client = listener.AcceptTcpClient(); }
			catch (Exception) { return; }
			ThreadPool.QueueUserWorkItem(_ => Answer(client));
		}
	}

	static void Answer(TcpClient client)
	{
		using (client)
		{
			try
			{
				client.ReceiveTimeout = 5000;
				NetworkStream stream = client.GetStream();
				string[] requestLine = ReadLine(stream).Split(' ');
				string host = null;
				string line;
				while ((line = ReadLine(stream)) != string.Empty)
				{
					if (line.StartsWith("Host:", StringComparison.OrdinalIgnoreCase))
						host = line.Substring(5).Trim();
				}
				string target = requestLine.Length > 1 ? requestLine[1] : "/";
				Uri url;
				if (!Uri.TryCreate(target, UriKind.Absolute, out url) || (url.Scheme != "http" && url.Scheme != "https"))
					Uri.TryCreate("http://" + (host ?? "localhost") + target, UriKind.Absolute, out url);

				int status;
				string type;
				byte[] body;
				Route(url, out status, out type, out body);
				bool head = requestLine[0] == "HEAD";
				string header = "HTTP/1.1 " + status + (status == 200 ? " OK" : " Not Found") + "\r\n" +
					"Content-Type: " + type + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
				byte[] headerBytes = Encoding.ASCII.GetBytes(header);
				stream.Write(headerBytes, 0, headerBytes.Length);
				if (!head)
					stream.Write(body, 0, body.Length);
				stream.Flush();
			}
			catch (Exception) { }
		}
	}

	/// <summary>
	/// Answers only the bare home pages of the two search hosts, as a one-line HTML page rather
	/// than the real sites, plus Facebook's picture lookup and image; any other host or path gets
	/// 404 where the real hosts would answer.
	/// </summary>
	static void Route(Uri url, out int status, out string type, out byte[] body)
	{
		status = 200;
		string host = url == null ? string.Empty : url.Host.ToLowerInvariant();
		string path = url == null ? string.Empty : url.AbsolutePath;
		string[] parts = path.Trim('/').Split('/');
		if ((host == "www.google.com" || host == "www.baidu.com") && path == "/")
		{
			type = "text/html; charset=utf-8";
			body = Encoding.UTF8.GetBytes("<!DOCTYPE html><html><head><title>" + host + "</title></head><body>" + host + " (local stand-in)</body></html>");
		}
		else if (host == "graph.facebook.com" && parts.Length == 2 && parts[1] == "picture" && url.Query.Contains("redirect=false"))
		{
			type = "application/json";
			// The real redirect=false answer also carries width and height and points at
			// Facebook's image servers; this one points back here, at a fixed 1x1 white PNG.
			body = Encoding.UTF8.GetBytes("{\"data\":{\"is_silhouette\":false,\"url\":\"http://graph.facebook.com/" + parts[0] + "/picture.png\"}}");
		}
		else if (host == "graph.facebook.com" && parts.Length == 2 && parts[1] == "picture.png")
		{
			type = "image/png";
			body = Png;
		}
		else
		{
			status = 404;
			type = "text/plain";
			body = Encoding.UTF8.GetBytes("Not found");
		}
	}

	static string ReadLine(Stream stream)
	{
		StringBuilder sb = new StringBuilder();
		int b;
		while ((b = stream.ReadByte()) != -1 && b != '\n')
		{
			if (b != '\r')
				sb.Append((char)b);
		}
		return sb.ToString();
	}

	/// <summary>A 1x1 opaque white PNG: signature, IHDR, IDAT (zlib of one filtered row), IEND.</summary>
	static byte[] MakePng()
	{
		MemoryStream png = new MemoryStream();
		png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
		WriteChunk(png, "IHDR", new byte[] { 0, 0, 0, 1, 0, 0, 0, 1, 8, 2, 0, 0, 0 });
		MemoryStream idat = new MemoryStream();
		using (ZLibStream z = new ZLibStream(idat, CompressionLevel.Optimal, true))
			z.Write(new byte[] { 0, 255, 255, 255 }, 0, 4);
		WriteChunk(png, "IDAT", idat.ToArray());
		WriteChunk(png, "IEND", new byte[0]);
		return png.ToArray();
	}

	static void WriteChunk(Stream s, string type, byte[] data)
	{
		byte[] typeBytes = Encoding.ASCII.GetBytes(type);
		WriteBigEndian(s, (uint)data.Length);
		s.Write(typeBytes, 0, 4);
		s.Write(data, 0, data.Length);
		uint crc = 0xFFFFFFFF;
		foreach (byte[] part in new[] { typeBytes, data })
		{
			foreach (byte b in part)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
		}
		WriteBigEndian(s, crc ^ 0xFFFFFFFF);
	}

	static void WriteBigEndian(Stream s, uint v)
	{
		s.WriteByte((byte)(v >> 24));
		s.WriteByte((byte)(v >> 16));
		s.WriteByte((byte)(v >> 8));
		s.WriteByte((byte)v);
	}
}
