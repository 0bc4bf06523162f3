/*
 * Finds the sub-network attached to a pin of a block call. The pin is given either by name, with a
 * provider that turns pin names into wire UIds, or directly by wire UId. The interface also tests
 * whether a part is the call with a given UId.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.PlcLanguages.InitialValuesAcquisition.ProDiag;

namespace Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.ProDiag.Interfaces
{
  internal interface IBlockCallSubNetworkIdentifier
  {
    /// <summary>
    /// Returns feedback through the out parameter along with the found node.
    /// </summary>
    IFLDNode GetBlockCallSubNetworkAtPin(IFLDNode startNode, int blockCallUId, string pinName, IWireUIdToPinNameProvider wireUIdToPinNameProvider, out InitValueAcquisitionFeedback initValueAcquisitionFeedback);
    IFLDNode GetSubNetworkAtPinWithWireUId(IFLDNode callBox, int wireUId);
    bool IsRequestedBlockCall(IFLDNode part, int blockCallUId);
  }
}
