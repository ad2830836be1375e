/*
 * Builds a cell style whose text uses the system info-text colour, with other fields unset.
 */
using System.Drawing;
using System.Windows.Forms;

namespace TELTATRO.AppKit
{
	public static class DataGridViewHelper
	{
		public static DataGridViewCellStyle CreateInfoTextCellStyle()
		{
			return new DataGridViewCellStyle { ForeColor = SystemColors.InfoText };
		}
	}
}
