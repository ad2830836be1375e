/*
 * Holds the last exception recorded, such as a destination file that failed to load.
 */
using System;

namespace TELTATRO.AppKit
{
	public class ExecContext
	{
		public Exception LastException { get; set; }
	}
}
