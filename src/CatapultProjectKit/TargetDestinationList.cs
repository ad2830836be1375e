/*
 * Destination list whose AddUnique skips any entry matching an existing one on both path and
 * language.
 */
using System.Collections.Generic;

namespace TELTATRO.CatapultProjectKit
{
	public class TargetDestinationList : List<TargetDestination>
	{
		public void AddUnique(TargetDestination destination)
		{
			if (!ContainsDestination(destination))
			{
				Add(destination);
			}
		}

		public bool ContainsDestination(TargetDestination destination)
		{
			return Exists(x => x.DestinationPath.Equals(destination.DestinationPath) && x.Language == destination.Language);
		}
	}
}
