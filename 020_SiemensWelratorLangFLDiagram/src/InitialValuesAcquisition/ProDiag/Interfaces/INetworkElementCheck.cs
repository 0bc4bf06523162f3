/*
 * A single check on an FLD node that returns whether the node holds an illegal element and gives
 * feedback through the out parameter; IIllegalNetworkElementIdentifier takes a list of these.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.PlcLanguages.InitialValuesAcquisition.ProDiag;

namespace Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.ProDiag.Interfaces
{
  internal interface INetworkElementCheck
  {
    bool ContainsIllegalElement(IFLDNode node, out InitValueAcquisitionFeedback initValueAcquisitionFeedback);
  }
}
