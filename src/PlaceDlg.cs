/*
 * Runs the program's main window, from whose menus the user opens location maps and the query and
 * building dialogs. openMap fetches every location from the Place server through action, centres a
 * new LocatorDlg on the first one and keeps the map in locators. Refresh can then hand one new
 * fetch to each open map. The two dialogs call back into pickOnMap, which reuses openMap to choose
 * an area. Topo goes to LocatorDlg's static setMode, while Offline only changes this form's mode
 * field.
 */
namespace PlaceClient
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	using PlaceClient.localhost;

	/// <summary>
	/// The main window: its menu opens the maps and the dialogs, and its status bar shows how far
	/// the tiles of a map have loaded.
	/// </summary>
	public class PlaceDlg : System.Windows.Forms.Form
	{
		public enum MODE
		{
			ONLINE,
			OFFLINE
		}
		public MODE mode = MODE.ONLINE;
		public ProgressStatusBar PSB;
		public ProgressPanel pan;
		/// <summary>
		/// Every map openMap has opened, in opening order, so that menuRefresh_Click can update
		/// them all.
		/// </summary>
		public ArrayList locators;
		private System.Windows.Forms.StatusBarPanel statusBarPanel1;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuMap;
		private System.Windows.Forms.MenuItem menuPosition;
		private System.Windows.Forms.MenuItem menuRefresh;
		private System.Windows.Forms.MenuItem menuSeparator;
		private System.Windows.Forms.MenuItem menuTopo;
		private System.Windows.Forms.MenuItem menuOffline;
		private System.Windows.Forms.MenuItem menuSearch;
		private System.Windows.Forms.MenuItem menuQuery;
		private System.Windows.Forms.MenuItem menuSelectBuildings;
		private System.ComponentModel.Container components = null;

		public PlaceDlg()
		{
			InitializeComponent();
			// The list is created after InitializeComponent, so it exists before any menu handler
			// can run.
			locators = new ArrayList();
		}
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		private void InitializeComponent()
		{
			this.PSB = new PlaceClient.ProgressStatusBar();
			this.statusBarPanel1 = new System.Windows.Forms.StatusBarPanel();
			this.pan = new PlaceClient.ProgressPanel();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuMap = new System.Windows.Forms.MenuItem();
			this.menuPosition = new System.Windows.Forms.MenuItem();
			this.menuRefresh = new System.Windows.Forms.MenuItem();
			this.menuSeparator = new System.Windows.Forms.MenuItem();
			this.menuTopo = new System.Windows.Forms.MenuItem();
			this.menuOffline = new System.Windows.Forms.MenuItem();
			this.menuSearch = new System.Windows.Forms.MenuItem();
			this.menuQuery = new System.Windows.Forms.MenuItem();
			this.menuSelectBuildings = new System.Windows.Forms.MenuItem();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pan)).BeginInit();
			this.SuspendLayout();
			// 
			// PSB
			// 
			this.PSB.Location = new System.Drawing.Point(0, 237);
			this.PSB.Name = "PSB";
			this.PSB.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																				  this.statusBarPanel1,
																				  this.pan});
			this.PSB.Size = new System.Drawing.Size(480, 36);
			this.PSB.TabIndex = 0;
			this.PSB.DrawItem += new System.Windows.Forms.StatusBarDrawItemEventHandler(this.PSB_DrawItem);
			// 
			// statusBarPanel1
			// 
			this.statusBarPanel1.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
			this.statusBarPanel1.Text = "Ready";
			// 
			// pan
			// 
			this.pan.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.menuMap,
																					   this.menuSearch});
			// 
			// menuMap
			// 
			this.menuMap.Index = 0;
			this.menuMap.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.menuPosition,
																					this.menuRefresh,
																					this.menuSeparator,
																					this.menuTopo,
																					this.menuOffline});
			this.menuMap.Text = "&Map";
			// 
			// menuPosition
			// 
			this.menuPosition.Index = 0;
			this.menuPosition.Text = "My &Position";
			this.menuPosition.Click += new System.EventHandler(this.menuPosition_Click);
			// 
			// menuRefresh
			// 
			this.menuRefresh.Index = 1;
			this.menuRefresh.Text = "&Refresh";
			this.menuRefresh.Click += new System.EventHandler(this.menuRefresh_Click);
			// 
			// menuSeparator
			// 
			this.menuSeparator.Index = 2;
			this.menuSeparator.Text = "-";
			// 
			// menuTopo
			// 
			this.menuTopo.Index = 3;
			this.menuTopo.Text = "&Topo";
			this.menuTopo.Click += new System.EventHandler(this.menuTopo_Click);
			// 
			// menuOffline
			// 
			this.menuOffline.Index = 4;
			this.menuOffline.Text = "O&ffline";
			this.menuOffline.Click += new System.EventHandler(this.menuOffline_Click);
			// 
			// menuSearch
			// 
			this.menuSearch.Index = 1;
			this.menuSearch.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.menuQuery,
																					   this.menuSelectBuildings});
			this.menuSearch.Text = "&Search";
			// 
			// menuQuery
			// 
			this.menuQuery.Index = 0;
			this.menuQuery.Text = "&Query...";
			this.menuQuery.Click += new System.EventHandler(this.menuQuery_Click);
			// 
			// menuSelectBuildings
			// 
			this.menuSelectBuildings.Index = 1;
			this.menuSelectBuildings.Text = "Select &Buildings...";
			this.menuSelectBuildings.Click += new System.EventHandler(this.menuSelectBuildings_Click);
			// 
			// PlaceDlg
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(480, 273);
			this.Controls.Add(this.PSB);
			this.Menu = this.mainMenu1;
			this.Name = "PlaceDlg";
			this.Text = "PlaceClient";
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pan)).EndInit();
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Windows Forms needs a single-threaded apartment on the UI thread; Application.Run keeps
		/// the message loop going until this form closes.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new PlaceDlg());
		}

		/// <summary>
		/// Opens a map of every user's locations from the Place server, centred on the first.
		/// </summary>
		public LocatorDlg openMap()
		{
			LocatorDlg map = new LocatorDlg(this);
			map.dots = new action().allLocations();
			// setCoords gets the first character of each direction string, so "N" is passed as
			// 'N'. An empty array from allLocations makes dots[0] throw before the map is shown.
			map.setCoords(map.dots[0].latitude, map.dots[0].NSDir[0], map.dots[0].longitude, map.dots[0].EWDir[0]);
			locators.Add(map);
			// Show is modeless, so openMap returns the map at once and callers such as pickOnMap
			// can still change it.
			map.Show();
			return map;
		}

		/// <summary>
		/// Opens the map for a QryDlg or a SelectBuildings to pick an area: press on one corner,
		/// release on the other, then Ok.
		/// </summary>
		public void pickOnMap(Form picker)
		{
			LocatorDlg map = openMap();
			// The picker form is handed to the map. The accept and reject buttons are made visible
			// only on this path; a map from My Position does not get this step.
			map.setCaller(picker);
			map.accept.Visible = true;
			map.reject.Visible = true;
		}

		/// <summary>
		/// Panel 1 stays owner-drawn once a map has loaded its tiles; while it shows no progress,
		/// its text is drawn here.
		/// </summary>
		private void PSB_DrawItem(object sender, System.Windows.Forms.StatusBarDrawItemEventArgs e)
		{
			// Only owner-drawn panels raise DrawItem, and ProgressStatusBar gives a panel that
			// style when it draws progress.
			e.Graphics.DrawString(e.Panel.Text, PSB.Font, SystemBrushes.ControlText, e.Bounds);
		}

		private void menuPosition_Click(object sender, System.EventArgs e)
		{
			openMap();
		}

		/// <summary>
		/// Gives each open map the Place server's current locations and redraws them.
		/// </summary>
		private void menuRefresh_Click(object sender, System.EventArgs e)
		{
			// One fetch serves every open map, so all of them show the same snapshot.
			Location[] dots = new action().allLocations();
			foreach (LocatorDlg map in locators)
			{
				// dots is replaced before LocatorDlg_Reload, so the reload works from the new
				// locations.
				map.dots = dots;
				map.LocatorDlg_Reload();
			}
		}

		private void menuTopo_Click(object sender, System.EventArgs e)
		{
			// Checked flips first, and the new state picks the mode: checked passes 1, unchecked
			// 0. setMode is called on the class, not on one map.
			menuTopo.Checked = !menuTopo.Checked;
			LocatorDlg.setMode(menuTopo.Checked ? 1 : 0);
		}

		/// <summary>
		/// Offline maps show the bitmaps in images/ next to the program instead of TerraService's tiles.
		/// </summary>
		private void menuOffline_Click(object sender, System.EventArgs e)
		{
			menuOffline.Checked = !menuOffline.Checked;
			// Checked means OFFLINE and unchecked means ONLINE.
			mode = menuOffline.Checked ? MODE.OFFLINE : MODE.ONLINE;
		}

		private void menuQuery_Click(object sender, System.EventArgs e)
		{
			// Each click opens a new modeless dialog, so several can be open at once, each holding
			// this form for pickOnMap.
			new QryDlg(this).Show();
		}

		private void menuSelectBuildings_Click(object sender, System.EventArgs e)
		{
			new SelectBuildings(this).Show();
		}
	}
}
