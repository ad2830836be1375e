using System.Collections.Generic;
using TELTATRO.CatapultProjectKit;
using TELTATRO.CoreKit;

namespace TELTATRO.PublishingKit
{
	public class Publisher
	{
		public static Publisher Create(string publishType)
		{
			return new Publisher();
		}

		public PublishMethod Method
		{
			get { return PublishMethod.FileCopy; }
		}

		public bool OverwriteAllFiles { get; set; }
		public bool RemoveStaleFiles { get; set; }
		public string Host { get; set; }
		public string Directory { get; set; }
		public bool AnonymousLogin { get; set; }
		public bool BasicLogin { get; set; }
		public int Port { get; set; }
		public Url SourceFolder { get; set; }
		public Url ProjectFolder { get; set; }
		public UrlList Files { get; set; }
		public bool UploadLogFile { get; set; }
		public CatapultTargetFile Target { get; set; }
		public string ConnectionMode { get; set; }
		public Url Url { get; set; }
		public string SearchDestinationFileName { get; set; }
		public Url SearchDestinationUrl { get; set; }
		public FileTransporter FileTransporter { get; private set; }
		public Dictionary<string, string> UploadResults { get; } = new Dictionary<string, string>();
		public StringList RemovedFiles { get; } = new StringList();

		public void InitializeFileTransporter(string publishType, bool test)
		{
			FileTransporter = new FileTransporter();
		}
	}
}
