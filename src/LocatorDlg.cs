/*
 * Shows a 2x2 mosaic of map tiles around a position and draws tracked user positions, buildings
 * and a mouse selection over it. Tiles come from the TerraService web service when the caller is
 * online, or from a fixed 3x3 grid of bitmap files on disk when it is offline. drawPts turns each
 * entry of dots into pixel positions, and OnPaint draws the four bitmaps and then calls
 * paintPoints to place marker controls, arrows, the user checkbox list and buildings. The pan,
 * zoom and trackbar handlers change utmpt, zoomlevel or section, fetch the tiles again and clear
 * the overlays, while two timers animate a path or blink the final location. zoomlevel, mode and
 * utmpt are static, so every open locator shares them; dots must be set before the form loads.
 */
namespace PlaceClient
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Web.Services;
	using System.IO;
	using System.Threading;
	using PlaceClient.net.microsoft.terraserver;
	using PlaceClient.localhost;

	public class LocatorDlg : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button btnZin;
		private System.Windows.Forms.Button btnZout;
		private System.Windows.Forms.Button btnN;
		private System.Windows.Forms.Button btnE;
		private System.Windows.Forms.Button btnW;
		private System.Windows.Forms.Button btnS;
		private int posx, posy;
        public PlaceDlg caller;
        private QryDlg qryCaller;
		/// <summary>
		/// Last longitude/latitude converted. setCoords writes it, and every tile fetch in
		/// getJpegOnline overwrites it with that tile's position.
		/// </summary>
		private static LonLatPt curPt;
		private static LonLatPt myPt;
		/// <summary>
		/// UTM position of the upper-left tile. A pan adds or subtracts 100*2^(zoomlevel-9), which
		/// is the same offset getJpegOnline uses between neighbouring tiles, so one click moves the
		/// view by one tile.
		/// </summary>
		private static UtmPt utmpt;
		private byte[] image1;
		/// <summary>
		/// Tiles drawn by OnPaint: bitmap1 upper-left, bitmap2 upper-right, bitmap3 lower-left,
		/// bitmap4 lower-right.
		/// </summary>
		private Bitmap bitmap1, bitmap2, bitmap3, bitmap4;
		private bool drawimage;
		/// <summary>
		/// Position entries set by the owner. The first character of each name is stripped before
		/// it is shown or compared, and Load parses the first character of dots[0].name as the
		/// index of the entry to centre on.
		/// </summary>
		public localhost.Location[] dots;
		/// <summary>
		/// One slot longer than dots, so the last slot stays Point.Empty and ends the walks in
		/// timer1_Tick and paintPoints. Null entries stay empty and off-map entries become (-1,-1).
		/// </summary>
		private Point[] points;
		private TileMeta tm;
		private bool searchD;
		/// <summary>
		/// (x0,y0) is the top-left pixel of the mosaic and (xm,ym) the top-left pixel of the
		/// lower-right tile. Each tile therefore spans xm-x0 = 200 pixels, and the mosaic reaches x
		/// 432 and y 440.
		/// </summary>
		private int x0, xm, y0, ym;
		private bool zInOut;
		private bool usersDisp;
		/// <summary>
		/// Marker controls currently on the form, one for each visible dot. paintPoints replaces
		/// the whole list on every paint.
		/// </summary>
		public ArrayList ucArray;
		private Stack ucBLDGStack;
		/// <summary>
		/// Building controls created by addBuildings. remBuildings takes them off the form but
		/// leaves them in this list.
		/// </summary>
		private ArrayList Bld;	
		private static TerraService ts;
		private Control myPos;
		/// <summary>
		/// Per-step pixel offsets read from b.txt by button1_Click and applied by movePoint.
		/// </summary>
		private ArrayList X,Y;
		private ArrayList chkBxs;
		private ArrayList tourBld;
		/// <summary>
		/// User of each building entry, parsed as an int, or 0 when it does not parse.
		/// </summary>
		private ArrayList tourBldUserAction;
		private bool mousedown;
		private Rectangle rectangleArea;
		private int xstart, ystart, xend, yend;
        private System.Threading.Mutex mutex;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Timer timer1;
		public System.Windows.Forms.Button button1;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Index of the entry timer1 draws next; it goes back to 0 when the path ends.
		/// </summary>
		private int nextPaintPoint;
		private System.Windows.Forms.Timer timer2;
		private int lastPoint;
        private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Threading.Thread mv;
		private ArrayList hiddenUsers;
		private int LayerCheckCount;
		private System.Windows.Forms.GroupBox groupBox1;
		private int numChecked;
		public System.Windows.Forms.Button accept;
		public System.Windows.Forms.Button reject;
		private SelectBuildings selectCaller;
        /// <summary>
        /// Shared zoom, cast to Scale for the tile service. setMode clamps it to 10..16 for mode 0
        /// and 11..19 for mode 1, and the trackbar shows it as zoomlevel-10.
        /// </summary>
        public static int zoomlevel = 10;
		/// <summary>
		/// Shared theme index, cast to Theme for the tile service. It also decides which zoom range
		/// the buttons and trackbar allow.
		/// </summary>
		private static int mode = 0;
		/// <summary>
		/// Bounds of one offline section: its west and east longitudes and its north and south
		/// latitudes. drawPts and paintPoints interpolate pixel positions between them.
		/// </summary>
		private struct DOUBLECONSTS
		{
			public double NWLon;
			public double NWLat;
			public double NELon;
			public double SWLat;
			public DOUBLECONSTS(double nwLon , double nwLat, double neLon, double swLat)
			{
				NWLon = nwLon;
				NWLat = nwLat;
				NELon = neLon;
				SWLat = swLat;
			}
		}

		/// <summary>
		/// One row of three tile file paths in the offline grid.
		/// </summary>
		struct Column
		{
			public ArrayList col ; 
		}
		private System.Windows.Forms.TrackBar trackBar1;
		private System.Windows.Forms.Button button2;
		/// <summary>
		/// Zoom of the tiles now on screen. The trackbar compares against it to decide whether Go
		/// is needed.
		/// </summary>
		private int currentZoom;
		/// <summary>
		/// The first Graphics that OnPaint receives is kept here.
		/// </summary>
		public System.Drawing.Graphics Globalgraph;
		/// <summary>
		/// The red final-location marker from timer2, or the marker moved by movePoint. Many
		/// handlers take it off the form when the view changes.
		/// </summary>
		public System.Windows.Forms.UserControl uc;
        public System.Windows.Forms.Cursor secondaryCursor;
		private string path;
        public int currentPosition;
		private Color[] userColors;
		/// <summary>
		/// Which 2x2 part of the 3x3 offline grid is shown: 0 top-left, 1 top-right, 2 bottom-left,
		/// 3 bottom-right. It also indexes dc.
		/// </summary>
		private int section;
		private Column cols;
		/// <summary>
		/// Three Column rows of the offline grid. Rows[0] is the top row, because sections 0 and 1
		/// take their upper tiles from it.
		/// </summary>
		private ArrayList Rows;
		private DOUBLECONSTS[] dc;
		/// <summary>
		/// Blink phase for timer2: 0 means the next tick hides the marker, 1 means it draws the
		/// marker.
		/// </summary>
		private int blinkHidden;
		/// <summary>
		/// Creates the tile service client and the lists and sets the mosaic geometry. dots is not
		/// set here; the owner assigns it before the form loads.
		/// </summary>
		public LocatorDlg(PlaceDlg p)
		{
			InitializeComponent();
			// The designed layout is kept: the tiles are drawn at fixed pixels.
			AutoScale = false;
			caller = p;
			path = System.Windows.Forms.Application.ExecutablePath;
			ts = new TerraService();
			userColors = new Color[10];
			ucArray = new ArrayList();
			Bld = new ArrayList();
			chkBxs = new ArrayList();
			hiddenUsers = new ArrayList();
			x0 = 32;
			y0 = 40;
			xm = 232;
			ym = 240;
		}
		/// <summary>
		/// Stores the dialog that accept_Click fills in. After a QryDlg or a SelectBuildings
		/// exactly one of the two references is set; any other form type leaves both unchanged.
		/// </summary>
		public void setCaller(System.Windows.Forms.Form p)
		{
			if(p is QryDlg)
			{
				qryCaller = (QryDlg)p;
				selectCaller = null;
			}
			else if(p is SelectBuildings)
			{
				selectCaller = (SelectBuildings)p;
				qryCaller = null;
			}
			return;
		}
        /// <summary>
        /// Makes the coordinates signed, so southern and western values become negative; for
        /// example 12.5 with 'S' gives -12.5. Only online mode converts the point to utmpt, so
        /// offline panning leaves utmpt unchanged.
        /// </summary>
        public void setCoords(double lat, char latdir, double lon, char londir) {
            curPt.Lat = lat;
            if (latdir == 'S') curPt.Lat *= -1.0f;

            curPt.Lon = lon;
            if (londir == 'W') curPt.Lon *= -1.0f;
            if (caller.mode == PlaceDlg.MODE.ONLINE) {
                utmpt = ts.ConvertLonLatPtToUtmPt(curPt);
            }
        }
		/// <summary>
		/// The movement thread calls Invoke on this form, so it is stopped before the form and its
		/// components are disposed.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(mv!=null)
			{
				if(mv.IsAlive)
				{
					mv.Abort();
				}
			}
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(LocatorDlg));
			this.btnZin = new System.Windows.Forms.Button();
			this.btnZout = new System.Windows.Forms.Button();
			this.btnN = new System.Windows.Forms.Button();
			this.btnE = new System.Windows.Forms.Button();
			this.btnW = new System.Windows.Forms.Button();
			this.btnS = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.button1 = new System.Windows.Forms.Button();
			this.timer2 = new System.Windows.Forms.Timer(this.components);
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.accept = new System.Windows.Forms.Button();
			this.reject = new System.Windows.Forms.Button();
			this.trackBar1 = new System.Windows.Forms.TrackBar();
			this.button2 = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
			this.SuspendLayout();
			// 
			// btnZin
			// 
			this.btnZin.Location = new System.Drawing.Point(376, 488);
			this.btnZin.Name = "btnZin";
			this.btnZin.Size = new System.Drawing.Size(24, 23);
			this.btnZin.TabIndex = 1;
			this.btnZin.Text = "+";
			this.btnZin.Click += new System.EventHandler(this.btnZin_Click);
			// 
			// btnZout
			// 
			this.btnZout.Location = new System.Drawing.Point(400, 488);
			this.btnZout.Name = "btnZout";
			this.btnZout.Size = new System.Drawing.Size(24, 23);
			this.btnZout.TabIndex = 2;
			this.btnZout.Text = "-";
			this.btnZout.Click += new System.EventHandler(this.btnZout_Click);
			// 
			// btnN
			// 
			this.btnN.Image = ((System.Drawing.Image)(resources.GetObject("btnN.Image")));
			this.btnN.Location = new System.Drawing.Point(32, 16);
			this.btnN.Name = "btnN";
			this.btnN.Size = new System.Drawing.Size(400, 24);
			this.btnN.TabIndex = 3;
			this.btnN.Click += new System.EventHandler(this.btnN_Click);
			// 
			// btnE
			// 
			this.btnE.Image = ((System.Drawing.Image)(resources.GetObject("btnE.Image")));
			this.btnE.Location = new System.Drawing.Point(432, 40);
			this.btnE.Name = "btnE";
			this.btnE.Size = new System.Drawing.Size(24, 400);
			this.btnE.TabIndex = 4;
			this.btnE.Click += new System.EventHandler(this.btnE_Click);
			// 
			// btnW
			// 
			this.btnW.Image = ((System.Drawing.Image)(resources.GetObject("btnW.Image")));
			this.btnW.Location = new System.Drawing.Point(8, 40);
			this.btnW.Name = "btnW";
			this.btnW.Size = new System.Drawing.Size(24, 400);
			this.btnW.TabIndex = 5;
			this.btnW.Click += new System.EventHandler(this.btnW_Click);
			// 
			// btnS
			// 
			this.btnS.Image = ((System.Drawing.Image)(resources.GetObject("btnS.Image")));
			this.btnS.Location = new System.Drawing.Point(32, 440);
			this.btnS.Name = "btnS";
			this.btnS.Size = new System.Drawing.Size(400, 24);
			this.btnS.TabIndex = 6;
			this.btnS.Click += new System.EventHandler(this.btnS_Click);
			// 
			// toolTip1
			// 
			this.toolTip1.AutoPopDelay = 5000;
			this.toolTip1.InitialDelay = 200;
			this.toolTip1.ReshowDelay = 100;
			this.toolTip1.ShowAlways = true;
			// 
			// timer1
			// 
			this.timer1.Interval = 1000;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(472, 40);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(96, 32);
			this.button1.TabIndex = 11;
			this.button1.Text = "Animate motion";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// timer2
			// 
			this.timer2.Interval = 1000;
			this.timer2.Tick += new System.EventHandler(this.timer2_Tick);
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.menuItem2});
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 0;
			this.menuItem2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItem3,
																					  this.menuItem4,
																					  this.menuItem5,
																					  this.menuItem6,
																					  this.menuItem7});
			this.menuItem2.Text = "Layers";
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 0;
			this.menuItem3.Text = "Arrows";
			this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 1;
			this.menuItem4.Text = "Dot Waypoints";
			this.menuItem4.Click += new System.EventHandler(this.menuItem4_Click);
			// 
			// menuItem5
			// 
			this.menuItem5.Index = 2;
			this.menuItem5.Text = "Buildings";
			this.menuItem5.Click += new System.EventHandler(this.menuItem5_Click);
			// 
			// menuItem6
			// 
			this.menuItem6.Index = 3;
			this.menuItem6.Text = "Final Location";
			this.menuItem6.Click += new System.EventHandler(this.menuItem6_Click);
			// 
			// menuItem7
			// 
			this.menuItem7.Checked = true;
			this.menuItem7.Index = 4;
			this.menuItem7.Text = "Default";
			this.menuItem7.Click += new System.EventHandler(this.menuItem7_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Location = new System.Drawing.Point(464, 80);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(120, 344);
			this.groupBox1.TabIndex = 20;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Users";
			// 
			// accept
			// 
			this.accept.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.accept.Location = new System.Drawing.Point(520, 480);
			this.accept.Name = "accept";
			this.accept.Size = new System.Drawing.Size(64, 32);
			this.accept.TabIndex = 21;
			this.accept.Text = "Ok";
			this.accept.Visible = false;
			this.accept.Click += new System.EventHandler(this.accept_Click);
			// 
			// reject
			// 
			this.reject.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.reject.Location = new System.Drawing.Point(440, 480);
			this.reject.Name = "reject";
			this.reject.Size = new System.Drawing.Size(64, 32);
			this.reject.TabIndex = 22;
			this.reject.Text = "Cancel";
			this.reject.Visible = false;
			this.reject.Click += new System.EventHandler(this.reject_Click);
			// 
			// trackBar1
			// 
			this.trackBar1.LargeChange = 2;
			this.trackBar1.Location = new System.Drawing.Point(24, 472);
			this.trackBar1.Maximum = 6;
			this.trackBar1.Name = "trackBar1";
			this.trackBar1.Size = new System.Drawing.Size(264, 42);
			this.trackBar1.TabIndex = 23;
			this.trackBar1.Scroll += new System.EventHandler(this.trackBar1_Scroll);
			// 
			// button2
			// 
			this.button2.Enabled = false;
			this.button2.Location = new System.Drawing.Point(296, 480);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(40, 32);
			this.button2.TabIndex = 24;
			this.button2.Text = "Go !";
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// LocatorDlg
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(594, 531);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.trackBar1);
            this.Controls.Add(this.reject);
            this.Controls.Add(this.accept);
            this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.button1);
            this.Controls.Add(this.btnS);
            this.Controls.Add(this.btnW);
            this.Controls.Add(this.btnE);
            this.Controls.Add(this.btnN);
            this.Controls.Add(this.btnZout);
            this.Controls.Add(this.btnZin);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.Menu = this.mainMenu1;
            this.Name = "LocatorDlg";
            this.ShowInTaskbar = false;
            this.Text = "My Position";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.LocatorDlg_KeyDown);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.LocatorDlg_KeyPress);
			this.Load += new System.EventHandler(this.LocatorDlg_Load);
			this.Closed += new System.EventHandler(this.closeEvent);
			((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
			this.ResumeLayout(false);

		}

		private void LocatorDlg_Load(object sender, System.EventArgs e)
		{
			try
			{
				// Cuts the executable name off, leaving its directory, which is where the offline
				// images folder is looked up.
				path  = path.Substring(0,path.LastIndexOf(Path.DirectorySeparatorChar));
				// Disables a zoom button when the shared zoom already sits at the end of the
				// current theme's range.
				if (zoomlevel == 10 && mode == 0)
				{
					btnZin.Enabled = false;
				}
				if (zoomlevel == 11 && mode == 1)
				{
					btnZin.Enabled = false;
				}
				if (zoomlevel == 19 && mode == 1)
				{
					btnZout.Enabled = false;
				}
				if (zoomlevel == 16 && mode == 0)
				{
					btnZout.Enabled = false;
				}
				// The trackbar follows the theme's zoom range: 10..16 for Photo, 11..19 for Topo.
				trackBar1.Maximum = (mode == 1) ? 9 : 6;
				trackBar1.Minimum = (mode == 1) ? 1 : 0;
				// For example, zoomlevel 13 puts the trackbar at 3.
				trackBar1.Value = zoomlevel - 10;
				currentZoom = zoomlevel;
				// With more than three entries, the view is centred on the entry named by the
				// first character of dots[0].name; a name starting with "2" centres on dots[2].
				if (dots.Length > 3)
				{
					int i = int.Parse (dots[0].name[0].ToString());
					setCoords (dots[i].latitude, dots[i].NSDir[0], dots[i].longitude, dots[i].EWDir[0]);
				}
				userColors[0] = Color.Blue;
				userColors[1] = Color.DarkGoldenrod;
				userColors[2] = Color.Firebrick;
				userColors[3] = Color.Green;
				userColors[4] = Color.Magenta;
				userColors[5] = Color.Orange;
				userColors[6] = Color.Red;
				userColors[7] = Color.BlueViolet;
				userColors[8] = Color.Yellow;
				userColors[9] = Color.AliceBlue; 
				if (caller.mode ==PlaceDlg.MODE.ONLINE)
				{
					this.getJpegOnline();
				}
				else
				{
					// Offline mode builds the 3x3 grid of file paths. It starts at section 3, the
					// bottom-right quadrant, so South and East are disabled at first.
					string tilePrefix = Path.Combine(Path.Combine(path, "images"), "Scale4m-16-Photo-");
					Rows = new ArrayList(3);
					cols.col = new ArrayList(3);
					cols.col.Add(tilePrefix+"632-5595.bmp");
					cols.col.Add(tilePrefix+"633-5595.bmp");
					cols.col.Add(tilePrefix+"634-5595.bmp");
					Rows.Add(cols);
					Column cols1;
					cols1.col = new ArrayList(3); 
					cols1.col.Add(tilePrefix+"632-5594.bmp");
					cols1.col.Add(tilePrefix+"633-5594.bmp");
					cols1.col.Add(tilePrefix+"634-5594.bmp");
					Rows.Add(cols1);
					Column cols2;
					cols2.col = new ArrayList(3);
					cols2.col.Add(tilePrefix+"632-5593.bmp");
					cols2.col.Add(tilePrefix+"633-5593.bmp");
					cols2.col.Add(tilePrefix+"634-5593.bmp");
					Rows.Add(cols2);
					section = 3;
					btnS.Enabled = false;
					btnE.Enabled = false;
					// One bounds entry per section. Sections sharing a column or row share the
					// matching edge values.
					dc = new DOUBLECONSTS[4];
					dc[0].NELon = -86.92454528808594;
					dc[0].NWLat = 40.43462371826172;
					dc[0].NWLon = -86.93397521972656;
					dc[0].SWLat = 40.42741394042969;
	
					dc[1].NELon = -86.91510772705078;
					dc[1].NWLat = 40.43461608886719;
					dc[1].NWLon = -86.92454528808594;
					dc[1].SWLat = 40.42741012573242;
		
					dc[2].NELon = -86.92455291748047;
					dc[2].NWLat = 40.42741394042969;
					dc[2].NWLon = -86.9339828491211;
					dc[2].SWLat = 40.42020797729492;

					dc[3].NELon = -86.91510772705078;
					dc[3].NWLat = 40.42741394042969;
					dc[3].NWLon = -86.92454528808594;
					dc[3].SWLat = 40.42020797729492;
					getJpegOffline();
				}
				timer2.Enabled = false;
			}
			catch (Exception x)
			{
				// Any load failure, such as a null dots or a failed fetch, is only shown in the
				// caller's status bar.
				caller.PSB.Panels[1].Style = StatusBarPanelStyle.Text ;
				caller.PSB.Panels[1].Text = x.Message+  " (Locator Load)\n\n";
			}
		}
		/// <summary>
		/// Loads the four files for the current section. Section 1, for example, uses columns 1 and
		/// 2 of Rows[0] on top and of Rows[1] below. Zoom does not change which files are loaded.
		/// The points are recomputed before Refresh so the paint uses the new section's bounds.
		/// </summary>
		private void getJpegOffline()
		{
			if (section == 0)
			{
				bitmap1 = new Bitmap((string)(((Column)Rows[0]).col[0])); 
				bitmap2 = new Bitmap((string)(((Column)Rows[0]).col[1])); 
				bitmap3 = new Bitmap((string)(((Column)Rows[1]).col[0])); 
				bitmap4 = new Bitmap((string)(((Column)Rows[1]).col[1])); 
			}
			else if (section == 1)
			{
				bitmap1 = new Bitmap((string)(((Column)Rows[0]).col[1])); 
				bitmap2 = new Bitmap((string)(((Column)Rows[0]).col[2])); 
				bitmap3 = new Bitmap((string)(((Column)Rows[1]).col[1])); 
				bitmap4 = new Bitmap((string)(((Column)Rows[1]).col[2])); 
			}
			else if (section == 2)
			{
				bitmap1 = new Bitmap((string)(((Column)Rows[1]).col[0])); 
				bitmap2 = new Bitmap((string)(((Column)Rows[1]).col[1])); 
				bitmap3 = new Bitmap((string)(((Column)Rows[2]).col[0])); 
				bitmap4 = new Bitmap((string)(((Column)Rows[2]).col[1])); 
			}
			else
			{
				bitmap1 = new Bitmap((string)(((Column)Rows[1]).col[1])); 
				bitmap2 = new Bitmap((string)(((Column)Rows[1]).col[2])); 
				bitmap3 = new Bitmap((string)(((Column)Rows[2]).col[1])); 
				bitmap4 = new Bitmap((string)(((Column)Rows[2]).col[2])); 
			}
			drawimage = true;
			drawPts();
			this.Refresh();
		}
		/// <summary>
		/// Recomputes the points and repaints without fetching tiles again, for use after the owner
		/// changes dots.
		/// </summary>
		public void LocatorDlg_Reload()
		{
			if (zoomlevel == 10 && mode == 0)
			{
				btnZin.Enabled = false;
			}
			if (zoomlevel == 11 && mode == 1)
			{
				btnZin.Enabled = false;
			}
			if (zoomlevel == 19 && mode == 1)
			{
				btnZout.Enabled = false;
			}
			if (zoomlevel == 16 && mode == 0)
			{
				btnZout.Enabled = false;
			}
			timer2.Enabled = false;
			drawPts();
			this.Refresh();
		}
		/// <summary>
		/// Online, this moves utmpt one tile north and fetches again. Offline, it moves from a
		/// bottom section (2 or 3) to the top section above it, and because there are only two
		/// section rows, North is then disabled. Afterwards timers, the moving marker and buildings
		/// are cleared and Animate stays disabled until paintPoints enables it again.
		/// </summary>
		private void btnN_Click(object sender, System.EventArgs e)
		{
			utmpt.Y+=100*Math.Pow(2,(zoomlevel-9));
			zInOut = true;
			if (caller.mode == PlaceDlg.MODE.ONLINE)
			{
				getJpegOnline();
			}
			else if (section ==2 || section ==3)
			{ 
				section-=2;
				btnN.Enabled = false;
				btnS.Enabled = true;
				getJpegOffline();
			}
			zInOut = false;
			timer1.Enabled = false;
			timer2.Enabled = false;
			if (uc != null)
			{
				this.Controls.Remove(uc);
			}
			button1.Enabled = false;
			remBuildings();
		}
		/// <summary>
		/// Offline, section 0 becomes 1 and section 2 becomes 3, so East is disabled and West
		/// enabled.
		/// </summary>
		private void btnE_Click(object sender, System.EventArgs e)
		{
			utmpt.X+=100*Math.Pow(2,(zoomlevel-9));
			zInOut = true;
			if (caller.mode == PlaceDlg.MODE.ONLINE)
			{
				getJpegOnline();
			}
			else if (section ==0 || section ==2)
			{ 
				section++;
				btnE.Enabled = false;
				btnW.Enabled = true;
				getJpegOffline();
			}
			zInOut = false;
			timer1.Enabled = false;
			timer2.Enabled = false;
			if (uc != null)
			{
				this.Controls.Remove(uc);
			}
			button1.Enabled = false;
			remBuildings();
		}
		/// <summary>
		/// Offline, section 0 becomes 2 and section 1 becomes 3.
		/// </summary>
		private void btnS_Click(object sender, System.EventArgs e)
		{
			utmpt.Y-=100*Math.Pow(2,(zoomlevel-9));
			zInOut = true;
			if (caller.mode == PlaceDlg.MODE.ONLINE)
			{
				getJpegOnline();
			}
			else if (section ==0 || section ==1)
			{ 
				section+=2;
				btnS.Enabled = false;
				btnN.Enabled = true;
				getJpegOffline();
			}
			zInOut = false;
			timer1.Enabled = false;
			timer2.Enabled = false;
			if (uc != null)
			{
				this.Controls.Remove(uc);
			}
			button1.Enabled = false;
			remBuildings();

		}
		/// <summary>
		/// Offline, section 1 becomes 0 and section 3 becomes 2.
		/// </summary>
		private void btnW_Click(object sender, System.EventArgs e)
		{
			utmpt.X-=100*Math.Pow(2,(zoomlevel-9));
			zInOut = true;
			if (caller.mode == PlaceDlg.MODE.ONLINE)
			{
				getJpegOnline();
			}
			else if (section ==1 || section ==3)
			{ 
				section--;
				btnW.Enabled = false;
				btnE.Enabled = true;
				getJpegOffline();
			}
			zInOut = false;
			timer1.Enabled = false;
			timer2.Enabled = false;
			if (uc != null)
			{
				this.Controls.Remove(uc);
			}
			button1.Enabled = false;
			remBuildings();
		}

		/// <summary>
		/// A higher zoomlevel gives a larger scale, so "-" adds one. For example, in mode 0 going
		/// from 15 to 16 disables zoom-out, and leaving 10 for 11 enables zoom-in again. Offline
		/// mode reloads the same files.
		/// </summary>
		private void btnZout_Click(object sender, System.EventArgs e)
		{
			zoomlevel ++;
			trackBar1.Value = zoomlevel - 10;
			if (zoomlevel == 19 && mode ==1)
			{
				btnZout.Enabled = false;
			}
			if (zoomlevel == 16 && mode ==0)
			{
				btnZout.Enabled = false;
			}
			if (zoomlevel == 11 && mode ==0)
			{
				btnZin.Enabled = true;
			}
			if (zoomlevel == 12 && mode ==1)
			{
				btnZin.Enabled = true;
			}
			zInOut = true;
			if (caller.mode == PlaceDlg.MODE.ONLINE)
			{
				getJpegOnline();
			}
			else
			{
				getJpegOffline();
			}
			zInOut = false;
			timer1.Enabled = false;
			timer2.Enabled = false;
			if (uc != null)
			{
				this.Controls.Remove(uc);
			}
			button1.Enabled = false;
			button2.Enabled = false;
			currentZoom = zoomlevel;
			remBuildings();
		}

		/// <summary>
		/// Mirror of btnZout_Click: one level lower. For example, in mode 1 reaching 11 disables
		/// zoom-in, and dropping to 18 enables zoom-out.
		/// </summary>
		private void btnZin_Click(object sender, System.EventArgs e)
		{
			zoomlevel --;
			trackBar1.Value = zoomlevel - 10;
			if (zoomlevel == 10 && mode ==0)
			{
				btnZin.Enabled = false;
			}
			if (zoomlevel == 11 && mode ==1)
			{
				btnZin.Enabled = false;
			}
			if (zoomlevel == 15 && mode ==0)
			{
				btnZout.Enabled = true;
			}
			if (zoomlevel == 18 && mode ==1)
			{
				btnZout.Enabled = true;
			}
			zInOut = true;
			if (caller.mode == PlaceDlg.MODE.ONLINE)
			{
				getJpegOnline();
			}
			else
			{
				getJpegOffline();
			}
			zInOut = false;
			timer1.Enabled = false;
			timer2.Enabled = false;
			if (uc != null)
			{
				this.Controls.Remove(uc);
			}
			button1.Enabled = false;
			button2.Enabled = false;
			currentZoom = zoomlevel;
			remBuildings();
		}
		/// <summary>
		/// Takes this locator out of the caller's list of open locators.
		/// </summary>
		private void closeEvent(object sender, System.EventArgs e)
		{
			caller.locators.Remove(this);
		}
		/// <summary>
		/// Sets the shared theme and clamps the shared zoom into that theme's range; for example,
		/// mode 1 with zoomlevel 10 becomes 11. Locators loaded afterwards read the new values.
		/// </summary>
		public static void setMode(int m)
		{
			mode = m;
			if (mode == 0)
			{
               
				if (zoomlevel < 10)
				{
					zoomlevel = 10;
				}
				if (zoomlevel > 16)
				{
					zoomlevel = 16;
				}
			}
			if (mode == 1)
			{
	
				if (zoomlevel < 11)
				{
					zoomlevel = 11;
				}
				if (zoomlevel > 19)
				{
					zoomlevel = 19;
				}
			}
		}
		public static int getMode()
		{
			return mode;
		}
        public void OnMove(object sender, System.EventArgs e) {
		}
        public void MoveBox(int x, int y) {
		}
		/// <summary>
		/// Maps each dot to pixels by linear interpolation across one tile's bounds: the online
		/// upper-left tile's metadata, or dc[section] offline. For example, a longitude halfway
		/// between the west and east bounds gives x = 32 + 0.5*200 = 132. Points in the other three
		/// tiles fall beyond 232, and anything outside the mosaic becomes (-1,-1). It returns early
		/// when dots is null, leaving points as it was.
		/// </summary>
		public void drawPts()
		{
			try {
				
                if (dots == null) return;
				points = new Point[dots.Length+1];
				if (drawimage)
				{
					double coords;
					LonLatPt convertedPt;
					int index, locX,locY;
					for (index = 0; index < points.Length - 1; index++)
					{
						if (dots[index] == null)
						{
							points[index] = new Point();
						}
						else
						{
							convertedPt = new LonLatPt ();
							convertedPt.Lat = dots[index].latitude;
							if (dots[index].NSDir == "S")
							{
								convertedPt.Lat *= -1.0;
							}
							convertedPt.Lon = dots[index].longitude;
							if (dots[index].EWDir == "W")
							{
								convertedPt.Lon *= -1.0;
							}
							// The latitude denominator is negative (south bound minus north
							// bound), so a larger latitude gives a smaller y. A latitude equal to
							// the south bound lands on y = 40 + 200 = ym.
							if (this.caller.mode == PlaceDlg.MODE.ONLINE)
							{
								coords = ((convertedPt.Lon - tm.NorthWest.Lon) * (xm - x0)) / (tm.NorthEast.Lon - tm.NorthWest.Lon) + 
									x0;
								locX = (int)coords;
								coords = ((convertedPt.Lat - tm.NorthWest.Lat) * (ym - y0)) / (tm.SouthWest.Lat - tm.NorthWest.Lat) + 
									y0;
								locY = (int)coords;
							}
							else
							{
								coords = ((convertedPt.Lon - dc[section].NWLon) * (xm - x0)) / (dc[section].NELon - dc[section].NWLon) + 
									x0;
								locX = (int)coords;
								coords = ((convertedPt.Lat - dc[section].NWLat) * (ym - y0)) / (dc[section].SWLat - dc[section].NWLat) + 
									y0;
								locY = (int)coords;
							}
							if(coordsinbounds(locX,locY)==0)
							{
								
								points[index].X = locX;
								points[index].Y = locY;
							}
							else
							{
								points[index].X = -1;
								points[index].Y = -1;
							}

						}
						
					}
					// The current markers are removed so the next paint builds them again from the
					// new points.
					for (index = 0 ; index < ucArray.Count ; index ++)
					{	
						Controls.Remove((UserControl)ucArray[index]);
					}
					ucArray.Clear();
				}
			}
			catch (Exception x)
			{
				caller.PSB.Panels[1].Text = x.Source+ "\n" + x.Message+"\n" + x.TargetSite+"\n"+x.InnerException+"\n\n" ;
			}
		}
		/// <summary>
		/// Fetches the four tiles around utmpt, one tile offset apart; at zoomlevel 12 the offset
		/// is 100*2^3 = 800. The order is upper-right, lower-right, lower-left and then upper-left.
		/// Because the upper-left tile comes last, tm ends up holding its metadata, which drawPts,
		/// paintPoints, getlon and getlat use. The caller's progress bar advances at each step and
		/// is reset to 0 at the end.
		/// </summary>
		private void getJpegOnline()
		{
			UtmPt entryPt = utmpt;
			try 
			{
				caller.PSB.UpdateValue(caller.pan,0);
				Scale scale;
				Theme theme;
				scale=(Scale)zoomlevel;
				theme=(Theme)mode;
			
				// One tile east gives the upper-right tile.
				utmpt.X +=100*(Math.Pow(2,(zoomlevel-9)));
				curPt = ts.ConvertUtmPtToLonLatPt (utmpt);
				tm = ts.GetTileMetaFromLonLatPt (curPt, theme, scale);

				image1 = ts.GetTile(tm.Id);
				caller.PSB.UpdateValue(caller.pan,15);
				MemoryStream stream1 = new MemoryStream();
				stream1.Write(image1, 0, image1.Length);
				bitmap2 = new Bitmap (stream1);
				caller.PSB.UpdateValue(caller.pan,25);
				// One tile south of that gives the lower-right tile.
				utmpt.Y -=100*(Math.Pow(2,(zoomlevel-9)));
				curPt = ts.ConvertUtmPtToLonLatPt (utmpt);
				tm = ts.GetTileMetaFromLonLatPt (curPt, theme, scale);

				image1 = ts.GetTile(tm.Id);
				caller.PSB.UpdateValue(caller.pan,35);
				stream1 = new MemoryStream();
				stream1.Write(image1, 0, image1.Length);
				bitmap4 = new Bitmap (stream1);
				caller.PSB.UpdateValue(caller.pan,50);
				
				// One tile west gives the lower-left tile.
				utmpt.X -=100*(Math.Pow(2,(zoomlevel-9)));
				curPt = ts.ConvertUtmPtToLonLatPt (utmpt);
				tm = ts.GetTileMetaFromLonLatPt (curPt, theme, scale);

				image1 = ts.GetTile(tm.Id);
				caller.PSB.UpdateValue(caller.pan,65);
				stream1 = new MemoryStream();
				stream1.Write(image1, 0, image1.Length);
				bitmap3 = new Bitmap (stream1);
				caller.PSB.UpdateValue(caller.pan,75);
				drawimage = true;

				// utmpt is put back to the value saved on entry so that panning does not drift; a
				// failed fetch puts it back in the catch below.
				utmpt = entryPt;
				curPt = ts.ConvertUtmPtToLonLatPt (utmpt);
				tm = ts.GetTileMetaFromLonLatPt (curPt, theme, scale);

				image1 = ts.GetTile(tm.Id);
				caller.PSB.UpdateValue(caller.pan,85);
				stream1 = new MemoryStream();
				stream1.Write(image1, 0, image1.Length);
				
				bitmap1 = new Bitmap (stream1);
				caller.PSB.UpdateValue(caller.pan,90);
				drawPts();
				
				caller.PSB.UpdateValue(caller.pan,100);
				Invalidate();
				caller.PSB.UpdateValue(caller.pan,0);
			}
			catch (Exception x) {
				utmpt = entryPt;
				caller.PSB.Panels[1].Style = StatusBarPanelStyle.Text ;
				caller.PSB.Panels[1].Text = x.ToString() + "getJpegOnline \n";
			}
		}

		/// <summary>
		/// Draws the four tiles at the corners of the 200-pixel grid, then overlays the points
		/// unless searchD is set. Nothing is drawn until a tile set has loaded.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			if (drawimage)
			{
				try
				{
					Graphics g = e.Graphics;
					g.DrawImage (bitmap1, x0, y0);
					g.DrawImage (bitmap2, xm, y0);
					g.DrawImage (bitmap3, x0, ym);
					g.DrawImage (bitmap4, xm, ym);
					if (Globalgraph == null)
					{
						Globalgraph = g;
					}
					if (!searchD)
						paintPoints(g);

				}
				catch (System.Runtime.InteropServices.ExternalException ee)
				{
					caller.PSB.Panels[1].Text = ee.HelpLink+" \n"+ee.ErrorCode+"\n"+ee.InnerException+"\n";
				}
				catch (Exception x)
				{
					caller.PSB.Panels[1].Text  = "__onpaint__"+x.Message;
				}
			}
		}
		/// <summary>
		/// Places a small marker control and a tooltip for each visible, non-hidden dot, and draws
		/// an arrow to the next point when that point is on the map. It builds the user checkbox
		/// list once and places buildings when that layer is on. Finally it enables Animate.
		/// </summary>
		public void paintPoints(Graphics graph)
		{
			try
			{
				int index, locX,locY, lineX, lineY;
				// The old markers are removed only after the new ones stand: removing them first
				// uncovers the form, which paints again without end.
				ArrayList oldMarkers = ucArray;
				ucArray = new ArrayList();
				for (index = 0; index < points.Length; index++)
				{
					// The colour changes every 10 entries and the sequence wraps after 10 colours.
					// For example, index 25 gives userColors[2] and index 105 gives userColors[0].
					// This assumes each user owns a block of 10 consecutive entries in dots.
					Pen p =new Pen(userColors[index/10 %10], 1);
					AdjustableArrowCap bigArrow = new AdjustableArrowCap(3, 3);
					p.CustomEndCap = bigArrow;
					// Empty points (null dots) and (-1,-1) off-map points get no marker.
					if (!points[index].IsEmpty)
					{
						
						if (points[index].X== -1 && points[index].Y == -1)
						{
	
						}
						else
						{
							// A user is hidden by the name without its first character, which is
							// the same form changeUC adds to hiddenUsers.
							if (hiddenUsers !=null && dots[index] != null && dots[index].name != null && 
								!hiddenUsers.Contains(dots[index].name.Trim().Remove(0,1)))
							{
								UserControl uc = new UserControl();
								uc.Location = new System.Drawing.Point (points[index].X -2, points[index].Y-2);
								uc.Size = new System.Drawing.Size(4,4);
								uc.ForeColor = userColors[index/10 %10];
								uc.BackColor = userColors[index/10 %10];
								uc.Tag = dots[index].name;
								uc.MouseEnter += new EventHandler(showHand);
								uc.MouseLeave += new EventHandler(noHand);
								this.Controls.Add(uc);
								uc.BringToFront();
								ucArray.Add(uc);
								this.toolTip1.SetToolTip
									(uc, dots[index].name.Substring(1) + "\nLocation : " + dots[index].latitude + "," +
									dots[index].longitude + " at time : " + dots[index].time);
								// Only an on-map next point gets a connecting arrow.
								if ((index+1) < points.Length && points[index].X != -1 && points[index].Y != -1 && !points[index+1].IsEmpty && 
									points[index+1].X > 0 && points[index+1].Y > 0)
								{
									graph.DrawLine(p, points[index], points[index+1]);
								}
							}
							
						}
					}
				}
				foreach (UserControl oldMarker in oldMarkers)
				{
					Controls.Remove(oldMarker);
				}
				// Built only once, with one checkbox per block of 10 entries. index sets the row
				// and steps by 10, so rows are 25 pixels apart; a block whose first entry is null
				// takes back its step. For example, blocks at 0 and 20 with block 10 null give
				// rows at y 120 and 145.
				if (!usersDisp)
				{
					index = 0;
					for (int i = 0 ; i < dots.Length ; )
					{
						if (dots[i]!=null)
						{
							CheckBox a = new CheckBox ();
							Label l = new Label();
							a.Location = new Point (475, 120 + (int)(index*2.5));
							a.Checked = true;
							// numChecked counts checked users. Once more than one is checked, the
							// single-user layers Arrows and Dot Waypoints are turned off.
							numChecked ++;
							
							if (numChecked > 1)
							{
								if (!menuItem5.Checked && !menuItem6.Checked)
								{
									menuItem7.Checked = true;
								}
								menuItem3.Checked = false;
								menuItem4.Checked = false;
							}
							a.CheckStateChanged += new EventHandler(changeUC);
							chkBxs.Add(a);
							UserControl uc = new UserControl();
							uc.Location = new Point (494, 127 + (int)(index*2.5));
							uc.Size = new Size (9,9);
							uc.ForeColor = userColors[i/10 %10];
							uc.BackColor = userColors[i/10 %10];
							this.Controls.Add(uc);
							uc.BringToFront();
							l.Location = new Point (510, 125 + (int)(index*2.5));
							l.AutoSize = true;
							l.Name = "lbl"+i;
							a.Text = "    " + dots[i].name.Trim().Remove(0,1);
							this.Controls.Add(l);
							this.Controls.Add(a);
							groupBox1.SendToBack();
						}
						else
						{
							index-=10;
						}
						usersDisp = true;
						i+=10;
						index+=10;
					}
				}

				// Each building's start and end points are mapped to pixels with the same
				// interpolation as drawPts. The building fills the rectangle from the start point
				// to the end point plus 2, and it is placed only when both corners lie inside the
				// mosaic.
				if (menuItem5.Checked && tourBld !=null)
				{
					if (tourBld.Count > 0)
					{
						int NoBLDG = Bld.Count;
						for(int j =0 ; j < NoBLDG ; j++)
						{
							Building myBLDG = (Building)Bld[j];
							AlertInfo inf = myBLDG.info;
							LonLatPt convertedPt = new LonLatPt();
							convertedPt.Lat = inf.slat;
							if (inf.slatdir == 'S')
							{
								convertedPt.Lat *= -1.0;
							}
							convertedPt.Lon = inf.slongi;
							if (inf.slongidir == 'W')
							{
								convertedPt.Lon *= -1.0;
							}
							if (this.caller.mode == PlaceDlg.MODE.ONLINE)
							{
								lineX = (int)(((convertedPt.Lon - tm.NorthWest.Lon) * (xm - x0)) /
									(tm.NorthEast.Lon - tm.NorthWest.Lon) + x0);
								lineY = (int)(((convertedPt.Lat - tm.NorthWest.Lat) * (ym - y0)) /
									(tm.SouthWest.Lat - tm.NorthWest.Lat) + y0);
							}
							else
							{
								lineX = (int)(((convertedPt.Lon - dc[section].NWLon) * (xm - x0)) /
									(dc[section].NELon - dc[section].NWLon) + x0);
								lineY = (int)(((convertedPt.Lat - dc[section].NWLat) * (ym - y0)) /
									(dc[section].SWLat - dc[section].NWLat) + y0);
							}
							convertedPt.Lat = inf.elat;
							if (inf.elatdir == 'S')
							{
								convertedPt.Lat *= -1.0;
							}
							convertedPt.Lon = inf.elongi;
							if (inf.elongidir == 'W')
							{
								convertedPt.Lon *= -1.0;
							}
							if (this.caller.mode == PlaceDlg.MODE.ONLINE)
							{
								locX = (int)(((convertedPt.Lon - tm.NorthWest.Lon) * (xm - x0)) /
									(tm.NorthEast.Lon - tm.NorthWest.Lon) + x0);
								locY = (int)(((convertedPt.Lat - tm.NorthWest.Lat) * (ym - y0)) /
									(tm.SouthWest.Lat - tm.NorthWest.Lat) + y0);
							}
							else
							{
								locX = (int)(((convertedPt.Lon - dc[section].NWLon) * (xm - x0)) /
									(dc[section].NELon - dc[section].NWLon) + x0);
								locY = (int)(((convertedPt.Lat - dc[section].NWLat) * (ym - y0)) /
									(dc[section].SWLat - dc[section].NWLat) + y0);
							}
							locY+=2;
							locX+=2;
							if (coordsinbounds(locX,locY)==0 && coordsinbounds(lineX,lineY)==0)
							{
								Rectangle rect = new Rectangle (lineX, lineY, locX-lineX, locY-lineY);
								myBLDG.Visible = true;
								myBLDG.Bounds = rect;
								myBLDG.uc = uc;
								// Placed again on every paint pass: building_Paint stays attached once.
								myBLDG.Paint -= new PaintEventHandler(myBLDG.building_Paint);
								myBLDG.Paint += new PaintEventHandler(myBLDG.building_Paint);

								if (!Controls.Contains (myBLDG))
								{
									Controls.Add(myBLDG);
								}
							}
						}
					}
				}
				// Re-enables Animate, which every pan, zoom and Go disables.
				button1.Enabled = true;
			}
			
			catch (Exception e)
			{
				caller.PSB.Panels[1].Style = StatusBarPanelStyle.Text ;
				caller.PSB.Panels[1].Text = e.ToString()+ " paintrpoints\n\n";
			}
		}
		/// <summary>
		/// Detaches each building from its marker and takes it off the form. The Building objects
		/// stay in Bld.
		/// </summary>
		private void remBuildings()
		{
			try
			{
				for (int i=0; i < Bld.Count ; i++)
				{
					Building myBLDG = (Building)Bld[i]; 
					myBLDG.uc = null;
					Controls.Remove (myBLDG);
				}

			}
			catch(Exception)
			{
				caller.PSB.Panels[1].Text= "REmBuildings\n\n";
			}
		}
		/// <summary>
		/// Adds a building for each entry up to the first null. A non-numeric user is recorded as
		/// 0. When ucArray is empty, ucArray[0] throws, and the catch then creates the building
		/// with user "0".
		/// </summary>
		public void addBuildings(AlertInfo[] alt)
		{
			try
			{
			menuItem5.Checked = true;
			tourBld = new ArrayList();
			tourBldUserAction = new ArrayList ();
			for (int j =0 ; j < alt.Length ; j++)
			{
				if (alt[j] == null)
					break;
				tourBld.Add (alt[j].info.Trim());
				try {
					tourBldUserAction.Add (int.Parse(alt[j].user));
				}
				catch (Exception) {
					tourBldUserAction.Add (0);
				}
				
				Building myBLDG;
				if (ucArray != null)
				{
					try 
					{
						if (ucArray[0] != null)
						{
							myBLDG = new Building ((UserControl)ucArray[0], alt[j].info.Trim(), this, alt[j].qid, alt[j].user);
						}
						else
						{
							myBLDG = new Building (alt[j].info.Trim(), this, alt[j].qid, alt[j].user);				
						}
					} catch (Exception)
					{
						myBLDG = new Building (alt[j].info.Trim(), this, alt[j].qid, "0");				
					}
				}
				else
				{
					myBLDG = new Building (alt[j].info.Trim(), this, alt[j].qid, "0");				
				}
				myBLDG.info = alt[j];
				myBLDG.MouseEnter += new EventHandler (showHand);
				myBLDG.MouseLeave += new EventHandler (noHand);
				myBLDG.MouseUp +=new MouseEventHandler (popUpGoThere);
				myBLDG.Text = alt[j].target.Trim();
				this.toolTip1.SetToolTip
					(myBLDG, alt[j].info.Trim());
				myBLDG.Visible = true;
				Bld.Add (myBLDG);
				Controls.Add (myBLDG);
			}
			}
			catch (Exception e)
			{
				caller.PSB.Panels[1].Text= e.Message+"AddBuildings\n\n";
			}
		}
		/// <summary>
		/// Clears the building lists and turns the Buildings layer off.
		/// </summary>
		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			tourBld.Clear();
			tourBldUserAction.Clear();
			menuItem5.Checked = false;
		}
		/// <summary>
		/// Unchecking a user removes all that user's markers and hides the user; when no users are
		/// left, the final-location blink stops. Checking a user takes the first matching name out
		/// of hiddenUsers, and with more than one user checked it falls back to the Default layer.
		/// Refresh then paints the markers again for users who are not hidden.
		/// </summary>
		private void changeUC(object sender, EventArgs e)
		{
			CheckBox box = (CheckBox)(sender);
			if (!box.Checked)
			{
				int firstMarker = 1;
				numChecked --;
				// Every marker for the unchecked user is removed. The name is only added to
				// hiddenUsers once, which stops paintPoints from recreating those markers.
				for (int i = 0 ; i < ucArray.Count ; i++)
				{
					UserControl uc = (UserControl)ucArray[i];
					string name = uc.Tag.ToString().Trim().Remove(0,1);
					if (name.Trim() == box.Text.Trim())
					{
						if (firstMarker == 1)
						{
							hiddenUsers.Add (name);
							firstMarker = 0;
							timer2.Enabled = false;
							putDefault();
						}
						Controls.Remove (uc);
					}
				}
				// With no users checked, there is nothing for Final Location to blink.
				if (numChecked == 0)
				{
					timer2.Enabled = false;
					menuItem6.Checked = false;
					putDefault();
					if (uc != null)
						Controls.Remove (uc);
				}
			}
			else
			{
				// The count is taken before the loop because the loop removes at most one name and
				// then breaks.
				int f = hiddenUsers.Count;
				numChecked ++;
				if (numChecked > 1)
				{
					if (!menuItem5.Checked && !menuItem6.Checked)
					{
						menuItem7.Checked = true;
					}
					menuItem3.Checked = false;
					menuItem4.Checked = false;
					timer2.Enabled = false;
					if (uc != null)
						Controls.Remove (uc);
					menuItem6.Checked = false;
					menuItem7.Checked = true;
				}
				for (int i = 0 ; i < f ; i++)
				{
					if (hiddenUsers[i] != null)
					{
						if(hiddenUsers[i].ToString() == box.Text.Trim())
						{
							hiddenUsers.RemoveAt(i);
							break;
						}
					}
				}
				if (numChecked == 1)
				{
					putDefault();
				}
			}
			this.Refresh();
		}
		/// <summary>
		/// A right-click opens the building's context menu at the click position.
		/// </summary>
		private void popUpGoThere(object sender, MouseEventArgs e)
		{
			Building myBLDG = (Building)sender;
			if (e.Button.Equals(MouseButtons.Right))
			{
				myBLDG.contextMenu1.Show(myBLDG, new Point(e.X, e.Y));
			}
		}
		private void showHand(object sender, EventArgs e)
		{
			this.Cursor = System.Windows.Forms.Cursors.Hand;
		}
		private void noHand(object sender, EventArgs e)
		{
			this.Cursor = System.Windows.Forms.Cursors.Arrow;
		}
		private void buildingClick(object sender, EventArgs e)
		{
			MessageBox.Show (" YOu clicked on a building ");
		}
		public static UtmPt getUTM()
		{
			return utmpt;
		}
		/// <summary>
		/// Inverse of drawPts' x mapping using the online tile metadata, negated so that a western
		/// longitude comes out positive, matching the 'W' that accept_Click attaches. For example,
		/// x = 132 gives the midpoint between the tile's west and east longitudes, negated.
		/// </summary>
		private double getlon (int x)
		{
			
			return (((x - x0)* (tm.NorthEast.Lon - tm.NorthWest.Lon) / (xm - x0)) + tm.NorthWest.Lon)*-1.0;
		}
		/// <summary>
		/// Inverse of drawPts' y mapping: y = 40 gives the tile's north latitude.
		/// </summary>
		private double getlat (int y)
		{
			return (((y - y0)*(tm.SouthWest.Lat - tm.NorthWest.Lat) / (ym - y0)) + tm.NorthWest.Lat);
		}
		/// <summary>
		/// Returns 0 inside the mosaic, which runs from (32,40) to (432,440); 1 when x is inside
		/// but y is not; and 2 when x is outside. Callers here only test for 0.
		/// </summary>
		private int coordsinbounds (int x, int y)
		{
			if (x >= x0 && y >= y0 && x <= 2*xm-x0 && y <= 2*ym - y0)
				return 0;
			else if (x >=x0 && x <= 2*xm-x0)
				return 1;
			else
				return 2;
		}
		/// <summary>
		/// A drag starts only inside the map, but OnMouseUp records its end wherever the button is
		/// released.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (coordsinbounds (e.X,e.Y) == 0)
			{
				mousedown = true;
				xstart = e.X;
				ystart = e.Y;
			}
		}
		protected override void OnMouseUp(MouseEventArgs e)
		{
			mousedown = false;
			xend = e.X;
			yend = e.Y;
		}
		private void textBox1_TextChanged(object sender, System.EventArgs e)
		{
		
		}
		/// <summary>
		/// With one user checked, this finds the last entry of the user whose marker is first in
		/// ucArray, meaning an entry followed by the array end, a null, or a name starting with
		/// '0'. It then blinks a 7x7 red marker on that entry's point.
		/// </summary>
		private void timer2_Tick(object sender, System.EventArgs e)
		{
			int i = 0 ;
			if (numChecked == 1)
			{
				int found = 0;
				for (i=0 ; i < dots.Length ; i++)
				{
					if (dots[i]!= null && dots[i].name != null)
					{
						if (i == dots.Length-1 || dots[i+1] == null || dots[i+1].name[0] == '0')
						{
							if (((UserControl) ucArray[0]).Tag.ToString().Substring(1).Equals (dots[i].name.Substring(1)))
							{
								found = 1;
								break;
							}
						}
					}
				}
				if (found == 0 || dots[i] == null || dots[i].name == null)
					return;
				// blinkHidden alternates on each tick: one tick removes the red marker and the next
				// draws it again, so the final location blinks once a second.
				if (blinkHidden == 0)
				{
					if (uc != null)
					{
						Controls.Remove (uc);
						this.Refresh();
					}
					blinkHidden =1; 
					return;
				}
				if (uc != null)
					Controls.Remove (uc);
				uc = new UserControl();
				uc.Location = new System.Drawing.Point (points[i].X -4, points[i].Y-4);
				uc.Size = new System.Drawing.Size(7,7);
				uc.ForeColor = System.Drawing.Color.Red;
				uc.BackColor = System.Drawing.Color.Red;
				Controls.Add(uc);
				uc.BringToFront();
				blinkHidden = 0;
			}
		}

		/// <summary>
		/// Each tick draws one step of the path: an arrow to the next point if Arrows is on, and a
		/// cyan square if Dot Waypoints is on. The Graphics comes from CreateGraphics and is not
		/// kept, so the next paint wipes these drawings. At the empty terminator slot it stops and
		/// repaints to clear them.
		/// </summary>
		private void timer1_Tick(object sender, System.EventArgs e)
		{
			/* Paint the next point. */
			Graphics graph = CreateGraphics();
			if (graph != null)
			{
				Pen p = new Pen(Color.Yellow, 1);
				AdjustableArrowCap bigArrow = new AdjustableArrowCap(3, 3);
				p.CustomEndCap = bigArrow;
				try
				{

					int itemp = nextPaintPoint;
							
					if (nextPaintPoint < points.Length && !points[itemp].IsEmpty)
					{
						/* Added so you wont paint on the title bar if the user is in the top left hand corner.
						 */
						while (points[itemp].X <=0 && points[itemp].Y <= 0)
						{
							itemp++;
							nextPaintPoint++;

							if (points[itemp].IsEmpty)
							{
								timer1.Enabled = false;
								this.Refresh();
								nextPaintPoint = 0;
								lastPoint = -1;
								return;
							}
						}
						if (menuItem3.Checked)
						{
							if ((nextPaintPoint + 1 < points.Length))
							{
								if (!points[itemp+1].IsEmpty && points[itemp+1].X > 0 && 
									points[itemp+1].Y > 0)
								{
									graph.DrawLine(p, points[itemp], points[itemp+1]);
								}
							}
						}
						if (menuItem4.Checked)
						{
							graph.FillRectangle (Brushes.Cyan,
								points[itemp].X - 3,
								points[itemp].Y - 3,
								6,
								6);
						}
						lastPoint = itemp;
						
						nextPaintPoint++;
					}
					else
					{
						timer1.Enabled = false;
						this.Refresh();
						nextPaintPoint = 0;
						lastPoint = -1;
					}
				}
				catch (Exception x)
				{
					caller.PSB.Panels[1].Text = x.ToString() + " timer1_tick \n\n";
				}
				finally
				{
					bigArrow.Dispose();
					p.Dispose();
					graph.Dispose();
				}
			}

		}

		/// <summary>
		/// With Arrows or Dot Waypoints on and one user checked, timer1 starts at the first entry
		/// of that user's block of 10. With no such layer, the single marker walks the offsets in
		/// b.txt on a worker thread. Clicking while it runs aborts the thread.
		/// </summary>
		private void button1_Click(object sender, System.EventArgs e)
		{
			if (menuItem3.Checked || menuItem4.Checked)
			{
				if (numChecked == 1)
				{
					timer1.Enabled = true;
					button1.Enabled = false;
					nextPaintPoint = 0;
					for (int i =0 ; i < dots.Length ; i+=10)
					{
						if (dots[i]!= null && dots[i].name != null)
						{
							if (((UserControl) ucArray[0]).Tag.ToString().Substring(1).Equals (dots[i].name.Substring(1)))
							{
								nextPaintPoint = i;
								break;
							}
						}
					}
				}
				else if (numChecked > 1)
				{
					MessageBox.Show ("This feature can be used on one user at a time.\n Please select one user and uncheck the r "+(numChecked-1));
				}
			}
			else if (numChecked == 1 && caller != null)
			{
				if (mv == null || !mv.IsAlive)
				{
					if (ucArray.Count == 1)
					{
						uc = (UserControl)ucArray[0];
						myPos = uc;
						// Taking the marker out of ucArray keeps paintPoints from removing it
						// while it moves.
						ucArray.RemoveAt(0);
						string path = System.Windows.Forms.Application.ExecutablePath;
						path = path.Substring(0,path.LastIndexOf(Path.DirectorySeparatorChar));
						FileStream fs = new FileStream(Path.Combine(path, "b.txt"), FileMode.Open, FileAccess.Read);
						StreamReader sr = new StreamReader(fs);
						string read;
						read = sr.ReadLine();
						X = new ArrayList(5);
						Y = new ArrayList(5);
						int m =0;
						while (read != null)
						{
							
							// A line such as "5 -3" is split after the first space into "5 " and
							// "-3"; int.Parse accepts the trailing space.
							m = read.IndexOf(' ') + 1;
							X.Add (read.Substring (0,m));
							Y.Add (read.Substring (m));
							read = sr.ReadLine();
						}
						sr.Close();
						fs.Close();
						mv = new Thread (new ThreadStart (movePoint));
						mv.Start();
						return;
					}
				}
				if (mv != null)
				{
					mv.Abort();
					mv = null;
				}
			}
		}

		/// <summary>
		/// This runs on a worker thread; every 300 ms it has the form's thread move the marker by
		/// the next offset. It is stopped by Abort in button1_Click and in Dispose.
		/// </summary>
		private void movePoint()
		{
			for (int i =0 ; i < X.Count ; i++)
			{
				System.Threading.Thread.Sleep (300);
				// Invoke waits for the form thread, so the captured i still holds this step's
				// value when the delegate runs.
				this.Invoke(new MethodInvoker(delegate { uc.Location = new Point (uc.Location.X + int.Parse((string)X[i]), uc.Location.Y + int.Parse((string)Y[i])); }));
			}
			this.Invoke(new MethodInvoker(uc.Invalidate));
		}

		private void groupBox1_Enter(object sender, System.EventArgs e)
		{
		
		}
		/// <summary>
		/// Toggles Arrows. Turning it on unchecks Default; putDefault checks Default again if every
		/// layer ends up off.
		/// </summary>
		private void menuItem3_Click(object sender, System.EventArgs e)
		{
			if (menuItem3.Checked)
			{
				menuItem3.Checked = false;
				timer2.Enabled = false;
			}
			else
			{
				menuItem3.Checked = true;
				menuItem7.Checked = false;
			}
			putDefault();
		}

		/// <summary>
		/// Final Location needs exactly one checked user. It starts the one-second blink in
		/// timer2_Tick.
		/// </summary>
		private void menuItem6_Click(object sender, System.EventArgs e)
		{
			if (menuItem6.Checked)
			{
				menuItem6.Checked = false;
				if (uc != null)
				{
					this.Controls.Remove(uc);
				}
				timer2.Enabled = false;
			}
			else if (numChecked == 1)
			{
				menuItem6.Checked = true;
				timer2.Interval = 1000;
				timer2.Enabled = true;
				menuItem7.Checked = false;
			}
			else
			{
				MessageBox.Show ("This feature can be used on one user at a time.\n Please select one user and uncheck the r "+(numChecked-1));
			} 
			putDefault();
		}

		/// <summary>
		/// Toggles Dot Waypoints. Turning it off also ends Final Location.
		/// </summary>
		private void menuItem4_Click(object sender, System.EventArgs e)
		{
			if (menuItem4.Checked)
			{
				menuItem4.Checked = false;
				menuItem6.Checked = false;
				timer2.Enabled = false;
			}
			else
			{
				menuItem4.Checked = true;
				LayerCheckCount++;
				menuItem7.Checked = false;
			}
			putDefault();
		}

		/// <summary>
		/// Choosing Default while it is unchecked clears every other layer, the blink, the moving
		/// marker and the buildings. Clicking it while it is already checked changes nothing.
		/// </summary>
		private void menuItem7_Click(object sender, System.EventArgs e)
		{
			if (!menuItem7.Checked)
			{
				menuItem7.Checked = true;
				menuItem3.Checked = false;
				menuItem4.Checked = false;
				menuItem5.Checked = false;
				menuItem6.Checked = false;
				timer2.Enabled = false;
				if (uc != null)
				{
					this.Controls.Remove(uc);
				}
				remBuildings();
			}
			putDefault();
		}

		/// <summary>
		/// Applies the zoom already set by the trackbar, fetches the tiles and clears the overlays
		/// in the same way as the zoom buttons.
		/// </summary>
		private void button2_Click(object sender, System.EventArgs e)
		{
			zInOut = true;
			if (caller.mode == PlaceDlg.MODE.ONLINE)
			{
				getJpegOnline();
			}
			else 
			{ 
				getJpegOffline();
			}
			zInOut = false;
			timer1.Enabled = false;
			timer2.Enabled = false;
			if (uc != null)
			{
				this.Controls.Remove(uc);
			}
			button1.Enabled = false;
			remBuildings();
			currentZoom = zoomlevel;
			button2.Enabled = false;
			
		}

		/// <summary>
		/// The shared zoom changes at once, for example value 4 gives zoomlevel 14, but the tiles
		/// change only when Go is pressed. Go is enabled only while the value differs from the zoom
		/// on screen.
		/// </summary>
		private void trackBar1_Scroll(object sender, System.EventArgs e)
		{
			zoomlevel = trackBar1.Value + 10;
			if (currentZoom != zoomlevel)
			{
				button2.Enabled = true;
			}
			else
			{
				button2.Enabled = false;
			}
			btnZin.Enabled = true;
			btnZout.Enabled = true;
			if (trackBar1.Value == trackBar1.Minimum)
			{
				btnZin.Enabled = false;
			}
			else if (trackBar1.Value == trackBar1.Maximum)
			{
				btnZout.Enabled = false;
			}
		}

		/// <summary>
		/// Closes the form, and when it was opened from a QryDlg, empties all eight of its
		/// coordinate boxes.
		/// </summary>
		private void reject_Click(object sender, System.EventArgs e)
		{
			Close();
			if (selectCaller == null && qryCaller != null)
			{
				qryCaller.LonBox.Text = "";
				qryCaller.LonDirBox.Text = "";
				qryCaller.LatBox.Text = "";
				qryCaller.LatDirBox.Text = "";
				qryCaller.LonBox1.Text = "";
				qryCaller.LonDirBox1.Text = "";
				qryCaller.LatBox1.Text = "";
				qryCaller.LatDirBox1.Text = "";
			}
		}

		/// <summary>
		/// Turns the drag's start and end pixels into latitude and longitude through getlon and
		/// getlat. It hands them to SelectBuildings or QryDlg and always labels them N and W.
		/// </summary>
		private void accept_Click(object sender, System.EventArgs e)
		{
			double lon;
			double lat;
			lon = getlon (xstart);
			lat = getlat (ystart);
			double lon1;
			double lat1;
			lon1 = getlon (xend);
			lat1 = getlat (yend);
			if (selectCaller != null)
			{
				selectCaller.slat = lat;
				selectCaller.slon = lon;
				selectCaller.elat = lat1;
				selectCaller.elon = lon1;
				selectCaller.elatd = 'N';
				selectCaller.slatd = 'N';
				selectCaller.elond = 'W';
				selectCaller.slond = 'W';
				caller.PSB.Panels[1].Text = " Your Coordintes are : " + lat + " N  " + lon + " W\n" +
					lat1+" N  "  + lon1 + " W\n\n";
				caller.Cursor = Cursors.Arrow;
				Close();
			}
			else
			{
				qryCaller.LonBox.Text = lon.ToString();
				qryCaller.LonDirBox.Text = "W";
				qryCaller.LatBox.Text = lat.ToString();
				qryCaller.LatDirBox.Text = "N";
				qryCaller.LonBox1.Text = lon1.ToString();
				qryCaller.LonDirBox1.Text = "W";
				qryCaller.LatBox1.Text = lat1.ToString();
				qryCaller.LatDirBox1.Text = "N";
				MessageBox.Show (" Your Coordintes are : " + lat + " N  " + lon + " W\n" +
					lat1 + " N  "  + lon1 + " W" );
				caller.Cursor = Cursors.Arrow;
				Close();
			}
		}

		private void checkedListBox1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		
		}

		private void menuItem12_Click(object sender, System.EventArgs e)
		{
			remBuildings();
			this.addBuildings("ENGG");
		}
		/// <summary>
		/// Checks Default when no item under Layers is checked. Default counts too, so nothing
		/// changes while it is checked.
		/// </summary>
		private void putDefault()
		{
			int anyChecked = 0;
			for (int j = 0 ; j < menuItem2.MenuItems.Count ; j++)
			{
				if (menuItem2.MenuItems[j].Checked)
				{
					anyChecked = 1;
					break;
				}
			}
			if (anyChecked == 0)
			{
				menuItem7.Checked = true;
			}
		}

		/// <summary>
		/// Turning Buildings on fetches every building from the action service only in online mode;
		/// offline it only checks the item.
		/// </summary>
		private void menuItem5_Click(object sender, System.EventArgs e)
		{
			if (menuItem5.Checked)
			{
				menuItem5.Checked = false;
				timer2.Enabled = false;
				remBuildings();
			}
			else
			{
				menuItem5.Checked = true;
				LayerCheckCount++;
				menuItem7.Checked = false;
				if (caller.mode == PlaceDlg.MODE.ONLINE)
				{
					action a = new action();
					AlertInfo[] alt = a.allBuildings();
					addBuildings(alt);
				}
			}
			
			putDefault();
		}

		private void label4_Click(object sender, System.EventArgs e)
		{
		
		}

		private void menuItem10_Click(object sender, System.EventArgs e)
		{
			remBuildings();
			putDefault();
			this.Refresh();
			addBuildings("SCI");
		}

		private void menuItem11_Click(object sender, System.EventArgs e)
		{
			remBuildings();
			putDefault();
			this.Refresh();
			addBuildings("ENGG");
		}
		private void addBuildings(string tour)
		{
			
		}

		/// <summary>
		/// KeyPreview is on, so this form sees keys before its child controls do and shows each
		/// typed character.
		/// </summary>
		private void LocatorDlg_KeyPress(object sender, KeyPressEventArgs e)
		{
			MessageBox.Show (""+e.KeyChar);
		}

		private void LocatorDlg_KeyDown(object sender, KeyEventArgs e)
		{
		
			// Shows the key code of each key pressed in a message box.
			MessageBox.Show (e.KeyCode+"");

		}
	}
}
