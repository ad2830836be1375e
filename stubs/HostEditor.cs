// Stand-in for the host program (the help-authoring application that opens this dialog): its main editor,
// signed in to Flare Online or not as the start says, with a folder standing in for the Flare Online server.
// It opens a file that it is asked to open by printing the file's path.
using System;
using TELTATRO.AppKit;
using TELTATRO.CloudApiKit.Interfaces;
using TELTATRO.CoreKit;

namespace TELTATRO.Stubs
{
	public class HostEditor : Editor, IMadCloudServiceProvider, IMadCloudProvider
	{
		public HostEditor(bool isLoggedIn, Url hostPath)
		{
			IsLoggedIn = isLoggedIn;
			HostPath = hostPath;
		}

		public IMadCloudProvider MadCloudProvider
		{
			get { return this; }
		}

		public bool IsLoggedIn { get; }
		public Url HostPath { get; }

		public override bool InvokeCommand(object sender, Command command, object context)
		{
			FileOpenThisFileCommand open = command as FileOpenThisFileCommand;
			if (open == null)
			{
				return false;
			}
			Console.WriteLine(open.Url.ToUrl().ToFileSystemPath());
			return true;
		}
	}
}
