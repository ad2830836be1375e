/*
 * A list of strings that adds nothing to List<string>.
 */
using System.Collections.Generic;

namespace TELTATRO.CoreKit
{
	public class StringList : List<string>
	{
	}
}
