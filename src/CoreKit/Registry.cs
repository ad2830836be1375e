using System;

namespace TELTATRO.CoreKit
{
	/// <summary>
	/// A disposable handle whose Dispose does nothing.
	/// </summary>
	public class Registry : IDisposable
	{
		public void Dispose()
		{
		}
	}
}
