namespace PlaceClient
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using PlaceClient.localhost;

	/// <summary>
	/// A building from the Place server, placed on the map by LocatorDlg.paintPoints: its outline
	/// and its name, and a menu that moves the user's marker onto it.
	/// </summary>
	public class Building : System.Windows.Forms.Control
	{
		public AlertInfo info;
		public System.Windows.Forms.UserControl uc;
		public System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.MenuItem menuGoThere;

		public Building(UserControl marker, string info, LocatorDlg map, int qid, string user)
			: this(info, map, qid, user)
		{
			uc = marker;
		}
		public Building(string info, LocatorDlg map, int qid, string user)
		{
			InitializeComponent();
		}
		private void InitializeComponent()
		{
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.menuGoThere = new System.Windows.Forms.MenuItem();
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuGoThere});
			// 
			// menuGoThere
			// 
			this.menuGoThere.Index = 0;
			this.menuGoThere.Text = "Go there";
			this.menuGoThere.Click += new System.EventHandler(this.menuGoThere_Click);
		}
		public void building_Paint(object sender, PaintEventArgs e)
		{
			e.Graphics.DrawRectangle(Pens.Black, 0, 0, Width - 1, Height - 1);
			e.Graphics.DrawString(Text, Font, Brushes.Black, 1, 1);
		}
		/// <summary>
		/// Moves the user's marker, when there is one, to the middle of the building.
		/// </summary>
		private void menuGoThere_Click(object sender, System.EventArgs e)
		{
			if (uc != null)
			{
				uc.Location = new Point(Left + (Width - uc.Width) / 2, Top + (Height - uc.Height) / 2);
				uc.BringToFront();
			}
		}
	}
}
