/*
 * Wraps one path string, and every operation slices it on '/'. The applanguage: prefix is expanded
 * once, to the Resources folder beside this assembly. MakeRootFrom changes the instance in place,
 * which is why TargetDestination clones first. Equality and hashing compare the exact,
 * case-sensitive path text.
 */
using System;
using System.IO;
using TELTATRO.CommonInterfacesKit;

namespace TELTATRO.CoreKit
{
	// A file-system path with '/' separators; a folder ends with '/'.
	public class Url : IUrl
	{
		private const string AppLanguage = "applanguage:";

		private string mPath;

		public Url(string url, UrlParseOptions options, UriKind kind)
		{
			if (url.StartsWith(AppLanguage, StringComparison.OrdinalIgnoreCase))
			{
				// "applanguage:Destinations/" becomes "<assembly folder>/Resources/Destinations/";
				// the next line turns the folder's backslashes into '/'.
				url = Path.GetDirectoryName(typeof(Url).Assembly.Location) + "/Resources/" + url.Substring(AppLanguage.Length);
			}
			mPath = url.Replace('\\', '/');
		}

		public Url(IUrl folder, string name, string extension)
		{
			// A null or empty name yields the folder itself: "C:/P/" stays "C:/P/".
			mPath = folder.ToUrl().ToFolder().mPath + (string.IsNullOrEmpty(name) ? "" : name + extension);
		}

		private Url(string path)
		{
			mPath = path;
		}

		public string NameWithoutExtension
		{
			get { return Path.GetFileNameWithoutExtension(mPath); }
		}

		public Url Clone()
		{
			return new Url(mPath);
		}

		public void MakeRootFrom(IUrl root)
		{
			string rootPath = root.ToUrl().ToFolder().mPath;
			if (mPath.StartsWith(rootPath))
			{
				// Keeps the root's trailing '/': root "C:/P/" on "C:/P/a.x" gives "/a.x". A path
				// outside the root is left unchanged.
				mPath = mPath.Substring(rootPath.Length - 1);
			}
		}

		public Url RemoveExtension()
		{
			string extension = Path.GetExtension(mPath);
			return new Url(mPath.Substring(0, mPath.Length - extension.Length));
		}

		public Url AddFolder(string name)
		{
			return new Url(ToFolder().mPath + name + "/");
		}

		public Url ToFolder()
		{
			// "C:/P/a.x" gives "C:/P/", a folder stays itself, and a path without '/' becomes
			// empty.
			return new Url(mPath.Substring(0, mPath.LastIndexOf('/') + 1));
		}

		public string ToFileSystemPath()
		{
			return mPath;
		}

		public bool DoesFileExist()
		{
			return File.Exists(mPath);
		}

		public bool HasExtensionIn(StringList extensions)
		{
			return extensions.Exists(x => string.Equals(x, Path.GetExtension(mPath), StringComparison.OrdinalIgnoreCase));
		}

		public Url ToUrl()
		{
			return this;
		}

		public override string ToString()
		{
			return mPath;
		}

		public override bool Equals(object obj)
		{
			return obj is Url && ((Url)obj).mPath == mPath;
		}

		public override int GetHashCode()
		{
			return mPath.GetHashCode();
		}
	}
}
