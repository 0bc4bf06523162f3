/*
 * Keeps the SharedIoAssignment attribute on remote-slave, interface and port submodules and the
 * VirtualSharedIoAssignment attribute on local-slave submodules in step with the configuration.
 * The interface-submodule hooks each return early unless the interface is shared-I-Device capable,
 * then mostly route to EnsurePDevModel, which adds the attribute to the interface and its PDev
 * ports or removes it from them. Creation and exchange hooks seed or keep these attributes on
 * single submodules. CreateExchangeDataBackup snapshots both submodules' values before an exchange
 * and RestoreExchangeDataBackup writes them back onto the submodules and their partners
 * afterwards, turning any exception into a null backup or a false result.
 */
#region Using Directives
using System;
using System.Linq;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Domain;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;
#endregion

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    /// <summary>
    /// Implements the ISharedIDeviceModelManager interface.
    /// </summary>
    internal class SharedIDeviceModelManager : ISharedIDeviceModelManager
    {

        #region Nested Types

        /// <summary>
        /// Snapshot taken in the constructor: the wrappers of both submodules and their assignment
        /// values at that moment, which RestoreBackup later writes back. If either wrapper is null,
        /// GetSharedIoAssignment throws and CreateExchangeDataBackup returns null instead of a
        /// backup.
        /// </summary>
        private class ExchangeDataBackup
        {
            #region Properties
            private SharedIDeviceModelManager ModelManager { get; }
            private IVirtualSubmoduleSID LocalVirtualSubmodule { get; }
            private IVirtualSubmoduleSID RemoteVirtualSubmodule { get; }
            /// <summary>
            /// Zero when the submodule has no virtual slave, is not part of a shared I-Device, is
            /// in convert operation, or its slave is neither remote nor local.
            /// </summary>
            private UInt32 OldLocalSharedIoAssignment { get; }
            private UInt32 OldRemoteSharedIoAssignment { get; }
            #endregion Properties


            public ExchangeDataBackup(SharedIDeviceModelManager sharedIDeviceModelManager, IConfigBase localVirtualSubmodule, IConfigBase remoteVirtualSubmodule)
            {
                ModelManager = sharedIDeviceModelManager;
                LocalVirtualSubmodule = DomainObjectFactorySID.FromVirtualSubmodule(localVirtualSubmodule);
                RemoteVirtualSubmodule = DomainObjectFactorySID.FromVirtualSubmodule(remoteVirtualSubmodule);

                OldLocalSharedIoAssignment = GetSharedIoAssignment(LocalVirtualSubmodule);
                OldRemoteSharedIoAssignment = GetSharedIoAssignment(RemoteVirtualSubmodule);
            }


            /// <summary>
            /// Writes the saved values back onto both submodules first, then gives each partner the
            /// value saved for the submodule it pairs with; every write is skipped for submodules
            /// outside a shared I-Device or in convert operation.
            /// </summary>
            public void RestoreBackup()
            {
                SetAssignmentOnVirtualSubmodule(LocalVirtualSubmodule, OldLocalSharedIoAssignment);
                SetAssignmentOnVirtualSubmodule(RemoteVirtualSubmodule, OldRemoteSharedIoAssignment);

                var localPartner = LocalVirtualSubmodule.Partner;
                if (localPartner != null)
                    SetAssignmentOnVirtualSubmodule(localPartner, OldLocalSharedIoAssignment);

                var remotePartner = RemoteVirtualSubmodule.Partner;
                if (remotePartner != null)
                {
                    SetAssignmentOnVirtualSubmodule(remotePartner, OldRemoteSharedIoAssignment);
                    // IODevMod exchange links if kept despite the plugin connections have changed.
                    // This leads to validation errors until the next recheck.
                    // Therefore, we remove this link and restore it by hand if needed.
                    remotePartner.CoreObject.RemoveLinks(DeviceItemBaseData.DeviceItemToAssignedArTwo);
                    // The link target is read from the remote submodule itself, so the partner
                    // ends up linked to the same assigned AR as that submodule, or to none when it
                    // has none.
                    var assignedArTwoBackup = RemoteVirtualSubmodule.ConfigObject.LinkAccess.GetLinkedObject((int)DeviceItemBaseData.DeviceItemToAssignedArTwo);
                    if (assignedArTwoBackup != null)
                        remotePartner.CoreObject.AddLink(DeviceItemBaseData.DeviceItemToAssignedArTwo, assignedArTwoBackup.CoreObject);
                }
            }


            /// <summary>
            /// Remote slaves store the value under SharedIoAssignment, local slaves under
            /// VirtualSharedIoAssignment; the read passes 0 as its fallback and does not check the
            /// access code it is given.
            /// </summary>
            private static UInt32 GetSharedIoAssignment(IVirtualSubmoduleSID virtualSubmodule)
            {
                if (virtualSubmodule == null)
                    throw new ArgumentNullException(nameof(virtualSubmodule));

                var virtualSlave = virtualSubmodule.VirtualSlave;
                if (virtualSlave == null)
                    return 0;

                if (virtualSlave.BelongsToSharedIDevice == false)
                    return 0;

                var operationalMode = virtualSubmodule.ConfigObject.OperationalMode;
                var isConvertOperation = ((operationalMode & OperationalModes.IsConvertOperation) == OperationalModes.IsConvertOperation);
                if (isConvertOperation)
                    return 0;

                // Remote is tested before local, so an object that is both is read as remote.
                if (virtualSlave is IRemoteVirtualSlaveSID)
                {
                    var accessCode = new AttributeAccessCode();
                    var sharedAttribute = virtualSubmodule.ConfigObject.AttributeAccess.GetAnyAttribute("SharedIoAssignment", accessCode, (UInt32)0);
                    return sharedAttribute;
                }

                if (virtualSlave is ILocalVirtualSlaveSID)
                {
                    var accessCode = new AttributeAccessCode();
                    var sharedAttribute = virtualSubmodule.ConfigObject.AttributeAccess.GetAnyAttribute("VirtualSharedIoAssignment", accessCode, (UInt32)0);
                    return sharedAttribute;
                }

                return 0;
            }


            /// <summary>
            /// Mirrors the gating of GetSharedIoAssignment, except that a null submodule returns
            /// quietly; the ensure methods are called with overwrite set, so an existing attribute
            /// takes assignmentValue too.
            /// </summary>
            private static void SetAssignmentOnVirtualSubmodule(IVirtualSubmoduleSID virtualSubmodule, UInt32 assignmentValue)
            {
                var virtualSlave = virtualSubmodule?.VirtualSlave;
                if (virtualSlave == null)
                    return;

                if (virtualSlave.BelongsToSharedIDevice == false)
                    return;

                var operationalMode = virtualSubmodule.ConfigObject.OperationalMode;
                var isConvertOperation = ((operationalMode & OperationalModes.IsConvertOperation) == OperationalModes.IsConvertOperation);
                if (isConvertOperation == false)
                {
                    if (virtualSlave is IRemoteVirtualSlaveSID)
                        SharedIDeviceModelManager.EnsureRemoteSharedModelExists(virtualSubmodule, true, assignmentValue);
                    else if (virtualSlave is ILocalVirtualSlaveSID)
                        SharedIDeviceModelManager.EnsureLocalSharedModelExists(virtualSubmodule, true, assignmentValue);
                }
            }
            #endregion
        }


        #region interface ISharedIDeviceModelManager
        /// <summary>
        /// Return a restore object containing various PNIO settings that are to be restored if the submodule of the specified slot is exchanged.
        /// <para>
        /// The type and value of the returned object are specific to the implementation and can be passed to the respective RestoreExchangeDataBackup method to restore the backup.
        /// </para>
        /// <para>
        /// Interesting settings:
        /// 1. Smart-Slot-Adapter settings
        /// 2. The shared numbering state for the virtual slaves.
        /// </para>
        /// </summary>
        /// <param name="localVirtualSubmodule">The local partner submodule that is to be exchanged.</param>
        /// <param name="remoteVirtualSubmodule">The remote partner submodule that is to be exchanged.</param>
        /// <returns>The restore object or <c>null</c> if no restore object is available.</returns>
        public object CreateExchangeDataBackup(IConfigBase localVirtualSubmodule, IConfigBase remoteVirtualSubmodule)
        {
            // Any exception from the constructor yields null rather than propagating.
            try
            {
                return new ExchangeDataBackup(this, localVirtualSubmodule, remoteVirtualSubmodule);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Restores PNIO settings on the specified restore object.
        /// </summary>
        /// <param name="backup">The restore object returned by CreateExchangeDataBackup().</param>
        /// <returns><c>true</c> if the restore object contained data and the restore was successful, <c>false</c> otherwise.</returns>
        public bool RestoreExchangeDataBackup(object backup)
        {
            // Anything that is not an ExchangeDataBackup, including null, returns false; an
            // exception during restore also returns false, and writes already done before it stay
            // in place.
            var data = backup as ExchangeDataBackup;
            if (data != null)
            {
                try
                {
                    data.RestoreBackup();
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            return false;
        }



        /// <summary>
        /// Skipped in convert operation, unlike OnOperatingModeChanged, which runs EnsurePDevModel
        /// regardless of the mode.
        /// </summary>
        public void OnPortAdded(IInterfaceSubmoduleSID ifs)
        {
            if (ifs == null) throw new ArgumentNullException(nameof(ifs));

            if (ifs.ConfigObject.OperationalMode.HasFlag(OperationalModes.IsConvertOperation))
                return;

            if (!ifs.IsSharedIDeviceCapable)
                return;

            EnsurePDevModel(ifs);
        }

        /// <summary>
        /// Seeds the new submodule with an assignment of 0 in the persistent expando attribute set,
        /// under the name that matches its slave kind; parents that are null, outside a shared
        /// I-Device or neither remote nor local get nothing.
        /// </summary>
        public void OnBeforeVirtualSubmoduleCreated(IVirtualSlaveSID parent, IActionDataCreateItem createItem)
        {
            if (parent == null)
                return;

            if (!parent.BelongsToSharedIDevice)
                return;

            if (!(parent is IRemoteVirtualSlaveSID) &&
                !(parent is ILocalVirtualSlaveSID))
                return;

            // The earlier check leaves only remote or local here, so the else branch handles local
            // slaves.
            if (parent is IRemoteVirtualSlaveSID)
                createItem.SetInitialData(Utility.AttributeSetIPersistentExpandoData, "SharedIoAssignment", (UInt32)0);
            else
                createItem.SetInitialData(Utility.AttributeSetIPersistentExpandoData, "VirtualSharedIoAssignment", (UInt32)0);
        }

        /// <summary>
        /// Probes each of the two names and marks only the readable ones to be kept, so an item may
        /// keep none, one or both attributes.
        /// </summary>
        public void KeepSharedIoAssignmentDuringExchange(IConfigBase configObject, IActionDataExchangeItem exchangeItem)
        {
            if (exchangeItem == null || configObject == null)
                return;

            var accessCode = new AttributeAccessCode();
            configObject.AttributeAccess.GetAnyAttribute<UInt32>("SharedIoAssignment", accessCode, (UInt32)0);
            if (accessCode.IsOkay)
                exchangeItem.KeepAttribute("SharedIoAssignment");

            accessCode = new AttributeAccessCode();
            configObject.AttributeAccess.GetAnyAttribute<UInt32>("VirtualSharedIoAssignment", accessCode, (UInt32)0);
            if (accessCode.IsOkay)
                exchangeItem.KeepAttribute("VirtualSharedIoAssignment");
        }

        public void OnOperatingModeChanged(IInterfaceSubmoduleSID ifs)
        {
            if (ifs == null) throw new ArgumentNullException(nameof(ifs));

            if (!ifs.IsSharedIDeviceCapable)
                return;

            EnsurePDevModel(ifs);
        }

        /// <summary>
        /// After the PDev model, every virtual submodule of the remote and local slaves gets its
        /// attribute added if missing; false keeps any value already present.
        /// </summary>
        public void OnConvertPhaseHook(IInterfaceSubmoduleSID ifs)
        {
            if (ifs == null) throw new ArgumentNullException(nameof(ifs));

            if (!ifs.IsSharedIDeviceCapable)
                return;

            EnsurePDevModel(ifs);

            // "Shared IO Assignment": If a virtual module or submodule owns an I/O module after conversion, we have to add the "Shared IO Assignment" attribute to it
            if (ifs.RemoteSlave != null)
            {
                foreach (var sub in ifs.RemoteSlave.VirtualModules.SelectMany(a => a.VirtualSubmodules))
                    EnsureRemoteSharedModelExists(sub, false);
            }

            if (ifs.LocalSlave != null)
            {
                foreach (var sub in ifs.LocalSlave.VirtualModules.SelectMany(a => a.VirtualSubmodules))
                    EnsureLocalSharedModelExists(sub, false);
            }
        }

        /// <summary>
        /// Uses core attribute access only, adding missing attributes with 0 and never overwriting;
        /// unlike the other hooks it covers every port, not only PDev ports.
        /// </summary>
        public void OnConvertInstanceHook(IInterfaceSubmoduleSID ifs)
        {
            if (ifs == null) throw new ArgumentNullException(nameof(ifs));

            if (!ifs.IsSharedIDeviceCapable)
                return;

            EnsurePDevModelExistsWithinConvertInstanceHook(ifs);

            if (ifs.RemoteSlave != null)
            {
                foreach (var sub in ifs.RemoteSlave.VirtualModules.SelectMany(a => a.VirtualSubmodules))
                    EnsureRemoteSharedModelExistsWithinConvertInstanceHook(sub);
            }

            if (ifs.LocalSlave != null)
            {
                foreach (var sub in ifs.LocalSlave.VirtualModules.SelectMany(a => a.VirtualSubmodules))
                    EnsureLocalSharedModelExistsWithinConvertInstanceHook(sub);
            }
        }

        /// <summary>
        /// Runs regardless of operational mode, so a change of PDev placement adds or removes
        /// attributes at once.
        /// </summary>
        public void OnPDevDecentralChanged(IInterfaceSubmoduleSID ifs)
        {
            if (ifs == null) throw new ArgumentNullException(nameof(ifs));

            if (!ifs.IsSharedIDeviceCapable)
                return;

            EnsurePDevModel(ifs);
        }

        /// <summary>
        /// Like OnPortAdded, skips convert operation, so loading during conversion neither adds nor
        /// removes attributes.
        /// </summary>
        public void OnInterfaceSubmoduleConfigObjectLoaded(IInterfaceSubmoduleSID ifs)
        {
            if (ifs == null) throw new ArgumentNullException(nameof(ifs));

            if (!ifs.IsSharedIDeviceCapable)
                return;

            if (ifs.ConfigObject.OperationalMode.HasFlag(OperationalModes.IsConvertOperation))
                return;

            EnsurePDevModel(ifs);
        }

        /// <summary>
        /// Reads the PartnerModule attribute as a core object and resolves its config object; a
        /// null submodule, null attribute access, failed read or null value gives null.
        /// </summary>
        public IConfigObject GetPartnerModule(IConfigObject virtualSubmodule)
        {
            var accessCode = new AttributeAccessCode();
            var partnerModule = virtualSubmodule?.AttributeAccess?.GetAnyAttribute<ICoreObject>("PartnerModule", accessCode, null);
            if (accessCode.IsOkay && (partnerModule != null))
                return partnerModule.GetConfigObject();

            return null;
        }

        #endregion
        


        /// <summary>
        /// Both conditions are needed to add: a decentral PDev parametrization on an interface that
        /// does not host an I-Device still takes the removal path.
        /// </summary>
        private void EnsurePDevModel(IInterfaceSubmoduleSID ifs)
        {
            if (ifs.IsPDevParametrizationDecentral && ifs.IsHostingIDevice)
            {
                EnsurePDevModelExists(ifs);
            }
            else
            {
                EnsurePDevModelRemoved(ifs);
            }
        }

        /// <summary>
        /// Passes false, so the set handler does not overwrite a value the interface or a PDev port
        /// already holds.
        /// </summary>
        private void EnsurePDevModelExists(IInterfaceSubmoduleSID ifs)
        {
            EnsureRemoteSharedModelExists(ifs, false);

            foreach (var pf in ifs.Ports.Where(a => a.IsPDevSubmodule))
                EnsureRemoteSharedModelExists(pf, false);
        }

        private void EnsurePDevModelExistsWithinConvertInstanceHook(IInterfaceSubmoduleSID ifs)
        {
            EnsureRemoteSharedModelExistsWithinConvertInstanceHook(ifs);

            // Iterates all ports, whereas EnsurePDevModelExists only takes ports flagged as PDev
            // submodules.
            foreach (var pf in ifs.Ports)
                EnsureRemoteSharedModelExistsWithinConvertInstanceHook(pf);
        }

        /// <summary>
        /// Removal covers the interface and the PDev-flagged ports, the same set
        /// EnsurePDevModelExists adds to.
        /// </summary>
        private void EnsurePDevModelRemoved(IInterfaceSubmoduleSID ifs)
        {
            EnsureRemoteSharedModelRemoved(ifs);

            foreach (var pf in ifs.Ports.Where(a => a.IsPDevSubmodule))
                EnsureRemoteSharedModelRemoved(pf);
        }
        

        /// <summary>
        /// Builds a ThinPropertyAdapter named SharedIoAssignment over the submodule's core object,
        /// with handlers that read and write the attribute through its config object; PropertyValue
        /// is assigned only after both handlers are attached.
        /// </summary>
        private static void EnsureRemoteSharedModelExists(ISubmoduleSID item, bool setValueIfAttributeAlreadyExist, UInt32 assignmentValue = 0)
        {
            GetPropertyCallback getHandler = delegate (PropertyAdapterBase adapter)
                {
                    var accessCode = new AttributeAccessCode();
                    var value = item.ConfigObject.AttributeAccess.GetAnyAttribute("SharedIoAssignment", accessCode, (UInt32)0);
                    // A missing or unreadable attribute reads as 2 rather than the fallback 0
                    // passed to the read.
                    if (accessCode.IsOkay == false)
                        return (object)(UInt32)2;

                    return value;
                };

            // The value argument is not used; the handler writes the captured assignmentValue.
            // Example with assignmentValue 3: a missing attribute is added as 0 and set to 3, and
            // with the overwrite flag it is set to 3 once more; an existing attribute without the
            // flag is left alone.
            SetPropertyCallback setHandler = delegate (PropertyAdapterBase adapter, Object value)
                {
                    var accessCode = new AttributeAccessCode();
                    item.ConfigObject.AttributeAccess.GetAnyAttribute("SharedIoAssignment", accessCode, (UInt32)0);
                    if (accessCode.IsOkay == false)
                    {
                        item.ConfigObject.AttributeAccess.AddAnyAttribute("SharedIoAssignment", null, (UInt32)0);
                        item.ConfigObject.AttributeAccess.SetAnyAttribute("SharedIoAssignment", assignmentValue);
                    }
                    if (setValueIfAttributeAlreadyExist)
                        item.ConfigObject.AttributeAccess.SetAnyAttribute("SharedIoAssignment", assignmentValue);
                };

            var prop = new ThinPropertyAdapter(item.CoreObject, item.CoreObject);
            prop.Enable = true;
            prop.ReadOnly = false;
            prop.PropertyName = "SharedIoAssignment";
            prop.PropertyType = typeof(UInt32);
            prop.GetHandler = getHandler;
            prop.SetHandler = setHandler;
            prop.PropertyValue = assignmentValue;
        }

        private static void EnsureRemoteSharedModelExistsWithinConvertInstanceHook(ISubmoduleSID item)
        {
            EnsureAttributeExistsWithinConvertInstanceHook(item, "SharedIoAssignment", (UInt32)0);
        }

        /// <summary>
        /// A non-Okay result from the add is taken to mean the attribute already exists; only then
        /// does the overwrite flag matter. Example: adding with value 3 to a submodule that already
        /// holds 1 leaves 1 unless the flag is set, which makes it 3.
        /// </summary>
        private static void EnsureLocalSharedModelExists(ISubmoduleSID item, bool setValueIfAttributeAlreadyExist, UInt32 assignmentValue = 0)
        {
            var code = item.ConfigObject.AttributeAccess.AddAnyAttribute("VirtualSharedIoAssignment", null, assignmentValue);
            if (code != AddAttributeReturnCode.Okay)
            {
                if (setValueIfAttributeAlreadyExist)
                    item.ConfigObject.AttributeAccess.SetAnyAttribute("VirtualSharedIoAssignment", assignmentValue);
            }
        }

        private static void EnsureLocalSharedModelExistsWithinConvertInstanceHook(ISubmoduleSID item)
        {
            EnsureAttributeExistsWithinConvertInstanceHook(item, "VirtualSharedIoAssignment", (UInt32)0);
        }

        /// <summary>
        /// Reads through the IPersistentExpandoData attribute set and treats any code other than
        /// Okay as missing, adding the attribute with initialValue; a value already present is
        /// never changed.
        /// </summary>
        private static void EnsureAttributeExistsWithinConvertInstanceHook<T>(ISubmoduleSID item, String attributeName, T initialValue)
        {
            T tempValue;
            var ret = CoreAttributeAccess.GetAttribute<T>(item.CoreObject, attributeName, typeof(IPersistentExpandoData).FullName, out tempValue, initialValue, true);
            if (ret != CoreAttributeAccess.AccessCode.Okay)
            {
                CoreAttributeAccess.AddAttribute(item.CoreObject, attributeName, typeof(IPersistentExpandoData).FullName, initialValue, false);
            }
        }

        /// <summary>
        /// Does nothing when the object type declares SharedIoAssignment as a type attribute,
        /// compared without case, so neither the attribute nor the AR link is removed for such
        /// types.
        /// </summary>
        private void EnsureRemoteSharedModelRemoved(ISubmoduleSID item)
        {
            if (item.ConfigObject.ConfigObjectType.TypeAttributeInfos.Cast<ITypeAttributeInfo>().Any(i => i.Name != null && i.Name.Equals("SharedIoAssignment", StringComparison.OrdinalIgnoreCase)))
                return;

            var accessCode = new AttributeAccessCode();
            // The fallback 2 does not matter here; only the access code decides whether the
            // attribute exists and is removed.
            item.ConfigObject.AttributeAccess.GetAnyAttribute("SharedIoAssignment", accessCode, (UInt32)2);
            if (accessCode.IsOkay)
            {
                item.ConfigObject.AttributeAccess.RemoveAttribute("SharedIoAssignment");
            }

            // find assigned AR in PDevAr (AR with PDevParemeter)
            var assignedAr = item.AssignedAr;
            // Runs even when no attribute was removed, so the AR link goes whenever the type does
            // not declare the attribute.
            if (assignedAr != null)
                item.CoreObject.RemoveLink(DeviceItemBaseData.DeviceItemToAssignedArTwo, assignedAr.CoreObject);
        }
        


    }
}
