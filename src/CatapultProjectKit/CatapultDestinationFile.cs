/*
 * Reads a destination file's root attributes into a name-to-value map once, at construction, and
 * exposes typed views of them. A missing flag reads false, a missing PublishType reads "file
 * system" and a missing Port reads 0. IsResource tells destinations shipped in the application's
 * Resources folder from the project's own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using TELTATRO.CoreKit;

namespace TELTATRO.CatapultProjectKit
{
	// A destination: <CatapultDestination PublishType="file system" Directory="Published/Web" UploadLogFile="true" Comment="..."/>
	public class CatapultDestinationFile
	{
		public const string Extension = ".fldes";
		public static readonly StringList ExtensionList = new StringList { Extension };
		/// <summary>
		/// Expands to an absolute folder beside the assembly; IsResource compares path text against
		/// it as a prefix.
		/// </summary>
		internal static readonly Url ResourceFolder = new Url("applanguage:Destinations/", UrlParseOptions.TreatAsFileSystemPathRelative, UriKind.RelativeOrAbsolute);

		private Dictionary<string, string> mSettings;
		private Url mSourceUrl;

		public CatapultDestinationFile(Url sourceUrl)
		{
			mSourceUrl = sourceUrl;
			// Missing or malformed XML throws here; TryLoadDestination catches that and returns
			// null. Only each attribute's local name is kept as the key.
			mSettings = XDocument.Load(sourceUrl.ToFileSystemPath()).Root.Attributes().ToDictionary(x => x.Name.LocalName, x => x.Value);
		}

		// The Flare Online destination that the application ships in Resources/Destinations.
		public static bool IsFlareOnlineDestination(string name)
		{
			// Exact, case-sensitive comparison of the name.
			return name == "Flare Online";
		}

		public string PublishType
		{
			get { return GetSetting("PublishType") ?? "file system"; }
		}

		public Url Url
		{
			get { return new Url(GetSetting("Url") ?? "", UrlParseOptions.TreatAsFileSystemPathRelative, UriKind.RelativeOrAbsolute); }
		}

		public string PrettyTarget
		{
			// With no Directory and no Url setting this is the empty string, because Url then
			// wraps "".
			get { return Directory ?? Url.ToString(); }
		}

		public bool IsResource
		{
			get { return mSourceUrl.ToString().StartsWith(ResourceFolder.ToString()); }
		}

		public string Comment
		{
			get { return GetSetting("Comment"); }
		}

		public bool UploadLogFile
		{
			// Flags match only the exact text "true"; "True" or "1" read false.
			get { return GetSetting("UploadLogFile") == "true"; }
		}

		public bool PublishChangedOnly
		{
			get { return GetSetting("PublishChangedOnly") == "true"; }
		}

		public bool RemoveStaleFiles
		{
			get { return GetSetting("RemoveStaleFiles") == "true"; }
		}

		public string Directory
		{
			get { return GetSetting("Directory"); }
		}

		public string Database
		{
			get { return GetSetting("Database"); }
		}

		public string Host
		{
			get { return GetSetting("Host"); }
		}

		public int Port
		{
			// A non-numeric Port setting throws FormatException.
			get { return int.Parse(GetSetting("Port") ?? "0"); }
		}

		public bool AnonymousLogin
		{
			get { return GetSetting("AnonymousLogin") == "true"; }
		}

		public bool BasicLogin
		{
			get { return GetSetting("BasicLogin") == "true"; }
		}

		public string ConnectionMode
		{
			get { return GetSetting("ConnectionMode"); }
		}

		public Dictionary<string, string> GetSettings()
		{
			// Returns a copy, so callers can change it without touching this file's settings.
			return new Dictionary<string, string>(mSettings);
		}

		// Folder destinations keep no passwords.
		public Registry GetDestinationRegistry()
		{
			return null;
		}

		private string GetSetting(string name)
		{
			string value;
			mSettings.TryGetValue(name, out value);
			return value;
		}
	}
}
