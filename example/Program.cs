/*
 * Opens the project file named by the first argument and the target of the second argument's name
 * under Project/Targets. It installs a HostEditor as the shared primary editor, then runs a
 * PublishingDialog over that target. Two watchers forward file changes in the project's
 * destination folder and the application's destination folder to that dialog.
 */
using System;
using System.IO;
using TELTATRO.AppKit;
using TELTATRO.CatapultProjectKit;
using TELTATRO.CatapultPublishingKit;
using TELTATRO.CoreKit;
using TELTATRO.Stubs;

namespace TELTATRO.Example
{
	// The host's part: Example.exe <project.flprj> <target name> [--signed-in]
	public static class Program
	{
		[STAThread]
		public static void Main(string[] args)
		{
			CatapultProject project = new CatapultProject(ToUrl(Path.GetFullPath(args[0])));
			CatapultTargetFile target = new CatapultTargetFile(new Url(project.BaseUrl.AddFolder("Project").AddFolder("Targets"), args[1], ".fltar"), project);
			bool signedIn = Array.IndexOf(args, "--signed-in") >= 0;
			TELTATRO.AppKit.Application.Shared.PrimaryEditor = new HostEditor(signedIn, project.BaseUrl.AddFolder("Servers").AddFolder("FlareOnline"));

			using (PublishingDialog dialog = new PublishingDialog())
			{
				dialog.Publisher = new TargetPublisher { Project = project, Target = target };
				dialog.PropertyBag = target;
				foreach (Url folder in new[] { project.DestinationFolder, ToUrl("applanguage:Destinations/") })
				{
					// The FileSystemWatcher constructor throws ArgumentException when the folder
					// does not exist.
					FileSystemWatcher watcher = new FileSystemWatcher(folder.ToFileSystemPath()) { IncludeSubdirectories = true, EnableRaisingEvents = true };
					// Watcher events arrive on thread-pool threads, so BeginInvoke queues each one
					// onto the dialog's UI thread.
					FileSystemEventHandler changed = (sender, e) => dialog.BeginInvoke((Action)(() => dialog.OnFileSystemChangedOutside(e)));
					watcher.Created += changed;
					watcher.Changed += changed;
					watcher.Deleted += changed;
					// Renamed takes a RenamedEventHandler, so a lambda adapts it to the shared
					// handler, since RenamedEventArgs derives from FileSystemEventArgs.
					watcher.Renamed += (sender, e) => changed(sender, e);
				}
				dialog.Run(null);
			}
		}

		private static Url ToUrl(string path)
		{
			return new Url(path, UrlParseOptions.TreatAsFileSystemPathRelative, UriKind.RelativeOrAbsolute);
		}
	}
}
