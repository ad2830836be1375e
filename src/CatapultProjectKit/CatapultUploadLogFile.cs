using System.Collections.Generic;
using System.Xml.Linq;
using TELTATRO.CoreKit;

namespace TELTATRO.CatapultProjectKit
{
	// The target's upload log.
	public class CatapultUploadLogFile
	{
		private XElement mRoot = new XElement("UploadLog");

		public CatapultUploadLogFile(Url sourceUrl, bool load)
		{
			SourceUrl = sourceUrl;
			if (load && sourceUrl.DoesFileExist())
			{
				mRoot = XDocument.Load(sourceUrl.ToFileSystemPath()).Root;
			}
		}

		public Url SourceUrl { get; }

		public void SetFiles(string destination, StringList removed, Dictionary<string, string> results)
		{
		}

		public void Save()
		{
			mRoot.Save(SourceUrl.ToFileSystemPath());
		}
	}
}
