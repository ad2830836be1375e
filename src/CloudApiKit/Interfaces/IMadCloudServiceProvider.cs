/*
 * Exposes an IMadCloudProvider to callers that need its login state.
 */
namespace TELTATRO.CloudApiKit.Interfaces
{
	public interface IMadCloudServiceProvider
	{
		IMadCloudProvider MadCloudProvider { get; }
	}
}
