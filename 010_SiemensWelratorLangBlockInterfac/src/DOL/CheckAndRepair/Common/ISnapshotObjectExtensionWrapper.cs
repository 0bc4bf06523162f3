/*
 * Declares one call linking a core object to the snapshot data object that provides its offsets.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Common
{
  internal interface ISnapshotObjectExtensionWrapper
  {
    void SetLinkToRootProvidingOffsets(ICoreObject coreObjectToLink, ICoreObject snapshotDataObject);
  }
}
