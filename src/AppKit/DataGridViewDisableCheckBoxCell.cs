/*
 * While disabled, the cell draws itself in two passes. The base draws the background and borders
 * with the content foreground masked out. A disabled check box glyph, checked or unchecked by the
 * cell value, is then drawn near the cell's centre.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace TELTATRO.AppKit
{
	// A check box cell that paints greyed while it is not Enabled.
	public class DataGridViewDisableCheckBoxCell : DataGridViewCheckBoxCell
	{
		/// <summary>
		/// Defaults to true, so cells paint normally until a caller clears it.
		/// </summary>
		public bool Enabled { get; set; } = true;

		protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates elementState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
		{
			if (Enabled)
			{
				base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
				return;
			}
			base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts & ~DataGridViewPaintParts.ContentForeground);
			// The glyph's top-left sits 6 pixels left of and above the cell centre: a cell at X=10
			// with Width=40 gives X=24.
			Point location = new Point(cellBounds.X + cellBounds.Width / 2 - 6, cellBounds.Y + cellBounds.Height / 2 - 6);
			// Convert.ToBoolean returns false for a null value, so an empty cell draws unchecked.
			CheckBoxRenderer.DrawCheckBox(graphics, location, Convert.ToBoolean(value) ? CheckBoxState.CheckedDisabled : CheckBoxState.UncheckedDisabled);
		}
	}
}
