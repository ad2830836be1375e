using System;

namespace TELTATRO.CoreKit
{
	public abstract class StringManager
	{
		protected StringManager()
		{
		}

		// The program ships English only: each string is its own text.
		public static string Get(Type type, int id, string s)
		{
			return s;
		}

		public static string Get(StringList langs, Type type, int id, string s)
		{
			return s;
		}

		public static string GetSL(Type type, int id, string s)
		{
			return s;
		}
	}
}
