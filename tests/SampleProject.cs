/*
 * Builds a private copy of the sample project and runs the publishing dialog on it under test
 * control. The constructor copies the files, lets prepare edit them, opens project and target, and
 * installs the host editor. Run shows the dialog modally, answers message boxes on a timer and
 * rethrows any failure of the body once the dialog is gone.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TELTATRO.CatapultProjectKit;
using TELTATRO.CoreKit;
using TELTATRO.Stubs;

namespace TELTATRO.Tests
{
	// A copy of the example's sample project, opened and shown as the example does.
	public class SampleProject
	{
		// prepare may change the copy before it is opened.
		public SampleProject(bool signedIn, Action<string> prepare = null)
		{
			// A random temp folder per instance keeps tests from sharing files; the trailing "/"
			// lets later paths be appended with +.
			Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + "/";
			string sample = AppDomain.CurrentDomain.BaseDirectory + "/Sample/";
			foreach (string file in Directory.GetFiles(sample, "*", SearchOption.AllDirectories))
			{
				Directory.CreateDirectory(Path.GetDirectoryName(Folder + file.Substring(sample.Length)));
				File.Copy(file, Folder + file.Substring(sample.Length));
			}
			prepare?.Invoke(Folder);
			Project = new CatapultProject(ToUrl(Folder + "Sample.flprj"));
			Target = new CatapultTargetFile(ToUrl(Folder + "Project/Targets/HTML5.fltar"), Project);
			// The host folder is a Servers subfolder of the project, so central publishing writes
			// inside the copy.
			AppKit.Application.Shared.PrimaryEditor = new HostEditor(signedIn, Project.BaseUrl.AddFolder("Servers").AddFolder("FlareOnline"));
		}

		public string Folder { get; }
		public CatapultProject Project { get; }
		public CatapultTargetFile Target { get; }

		public static Url ToUrl(string path)
		{
			return new Url(path, UrlParseOptions.TreatAsFileSystemPathRelative, UriKind.RelativeOrAbsolute);
		}

		// Runs the dialog modally; body runs once it is shown. Message boxes get the answer; returns how many there were.
		public int Run(Action<TestDialog> body, DialogResult answer = DialogResult.No)
		{
			int boxes = 0;
			Exception failure = null;
			using (Timer timer = new Timer { Interval = 50 })
			using (TestDialog dialog = new TestDialog { Publisher = new TargetPublisher { Project = Project, Target = Target }, PropertyBag = Target })
			{
				timer.Tick += (sender, e) =>
				{
					// Message boxes run their own modal loop on this thread; the timer still ticks
					// there, and setting DialogResult closes each box.
					foreach (Form box in System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(x => x.GetType().Name == "MessageBoxForm").ToList())
					{
						boxes++;
						box.DialogResult = answer;
					}
				};
				timer.Start();
				dialog.Shown += (sender, e) =>
				{
					try
					{
						body(dialog);
					}
					catch (Exception exception)
					{
						// The failure is kept so the dialog still closes and is disposed; it is
						// rethrown afterwards with the same message.
						failure = exception;
					}
					dialog.Close();
				};
				dialog.Run(null);
			}
			if (failure != null)
			{
				throw new Exception(failure.Message, failure);
			}
			return boxes;
		}
	}
}
