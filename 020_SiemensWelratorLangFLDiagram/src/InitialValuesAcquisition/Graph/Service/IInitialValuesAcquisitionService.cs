/*
 * Creates initial value storage from an FLD tree and its plus fragment, taking the ident manager,
 * a storage generator and a language element id as inputs.
 */
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.Graph.Service
{
  internal interface IInitialValuesAcquisitionService
  {
    void CreateInitialValueStorage(IIdentManager identManager, IFLDTree tree, IFLDPlusFragment plusFragment, IStorageGenerator storageGenerator, int languageElementId);
  }
}
