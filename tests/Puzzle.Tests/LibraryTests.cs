using System.IO;
using System.Text;
using Assets.Scripts;
using Assets.ZenraNo;
using HTTP;
using UnityEngine;
using Xunit;

namespace Puzzle.Tests
{
	/// <summary>Job X1: the library calls.</summary>
	public class LibraryTests
	{
		[Fact]
		public void BGeomCrossingSidesAndDistanceToTheLine()
		{
			Assert.True(BGeom.Intersect(new Vector2(0, 0), new Vector2(2, 2), new Vector2(0, 2), new Vector2(2, 0)));
			Assert.False(BGeom.Intersect(new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1)));
			Assert.Equal(1, BGeom.Side(new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1)));
			Assert.Equal(-1, BGeom.Side(new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, -1)));
			Assert.Equal(1, BGeom.Side(new Vector2(0, 0), new Vector2(1, 0), new Vector2(5, 0)));
			// beyond the segment's end the distance is still to the infinite line
			Assert.Equal(4f, BGeom.DistanceToPoint(new Vector2(0, 0), new Vector2(1, 0), new Vector2(3, 4)), 4);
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
			headers.Write(new BinaryWriter(stream));
			Assert.Equal("Accept: c\r\nX-Id: 1\r\nX-Id: 2\r\n", Encoding.ASCII.GetString(stream.ToArray()));
			headers.Pop("Accept");
			Assert.False(headers.Contains("Accept"));
		}
	}
}
