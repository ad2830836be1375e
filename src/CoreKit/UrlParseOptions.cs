/*
 * Its only value is passed to Url's string constructor.
 */
namespace TELTATRO.CoreKit
{
	public enum UrlParseOptions
	{
		TreatAsFileSystemPathRelative
	}
}
