// Stand-in for the public TerraServer map tile web service (PlaceClient.net.microsoft.terraserver),
// which is gone for good. The lon/lat <-> UTM conversions and the tile metadata are real (ProjNET
// does the maths); GetTile returns a plain blank tile, because the imagery is a map renderer's and
// is not rebuilt here.
namespace PlaceClient.net.microsoft.terraserver
{
	using System;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.IO;
	using ProjNet.CoordinateSystems;
	using ProjNet.CoordinateSystems.Transformations;

	public enum Theme
	{
		Photo = 0,
		Topo = 1
	}

	public enum Scale
	{
		Scale1m = 10, Scale2m, Scale4m, Scale8m, Scale16m, Scale32m, Scale64m, Scale128m, Scale256m, Scale512m
	}

	public struct LonLatPt
	{
		public double Lon;
		public double Lat;
	}

	public struct UtmPt
	{
		public int Zone;
		public double X;
		public double Y;
	}

	public class TileId
	{
		public Theme Theme;
		public Scale Scale;
		public int Scene;
		public int X;
		public int Y;
	}

	public class TileMeta
	{
		public TileId Id;
		public LonLatPt NorthWest;
		public LonLatPt NorthEast;
		public LonLatPt SouthWest;
	}

	public class TerraService
	{
		private static ICoordinateTransformation toUtm(int zone)
		{
			return new CoordinateTransformationFactory().CreateFromCoordinateSystems(
				GeographicCoordinateSystem.WGS84, ProjectedCoordinateSystem.WGS84_UTM(zone, true));
		}

		public UtmPt ConvertLonLatPtToUtmPt(LonLatPt point)
		{
			UtmPt utm = new UtmPt();
			utm.Zone = (int)Math.Floor((point.Lon + 180.0) / 6.0) + 1;
			double[] xy = toUtm(utm.Zone).MathTransform.Transform(new double[] {point.Lon, point.Lat});
			utm.X = xy[0];
			utm.Y = xy[1];
			return utm;
		}

		public LonLatPt ConvertUtmPtToLonLatPt(UtmPt utm)
		{
			double[] lonlat = toUtm(utm.Zone).MathTransform.Inverse().Transform(new double[] {utm.X, utm.Y});
			LonLatPt point = new LonLatPt();
			point.Lon = lonlat[0];
			point.Lat = lonlat[1];
			return point;
		}

		/// <summary>
		/// A tile is 200 x 200 pixels of 2^(scale-10) metres, numbered by its south-west corner in
		/// the UTM zone of the point (the scene).
		/// </summary>
		public TileMeta GetTileMetaFromLonLatPt(LonLatPt point, Theme theme, Scale scale)
		{
			UtmPt utm = ConvertLonLatPtToUtmPt(point);
			double size = 200 * Math.Pow(2, (int)scale - 10);
			TileMeta meta = new TileMeta();
			meta.Id = new TileId();
			meta.Id.Theme = theme;
			meta.Id.Scale = scale;
			meta.Id.Scene = utm.Zone;
			meta.Id.X = (int)Math.Floor(utm.X / size);
			meta.Id.Y = (int)Math.Floor(utm.Y / size);
			meta.NorthWest = corner(utm.Zone, meta.Id.X * size, (meta.Id.Y + 1) * size);
			meta.NorthEast = corner(utm.Zone, (meta.Id.X + 1) * size, (meta.Id.Y + 1) * size);
			meta.SouthWest = corner(utm.Zone, meta.Id.X * size, meta.Id.Y * size);
			return meta;
		}

		private LonLatPt corner(int zone, double x, double y)
		{
			UtmPt utm = new UtmPt();
			utm.Zone = zone;
			utm.X = x;
			utm.Y = y;
			return ConvertUtmPtToLonLatPt(utm);
		}

		/// <summary>A plain blank 200 x 200 tile: the imagery itself is not rebuilt.</summary>
		public byte[] GetTile(TileId id)
		{
			Bitmap tile = new Bitmap(200, 200);
			Graphics g = Graphics.FromImage(tile);
			g.Clear(Color.White);
			g.Dispose();
			MemoryStream stream = new MemoryStream();
			tile.Save(stream, ImageFormat.Png);
			tile.Dispose();
			return stream.ToArray();
		}
	}
}
