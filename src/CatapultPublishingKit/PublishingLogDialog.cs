using TELTATRO.AppKit;
using TELTATRO.CatapultProjectKit;

namespace TELTATRO.CatapultPublishingKit
{
	public class PublishingLogDialog : Dialog
	{
		public CatapultUploadLogFile LogFile { get; set; }
		public TargetPublisher Publisher { get; set; }
	}
}
