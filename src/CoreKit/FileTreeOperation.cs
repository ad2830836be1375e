/*
 * IncludeChildren is its only value, passed to CollectFiles.
 */
namespace TELTATRO.CoreKit
{
	public enum FileTreeOperation
	{
		IncludeChildren
	}
}
