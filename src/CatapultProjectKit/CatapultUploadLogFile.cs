/*
 * Keeps the upload log as an in-memory XML tree. The tree starts empty, or from the file when
 * loading is asked for and the file exists. SetFiles replaces one destination's entry wholesale,
 * and Save writes the tree back to SourceUrl.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using TELTATRO.CoreKit;

namespace TELTATRO.CatapultProjectKit
{
	// The target's upload log: <UploadLog><Destination Name="Web"><File Name="Default.htm" Result="Uploaded"/>
	// <Removed Name="Old.htm"/></Destination></UploadLog>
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
			// Removes every earlier element with this name, so each destination keeps one entry;
			// the new entry is appended last.
			mRoot.Elements("Destination").Where(x => (string)x.Attribute("Name") == destination).Remove();
			mRoot.Add(new XElement("Destination", new XAttribute("Name", destination),
				results.Select(x => new XElement("File", new XAttribute("Name", x.Key), new XAttribute("Result", x.Value))),
				removed.Select(x => new XElement("Removed", new XAttribute("Name", x)))));
		}

		public void Save()
		{
			mRoot.Save(SourceUrl.ToFileSystemPath());
		}
	}
}
