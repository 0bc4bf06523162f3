using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.Online;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Common
{
    /// <summary>
    /// List of snapshot related functionality supposed to be used by repair component(s). This should prevent tight coupling to underlying model and infrastructure
    /// code which could break down because of evolution of Core Object meta model and library, changes in
    /// the implementing infrastructure code or inappropriate usage of functionality.
    ///
    /// It's supposed to add new functionality to the implementation on demand and/or upon detection of a "drift" of
    /// underlying implementation components which might lead to loss of functionality or inappropriate behavior.
    /// </summary>
    internal class SnapshotObjectExtensionWrapper : ISnapshotObjectExtensionWrapper
    {
        public void SetLinkToRootProvidingOffsets(ICoreObject coreObjectToLink, ICoreObject snapshotDataObject)
        {
            // Links the object to the snapshot root that provides offsets; it only forwards the
            // call so repair code can substitute it.
            SnapshotDataProvider.SetLinkToRootProvidingOffsets(coreObjectToLink, snapshotDataObject);
        }
    }
}
