/*
 * Exposes the static SnapshotDataProvider.SetLinkToRootProvidingOffsets call through
 * ISnapshotObjectExtensionWrapper and forwards both objects unchanged, so snapshot repairs can be
 * given a substitute for the static call.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.Online;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.Common
{
   internal class SnapshotObjectExtensionWrapper: ISnapshotObjectExtensionWrapper
   {
      public void SetLinkToRootProvidingOffsets(ICoreObject coreObjectToLink, ICoreObject snapshotDataObject)
      {
         SnapshotDataProvider.SetLinkToRootProvidingOffsets(coreObjectToLink, snapshotDataObject);
      }
   }
}
