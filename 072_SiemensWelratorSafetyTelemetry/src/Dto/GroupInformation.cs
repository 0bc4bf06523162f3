/*
 * Turns a map from level number to group count into six fixed per-level counts plus their total,
 * for the compile event about groups with group signatures.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Telemetry.Dto
{
	public sealed class GroupInformation
	{
		public int GroupCountAll { get; }

		public int GroupCountOnRootLevel { get; }

		public int GroupCountOnLevel1 { get; }

		public int GroupCountOnLevel2 { get; }

		public int GroupCountOnLevel3 { get; }

		public int GroupCountOnLevel4 { get; }

		public int GroupCountOnLevel5 { get; }

		public GroupInformation(IDictionary<int, int> groupNumbersOnLevel)
		{
			if (groupNumbersOnLevel == null)
				throw new ArgumentNullException(nameof(groupNumbersOnLevel));

			// Each key is one above the property's level: key 1 is the root, key 2 is Level1, up
			// to key 6 for Level5. A missing key counts as 0, and keys outside 1 to 6 are ignored.
			// Example: {1:3, 2:5, 9:4} gives root 3, Level1 5, the other levels 0, and
			// GroupCountAll 8.
			GroupCountOnRootLevel = GetNumberOfGroupsOnLevel(1, groupNumbersOnLevel);
			GroupCountOnLevel1    = GetNumberOfGroupsOnLevel(2, groupNumbersOnLevel);
			GroupCountOnLevel2    = GetNumberOfGroupsOnLevel(3, groupNumbersOnLevel);
			GroupCountOnLevel3    = GetNumberOfGroupsOnLevel(4, groupNumbersOnLevel);
			GroupCountOnLevel4    = GetNumberOfGroupsOnLevel(5, groupNumbersOnLevel);
			GroupCountOnLevel5    = GetNumberOfGroupsOnLevel(6, groupNumbersOnLevel);

			// The total is summed from the six stored counts rather than the whole map, so ignored
			// keys never reach it.
			GroupCountAll         = GroupCountOnRootLevel + GroupCountOnLevel1 + GroupCountOnLevel2 + GroupCountOnLevel3 + GroupCountOnLevel4 + GroupCountOnLevel5;
		}

		private int GetNumberOfGroupsOnLevel(int level, IDictionary<int, int> groupNumbersOnLevel)
		{
			if (groupNumbersOnLevel.ContainsKey(level))
			{
				return groupNumbersOnLevel[level];
			}
			return 0;
		}
	}
}
