/*
 * Turns model objects, given either as an ICoreObject or an IConfigBase, into typed domain
 * wrappers, and exposes the shared IDevice view of an interface submodule. Every factory entry
 * point funnels into CreateImpl, which wraps the input in a CoreOrConfigObject. CreateImpl then
 * picks one concrete wrapper class by checking the device item type first and a fixed sequence of
 * data-type tests after it, falling back to DomainObjectSID. The typed From helpers and Create<T>
 * cast that result with as, so an object of the wrong kind yields null rather than an exception.
 * InterfaceSubmoduleSID uses the same factory to wrap its linked virtual slaves and IO device
 * connectors, and reads IDevice attributes through its ConfigObject and CoreObject.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Services;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    /// <summary>
    /// Each From pair is a typed shortcut over Create&lt;T&gt; for one wrapper interface. It
    /// returns null both for null input and when the wrapper chosen by CreateImpl does not
    /// implement the requested interface.
    /// </summary>
    internal static class DomainObjectFactorySID
    {
        public static IInterfaceSubmoduleSID FromInterfaceSubmodule(IConfigBase configBase)
        {
            return Create<IInterfaceSubmoduleSID>(configBase);
        }
        public static IInterfaceSubmoduleSID FromInterfaceSubmodule(ICoreObject coreObject)
        {
            return Create<IInterfaceSubmoduleSID>(coreObject);
        }
        public static IVirtualSlaveSID FromVirtualSlave(IConfigBase configBase)
        {
            return Create<IVirtualSlaveSID>(configBase);
        }
        public static IVirtualSlaveSID FromVirtualSlave(ICoreObject coreObject)
        {
            return Create<IVirtualSlaveSID>(coreObject);
        }

        public static ILocalVirtualSlaveSID FromLocalVirtualSlave(IConfigBase configBase)
        {
            return Create<ILocalVirtualSlaveSID>(configBase);
        }
        public static ILocalVirtualSlaveSID FromLocalVirtualSlave(ICoreObject coreObject)
        {
            return Create<ILocalVirtualSlaveSID>(coreObject);
        }

        public static IRemoteVirtualSlaveSID FromRemoteVirtualSlave(IConfigBase configBase)
        {
            return Create<IRemoteVirtualSlaveSID>(configBase);
        }
        public static IRemoteVirtualSlaveSID FromRemoteVirtualSlave(ICoreObject coreObject)
        {
            return Create<IRemoteVirtualSlaveSID>(coreObject);
        }
        public static IVirtualModuleSID FromVirtualModule(IConfigBase configBase)
        {
            return Create<IVirtualModuleSID>(configBase);
        }
        public static IVirtualModuleSID FromVirtualModule(ICoreObject coreObject)
        {
            return Create<IVirtualModuleSID>(coreObject);
        }
        public static IVirtualSubmoduleSID FromVirtualSubmodule(IConfigBase configBase)
        {
            return Create<IVirtualSubmoduleSID>(configBase);
        }
        public static IVirtualSubmoduleSID FromVirtualSubmodule(ICoreObject coreObject)
        {
            return Create<IVirtualSubmoduleSID>(coreObject);
        }
        public static IModuleSID FromModule(IConfigBase configBase)
        {
            return Create<IModuleSID>(configBase);
        }
        public static IModuleSID FromModule(ICoreObject coreObject)
        {
            return Create<IModuleSID>(coreObject);
        }
        public static ISubmoduleSID FromSubmodule(IConfigBase configBase)
        {
            return Create<ISubmoduleSID>(configBase);
        }
        public static ISubmoduleSID FromSubmodule(ICoreObject coreObject)
        {
            return Create<ISubmoduleSID>(coreObject);
        }
        public static IMastersystemSID FromMastersystem(IConfigBase configBase)
        {
            return Create<IMastersystemSID>(configBase);
        }
        public static IMastersystemSID FromMastersystem(ICoreObject coreObject)
        {
            return Create<IMastersystemSID>(coreObject);
        }

        public static ICapableIoDeviceConnectorSID FromCapableIoDeviceConnector(IConfigBase configBase)
        {
            return Create<ICapableIoDeviceConnectorSID>(configBase);
        }

        public static ICapableIoDeviceConnectorSID FromCapableIoDeviceConnector(ICoreObject coreObject)
        {
            return Create<ICapableIoDeviceConnectorSID>(coreObject);
        }

        public static IIoDeviceConnectorSID FromIoDeviceConnector(IConfigBase configBase)
        {
            return Create<IIoDeviceConnectorSID>(configBase);
        }

        public static IIoDeviceConnectorSID FromIoDeviceConnector(ICoreObject coreObject)
        {
            return Create<IIoDeviceConnectorSID>(coreObject);
        }

        public static IIoControllerSID FromMaster(IConfigBase configBase)
        {
            return Create<IIoControllerSID>(configBase);
        }

        public static IIoControllerSID FromMaster(ICoreObject coreObject)
        {
            return Create<IIoControllerSID>(coreObject);
        }

        public static IDeviceSID FromDevice(IConfigBase configBase)
        {
            return Create<IDeviceSID>(configBase);
        }
        public static IDeviceSID FromDevice(ICoreObject coreObject)
        {
            return Create<IDeviceSID>(coreObject);
        }
        public static IControllerTargetSID FromPlc(IConfigBase configBase)
        {
            return Create<IControllerTargetSID>(configBase);
        }
        public static IControllerTargetSID FromPlc(ICoreObject coreObject)
        {
            return Create<IControllerTargetSID>(coreObject);
        }
        public static IRackSID FromRack(IConfigBase configBase)
        {
            return Create<IRackSID>(configBase);
        }
        public static IRackSID FromRack(ICoreObject coreObject)
        {
            return Create<IRackSID>(coreObject);
        }
        public static IHeadmoduleSID FromHeadmodule(IConfigBase configBase)
        {
            return Create<IHeadmoduleSID>(configBase);
        }
        public static IHeadmoduleSID FromHeadmodule(ICoreObject coreObject)
        {
            return Create<IHeadmoduleSID>(coreObject);
        }
        /// <summary>
        /// Lazily maps each item through Create&lt;T&gt; without filtering, so null or wrongly
        /// typed items show up as null entries and the result has as many elements as the input.
        /// </summary>
        public static IEnumerable<T> FromEnumerable<T>(IEnumerable<ICoreObject> items) where T : class, IDomainObjectSID
        {
            return items.Select(Create<T>);
        }

        public static IEnumerable<T> FromEnumerable<T>(IEnumerable<IConfigBase> items) where T : class, IDomainObjectSID
        {
            return items.Select(Create<T>);
        }

        /// <summary>
        /// Unlike FromEnumerable, this drops items that are not T, so the result can be shorter
        /// than the collection. A null collection yields an empty sequence. Because this is an
        /// iterator, nothing runs and nothing is disposed until enumeration starts; the finally
        /// block runs when enumeration ends or when the enumerator is disposed early.
        /// </summary>
        public static IEnumerable<T> FromCoreObjectCollection<T>(this ICoreObjectCollection collection, bool disposeCollection = false)
            where T : class, IDomainObjectSID
        {
            if (collection == null) yield break;

            try
            {
                // Select(Create) binds to the ICoreObject overload, which returns the untyped
                // wrapper; OfType<T> then filters both nulls and other wrapper kinds.
                foreach (var item in collection.Cast<ICoreObject>().Select(Create).OfType<T>())
                {
                    yield return item;
                }
            }
            finally
            {
                if (disposeCollection)
                {
                    collection.Dispose();
                }
            }
        }

        public static T Create<T>(IConfigBase configBase) where T : class, IDomainObjectSID
        {
            return Create(configBase) as T;
        }

        public static T Create<T>(ICoreObject coreObject) where T : class, IDomainObjectSID
        {
            return Create(coreObject) as T;
        }

        /// <summary>
        /// A null input short-circuits to null, so callers never see a wrapper around nothing.
        /// </summary>
        public static IDomainObjectSID Create(IConfigBase configBase)
        {
            if (configBase == null) return null;
            return CreateImpl(new CoreOrConfigObject(configBase));
        }

        public static IDomainObjectSID Create(ICoreObject coreObject)
        {
            if (coreObject == null) return null;
            return CreateImpl(new CoreOrConfigObject(coreObject));
        }

        /// <summary>
        /// The device item check comes first, so any object with a valid device item type never
        /// reaches the data-type tests below. Only objects outside that classification are matched
        /// by data type, with DomainObjectSID as the fallback.
        /// </summary>
        private static IDomainObjectSID CreateImpl(CoreOrConfigObject coreOrConfig)
        {
            DeviceItemType dit = DeviceItemType.Get(coreOrConfig.CoreObject);

            #region Extended Domain Object Subclasses

            if (dit.TypeIsValid)
            {
                return CreateImplFromDeviceItem(coreOrConfig, dit);
            }

            if (coreOrConfig.CoreObject.IsTypeOf(typeof(MastersystemData)))
            {
                return new MastersystemSID(coreOrConfig);
            }

            if (coreOrConfig.CoreObject.IsTypeOf(typeof(AddressManagerV2Data)))
            {
                // An address manager of type Virtual gets its own wrapper class; every other type
                // is passed into LAddressManagerSID so that the wrapper keeps the exact kind.
                AttributeValues.AddressManagerTypes amType =
                    GeneralUtilities.GetAddressManagerType(coreOrConfig.CoreObject);
                return amType == AttributeValues.AddressManagerTypes.Virtual
                    ? new LAddressManagerVirtualSID(coreOrConfig)
                    : new LAddressManagerSID(coreOrConfig, amType);
            }

            if (coreOrConfig.CoreObject.IsTypeOf(typeof(ConfigDeviceData)))
            {
                return new DeviceSID(coreOrConfig);
            }

            if (coreOrConfig.CoreObject.IsTypeOf(typeof(NodeData)))
            {
                return new NodeSID(coreOrConfig);
            }

            #endregion Extended Domain Object Subclasses

            // Reached when the object is neither a valid device item nor one of the four data
            // types tested above.
            return new DomainObjectSID(coreOrConfig);
        }

        [SuppressMessage("Out of the box", "IDE0019:Use pattern matching",
            Justification = "Out of the box code block for method is not analyzable")]
        private static IDomainObjectSID CreateImplFromDeviceItem(CoreOrConfigObject coreOrConfig, DeviceItemType dit)
        {
            if (dit.InterfaceSubmodule) return new InterfaceSubmoduleSID(coreOrConfig);

            if (dit.Headmodule) return new HeadmoduleSID(coreOrConfig);

            if (dit.Rack) return new RackSID(coreOrConfig);

            // A virtual item that is none of slave, module or submodule falls through to the
            // non-virtual checks below.
            if (dit.Virtual)
            {
                if (dit.VirtualSlave)
                {
                    // issue: CCD_X Virtual Slave may be misinterpreted as IDeviceVirtualSlave
                    //        handle CCD_X virtual slave before
                    if (IsCCDXVirtualSlave(coreOrConfig.CoreObject, out bool isSender))
                    {
                        return new CCDXVirtualSlaveSID(coreOrConfig, isSender);
                    }

                    // if this is a pnSlave module, the PositionNumber helps to resolve Local/Remote
                    if (TryGetLocalOrRemoteSlaveSidFromCoreObjectOnly(coreOrConfig, out IVirtualSlaveSID slaveSid))
                    {
                        return slaveSid;
                    }

                    // Reads the same flag through the config object instead; a false value selects
                    // RemoteVirtualSlaveSID.
                    bool isLocal = coreOrConfig.ConfigObject.GetAttribute("PnIsLocalVirtualIDevice", false).Value;
                    return isLocal ? new LocalVirtualSlaveSID(coreOrConfig) : new RemoteVirtualSlaveSID(coreOrConfig);
                }

                if (dit.Module) return new VirtualModuleSID(coreOrConfig);

                if (dit.Submodule) return new VirtualSubmoduleSID(coreOrConfig);
            }


            // Master system carriers become IoControllerSID, and non-slaves stop at a plain
            // DomainObjectSID rather than a DeviceItemSID. Slaves that are not IO device
            // connectors fall through to the Port, Submodule and Module checks.
            if (dit.IOControllerDevice)
            {
                if (dit.MasterSystemCarrier) return new IoControllerSID(coreOrConfig);

                var isSlave = coreOrConfig.CoreObject.GetAttribute("IsSlaveType", typeof(IPersistentExpandoData), false, false).Value;
                if (!isSlave) return new DomainObjectSID(coreOrConfig);

                if (Common.IntegratedSharedIAndIoDeviceService.IsIODeviceConnector(coreOrConfig.CoreObject))
                {
                    bool isCapable = Common.IntegratedSharedIAndIoDeviceService.IsIoConnectorForSharedModel(coreOrConfig.CoreObject);
                    // Connectors that support the shared model get the capable subclass, which
                    // InterfaceSubmoduleSID.CapableIoDeviceConnectors later filters for.
                    return isCapable ? new CapableIoDeviceConnectorSID(coreOrConfig) : new IoDeviceConnectorSID(coreOrConfig);
                }
            }

            if (dit.Port) return new PortSID(coreOrConfig);

            if (dit.Submodule || dit.SubSubmodule) return new SubmoduleSID(coreOrConfig);

            if (dit.Module)
            {
                // A module counts as a controller target either through its CPU flag or through
                // its data type, so either one alone is enough.
                if (dit.Cpu || coreOrConfig.CoreObject.IsTypeOf(typeof(ConfigControllerTargetData)))
                {
                    return new ControllerTargetSID(coreOrConfig);
                }
                return new ModuleSID(coreOrConfig);
            }

            // A valid device item matching none of the flags above still gets the device item
            // wrapper, not the plain domain wrapper.
            return new DeviceItemSID(coreOrConfig);
        }

        /// <summary>
        /// Decides local or remote from the core object alone, first from the stored boolean
        /// attribute and then from the position number. On false, slaveSid stays null and the
        /// caller falls back to the config object.
        /// </summary>
        private static bool TryGetLocalOrRemoteSlaveSidFromCoreObjectOnly(CoreOrConfigObject virtualSlave,
            out IVirtualSlaveSID slaveSid)
        {
            slaveSid = null;

            // try to retrieve attribute "PnIsLocalVirtualIDevice" from core object
            CoreAttributeAccess.AccessCode ac =
                CoreAttributeAccess.GetAttribute(virtualSlave.CoreObject, "PnIsLocalVirtualIDevice",
                    typeof(IPersistentExpandoData).FullName, out object pnIsLocalVirtualIDeviceValue);
            // Only an Okay access code together with a boolean value takes the shortcut; the is
            // bool test already rules out null.
            if (ac == CoreAttributeAccess.AccessCode.Okay && pnIsLocalVirtualIDeviceValue != null &&
                pnIsLocalVirtualIDeviceValue is bool)
            {
                // attribute is okay - fast coding for local/remote sid creation
                var iPnIsLocalVirtualIDevice = (bool)pnIsLocalVirtualIDeviceValue;
                slaveSid = !iPnIsLocalVirtualIDevice
                    ? (IVirtualSlaveSID)new RemoteVirtualSlaveSID(virtualSlave)
                    : (IVirtualSlaveSID)new LocalVirtualSlaveSID(virtualSlave);
                return true;
            }

            // try to retrieve the position number from core object
            AttributeValues.VirtualSlavePositionNumbers iPositionNumber =
                (AttributeValues.VirtualSlavePositionNumbers)AttributeUtilities.GetPositionNumber(virtualSlave.CoreObject);
            switch (iPositionNumber)
            {
                case AttributeValues.VirtualSlavePositionNumbers.RemoteVirtualSlave:
                    // PositionNumber is 0 => virtualSlave is remote
                    slaveSid = new RemoteVirtualSlaveSID(virtualSlave);
                    return true;
                case AttributeValues.VirtualSlavePositionNumbers.LocalVirtualSlave:
                    // PositionNumber is 1 => virtualSlave is local
                    slaveSid = new LocalVirtualSlaveSID(virtualSlave);
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Compares the config object type name with == (ordinal and case-sensitive) against the
        /// sender and receiver names. isSender becomes true only for the sender match. Objects
        /// without an IConfigBaseData attribute set are reported as not being CCD_X slaves.
        /// </summary>
        private static bool IsCCDXVirtualSlave(ICoreObject coreObject, out bool isSender)
        {
            isSender = false;
            // exclude CCD_X Virtual Slaves => exit
            var pExp = coreObject.GetAttributeSet(typeof(IConfigBaseData));
            if (!(pExp is IConfigBaseData configBaseData))
            {
                return false;
            }

            if (configBaseData.ConfigObjectTypeName == "DxDevice\\MDD_Virtual_PnDxDeviceSender_1.0")
            {
                isSender = true;
                return true;
            }

            if (configBaseData.ConfigObjectTypeName == "DxDevice\\MDD_Virtual_PnDxDeviceReceiver_1.0")
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// The base constructor runs first; this constructor then rejects any object that the device
    /// item type does not classify as an interface submodule.
    /// </summary>
    internal class InterfaceSubmoduleSID : SubmoduleSID, IInterfaceSubmoduleSID
    {
        internal InterfaceSubmoduleSID(CoreOrConfigObject interfaceSubmodule)
            : base(interfaceSubmodule)
        {
            if (!DeviceItemType.IsInterfaceSubmodule(interfaceSubmodule.CoreObject))
            {
                throw new ArgumentException("Must be an InterfaceSubmodule", nameof(interfaceSubmodule));
            }
        }

        /// <summary>
        /// Depends only on whether PnIDeviceUseSubslot could be read (IsOkay), not on its boolean
        /// value.
        /// </summary>
        public bool CanHostIDevice => PnIDeviceUseSubslot.IsOkay;

        public bool IsHostingIDevice
        {
            get
            {
                var opMode = AttributeUtilities.GetOperatingMode(ConfigObject);
                // HasFlag only requires the IDevice bit, so an operating mode that combines
                // IDevice with other modes still passes.
                if (!opMode.HasFlag(AttributeValues.PnIoOperatingMode.IDevice)) return false;
                return PnIDeviceUseSubslot.IsOkay;
            }
        }

        public bool IsSharedIDeviceCapable
        {
            get
            {
                CoreAttributeAccess.GetAttributeFast(CoreObject, "PnIoIDeviceSharedCapable", typeof(IPersistentExpandoData), out bool isCapable, false, true);
                return isCapable;
            }
        }

        public bool IsHostingSharedIDevice
        {
            // Fast: HMA evaluates this very often during the initialization
            get
            {
                // The two attribute reads come before the enumeration of linked slaves, and Any
                // stops at the first slave found.
                return IsHostingIDevice && IsSharedIDeviceCapable && VirtualSlaves.Any();
            }
        }

        public IEnumerable<IVirtualSlaveSID> VirtualSlaves
        {
            get { return this.GetLinkedObjects<IVirtualSlaveSID>(DeviceItemBaseData.VirtualSlave); }
        }

        /// <summary>
        /// Takes the first linked slave that the factory resolved as local; this is null when there
        /// is none. RemoteSlave works the same way.
        /// </summary>
        public ILocalVirtualSlaveSID LocalSlave => VirtualSlaves.OfType<ILocalVirtualSlaveSID>().FirstOrDefault();

        public IRemoteVirtualSlaveSID RemoteSlave => VirtualSlaves.OfType<IRemoteVirtualSlaveSID>().FirstOrDefault();

        public IEnumerable<IIoDeviceConnectorSID> IoDeviceConnectors
        {
            get
            {
                // Wraps every IO device found under this core object and keeps only those that the
                // factory turned into connector wrappers.
                return NavigationUtilities.GetIODevices(CoreObject).Select(DomainObjectFactorySID.Create).OfType<IIoDeviceConnectorSID>();
            }
        }

        public IEnumerable<ICapableIoDeviceConnectorSID> CapableIoDeviceConnectors => IoDeviceConnectors.OfType<ICapableIoDeviceConnectorSID>();

        /// <summary>
        /// Null when the navigation yields no IO device or an object that the factory does not wrap
        /// as a connector.
        /// </summary>
        public IIoDeviceConnectorSID DefaultIoDeviceConnector => DomainObjectFactorySID.Create<IIoDeviceConnectorSID>(NavigationUtilities.GetIODevice(CoreObject));

        /// <summary>
        /// True as soon as one capable connector has a master system; false when there are no
        /// capable connectors.
        /// </summary>
        public bool IsAnyCapableConnectorAssigned => CapableIoDeviceConnectors.Any(c => c.Mastersystem != null);

        public IEnumerable<IPortSID> Ports => this.GetLinkedObjects<IPortSID>(DeviceItemData.Ports);

        public bool IsPDevParametrizationDecentral
        {
            // Get Value of SIITF property "Remote PDev" for a IO Device
            // usages: DeviceMgmt.GetImageWorkerOperation and CustomCommandsSID.ConfigureCommand
            // depends on pattern used in model (where attribute "PnPdevParametrizationDecentral" is defined as UInt32)
            get
            {
                // The first read uses a bool default. If the access code is not Okay, a fresh
                // access code is used for a second read with a uint default, and Convert.ToBoolean
                // maps 0 to false and any nonzero value to true, so 2 gives true.
                var ac = new AttributeAccessCode();
                bool oIsRemote =
                    ConfigObject.AttributeAccess.GetAnyAttribute("PnPdevParametrizationDecentral", ac, false);
                if (!ac.IsOkay)
                {
                    // could be mmModel (=> uin32 instead of bool)
                    ac = new AttributeAccessCode();
                    oIsRemote = Convert.ToBoolean(ConfigObject.AttributeAccess.GetAnyAttribute("PnPdevParametrizationDecentral", ac, (uint)0));
                }

                return oIsRemote;
            }
            set
            {
                ConfigObject.AttributeAccess.SetAnyAttribute("PnPdevParametrizationDecentral", value);
            }
        }

        /// <summary>
        /// Reads PnIoMaxNumberOfAR through the config object, passing 0 as the uint default, and
        /// hands back the attribute value wrapper instead of a plain number.
        /// </summary>
        public AttributeValue<uint> PnIoMaxNumberOfAr => ConfigObject.GetAttribute("PnIoMaxNumberOfAR", (uint)0);

        public bool IsPnInterfaceSubmodule =>
            Common.IntegratedSharedIAndIoDeviceService.IsPnInterfaceSubmodule(CoreObject, HwcnBasicsFacade.HwcnMetaService);

        // make attribute access fast
        private AttributeValue<bool> PnIDeviceUseSubslot => ConfigObject.GetAttribute("PnIDeviceUseSubslot", false);
    }
}
