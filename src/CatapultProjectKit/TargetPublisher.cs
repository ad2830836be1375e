/*
 * Pairs the project with the target being published; the caller sets both.
 */
namespace TELTATRO.CatapultProjectKit
{
	public class TargetPublisher
	{
		public CatapultProject Project { get; set; }
		public CatapultTargetFile Target { get; set; }
	}
}
