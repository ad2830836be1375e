/*
 * Command carrying the URL of a file to open, fixed at construction.
 */
using TELTATRO.CommonInterfacesKit;

namespace TELTATRO.AppKit
{
	public class FileOpenThisFileCommand : Command
	{
		public FileOpenThisFileCommand(IUrl url)
		{
			Url = url;
		}

		public IUrl Url { get; }
	}
}
