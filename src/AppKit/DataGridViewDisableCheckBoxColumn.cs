/*
 * Check box column whose new cells are cloned from a DataGridViewDisableCheckBoxCell template.
 */
using System.Windows.Forms;

namespace TELTATRO.AppKit
{
	public class DataGridViewDisableCheckBoxColumn : DataGridViewCheckBoxColumn
	{
		public DataGridViewDisableCheckBoxColumn()
		{
			CellTemplate = new DataGridViewDisableCheckBoxCell();
		}
	}
}
