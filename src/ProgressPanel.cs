using System;
using System.Drawing;
using System.Windows.Forms;


namespace PlaceClient
{
	/// <summary>
	/// A status bar panel that ProgressStatusBar fills from the left as Value goes from Minimum
	/// to Maximum.
	/// </summary>
	public class ProgressPanel : StatusBarPanel
	{
		public int Value;
		public int Minimum = 0;
		public int Maximum = 100;
		public Color ForeColor = SystemColors.Highlight;
	}
}
