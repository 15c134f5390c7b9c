/*
 * Shows a fixed dialog with two rows of boxes: latitude, its direction, longitude and its
 * direction. The first row holds one corner, and the boxes ending in 1 hold the other. Map asks
 * the main window to open a picking map. The boxes are public so other code can fill or read them.
 */
namespace PlaceClient
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	/// <summary>
	/// The query dialog: the two corners of an area, as latitude and longitude with their
	/// directions.
	/// </summary>
	public class QryDlg : System.Windows.Forms.Form
	{
		public System.Windows.Forms.TextBox LatBox;
		public System.Windows.Forms.TextBox LatDirBox;
		public System.Windows.Forms.TextBox LonBox;
		public System.Windows.Forms.TextBox LonDirBox;
		public System.Windows.Forms.TextBox LatBox1;
		public System.Windows.Forms.TextBox LatDirBox1;
		public System.Windows.Forms.TextBox LonBox1;
		public System.Windows.Forms.TextBox LonDirBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button btnMap;
		private PlaceDlg caller;

		public QryDlg(PlaceDlg p)
		{
			InitializeComponent();
			caller = p;
		}
		private void InitializeComponent()
		{
			this.LatBox = new System.Windows.Forms.TextBox();
			this.LatDirBox = new System.Windows.Forms.TextBox();
			this.LonBox = new System.Windows.Forms.TextBox();
			this.LonDirBox = new System.Windows.Forms.TextBox();
			this.LatBox1 = new System.Windows.Forms.TextBox();
			this.LatDirBox1 = new System.Windows.Forms.TextBox();
			this.LonBox1 = new System.Windows.Forms.TextBox();
			this.LonDirBox1 = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.btnMap = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 19);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(80, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "First corner";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 51);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(80, 16);
			this.label2.TabIndex = 5;
			this.label2.Text = "Second corner";
			// 
			// LatBox
			// 
			this.LatBox.Location = new System.Drawing.Point(88, 16);
			this.LatBox.Name = "LatBox";
			this.LatBox.Size = new System.Drawing.Size(112, 20);
			this.LatBox.TabIndex = 1;
			// 
			// LatDirBox
			// 
			this.LatDirBox.Location = new System.Drawing.Point(208, 16);
			this.LatDirBox.Name = "LatDirBox";
			this.LatDirBox.Size = new System.Drawing.Size(24, 20);
			this.LatDirBox.TabIndex = 2;
			// 
			// LonBox
			// 
			this.LonBox.Location = new System.Drawing.Point(240, 16);
			this.LonBox.Name = "LonBox";
			this.LonBox.Size = new System.Drawing.Size(112, 20);
			this.LonBox.TabIndex = 3;
			// 
			// LonDirBox
			// 
			this.LonDirBox.Location = new System.Drawing.Point(360, 16);
			this.LonDirBox.Name = "LonDirBox";
			this.LonDirBox.Size = new System.Drawing.Size(24, 20);
			this.LonDirBox.TabIndex = 4;
			// 
			// LatBox1
			// 
			this.LatBox1.Location = new System.Drawing.Point(88, 48);
			this.LatBox1.Name = "LatBox1";
			this.LatBox1.Size = new System.Drawing.Size(112, 20);
			this.LatBox1.TabIndex = 6;
			// 
			// LatDirBox1
			// 
			this.LatDirBox1.Location = new System.Drawing.Point(208, 48);
			this.LatDirBox1.Name = "LatDirBox1";
			this.LatDirBox1.Size = new System.Drawing.Size(24, 20);
			this.LatDirBox1.TabIndex = 7;
			// 
			// LonBox1
			// 
			this.LonBox1.Location = new System.Drawing.Point(240, 48);
			this.LonBox1.Name = "LonBox1";
			this.LonBox1.Size = new System.Drawing.Size(112, 20);
			this.LonBox1.TabIndex = 8;
			// 
			// LonDirBox1
			// 
			this.LonDirBox1.Location = new System.Drawing.Point(360, 48);
			this.LonDirBox1.Name = "LonDirBox1";
			this.LonDirBox1.Size = new System.Drawing.Size(24, 20);
			this.LonDirBox1.TabIndex = 9;
			// 
			// btnMap
			// 
			this.btnMap.Location = new System.Drawing.Point(88, 84);
			this.btnMap.Name = "btnMap";
			this.btnMap.Size = new System.Drawing.Size(75, 23);
			this.btnMap.TabIndex = 10;
			this.btnMap.Text = "Map...";
			this.btnMap.Click += new System.EventHandler(this.btnMap_Click);
			// 
			// QryDlg
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(400, 120);
			this.Controls.Add(this.btnMap);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.LonDirBox1);
			this.Controls.Add(this.LonBox1);
			this.Controls.Add(this.LatDirBox1);
			this.Controls.Add(this.LatBox1);
			this.Controls.Add(this.LonDirBox);
			this.Controls.Add(this.LonBox);
			this.Controls.Add(this.LatDirBox);
			this.Controls.Add(this.LatBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "QryDlg";
			this.Text = "Query";
			this.ResumeLayout(false);

		}

		private void btnMap_Click(object sender, System.EventArgs e)
		{
			// caller was set in the constructor, so pickOnMap reaches the main window that opened
			// this dialog.
			caller.pickOnMap(this);
		}
	}
}
