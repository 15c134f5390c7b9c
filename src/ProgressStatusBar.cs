/*
 * Draws progress panels as a bar filled in proportion to their value and leaves other panels to
 * default drawing; UpdateValue stores a new value, makes the panel owner-drawn and repaints.
 */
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
			if (e.Panel.GetType().ToString().EndsWith("ProgressPanel"))
			{
				ProgressPanel pnl = (ProgressPanel)e.Panel;
				if (pnl.Value > pnl.Minimum)
				{
					// Width scales by how far Value has gone from Minimum to Maximum.
					int PanelWidth = (int)((double)(pnl.Value - pnl.Minimum)/(pnl.Maximum - pnl.Minimum)*pnl.Width);
					System.Drawing.Rectangle rect = e.Bounds;
					System.Drawing.SolidBrush ProgressBrush = new System.Drawing.SolidBrush(pnl.ForeColor);
					// Minimum 0, Maximum 100, Value 25 and Width 200 give a 50-pixel fill from the
					// panel's left edge.
					rect.Width = PanelWidth;

					e.Graphics.FillRectangle(ProgressBrush, rect);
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
			// Only owner-drawn panels reach OnDrawItem, so this is what makes the fill appear.
			ProgressPanel.Style = StatusBarPanelStyle.OwnerDraw;
			this.Refresh();
		}
	}
}
