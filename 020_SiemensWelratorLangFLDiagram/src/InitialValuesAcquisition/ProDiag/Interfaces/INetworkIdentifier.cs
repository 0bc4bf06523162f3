/*
 * Finds the network node in an FLD tree that contains the ident with the given UId, and returns
 * feedback through the out parameter.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.PlcLanguages.InitialValuesAcquisition.ProDiag;

namespace Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.ProDiag.Interfaces
{
  internal interface INetworkIdentifier
  {
    IFLDNode GetNetworkContainingIdent(IFLDTree tree, int identUId, out InitValueAcquisitionFeedback initValueAcquisitionFeedback);
  }
}
