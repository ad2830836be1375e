using TELTATRO.AppKit;
using TELTATRO.CoreKit;

namespace TELTATRO.PublishingKit
{
	public class PublishProgressDialog : Dialog
	{
		public Publisher Publisher { get; set; }
		public Registry PasswordRegistryRoot { get; set; }
		public bool ShowSuccess { get; set; }
		public bool Failed { get; set; }
	}
}
