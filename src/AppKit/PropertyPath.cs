namespace TELTATRO.AppKit
{
	// A path such as "attribute_Destinations": its parts are separated by '_'.
	public class PropertyPath
	{
		private string[] mParts;

		public PropertyPath(string path)
		{
			mParts = path.Split('_');
		}

		public string TryGetAt(int index)
		{
			return index < mParts.Length ? mParts[index] : null;
		}
	}
}
