/*
 * Checks that the given UIds are unique and, only if they are, builds a UIdProviderEOM from them.
 * Otherwise it records the first repeated UId and sets Error.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation
{
	internal class UIdProviderResultEOM : IUIdProviderResultEOM
	{
		public UIdProviderResultEOM(IEnumerable<int> uids)
		{
			// Check all given UIDs are unique
			if (uids != null)
			{
				HashSet<int> uidSet = new HashSet<int>();
				foreach (int uId in uids)
				{
					if (!uidSet.Add(uId))
					{
						Error = true;
						DuplicatedUId = uId;
						// Returning early leaves UIdProvider null, so callers must check Error
						// first. For the UIds 4, 7, 4, DuplicatedUId is 4.
						return;
					}
				}
			}
			UIdProvider = new UIdProviderEOM(uids);
		}

		public IUIdProvider UIdProvider { get; }

		public bool Error { get; }

		public int DuplicatedUId { get; }
	}
}
