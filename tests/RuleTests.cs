/*
 * Checks Url naming around a destination folder and TargetDestinationList's duplicate rule.
 */
using System;
using TELTATRO.CatapultProjectKit;
using TELTATRO.CoreKit;
using Xunit;

namespace TELTATRO.Tests
{
	public class RuleTests
	{
		[Fact]
		public void UrlNamesRelativeToAFolderAndParsesBackEqual()
		{
			Url folder = SampleProject.ToUrl("/p/Project/Destinations/");
			Url file = new Url(folder, "Sub/Web", CatapultDestinationFile.Extension);
			Url relative = file.Clone();
			// MakeRootFrom makes the path relative to folder, so ".../Destinations/Sub/Web.fldes"
			// becomes "/Sub/Web" once the extension goes.
			relative.MakeRootFrom(folder);
			Assert.Equal("/Sub/Web", relative.RemoveExtension().ToString());
			Assert.Equal("/p/Project/Destinations/Sub/Web.fldes", file.ToString());
			Assert.Equal(file, SampleProject.ToUrl(file.ToString()));
			Assert.Equal("/p/Project/Destinations/x/", folder.AddFolder("x").ToString());
			// A null file name yields the folder itself.
			Assert.Equal(folder, new Url(folder, null, CatapultDestinationFile.Extension));
			// The applanguage: scheme resolves under Resources in the test's base directory.
			Assert.Equal(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/') + "/Resources/Destinations/", SampleProject.ToUrl("applanguage:Destinations/").ToString());
		}

		[Fact]
		public void TargetDestinationListKeepsOneEntryPerPathAndLanguage()
		{
			Url folder = SampleProject.ToUrl("/p/Project/Destinations/");
			Url web = new Url(folder, "Web", CatapultDestinationFile.Extension);
			TargetDestinationList list = new TargetDestinationList();
			list.AddUnique(new TargetDestination(folder, folder, web, true, new Url(folder, "", CatapultDestinationFile.Extension), folder, false, "en"));
			// Same path and language as the first entry, so it is not added and the first entry's
			// "" search destination stays; the "fr" entry is added, giving two.
			list.AddUnique(new TargetDestination(folder, folder, web, true, null, null, false, "en"));
			list.AddUnique(new TargetDestination(folder, folder, web, true, null, null, false, "fr"));
			Assert.Equal(2, list.Count);
			Assert.Equal("Web", list[0].Destination);
			Assert.Equal("", list[0].SearchDestination);
			Assert.Null(list[1].SearchDestination);
		}
	}
}
