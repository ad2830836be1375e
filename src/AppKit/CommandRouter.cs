/*
 * Routes commands to an editor, and ends grid cell editing by walking up from the active form's
 * focused control to the nearest DataGridView.
 */
using System.Windows.Forms;

namespace TELTATRO.AppKit
{
	public static class CommandRouter
	{
		public static bool TryInvoke(Editor editor, object sender, Command command, object context)
		{
			// A null editor returns false.
			return editor != null && editor.InvokeCommand(sender, command, context);
		}

		// Ends the in-place editing of the active form's grid.
		public static void EndEditing()
		{
			Control c = Form.ActiveForm?.ActiveControl;
			while (c != null && !(c is DataGridView))
			{
				c = c.Parent;
			}
			(c as DataGridView)?.EndEdit();
		}
	}
}
