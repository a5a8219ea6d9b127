/*
 * Exercises library code directly, without a scene: segment geometry, easing curves, HTTP headers,
 * the JSON extensions and a whole HTTP exchange. For the exchange, Exchange serves one raw answer
 * from its own thread and hands back both the request text it received and the finished Request.
 * Each body test can then check what went out and what was parsed.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Assets.Common.IKP.Scripts;
using Assets.Scripts;
using Assets.ZenraNo;
using HTTP;
using UnityEngine;
using Xunit;

namespace Puzzle.Tests
{
	/// <summary>The library calls.</summary>
	public class LibraryTests
	{
		[Fact]
		public void BGeomCrossingSidesAndDistanceToTheLine()
		{
			Assert.True(BGeom.Intersect(new Vector2(0, 0), new Vector2(2, 2), new Vector2(0, 2), new Vector2(2, 0)));
			Assert.False(BGeom.Intersect(new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1)));
			// A point left of the direction from (0,0) to (1,0) gives 1, and a point right of it
			// gives -1. A point on the line itself, (5,0), also gives 1.
			Assert.Equal(1, BGeom.Side(new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1)));
			Assert.Equal(-1, BGeom.Side(new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, -1)));
			Assert.Equal(1, BGeom.Side(new Vector2(0, 0), new Vector2(1, 0), new Vector2(5, 0)));
			// beyond the segment's end the distance is still to the infinite line
			Assert.Equal(4f, BGeom.DistanceToPoint(new Vector2(0, 0), new Vector2(1, 0), new Vector2(3, 4)), 4);
			// Both ends at the origin make a zero-length segment, and the result is the plain
			// distance to (3,4): √(9+16) = 5.
			Assert.Equal(5f, BGeom.DistanceToPoint(new Vector2(0, 0), new Vector2(0, 0), new Vector2(3, 4)), 4);
		}

		[Fact]
		public void InterpolationsMapTheirEnds()
		{
			Assert.Equal(0.3f, Interpolations.linear.apply(0.3f), 5);
			Assert.Equal(0.5f, Interpolations.sine.apply(0.5f), 5);
			Assert.Equal(1f, Interpolations.sineIn.apply(1f), 5);
			Assert.Equal(1f, Interpolations.sineOut.apply(1f), 5);
			Assert.Equal(1.024f, new SwingOut(1).apply(0.8f), 4); // overshoots past 1 before settling
			Assert.Equal(1.5f, new Parabola(0.5f).apply(0.5f), 5);
			Assert.Equal(1f, new Parabola(0.5f).apply(1f), 5);
			var mix = new Mix(Interpolations.linear, new Parabola(1), 0.5f);
			Assert.Equal(0.5f, mix.apply(0.25f), 5);
			Assert.Equal(2f, mix.apply(0.75f), 5);
		}

		[Fact]
		public void HeadersIgnoreCaseReplaceAndWriteEachValue()
		{
			var headers = new Headers();
			headers.Add("Accept", "a");
			headers.Add("ACCEPT", "b");
			// Names match without regard to case, so the second Add files a second value under the
			// same header, and Get returns the first value.
			Assert.Equal("a", headers.Get("accept"));
			Assert.Equal(new[] { "a", "b" }, headers.GetAll("Accept"));
			Assert.False(headers.Contains("Host"));
			Assert.Equal(string.Empty, headers.Get("Host"));
			headers.Set("accept", "c");
			Assert.Equal(new[] { "c" }, headers.GetAll("Accept"));
			headers.Pop("ACCEPT");
			Assert.True(headers.Contains("Accept"));
			headers.Add("X-Id", "1");
			headers.Add("X-Id", "2");

			var stream = new MemoryStream();
			// The written name keeps the casing of the first Add, even after Set was called in
			// lower case. Each value of a repeated header is written on its own line.
			headers.Write(new BinaryWriter(stream));
			Assert.Equal("Accept: c\r\nX-Id: 1\r\nX-Id: 2\r\n", Encoding.ASCII.GetString(stream.ToArray()));
			headers.Pop("Accept");
			Assert.False(headers.Contains("Accept"));
		}
	
		[Fact]
		public void MiniJsonExtensionsDecodeTheirKindOrGiveNull()
		{
			// Each extension returns null instead of throwing for the other JSON kind, for
			// truncated input and for data after the value.
			Assert.True("{\"id\": 11}".hashtableFromJson().ContainsKey("id"));
			Assert.Equal(2, "[{}, 1]".arrayListFromJson().Count);
			Assert.Null("[1, 2]".hashtableFromJson());
			Assert.Null("{\"a\": 1}".arrayListFromJson());
			Assert.Null("{\"a\": ".hashtableFromJson());
			Assert.Null("[1] 2".arrayListFromJson());
		}

		/// <summary>Serves one raw answer on a free port and returns the request the game sent.</summary>
		static string Exchange(string answer, out Request request)
		{
			// Port 0 lets the system pick a free port, which is read back from LocalEndpoint to
			// build the request address.
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			string received = null;
			var server = new Thread(() =>
			{
				using (var client = listener.AcceptTcpClient())
				{
					var stream = client.GetStream();
					var buffer = new byte[4096];
					received = string.Empty;
					while (!received.EndsWith("\r\n\r\n"))
						received += Encoding.ASCII.GetString(buffer, 0, stream.Read(buffer, 0, buffer.Length));
					var bytes = Encoding.ASCII.GetBytes(answer);
					stream.Write(bytes, 0, bytes.Length);
				}
			});
			server.Start();
			request = new Request("GET", "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/kids.json?x=1");
			request.headers.Add("Authorization", "Basic abc");
			request.Send();
			for (int i = 0; i < 500 && !request.isDone; i++) Thread.Sleep(10);
			server.Join();
			listener.Stop();
			return received;
		}

		[Fact]
		public void RequestReadsEachKindOfBody()
		{
			var sent = Exchange("HTTP/1.1 200 OK\r\nContent-Length: 5\r\n\r\nhello", out var request);
			Assert.StartsWith("GET /kids.json?x=1 HTTP/1.1\r\nHost: 127.0.0.1:", sent);
			Assert.EndsWith("\r\nAuthorization: Basic abc\r\nContent-Length: 0\r\n\r\n", sent);
			Assert.Null(request.exception);
			Assert.Equal("hello", request.response.Text);

			// The extension after ";" in "2;x=y" is ignored, and only the chunk data abc and de
			// are joined.
			Exchange("HTTP/1.1 200 OK\r\nTransfer-Encoding: chunked\r\n\r\n3\r\nabc\r\n2;x=y\r\nde\r\n0\r\n\r\n", out request);
			Assert.Equal("abcde", request.response.Text);
			// With neither Content-Length nor chunking, the body is read until the server closes
			// the connection at the end of its using block.
			Exchange("HTTP/1.1 200 OK\r\n\r\nto the end", out request);
			Assert.Equal("to the end", request.response.Text);

			// The connection closes after 5 of the 10 announced bytes, and the request ends with
			// an HTTPException.
			Exchange("HTTP/1.1 200 OK\r\nContent-Length: 10\r\n\r\nshort", out request);
			Assert.IsType<HTTPException>(request.exception);
		}
	}
}
