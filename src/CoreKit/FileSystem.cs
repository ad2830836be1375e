/*
 * Lists the files matching a pattern under a folder, always searching subfolders. A missing folder
 * returns an empty list rather than throwing.
 */
using System.IO;

namespace TELTATRO.CoreKit
{
	public class FileSystem
	{
		public static readonly FileSystem Shared = new FileSystem();

		public UrlList CollectFiles(Url folder, string pattern, FileTreeOperation treeOperation, HiddenAttributeOperation hiddenOperation)
		{
			UrlList files = new UrlList();
			string path = folder.ToFileSystemPath();
			if (Directory.Exists(path))
			{
				foreach (string file in Directory.GetFiles(path, pattern, SearchOption.AllDirectories))
				{
					// Paths come back in the operating system's form; the Url constructor turns
					// backslashes into '/'.
					files.Add(new Url(file, UrlParseOptions.TreatAsFileSystemPathRelative, System.UriKind.RelativeOrAbsolute));
				}
			}
			return files;
		}
	}
}
