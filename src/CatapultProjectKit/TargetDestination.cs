/*
 * Holds one target destination's settings, computing short names by stripping the folder prefix
 * and the extension from full paths.
 */
using TELTATRO.CommonInterfacesKit;
using TELTATRO.CoreKit;

namespace TELTATRO.CatapultProjectKit
{
	// One destination chosen for a target; Destination and SearchDestination are named relative to their folders.
	public class TargetDestination
	{
		public TargetDestination(IUrl target, IUrl destinationFolder, Url destinationPath, bool publish, Url searchDestinationPath, IUrl searchDestinationFolder, bool isResource, string language)
		{
			Destination = GetRelativeName(destinationPath, destinationFolder);
			DestinationPath = destinationPath;
			Publish = publish;
			SearchDestination = searchDestinationPath == null ? null : GetRelativeName(searchDestinationPath, searchDestinationFolder);
			Language = language;
		}

		public string Destination { get; }
		public Url DestinationPath { get; }
		public bool Publish { get; }
		public string SearchDestination { get; }
		public string Language { get; }

		private static string GetRelativeName(Url path, IUrl folder)
		{
			Url relative = path.Clone();
			relative.MakeRootFrom(folder);
			// "C:/P/Project/Destinations/Web/Live.fldes" under "C:/P/Project/Destinations/"
			// becomes "/Web/Live.fldes", then "/Web/Live", then "Web/Live".
			return relative.RemoveExtension().ToString().Substring(1);
		}
	}
}
