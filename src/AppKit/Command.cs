/*
 * Empty base for commands that CommandRouter hands to an Editor.
 */
namespace TELTATRO.AppKit
{
	public class Command
	{
	}
}
