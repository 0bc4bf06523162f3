/*
 * Wire for layer repair; GetOCONs lists its connections to references by UId.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairLayer.Algorithm.Interface
{
    interface IUpdateLayerForWireAlgo : IUpdateLayerAlgo
	{
		IList<IConnectionToReferenceAlgo> GetOCONs();
	}
}
