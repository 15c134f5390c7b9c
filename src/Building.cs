namespace PlaceClient
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using PlaceClient.localhost;

	/// <summary>
	/// A building from the Place server, placed on the map by LocatorDlg.paintPoints.
	/// </summary>
	public class Building : System.Windows.Forms.Control
	{
		public AlertInfo info;
		public System.Windows.Forms.UserControl uc;
		public System.Windows.Forms.ContextMenu contextMenu1;

		public Building(UserControl marker, string info, LocatorDlg map, int qid, string user)
			: this(info, map, qid, user)
		{
			uc = marker;
		}
		public Building(string info, LocatorDlg map, int qid, string user)
		{
			contextMenu1 = new System.Windows.Forms.ContextMenu();
		}
		public void building_Paint(object sender, PaintEventArgs e)
		{
		}
	}
}
