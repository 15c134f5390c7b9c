/*
 * Checks that an area picked on the map reaches the Query and Select Buildings dialogs. A menu
 * item opens a dialog, whose btnMap opens a locator map. A simulated left-button drag marks two
 * corners, and the map's accept or reject button then hands the corners back or clears them.
 * Results are read from the dialogs' public fields and from the main status bar.
 */
using System;
using System.Windows.Forms;
using PlaceClient;
using Xunit;

/// <summary>Picking an area on the map for a query or a building.</summary>
public class PickTests
{
	private static T OpenDialog<T>(PlaceDlg main, string menu) where T : Form
	{
		Child.Click(main, menu);
		// Application.OpenForms is scanned for the first form of type T; if there is none, the
		// test fails with the menu's name.
		foreach (Form f in Application.OpenForms)
			if (f is T)
				return (T)f;
		throw new Exception(menu + " opened no " + typeof(T).Name);
	}

	/// <summary>Opens the map from the dialog, presses at (100, 100) and releases at (300, 350).</summary>
	private static LocatorDlg PickOnMap(PlaceDlg main, Form dialog)
	{
		Child.Press(dialog, "btnMap");
		// The newest map is taken as the last entry in main.locators, so btnMap must append its
		// map there.
		LocatorDlg map = (LocatorDlg)main.locators[main.locators.Count - 1];
		Assert.True(map.accept.Visible && map.reject.Visible);
		// The release at (300, 350) lies right of and below the press at (100, 100).
		Child.Call(map, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 100, 100, 0));
		Child.Call(map, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 300, 350, 0));
		return map;
	}

	[Fact]
	public void QueryTakesTheTwoCornersPickedOnTheMap()
	{
		Child.Run(() =>
		{
			PlaceDlg main = Child.Start();
			QryDlg query = OpenDialog<QryDlg>(main, "Query...");
			LocatorDlg map = PickOnMap(main, query);
			string shown = Child.Message(() => map.accept.PerformClick());
			Assert.StartsWith(" Your Coordintes are : " + query.LatBox.Text + " N  " + query.LonBox.Text + " W", shown);
			Assert.Equal("N", query.LatDirBox1.Text);
			Assert.Equal("W", query.LonDirBox1.Text);
			// The release was south-east of the press.
			Assert.True(double.Parse(query.LatBox1.Text) < double.Parse(query.LatBox.Text));
			Assert.True(double.Parse(query.LonBox1.Text) < double.Parse(query.LonBox.Text));
			// Accepting removes the map from main.locators.
			Assert.False(main.locators.Contains(map));

			map = PickOnMap(main, query);
			map.reject.PerformClick();
			// The concatenation is empty only if all four boxes are empty.
			Assert.Equal("", query.LatBox.Text + query.LonDirBox.Text + query.LatBox1.Text + query.LonDirBox1.Text);
		});
	}

	[Fact]
	public void SelectBuildingsTakesTheCornersAndShowsThemInTheStatusBar()
	{
		Child.Run(() =>
		{
			PlaceDlg main = Child.Start();
			SelectBuildings select = OpenDialog<SelectBuildings>(main, "Select Buildings...");
			PickOnMap(main, select).accept.PerformClick();
			// The end corner has the smaller latitude and longitude, from the same drag as in the
			// query test.
			Assert.True(select.elat < select.slat && select.elon < select.slon);
			// The letters are the start and end latitude hemispheres, then the start and end
			// longitude hemispheres.
			Assert.Equal("NNWW", "" + select.slatd + select.elatd + select.slond + select.elond);
			Assert.StartsWith(" Your Coordintes are : " + select.slat + " N  " + select.slon + " W", main.PSB.Panels[1].Text);
		});
	}
}
