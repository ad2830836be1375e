/*
 * Base for objects that record failures in an ExecContext; LastExceptionString is null until one
 * is recorded.
 */
namespace TELTATRO.AppKit
{
	public class Controller
	{
		public ExecContext ExecContext { get; } = new ExecContext();

		public string LastExceptionString
		{
			get { return ExecContext.LastException?.Message; }
		}
	}
}
