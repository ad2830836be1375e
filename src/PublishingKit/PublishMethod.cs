/*
 * Names two publish methods, FileCopy and HTTPPost.
 */
namespace TELTATRO.PublishingKit
{
	public enum PublishMethod
	{
		FileCopy,
		HTTPPost
	}
}
