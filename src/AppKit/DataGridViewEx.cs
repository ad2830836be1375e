/*
 * A grid that adds nothing to the standard DataGridView.
 */
using System.Windows.Forms;

namespace TELTATRO.AppKit
{
	public class DataGridViewEx : DataGridView
	{
	}
}
