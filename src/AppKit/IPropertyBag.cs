/*
 * Values read and written by property path, as CatapultTargetFile does for its destinations.
 */
namespace TELTATRO.AppKit
{
	public interface IPropertyBag
	{
		object this[PropertyPath path] { get; set; }
	}
}
