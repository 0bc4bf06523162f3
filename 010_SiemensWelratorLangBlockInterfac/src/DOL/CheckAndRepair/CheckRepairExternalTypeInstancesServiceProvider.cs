/*
 * Provides the default services for the external type instance check: a singleton with a private
 * constructor that exposes the core object and interface object wrappers. IsSameBlock treats the
 * current root of a user block as the same block. For any other root it compares the block with
 * the source object ID, structure timestamp and tracking GUID stored in that root's version data.
 */
using System;
using Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Common;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;


namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair
{
    internal class CheckRepairExternalTypeInstancesServiceProvider : ICheckRepairExternalTypeInstancesServiceProvider
    {
        public static ICheckRepairExternalTypeInstancesServiceProvider Instance { get; } = new CheckRepairExternalTypeInstancesServiceProvider();

        public ICoreObjectExtensionWrapper CoreObjectExtensionWrapper { get; } = BlockInterface.CoreObjectExtensionWrapper.Instance;

        public IInterfaceObjectWrapper InterfaceObjectWrapper { get; } = Common.InterfaceObjectWrapper.Instance;

        private CheckRepairExternalTypeInstancesServiceProvider()
        {
        }

        /// <summary>
        /// Both arguments are required; null throws ArgumentNullException.
        /// </summary>
        public bool IsSameBlock(Automation.ObjectFrame.ICoreObject rootPart, IIECPLObject iecplObject)
        {
            if (rootPart == null)
            {
                throw new ArgumentNullException(nameof(rootPart));
            }

            if (iecplObject == null)
            {
                throw new ArgumentNullException(nameof(iecplObject));
            }

            // A current user-block root counts as the same block without reading its version data.
            if (InterfaceModelHelper.IsCurrentRootOfUserBlock(rootPart))
            {
                return true;
            }

            IInterfaceVersionData rootData = InterfaceObjectWrapper.GetRootData(rootPart);
            return IEPCLExtensions.IsSameBlock(iecplObject, -1, rootData.SourceObjectID, rootData.StructureModified, rootData.TrackingGuid);
        }
    }
}
