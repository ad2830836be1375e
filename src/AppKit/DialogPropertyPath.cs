/*
 * A PropertyPath split on '_' like its base, with nothing added.
 */
namespace TELTATRO.AppKit
{
	public class DialogPropertyPath : PropertyPath
	{
		public DialogPropertyPath(string path) : base(path)
		{
		}
	}
}
