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
		private PlaceDlg caller;

		public SelectBuildings(PlaceDlg p)
		{
			InitializeComponent();
			caller = p;
		}
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// SelectBuildings
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(240, 64);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "SelectBuildings";
			this.Text = "Select Buildings";
			this.ResumeLayout(false);

		}
	}
}
