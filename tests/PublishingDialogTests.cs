/*
 * Checks how the publishing dialog lists destinations and keeps the target's choices in step with
 * the grid. Each test drives the grid inside SampleProject.Run and reads the target back through
 * Chosen.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.CatapultProjectKit;
using Xunit;

namespace TELTATRO.Tests
{
	public class PublishingDialogTests
	{
		private static TargetDestinationList Chosen(SampleProject sample)
		{
			// Reads the target's destination list at the path that the dialog's choices are stored
			// under.
			return (TargetDestinationList)sample.Target[new DialogPropertyPath("attribute_Destinations")];
		}

		[Fact]
		public void ListsTheDestinationsSortedWithTheTargetsChoiceAndReportsABrokenFile()
		{
			SampleProject sample = new SampleProject(false);
			// Malformed destination XML must be left out of the list and reported by one message
			// box.
			File.WriteAllText(sample.Folder + "Project/Destinations/Broken.fldes", "<broken");
			int reported = sample.Run(d =>
			{
				Assert.Equal(new object[] { "Archive", "Web" }, d.Column("Destination"));
				Assert.Equal(new object[] { false, true }, d.Column("Publish"));
				Assert.Equal("Search", d.Row("Web").Cells["SearchDestination"].Value);
			});
			Assert.Equal(1, reported);
		}

		[Fact]
		public void FlareOnlineComesFirstOnlyWhenTheProjectIsConnected()
		{
			// Signed in, the cloud destination row is expected first.
			SampleProject sample = new SampleProject(true);
			sample.Run(d => Assert.Equal(new object[] { "Flare Online", "Archive", "Web" }, d.Column("Destination")));
			// A bare project file gives no cloud row even when signed in.
			new SampleProject(true, x => File.WriteAllText(x + "Sample.flprj", "<CatapultProject />")).Run(d => Assert.Equal(new object[] { "Archive", "Web" }, d.Column("Destination")));
		}

		[Fact]
		public void ChoicesLandOnTheTargetAndUploadLogLocksItsOptions()
		{
			SampleProject sample = new SampleProject(false);
			sample.Run(d =>
			{
				// Click goes through the edit and commit path, as a mouse click does.
				d.Click("Archive", "Publish");
				d.Row("Web").Cells["SearchDestination"].Value = "Other";
				Assert.Equal(new[] { "Archive", "Web" }, Chosen(sample).Select(x => x.Destination));
				Assert.Equal("Other", Chosen(sample)[1].SearchDestination);

				d.Click("Web", "UploadLog");
				// Checking UploadLog clears ChangedOnly and makes both change options read-only.
				Assert.Equal(false, d.Row("Web").Cells["ChangedOnly"].Value);
				Assert.True(d.Row("Web").Cells["ChangedOnly"].ReadOnly && d.Row("Web").Cells["RemoveStale"].ReadOnly);

				Assert.True(d.Controls["mOK"].Enabled);
				// Setting Value directly raises CellValueChanged too; with no row checked, OK and
				// View Log disable and the target's list empties.
				d.Row("Archive").Cells["Publish"].Value = false;
				d.Row("Web").Cells["Publish"].Value = false;
				Assert.False(d.Controls["mOK"].Enabled);
				Assert.Empty(Chosen(sample));
				Assert.False(d.Controls["mViewLog"].Enabled);
			});
		}

		[Fact]
		public void EditDestinationHasTheHostOpenTheFileAndCloses()
		{
			SampleProject sample = new SampleProject(true);
			StringWriter output = new StringWriter();
			// The host editor prints the path of the file it is asked to open, so capturing
			// Console shows which file that was.
			Console.SetOut(output);
			sample.Run(d =>
			{
				// Row 0 is the cloud row; Edit must stay disabled for it.
				d.Grid.CurrentCell = d.Grid.Rows[0].Cells[0];
				Assert.False(d.Controls["mEdit"].Enabled);
				d.Grid.CurrentCell = d.Row("Web").Cells[0];
				Assert.True(d.Controls["mEdit"].Enabled);
				((Button)d.Controls["mEdit"]).PerformClick();
				Assert.Equal(DialogResult.Cancel, d.DialogResult);
			});
			Assert.Equal(sample.Folder + "Project/Destinations/Web.fldes", output.ToString().Trim());
		}

		[Fact]
		public void ADestinationFileAddedOnDiskReloadsTheListKeepingTheChoice()
		{
			SampleProject sample = new SampleProject(false);
			sample.Run(d =>
			{
				d.Row("Archive").Cells["Publish"].Value = true;
				File.WriteAllText(sample.Folder + "Project/Destinations/Backup.fldes", "<CatapultDestination Directory=\"Published/Backup\" />");
				// Calls the file system hook directly instead of waiting for a watcher event.
				d.OnFileSystemChangedOutside(new FileSystemEventArgs(WatcherChangeTypes.Created, sample.Folder + "Project/Destinations", "Backup.fldes"));
				Assert.Equal(new object[] { "Archive", "Backup", "Web" }, d.Column("Destination"));
				// Archive stays checked after the reload although it was set only in the grid.
				Assert.Equal(new object[] { true, false, true }, d.Column("Publish"));
				Assert.Equal("Search", d.Row("Web").Cells["SearchDestination"].Value);
			});
		}
	}
}
