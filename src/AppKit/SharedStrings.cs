/*
 * Shared dialog strings; DialogCancel returns StringManager's text for its id.
 */
using TELTATRO.CoreKit;

namespace TELTATRO.AppKit
{
	public static class SharedStrings
	{
		public static string DialogCancel
		{
			get { return StringManager.Get(typeof(SharedStrings), 1, "Cancel"); }
		}
	}
}
