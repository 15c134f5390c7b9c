using System;
using System.Windows.Forms;


namespace PlaceClient
{
	public class ProgressStatusBar : StatusBar
	{
		public ProgressStatusBar()
		{
			this.SizingGrip = false;
			this.ShowPanels = true;
		}
		protected override void OnDrawItem(StatusBarDrawItemEventArgs e)
		{
			// Matched by type-name suffix, so any panel class whose name ends in "ProgressPanel"
			// takes this path and must be castable to ProgressPanel.
			if (e.Panel.GetType().ToString().EndsWith("ProgressPanel"))
			{
				ProgressPanel pnl = (ProgressPanel)e.Panel;
				if (pnl.Value > pnl.Minimum)
				{
					// Width scales by Value/Maximum, ignoring Minimum: Value 30, Maximum 120,
					// Width 200 gives 50 pixels.
					int PanelWidth = (int)(((double)pnl.Value/(double)pnl.Maximum)*(double)pnl.Width);
					System.Drawing.Rectangle rect = e.Bounds;
					System.Drawing.SolidBrush ProgressBrush = new System.Drawing.SolidBrush(pnl.ForeColor);
					rect.Width = PanelWidth;

					e.Graphics.FillRegion(ProgressBrush, new System.Drawing.Region(rect));
					ProgressBrush.Dispose();
				}
				else
					base.OnDrawItem(e);
			}
			else
				base.OnDrawItem (e);
		}

		public void UpdateValue(ProgressPanel ProgressPanel, int NewValue)
		{
			ProgressPanel.Value = NewValue;
			// Only the panel at index 1 becomes owner-drawn, whichever panel was passed in.
			this.Panels[1].Style = StatusBarPanelStyle.OwnerDraw;
			this.Refresh();
		}
	}
}
