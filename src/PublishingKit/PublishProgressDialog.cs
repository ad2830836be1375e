/*
 * Runs the whole publish synchronously inside OnDialogVisible. For each file, the callback shows
 * the name and steps the bar. It also pumps messages with DoEvents, so a Cancel click can set
 * Aborted while the publish runs. Once Aborted is set, the callback returns false. Any exception
 * is shown to the user and marks Failed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;

namespace TELTATRO.PublishingKit
{
	// Runs the publish with a progress bar and Cancel, and closes itself when done; an error shows its message and sets Failed.
	public class PublishProgressDialog : Dialog
	{
		private ProgressBar mProgress = new ProgressBar { Dock = DockStyle.Top };
		private Label mFile = new Label { Dock = DockStyle.Top };
		private Button mCancel = new Button { Dock = DockStyle.Bottom };

		public PublishProgressDialog()
		{
			Controls.AddRange(new Control[] { mFile, mProgress, mCancel });
			ClientSize = new Size(400, 70);
			StartPosition = FormStartPosition.CenterParent;
		}

		public Publisher Publisher { get; set; }
		public Registry PasswordRegistryRoot { get; set; }
		public bool ShowSuccess { get; set; }
		public bool Failed { get; private set; }

		public override void InitLocalizedStrings()
		{
			mCancel.Text = SharedStrings.DialogCancel;
			Text = StringManager.Get(typeof(PublishProgressDialog), 1, "Publishing");
		}

		protected override bool OnControlClicked(Control c)
		{
			// A click on any other control resets Aborted to false.
			Aborted = c == mCancel;
			return Aborted;
		}

		protected override void OnDialogVisible(EventArgs e)
		{
			// One progress step per file in Publisher.Files.
			mProgress.Maximum = Publisher.Files.Count;
			try
			{
				Publisher.Publish(name =>
				{
					mFile.Text = name;
					mProgress.Value++;
					System.Windows.Forms.Application.DoEvents();
					return !Aborted;
				});
			}
			catch (Exception exception)
			{
				Failed = true;
				UA.Format("{0}", exception.Message);
				UA.ReportException();
			}
			// Closes with OK even after a failure or a cancel, so callers tell the outcomes apart
			// through Failed and Aborted.
			CloseDialog(DialogResult.OK);
		}
	}
}
