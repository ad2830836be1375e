/*
 * Anything convertible to a Url; a Url returns itself.
 */
using TELTATRO.CoreKit;

namespace TELTATRO.CommonInterfacesKit
{
	public interface IUrl
	{
		Url ToUrl();
	}
}
