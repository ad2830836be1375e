/*
 * Base editor that is its own main root and handles no command, returning false.
 */
namespace TELTATRO.AppKit
{
	public class Editor
	{
		public Editor MainRootEditor
		{
			get { return this; }
		}

		public virtual bool InvokeCommand(object sender, Command command, object context)
		{
			return false;
		}
	}
}
