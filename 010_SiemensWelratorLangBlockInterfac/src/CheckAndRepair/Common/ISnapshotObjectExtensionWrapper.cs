using Automation = Siemens.Automation;
using CommonServices = Siemens.Automation.CommonServices;
using PB = Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.Common
{
    internal interface ISnapshotObjectExtensionWrapper
    {
        /// <summary>
        /// Sets the link to the root providing offset values.
        /// </summary>
        /// <param name="coreObjectToLink">The core object to link.</param>
        /// <param name="snapshotDataObject">The snapshot data object.</param>
        void SetLinkToRootProvidingOffsets(Automation.ObjectFrame.ICoreObject coreObjectToLink, Automation.ObjectFrame.ICoreObject snapshotDataObject);
    }
}
