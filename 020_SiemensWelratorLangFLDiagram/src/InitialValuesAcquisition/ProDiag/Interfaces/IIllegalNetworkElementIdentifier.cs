/*
 * Reports whether a network node contains illegal elements according to the given list of checks,
 * and returns feedback through the out parameter.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.PlcLanguages.InitialValuesAcquisition.ProDiag;

namespace Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.ProDiag.Interfaces
{
  internal interface IIllegalNetworkElementIdentifier
  {
    bool ContainsIllegalElements(IFLDNode network, IList<INetworkElementCheck> checks, out InitValueAcquisitionFeedback initValueAcquisitionFeedback);
  }
}
