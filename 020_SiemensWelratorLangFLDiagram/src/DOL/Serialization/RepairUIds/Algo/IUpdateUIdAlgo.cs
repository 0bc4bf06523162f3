/*
 * Replaces UIds either one at a time or through an old-to-new map.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.Algo
{
    interface IUpdateUIdAlgo
	{
		bool UpdateUId(int oldUId, int newUId);
		bool UpdateUId(IDictionary<int, int> oldToNewUId);
	}
}
