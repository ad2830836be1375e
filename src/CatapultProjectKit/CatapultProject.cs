/*
 * Loads the project file only to read its optional ContentCentralId, and derives its base and
 * destination folders from the project file's own folder. CollectNonSearchDestinations walks the
 * project and application destination folders and loads each file to leave out elasticsearch ones.
 * Load failures land in the inherited ExecContext. PublishComplete fires only when
 * OnPublishComplete is called.
 */
using System;
using System.IO;
using System.Xml.Linq;
using TELTATRO.AppKit;
using TELTATRO.CommonInterfacesKit;
using TELTATRO.CoreKit;

namespace TELTATRO.CatapultProjectKit
{
	// A project folder: <Name>.flprj, Project/Destinations/*.fldes, Project/Targets/*.fltar, the output in Output/<target>/.
	public class CatapultProject : Controller
	{
		public CatapultProject(Url sourceUrl)
		{
			SourceUrl = sourceUrl;
			// A missing attribute casts to null; a non-integer value throws FormatException.
			ContentCentralId = (int?)XDocument.Load(sourceUrl.ToFileSystemPath()).Root.Attribute("ContentCentralId");
		}

		public event EventHandler PublishComplete;

		public Url SourceUrl { get; }
		public int? ContentCentralId { get; }

		public Url BaseUrl
		{
			get { return SourceUrl.ToFolder(); }
		}

		public Url DestinationFolder
		{
			get { return BaseUrl.AddFolder("Project").AddFolder("Destinations"); }
		}

		// The project's destination files and the application's, but for search destinations; one that does not load stays in.
		public UrlList CollectNonSearchDestinations()
		{
			UrlList files = new UrlList();
			foreach (Url folder in new[] { DestinationFolder, CatapultDestinationFile.ResourceFolder })
			{
				foreach (Url file in FileSystem.Shared.CollectFiles(folder, "*" + CatapultDestinationFile.Extension, FileTreeOperation.IncludeChildren, HiddenAttributeOperation.Leave))
				{
					if (TryLoadDestination(file)?.PublishType != "elasticsearch")
					{
						files.Add(file);
					}
				}
			}
			return files;
		}

		public CatapultDestinationFile TryLoadDestination(IUrl url)
		{
			try
			{
				return new CatapultDestinationFile(url.ToUrl());
			}
			catch (Exception e)
			{
				// Only the latest failure is kept; each new failure overwrites the one before.
				ExecContext.LastException = e;
				return null;
			}
		}

		public Url ResolveUrl(Url url)
		{
			// A relative path is joined under BaseUrl: "Published/Web" with base "C:/Docs/Proj/"
			// becomes "C:/Docs/Proj/Published/Web".
			return Path.IsPathRooted(url.ToFileSystemPath()) ? url : new Url(BaseUrl, url.ToString(), "");
		}

		public void OnPublishComplete(EventArgs e)
		{
			PublishComplete?.Invoke(this, e);
		}
	}
}
