using System.Collections.Generic;

namespace TELTATRO.PublishingKit
{
	public class FileTransporter
	{
		public void ApplySettings(Dictionary<string, string> settings)
		{
		}
	}
}
