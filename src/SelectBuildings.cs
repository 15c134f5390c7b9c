/*
 * Shows a small dialog whose only control, Map, opens a picking map through the main window. The
 * public start and end coordinates and their direction characters are left for other code to set
 * or read.
 */
namespace PlaceClient
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	/// <summary>
	/// Selects a building's area: its start and end corners, picked on the map.
	/// </summary>
	public class SelectBuildings : System.Windows.Forms.Form
	{
		public double slat, slon, elat, elon;
		public char slatd, elatd, slond, elond;
		private System.Windows.Forms.Button btnMap;
		private PlaceDlg caller;

		public SelectBuildings(PlaceDlg p)
		{
			InitializeComponent();
			caller = p;
		}
		private void InitializeComponent()
		{
			this.btnMap = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// btnMap
			// 
			this.btnMap.Location = new System.Drawing.Point(80, 20);
			this.btnMap.Name = "btnMap";
			this.btnMap.Size = new System.Drawing.Size(75, 23);
			this.btnMap.TabIndex = 0;
			this.btnMap.Text = "Map...";
			this.btnMap.Click += new System.EventHandler(this.btnMap_Click);
			// 
			// SelectBuildings
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(240, 64);
			this.Controls.Add(this.btnMap);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "SelectBuildings";
			this.Text = "Select Buildings";
			this.ResumeLayout(false);

		}

		private void btnMap_Click(object sender, System.EventArgs e)
		{
			caller.pickOnMap(this);
		}
	}
}
