/*
 * A plain list of Url values with nothing added.
 */
using System.Collections.Generic;

namespace TELTATRO.CoreKit
{
	public class UrlList : List<Url>
	{
	}
}
