/*
 * Exposes a login state and a host path URL.
 */
using TELTATRO.CoreKit;

namespace TELTATRO.CloudApiKit.Interfaces
{
	public interface IMadCloudProvider
	{
		bool IsLoggedIn { get; }
		Url HostPath { get; }
	}
}
