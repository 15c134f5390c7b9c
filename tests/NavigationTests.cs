/*
 * Drives the locator map window through the Child helper and checks the results by reading the
 * map's private fields, such as section, tm and the bitmaps. Each test starts the main dialog,
 * opens a map from it, and then presses the map's buttons or calls its handlers directly. Offline
 * tests click Offline before the map opens so that it works from four stored sections. Online
 * tests read the tile id in tm to see which tile was fetched. Every test body is passed to
 * Child.Run.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using PlaceClient;
using PlaceClient.net.microsoft.terraserver;
using Xunit;

/// <summary>Offline map, pan, zoom, Topo and Refresh.</summary>
public class NavigationTests
{
	private static UserControl FirstMarker(Form map)
	{
		// Markers are matched by their Tag text, and "0alice" is the marker these tests follow.
		return Child.Markers(map).Find(m => m.Tag.ToString() == "0alice");
	}

	/// <summary>
	/// Offline is clicked on the main dialog before OpenMap, so the map opens already in offline
	/// mode.
	/// </summary>
	private static LocatorDlg OfflineMap()
	{
		PlaceDlg main = Child.Start();
		Child.Click(main, "Offline");
		return Child.OpenMap(main);
	}

	private static Scale TileScale(Form map)
	{
		// tm is dereferenced here, so this throws if tm is null, which it is after an offline
		// zoom-in.
		return Child.Field<TileMeta>(map, "tm").Id.Scale;
	}

	[Fact]
	public void OfflineMapShowsSectionThreeWithItsMarkersInTheTopRow()
	{
		Child.Run(() =>
		{
			LocatorDlg map = OfflineMap();
			Assert.Equal(3, Child.Field<int>(map, "section"));
			Assert.NotNull(Child.Field<Bitmap>(map, "bitmap4"));
			Assert.False(Child.Button(map, "btnS").Enabled);
			Assert.False(Child.Button(map, "btnE").Enabled);
			// The first location lies in the north-west tile of section 3 (grid row 1); dc[3] held
			// row 0's latitudes and put it a tile further south.
			Point p = FirstMarker(map).Location;
			// Each range spans 200 pixels, one tile, and the marker's point is its location offset
			// by 2 on each axis.
			Assert.InRange(p.X + 2, 32, 232);
			Assert.InRange(p.Y + 2, 40, 240);
		});
	}

	[Fact]
	public void OfflinePanningMovesBetweenTheFourSections()
	{
		Child.Run(() =>
		{
			LocatorDlg map = OfflineMap();
			int y = FirstMarker(map).Top;
			// Sections form a 2x2 grid: north from 3 gives 1, west from 1 gives 0, south from 0
			// gives 2 and east from 2 gives 3, so north and south change the index by 2 and west
			// and east change it by 1.
			Child.Press(map, "btnN");
			Assert.Equal(1, Child.Field<int>(map, "section"));
			// At an edge of the grid, the button pointing past the edge is disabled and the
			// opposite button is enabled.
			Assert.False(Child.Button(map, "btnN").Enabled);
			Assert.True(Child.Button(map, "btnS").Enabled);
			// One section north moves the followed marker 200 pixels down, one tile height.
			Assert.Equal(y + 200, FirstMarker(map).Top);
			Child.Press(map, "btnW");
			Assert.Equal(0, Child.Field<int>(map, "section"));
			Assert.False(Child.Button(map, "btnW").Enabled);
			Assert.True(Child.Button(map, "btnE").Enabled);
			Child.Press(map, "btnS");
			Assert.Equal(2, Child.Field<int>(map, "section"));
			Child.Press(map, "btnE");
			Assert.Equal(3, Child.Field<int>(map, "section"));
		});
	}

	[Fact]
	public void OnlinePanningFetchesTilesOneTileFurther()
	{
		Child.Run(() =>
		{
			LocatorDlg map = Child.OpenMap(Child.Start());
			TileId first = Child.Field<TileMeta>(map, "tm").Id;
			Point p = FirstMarker(map).Location;
			Child.Press(map, "btnW");
			Child.Press(map, "btnN");
			TileId moved = Child.Field<TileMeta>(map, "tm").Id;
			// Online, west lowers tile X by one and north raises tile Y by one, which shifts the
			// marker 200 pixels right and 200 down; pressing east and south then returns it
			// exactly to p.
			Assert.Equal(first.X - 1, moved.X);
			Assert.Equal(first.Y + 1, moved.Y);
			Assert.Equal(new Point(p.X + 200, p.Y + 200), FirstMarker(map).Location);
			Child.Press(map, "btnE");
			Child.Press(map, "btnS");
			Assert.Equal(p, FirstMarker(map).Location);
		});
	}

	[Fact]
	public void ZoomButtonsAndTrackbarFetchTilesAtTheNewScale()
	{
		Child.Run(() =>
		{
			LocatorDlg map = Child.OpenMap(Child.Start());
			// The map opens at its finest scale, Scale1m, so zoom-in starts disabled.
			Assert.False(Child.Button(map, "btnZin").Enabled);
			// Zooming out fetched nothing.
			Child.Press(map, "btnZout");
			Assert.Equal(Scale.Scale2m, TileScale(map));
			Assert.True(Child.Button(map, "btnZin").Enabled);
			Child.Press(map, "btnZin");
			Assert.Equal(Scale.Scale1m, TileScale(map));
			Assert.False(Child.Button(map, "btnZin").Enabled);
			TrackBar bar = Child.Field<TrackBar>(map, "trackBar1");
			// Setting Value does not raise Scroll, so OnScroll is called directly; value 6
			// disables zoom-out, and button2 applies the choice as Scale64m.
			bar.Value = 6;
			Child.Call(bar, "OnScroll", EventArgs.Empty);
			Assert.False(Child.Button(map, "btnZout").Enabled);
			Child.Press(map, "button2");
			Assert.Equal(Scale.Scale64m, TileScale(map));
		});
	}

	[Fact]
	public void ZoomingOfflineReloadsTheBitmaps()
	{
		Child.Run(() =>
		{
			LocatorDlg map = OfflineMap();
			Bitmap shown = Child.Field<Bitmap>(map, "bitmap1");
			Child.Press(map, "btnZout");
			// NotSame requires that a new Bitmap object was loaded, not that the old one was
			// redrawn.
			Assert.NotSame(shown, Child.Field<Bitmap>(map, "bitmap1"));
			// Zooming in fetched online tiles whatever the mode.
			shown = Child.Field<Bitmap>(map, "bitmap1");
			Child.Press(map, "btnZin");
			// TileScale cannot be used here because tm is null after this zoom-in.
			Assert.Null(Child.Field<TileMeta>(map, "tm"));
			Assert.NotSame(shown, Child.Field<Bitmap>(map, "bitmap1"));
		});
	}

	[Fact]
	public void TopoZoomsFromElevenToNineteen()
	{
		Child.Run(() =>
		{
			PlaceDlg main = Child.Start();
			Child.Click(main, "Topo");
			LocatorDlg map = Child.OpenMap(main);
			Assert.Equal(Theme.Topo, Child.Field<TileMeta>(map, "tm").Id.Theme);
			Assert.Equal(Scale.Scale2m, TileScale(map));
			Assert.False(Child.Button(map, "btnZin").Enabled);
			// Past level 16 the trackbar (0..6) threw.
			for (int level = 12; level <= 19; level++)
				Child.Press(map, "btnZout");
			Assert.Equal(Scale.Scale512m, TileScale(map));
			Assert.False(Child.Button(map, "btnZout").Enabled);
			TrackBar bar = Child.Field<TrackBar>(map, "trackBar1");
			// Minimum is read from the bar itself, so the trackbar's Topo range is not fixed in
			// the test.
			bar.Value = bar.Minimum;
			Child.Call(bar, "OnScroll", EventArgs.Empty);
			Assert.False(Child.Button(map, "btnZin").Enabled);
			Child.Press(map, "button2");
			Assert.Equal(Scale.Scale2m, TileScale(map));

			Child.Click(main, "Topo");
			// getMode is static, so the mode after the second Topo click is read from the class
			// rather than from this map.
			Assert.Equal(0, LocatorDlg.getMode());
		});
	}

	[Fact]
	public void RefreshGivesOpenMapsTheServersCurrentLocations()
	{
		Child.Run(() =>
		{
			PlaceDlg main = Child.Start();
			LocatorDlg map = Child.OpenMap(main);
			string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "locations.txt");
			// The store's text is saved first so that the finally block restores it even when the
			// assertion fails, leaving carol out of later tests.
			string store = File.ReadAllText(file);
			try
			{
				File.AppendAllText(file, "carol,40.4205,N,86.9190,W,2026-12-13 09:45\n");
				Child.Click(main, "Refresh");
				// Carol's marker is expected with the tag "1carol", the same form as "0alice".
				Assert.Contains(Child.Markers(map), m => m.Tag.ToString() == "1carol");
			}
			finally
			{
				File.WriteAllText(file, store);
			}
		});
	}
}
