/*
 * Tests the main window and a map opened through My Position, each in its own child process. The
 * tests read the map's private fields by reflection and compare the markers with what
 * action.allLocations returns. They also check that unticking and ticking a user's checkbox
 * removes and restores that user's markers. The assembly attribute turns off parallel test runs,
 * so no two child processes run at once.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PlaceClient;
using PlaceClient.localhost;
using PlaceClient.net.microsoft.terraserver;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Start, My Position online and the users list.</summary>
public class MapTests
{
	[Fact]
	public void StartShowsMainWindowWithMenuAndStatusBar()
	{
		Child.Run(() =>
		{
			PlaceDlg main = Child.Start();
			Assert.True(main.Visible);
			Assert.True(Child.Item(main, "My Position").Enabled);
			Assert.True(main.Controls.Contains(main.PSB));
			Assert.Equal(2, main.PSB.Panels.Count);
			Assert.Same(main.pan, main.PSB.Panels[1]);
			// UpdateValue draws the panel it is given, wherever that panel stands.
			ProgressStatusBar bar = new ProgressStatusBar();
			ProgressPanel only = new ProgressPanel();
			bar.Panels.Add(only);
			bar.UpdateValue(only, 50);
			Assert.Equal(StatusBarPanelStyle.OwnerDraw, only.Style);
		});
	}

	[Fact]
	public void MyPositionShowsTilesAndEveryUsersMarkers()
	{
		Child.Run(() =>
		{
			PlaceDlg main = Child.Start();
			LocatorDlg map = Child.OpenMap(main);
			Location[] dots = new action().allLocations();

			// tm is the metadata of the tile the map is centred on. A fresh process starts the
			// static zoom and theme anew, giving Scale1m and Photo.
			TileMeta tm = Child.Field<TileMeta>(map, "tm");
			Assert.Equal(Scale.Scale1m, tm.Id.Scale);
			Assert.Equal(Theme.Photo, tm.Id.Theme);
			// Each of the four tiles is 200 pixels wide.
			foreach (string tile in new string[] {"bitmap1", "bitmap2", "bitmap3", "bitmap4"})
				Assert.Equal(200, Child.Field<Bitmap>(map, tile).Width);
			// The tiles loaded to the end: the progress panel was drawn and went back to 0.
			Assert.Equal(StatusBarPanelStyle.OwnerDraw, main.PSB.Panels[1].Style);
			Assert.Equal(0, main.pan.Value);

			List<UserControl> markers = Child.Markers(map);
			// The data holds twelve locations across three users, and each one gets a marker.
			Assert.Equal(12, markers.Count);
			// Tag holds the location's name: the slot digit and then the user, so slot 0 is that
			// user's oldest kept location.
			UserControl first = markers.Find(m => m.Tag.ToString() == "0alice");
			// The first location lies in the north-west tile that the map is centred on.
			Assert.InRange(first.Left + 2, 32, 232);
			Assert.InRange(first.Top + 2, 40, 240);
			ToolTip tip = Child.Field<ToolTip>(map, "toolTip1");
			// The tooltip joins user, latitude, longitude and time with fixed labels. The doubles
			// are formatted as the current culture prints them.
			Assert.Equal("alice\nLocation : " + dots[0].latitude + "," + dots[0].longitude + " at time : 2026-12-13 09:00",
				tip.GetToolTip(first));
			Dictionary<string, Color> colours = new Dictionary<string, Color>();
			foreach (UserControl m in markers)
				colours[m.Tag.ToString().Substring(1)] = m.BackColor;
			Assert.Equal(Color.Blue, colours["alice"]);
			Assert.Equal(Color.DarkGoldenrod, colours["bob"]);
			Assert.Equal(Color.Firebrick, colours["carol"]);

			List<string> users = new List<string>();
			foreach (Control c in map.Controls)
				if (c is CheckBox)
					users.Add(c.Text.Trim());
			// Checkboxes follow the order in which users first appear in the data.
			Assert.Equal(new string[] {"alice", "bob", "carol"}, users.ToArray());
		});
	}

	[Fact]
	public void MarkersStayPutWhileTheMapIsIdle()
	{
		Child.Run(() =>
		{
			LocatorDlg map = Child.OpenMap(Child.Start());
			List<UserControl> before = Child.Markers(map);
			Child.Pump(1000);
			// paintPoints made new markers on every paint, and each paint caused the next.
			Assert.Equal(before, Child.Markers(map));
		});
	}

	[Fact]
	public void UntickingAUserHidesItsMarkersAndTickingBringsThemBack()
	{
		Child.Run(() =>
		{
			LocatorDlg map = Child.OpenMap(Child.Start());
			CheckBox bob = null;
			foreach (Control c in map.Controls)
				if (c is CheckBox && c.Text.Trim() == "bob")
					bob = (CheckBox)c;
			bob.CheckState = CheckState.Unchecked;
			Child.Pump();
			// The second user has five markers, so unticking them takes the count from 12 to 7.
			Assert.Equal(7, Child.Markers(map).Count);
			Assert.DoesNotContain(Child.Markers(map), m => m.Tag.ToString().EndsWith("bob"));
			bob.CheckState = CheckState.Checked;
			Child.Pump();
			// Ticking the user again brings back all twelve.
			Assert.Equal(12, Child.Markers(map).Count);
		});
	}
}
