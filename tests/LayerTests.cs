/*
 * Tests the map's Layers menu and its animation, each job in a fresh child process through
 * Child.Run. Each test opens a map from My Position. Where a feature works on one user only, it
 * unticks the other users' checkboxes, then pumps messages so timers fire and the map repaints.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using PlaceClient;
using Xunit;

/// <summary>The Layers menu and Animate motion.</summary>
public class LayerTests
{
	private static void Untick(Form map, params string[] users)
	{
		// Unticking a user removes its markers from map.Controls, so the boxes are gathered first
		// and changed only after the walk.
		List<CheckBox> boxes = new List<CheckBox>();
		foreach (Control c in map.Controls)
			if (c is CheckBox && Array.IndexOf(users, c.Text.Trim()) >= 0)
				boxes.Add((CheckBox)c);
		foreach (CheckBox box in boxes)
			box.CheckState = CheckState.Unchecked;
		Child.Pump();
	}

	[Fact]
	public void ArrowsAnimateOneUsersTrailPointByPoint()
	{
		Child.Run(() =>
		{
			LocatorDlg map = Child.OpenMap(Child.Start());
			Child.Click(map, "Arrows");
			// With every user ticked, pressing button1 under Arrows only shows a message asking
			// for one user.
			Assert.Contains("one user at a time", Child.Message(() => Child.Press(map, "button1")));
			Untick(map, "bob", "carol");
			Child.Press(map, "button1");
			Assert.False(map.button1.Enabled);
			Child.Pump(2500);
			// After 2.5 seconds of pumping, nextPaintPoint must lie between 2 and 4: the trail has
			// advanced some points but has not jumped to its end.
			Assert.InRange(Child.Field<int>(map, "nextPaintPoint"), 2, 4);
		});
	}

	[Fact]
	public void FinalLocationBlinksTheLastLocationOfOneUser()
	{
		Child.Run(() =>
		{
			LocatorDlg map = Child.OpenMap(Child.Start());
			Assert.Contains("one user at a time", Child.Message(() => Child.Click(map, "Final Location")));
			Untick(map, "bob", "carol");
			Child.Click(map, "Final Location");
			// points[5] is the point this test expects as the remaining user's last location.
			Point last = Child.Field<Point[]>(map, "points")[5];
			List<bool> shown = new List<bool>();
			for (int tick = 0; tick < 4; tick++)
			{
				// Four one-second samples of whether the marker is on the form; finding it both
				// present and absent shows it blinks.
				Child.Pump(1000);
				shown.Add(map.Controls.Contains(map.uc));
			}
			Assert.Contains(true, shown);
			Assert.Contains(false, shown);
			Assert.Equal(Color.Red, map.uc.BackColor);
			// The red marker's top-left sits 4 pixels left of and above the point.
			Assert.Equal(new Point(last.X - 4, last.Y - 4), map.uc.Location);
		});
	}

	[Fact]
	public void BuildingsLayerDrawsEveryBuildingUntilDefault()
	{
		Child.Run(() =>
		{
			LocatorDlg map = Child.OpenMap(Child.Start());
			Child.Click(map, "Buildings");
			map.Refresh();
			// A second paint places the buildings again, which the single-handler check below
			// relies on.
			map.Refresh();
			List<Building> buildings = new List<Building>();
			foreach (Control c in map.Controls)
				if (c is Building)
					buildings.Add((Building)c);
			Assert.Equal(2, buildings.Count);
			Building ee = buildings.Find(b => b.Text == "EE");
			Assert.Equal("Electrical Engineering", Child.Field<ToolTip>(map, "toolTip1").GetToolTip(ee));
			Assert.True(ee.Width > 2 && ee.Height > 2);
			// 32 to 432 spans two 200-pixel tiles starting at x 32, as the marker bounds in
			// MapTests do.
			Assert.InRange(ee.Left, 32, 432);
			Assert.Equal("Go there", ee.contextMenu1.MenuItems[0].Text);
			// Each paint of the map placed the building again; its outline is drawn once a paint.
			EventHandlerList events = (EventHandlerList)typeof(Component).GetProperty("Events", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ee);
			Assert.Single(events[typeof(Control).GetField("PaintEvent", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)].GetInvocationList());
			Child.Click(map, "Default");
			// Default takes the building controls off the map.
			Assert.False(map.Controls.Contains(ee));
		});
	}

	[Fact]
	public void AnimateMovesTheOnlyMarkerByTheOffsetsInBTxt()
	{
		Child.Run(() =>
		{
			// The marker is moved on the form's thread: a move from the worker thread ends the program.
			Control.CheckForIllegalCrossThreadCalls = true;
			LocatorDlg map = Child.OpenMap(Child.Start());
			// Only the third user stays ticked, so that user's marker is the one animated.
			Untick(map, "alice", "bob");
			Point start = Child.Markers(map)[0].Location;
			Child.Press(map, "button1");
			Child.Pump(2500);
			// b.txt's offsets add up to (0, 10).
			Assert.Equal(new Point(start.X, start.Y + 10), map.uc.Location);
		});
	}
}
