/*
 * Shows message boxes from one static message slot. ConfirmYesNo and ReportException display
 * whatever Format stored last, so each call must follow a Format.
 */
using System.Windows.Forms;

namespace TELTATRO.AppKit
{
	// User alerts: Format keeps the message that the next call shows.
	public static class UA
	{
		private static string mMessage;

		public static void Format(string format, params object[] args)
		{
			mMessage = string.Format(format, args);
		}

		public static bool ConfirmYesNo()
		{
			return MessageBox.Show(mMessage, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
		}

		public static void ReportException()
		{
			MessageBox.Show(mMessage, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		public static void ReportLastException(string text, ExecContext context)
		{
			// A null LastException formats as empty text, leaving only the caller's text.
			Format("{0}\n\n{1}", text, context.LastException?.Message);
			ReportException();
		}
	}
}
