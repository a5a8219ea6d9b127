// Stand-in for the kids' portal server: the parents' accounts, their children, avatars and the
// achievements games post. Plain HTTP/1.1 over a TCP listener on 127.0.0.1 (HttpListener refuses
// header names such as achievement[points]); one request per connection.
//   dotnet run --project stubs/KidsPortal -- PORT
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace KidsPortal
{
	public class Portal
	{
		class Kid { public int id, userId; public string first, last, sex, born; }

		static readonly Dictionary<string, Kid[]> accounts = new Dictionary<string, Kid[]>
		{
			["parent@example.com:secret"] = new[]
			{
				new Kid { id = 11, userId = 5, first = "Sam", last = "Parker", sex = "m", born = "2019-03-02" },
				new Kid { id = 12, userId = 5, first = "Mia", last = "Parker", sex = "f", born = "2021-07-15" },
			},
			["nokids@example.com:secret"] = new Kid[0],
		};

		readonly TcpListener listener;
		/// <summary>Each achievement received, as the line the portal prints for it.</summary>
		public readonly List<string> achievements = new List<string>();

		public Portal(int port)
		{
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			new Thread(Accept) { IsBackground = true }.Start();
		}

		public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

		public void Stop() { listener.Stop(); }

		static void Main(string[] args)
		{
			var portal = new Portal(args.Length > 0 ? int.Parse(args[0]) : 0);
			Console.WriteLine("Kids' portal stand-in on http://127.0.0.1:" + portal.Port);
			Thread.Sleep(Timeout.Infinite);
		}

		void Accept()
		{
			try
			{
				while (true)
				{
					var client = listener.AcceptTcpClient();
					new Thread(() => Serve(client)) { IsBackground = true }.Start();
				}
			}
			catch (SocketException) { }
			catch (ObjectDisposedException) { }
			catch (InvalidOperationException) { }
		}

		void Serve(TcpClient client)
		{
			using (client)
			using (var stream = client.GetStream())
			{
				try
				{
					var reader = new StreamReader(stream, Encoding.ASCII);
					var request = reader.ReadLine().Split(' ');
					var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
					string line;
					while (!string.IsNullOrEmpty(line = reader.ReadLine()))
					{
						int colon = line.IndexOf(':');
						headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
					}
					Respond(stream, request[0], request[1], headers);
				}
				catch (IOException) { }
				catch (NullReferenceException) { }
			}
		}

		void Respond(Stream stream, string method, string path, Dictionary<string, string> headers)
		{
			Kid[] kids = null;
			string auth;
			if (headers.TryGetValue("Authorization", out auth) && auth.StartsWith("Basic "))
			{
				try { accounts.TryGetValue(Encoding.ASCII.GetString(Convert.FromBase64String(auth.Substring(6))), out kids); }
				catch (FormatException) { }
			}

			if (method == "GET" && path.StartsWith("/avatars/") && path.EndsWith(".png"))
			{
				Send(stream, 200, "OK", "image/png", Png(64, 64));
			}
			else if (kids == null && (path == "/kids.json" || path == "/achievements.json"))
			{
				Send(stream, 401, "Unauthorized", "application/json", Encoding.UTF8.GetBytes("{\"error\": \"Invalid email or password.\"}"));
			}
			else if (method == "GET" && path == "/kids.json")
			{
				var json = "[" + string.Join(", ", kids.Select(k => string.Format(
					"{{\"id\": {0}, \"first_name\": \"{1}\", \"last_name\": \"{2}\", \"sex\": \"{3}\", \"born_date\": \"{4}\", \"user_id\": {5}, \"avatar_url\": \"/avatars/{0}.png\"}}",
					k.id, k.first, k.last, k.sex, k.born, k.userId))) + "]";
				Send(stream, 200, "OK", "application/json", Encoding.UTF8.GetBytes(json));
			}
			else if (method == "POST" && path == "/achievements.json")
			{
				var fields = headers.Where(h => h.Key.StartsWith("achievement[")).OrderBy(h => h.Key, StringComparer.Ordinal)
					.Select(h => h.Key.Substring(12).TrimEnd(']') + "=" + h.Value);
				var text = "achievement: " + string.Join(" ", fields);
				lock (achievements) achievements.Add(text);
				Console.WriteLine(text);
				Send(stream, 201, "Created", "application/json", Encoding.UTF8.GetBytes("{}"));
			}
			else
			{
				Send(stream, 404, "Not Found", "application/json", Encoding.UTF8.GetBytes("{\"error\": \"not found\"}"));
			}
		}

		static void Send(Stream stream, int status, string reason, string type, byte[] body)
		{
			var head = string.Format("HTTP/1.1 {0} {1}\r\nContent-Type: {2}\r\nContent-Length: {3}\r\nConnection: close\r\n\r\n", status, reason, type, body.Length);
			var bytes = Encoding.ASCII.GetBytes(head);
			stream.Write(bytes, 0, bytes.Length);
			stream.Write(body, 0, body.Length);
		}

		/// <summary>A plain grey PNG image of the given size.</summary>
		static byte[] Png(int width, int height)
		{
			var raw = new MemoryStream();
			using (var zlib = new ZLibStream(raw, CompressionLevel.Optimal, true))
				for (int y = 0; y < height; y++)
				{
					zlib.WriteByte(0);
					zlib.Write(Enumerable.Repeat((byte)160, width * 3).ToArray(), 0, width * 3);
				}
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			Chunk(png, "IHDR", BigEndian(width).Concat(BigEndian(height)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Chunk(Stream png, string type, byte[] data)
		{
			var typed = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			png.Write(BigEndian(data.Length), 0, 4);
			png.Write(typed, 0, typed.Length);
			uint crc = 0xFFFFFFFF;
			foreach (var b in typed)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			png.Write(BigEndian((int)~crc), 0, 4);
		}

		static byte[] BigEndian(int value)
		{
			return new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
		}
	}
}
