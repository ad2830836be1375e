using System.Collections.Generic;
using System.IO;
using TELTATRO.CoreKit;

namespace TELTATRO.PublishingKit
{
	// Writes into a folder: a file system destination's, or the one that stands in for a server.
	public class FileTransporter
	{
		private Url mFolder;

		public FileTransporter(Url folder)
		{
			mFolder = folder;
		}

		// A folder needs no settings.
		public void ApplySettings(Dictionary<string, string> settings)
		{
		}

		public string GetPath(string name)
		{
			return Path.Combine(mFolder.ToFileSystemPath(), name);
		}

		public void Upload(Url file, string name)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(GetPath(name)));
			File.Copy(file.ToFileSystemPath(), GetPath(name), true);
		}
	}
}
