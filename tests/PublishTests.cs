/*
 * Runs publishing through the dialog on fresh sample copies and checks the files, statuses and
 * logs left behind. Each test acts inside SampleProject.Run's body, then inspects the copied
 * folders and the target's current upload log.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TELTATRO.CatapultPublishingKit;
using System.Xml.Linq;
using Xunit;

namespace TELTATRO.Tests
{
	public class PublishTests
	{
		[Fact]
		public void StartPublishingCopiesTheOutputToEachCheckedRowAndWritesTheLog()
		{
			SampleProject sample = new SampleProject(false);
			// Run returns how many message boxes it answered; one is expected after a start.
			int asked = sample.Run(d =>
			{
				// Web starts checked from the target file, so this makes both rows publish.
				d.Row("Archive").Cells["Publish"].Value = true;
				d.StartUpload();
				Assert.Equal(new object[] { "Done", "Done" }, d.Column("Status"));
				Assert.Equal("Close", d.Controls["mCancel"].Text);
				Assert.True(d.Controls["mViewLog"].Enabled);
			});
			Assert.Equal(1, asked);
			// Web's search destination "Search" sends its files to the search server folder as
			// well.
			foreach (string folder in new[] { "Published/Web/", "Published/Archive/", "Servers/Elasticsearch/" })
			{
				Assert.True(File.Exists(sample.Folder + folder + "Topics/Welcome.htm"), folder);
			}
			XElement log = XDocument.Load(sample.Target.GetCurrentUploadLog().SourceUrl.ToFileSystemPath()).Root;
			Assert.Equal(new[] { "Archive", "Web", "Search" }, log.Elements().Select(x => (string)x.Attribute("Name")));
		}

		[Fact]
		public void ChangesOnlySkipsUnchangedFilesAndRemoveStaleDeletesWhatTheOutputLost()
		{
			SampleProject sample = new SampleProject(false);
			sample.Run(d =>
			{
				int web = d.Row("Web").Index;
				// The first upload writes the destination log that the second one compares
				// against.
				Assert.True(d.UploadTo(web));
				File.Delete(sample.Folder + "Output/HTML5/Default.htm");
				File.WriteAllText(sample.Folder + "Output/HTML5/New.htm", "new");
				d.Row("Web").Cells["RemoveStale"].Value = true;
				Assert.True(d.UploadTo(web));
			});
			XElement log = XDocument.Load(sample.Target.GetCurrentUploadLog().SourceUrl.ToFileSystemPath()).Root.Element("Destination");
			// OrderBy makes the check independent of upload order; Welcome.htm keeps its time and
			// size, so it is skipped.
			Assert.Equal(new[] { "New.htm:Uploaded", "Topics/Welcome.htm:Unchanged" }, log.Elements("File").Select(x => x.Attribute("Name").Value + ":" + x.Attribute("Result").Value).OrderBy(x => x));
			Assert.Equal("Default.htm", (string)log.Element("Removed").Attribute("Name"));
			Assert.False(File.Exists(sample.Folder + "Published/Web/Default.htm"));
		}

		[Fact]
		public void ASearchDestinationIsPublishedOncePerLanguage()
		{
			SampleProject sample = new SampleProject(false, x =>
			{
				// Two languages, and both destinations share the search destination "Search"; each
				// language gets its own output subfolder.
				File.WriteAllText(x + "Project/Targets/HTML5.fltar", "<CatapultTarget Languages=\"en-us;fr-fr\" TranslateOutput=\"true\"><Destination Path=\"Web\" Publish=\"true\" SearchDestination=\"Search\" /><Destination Path=\"Archive\" Publish=\"true\" SearchDestination=\"Search\" /></CatapultTarget>");
				Directory.CreateDirectory(x + "Output/HTML5/en-us");
				Directory.CreateDirectory(x + "Output/HTML5/fr-fr");
				File.WriteAllText(x + "Output/HTML5/en-us/English.htm", "en");
				File.WriteAllText(x + "Output/HTML5/fr-fr/French.htm", "fr");
			});
			int published = 0;
			sample.Project.PublishComplete += (sender, e) => published++;
			sample.Run(d => d.StartUpload());
			// Counts PublishComplete events and expects both languages' files in the one search
			// folder.
			Assert.Equal(4, published);
			Assert.True(File.Exists(sample.Folder + "Servers/Elasticsearch/English.htm") && File.Exists(sample.Folder + "Servers/Elasticsearch/French.htm"));
		}

		[Fact]
		public void AMissingOutputFolderFailsTheRow()
		{
			// The output folder is deleted before the project opens, so the upload has nothing to
			// copy.
			SampleProject sample = new SampleProject(false, x => Directory.Delete(x + "Output", true));
			int reported = sample.Run(d =>
			{
				Assert.False(d.UploadTo(d.Row("Web").Index));
				Assert.Equal("Failed", d.Row("Web").Cells["Status"].Value);
			});
			Assert.Equal(1, reported);
		}

		[Fact]
		public void ViewLastLogShowsEachDestinationsFilesAfterAStart()
		{
			SampleProject sample = new SampleProject(false);
			sample.Run(d => d.StartUpload());
			// The log dialog is built straight from the target's current log after one start, when
			// only Web was checked, so Archive is absent from the expected rows.
			using (PublishingLogDialog dialog = new PublishingLogDialog { LogFile = sample.Target.GetCurrentUploadLog(), Publisher = new TELTATRO.CatapultProjectKit.TargetPublisher { Target = sample.Target } })
			{
				dialog.Show();
				Assert.Equal("Publishing Log: HTML5", dialog.Text);
				Assert.Equal(new[] { "Web Default.htm Uploaded", "Web Topics/Welcome.htm Uploaded", "Search Default.htm Uploaded", "Search Topics/Welcome.htm Uploaded" },
					((ListView)dialog.Controls[0]).Items.Cast<ListViewItem>().Select(x => string.Join(" ", x.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(y => y.Text))));
			}
		}
	}
}
