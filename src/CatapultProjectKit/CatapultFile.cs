/*
 * Base for project files: keeps the file's URL and its owning project, both fixed at construction.
 */
using TELTATRO.CoreKit;

namespace TELTATRO.CatapultProjectKit
{
	public class CatapultFile
	{
		public CatapultFile(Url sourceUrl, CatapultProject project)
		{
			SourceUrl = sourceUrl;
			Project = project;
		}

		public Url SourceUrl { get; }
		public CatapultProject Project { get; }
	}
}
