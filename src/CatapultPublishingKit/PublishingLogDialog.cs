/*
 * Fills a three-column list from the saved upload log file when the dialog initializes. LogFile
 * and Publisher must be set before the dialog opens, because initialization reads both.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Linq;
using TELTATRO.AppKit;
using TELTATRO.CatapultProjectKit;

namespace TELTATRO.CatapultPublishingKit
{
	// Shows what the last publish did: per destination, each file with its result, and the files removed.
	public class PublishingLogDialog : Dialog
	{
		private ListView mLog = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };

		public PublishingLogDialog()
		{
			Controls.Add(mLog);
			ClientSize = new Size(600, 400);
		}

		public CatapultUploadLogFile LogFile { get; set; }
		public TargetPublisher Publisher { get; set; }

		public override void InitLocalizedStrings()
		{
			// The title uses the target file's name without its extension, for example "Publishing
			// Log: Html5".
			Text = string.Format(LocalizedStrings.Get(43, "Publishing Log: {0}"), Publisher.Target.SourceUrl.NameWithoutExtension);
		}

		protected override void OnDialogInit(EventArgs e)
		{
			mLog.Columns.Add(LocalizedStrings.Get(44, "Destination"), 150);
			mLog.Columns.Add(LocalizedStrings.Get(45, "File"), 300);
			mLog.Columns.Add(LocalizedStrings.Get(46, "Result"), 120);
			// Loading throws when no log was saved; every child of the root is read as a
			// destination.
			foreach (XElement destination in XDocument.Load(LogFile.SourceUrl.ToFileSystemPath()).Root.Elements())
			{
				foreach (XElement file in destination.Elements())
				{
					// Removed entries carry no Result attribute, so the column shows the localized
					// word instead.
					string result = file.Name == "Removed" ? LocalizedStrings.Get(47, "Removed") : (string)file.Attribute("Result");
					mLog.Items.Add(new ListViewItem(new[] { (string)destination.Attribute("Name"), (string)file.Attribute("Name"), result }));
				}
			}
		}
	}
}
