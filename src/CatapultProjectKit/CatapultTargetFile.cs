/*
 * Parses a target file once, at construction. Languages default to en-us. Each Destination element
 * becomes a TargetDestination resolved against either the application's resource folder or the
 * project's destination folder, and entries with a repeated path are dropped. The destination list
 * is served to the publishing dialog through the property-bag indexer. The target also derives its
 * output folder and its upload log, a .fluplog file beside the target file.
 */
using System.Linq;
using System.Xml.Linq;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;

namespace TELTATRO.CatapultProjectKit
{
	// A target: <CatapultTarget Languages="en-us;fr-fr" TranslateOutput="true">
	// <Destination Path="Web" Publish="true" SearchDestination="Search" IsResource="false"/></CatapultTarget>
	public class CatapultTargetFile : CatapultFile, IPropertyBag
	{
		private TargetDestinationList mDestinations = new TargetDestinationList();

		public CatapultTargetFile(Url sourceUrl, CatapultProject project) : base(sourceUrl, project)
		{
			XElement root = XDocument.Load(sourceUrl.ToFileSystemPath()).Root;
			// "en-us;fr-fr" gives two languages; an empty attribute gives one empty entry.
			TargetLanguages.AddRange(((string)root.Attribute("Languages") ?? "en-us").Split(';'));
			// A missing attribute reads false; a value XmlConvert cannot read as a boolean throws
			// FormatException.
			TranslateOutput = (bool?)root.Attribute("TranslateOutput") == true;
			foreach (XElement destination in root.Elements("Destination"))
			{
				bool isResource = (bool?)destination.Attribute("IsResource") == true;
				Url folder = isResource ? CatapultDestinationFile.ResourceFolder : project.DestinationFolder;
				Url path = new Url(folder, (string)destination.Attribute("Path"), CatapultDestinationFile.Extension);
				// A missing SearchDestination yields the folder URL itself, which
				// TargetDestination turns into an empty name.
				Url searchPath = new Url(project.DestinationFolder, (string)destination.Attribute("SearchDestination"), CatapultDestinationFile.Extension);
				// Language is null for every entry, so AddUnique dedupes on path alone and a
				// repeated Path keeps its first element.
				mDestinations.AddUnique(new TargetDestination(project.BaseUrl, folder, path, (bool?)destination.Attribute("Publish") == true, searchPath, project.DestinationFolder, isResource, null));
			}
			// Defaults OutputFolder to Output/<target file name>/.
			LoadOutputFile(null);
		}

		public StringList TargetLanguages { get; } = new StringList();
		public bool TranslateOutput { get; }
		public string LanguageOverride { get; set; }
		public Url OutputFolder { get; private set; }

		// attribute_Destinations is the target's TargetDestinationList.
		public object this[PropertyPath path]
		{
			// For "attribute_Destinations", TryGetAt(1) is "Destinations"; any other path reads
			// null and its writes are ignored.
			get { return path.TryGetAt(1) == "Destinations" ? mDestinations : null; }
			set
			{
				if (path.TryGetAt(1) == "Destinations")
				{
					mDestinations = (TargetDestinationList)value;
				}
			}
		}

		// Where the output is: Output/<name> in the project, the target's own name when null.
		public void LoadOutputFile(string name)
		{
			OutputFolder = Project.BaseUrl.AddFolder("Output").AddFolder(name ?? SourceUrl.NameWithoutExtension);
		}

		public Url GetSearchDestinationFile(Url destination)
		{
			// Matches on exact path text through Url.Equals; no match or an empty search name
			// returns null.
			TargetDestination targetDestination = mDestinations.FirstOrDefault(x => x.DestinationPath.Equals(destination));
			if (string.IsNullOrEmpty(targetDestination?.SearchDestination))
			{
				return null;
			}
			return new Url(Project.DestinationFolder, targetDestination.SearchDestination, CatapultDestinationFile.Extension);
		}

		public CatapultUploadLogFile GetCurrentUploadLog()
		{
			// Loads the saved log if the file exists; the empty log starts fresh and overwrites
			// the file when saved.
			return new CatapultUploadLogFile(UploadLogUrl, true);
		}

		public CatapultUploadLogFile GetEmptyUploadLog()
		{
			return new CatapultUploadLogFile(UploadLogUrl, false);
		}

		private Url UploadLogUrl
		{
			// "C:/P/Project/Targets/Html5.fltar" gives "C:/P/Project/Targets/Html5.fluplog".
			get { return new Url(SourceUrl.ToFolder(), SourceUrl.NameWithoutExtension, ".fluplog"); }
		}
	}
}
