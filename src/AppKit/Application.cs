namespace TELTATRO.AppKit
{
	public class Application
	{
		public static readonly Application Shared = new Application();

		// Set by the host program.
		public Editor PrimaryEditor { get; set; }
	}
}
