using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Base;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Port;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.BLServices
{
    /// <summary>
    /// Wrapper for port with PROFINET content.
    /// </summary>
    internal class PNPortBL : PNSubmoduleBL, ITypedModelObjectPNPort
    {
        #region Constructor

        #region ***************************** Protected static section ************************************

        /// <summary>
        /// Constructor for sub classes
        /// </summary>
        /// <param name="blServiceName">BL service name</param>
        /// <param name="configObject">config object</param>
        protected PNPortBL(string blServiceName, IConfigBase configObject) : base(blServiceName, configObject)
        {
        }

        /// <summary>
        /// Constructor for sub classes
        /// </summary>
        /// <param name="blServiceName">BL service name</param>
        /// <param name="coreObject">core object</param>
        protected PNPortBL(string blServiceName, ICoreObject coreObject) : base(blServiceName, coreObject)
        {
        }
        #endregion ***************************** Protected static section *************************************
        #endregion Constructor




        #region Methods

        #region ***************************** Protected overriden section ************************************

        /// <summary>
        /// Lets other BL services to register linked BL service objects at the enclosed object manager.
        /// Behavioral capable object wrapper classes should be allowed to register BL services to the linked
        /// BL service objects that were registered.
        /// </summary>
        /// <param name="linkedBLServiceKey">linked BL service key</param>
        /// <param name="linkedBLServiceName">linked BL service name</param>
        protected override void OnLinkedBLServiceRegistrationRequest(string linkedBLServiceKey, string linkedBLServiceName)
        {
            // Port-to-port and interface links are resolved here; any other key goes to the
            // submodule base. Both cases handled here register under the name passed in, with no
            // per-object name lookup.
            switch (linkedBLServiceKey)
            {
                case "ITypedModelObjectPNPort":
                {
                    // Only links inside the same document are taken, so a partner port held in
                    // another document never appears in PortToPorts.
                    var objectsToPortToPorts = CoreObject.GetLinkedObjects(DeviceItemData.PortToPorts, GetLinkedObjectsFlags.GetIntraDocumentObjectsOnly);

                    // register for all linked port objects
                    foreach (ICoreObject objectToPortToPorts in objectsToPortToPorts)
                    {
                        // Every connected port is registered under the same key, so PortToPorts
                        // yields one entry per partner and is empty when none is linked.
                        RegisterLinkedBLService(objectToPortToPorts, linkedBLServiceKey, linkedBLServiceName);
                    }
                        break;
                    }
                case "ITypedModelObjectPNInterface":
                    // register interface 
                    ICoreObject readPnInterfaceObject =
                        NavigationUtilities.GetInterfaceOfPort(CoreObject);

                    // A port without an interface registers nothing here, and PNInterface then
                    // returns null.
                    if (readPnInterfaceObject != null)
                    {
                        RegisterLinkedBLService(readPnInterfaceObject, linkedBLServiceKey, linkedBLServiceName);
                    }
                    break;
                default:
                    base.OnLinkedBLServiceRegistrationRequest(linkedBLServiceKey, linkedBLServiceName);
                    break;
            }
        }

        /// <summary>
        /// Collects the names of those behavioral properties that will be available on this object model object. The names
        /// are simply added to the given list. The method's default implementation adds only some generic behavioral property
        /// names. To ease the development of derived classes, all overloads should call this base method.
        /// Note that this method is only being called, when the given list is not null.
        /// </summary>
        /// <param name="behavioralPropertyNames">list to which the names of the behavioral properties are added</param>
        protected override void CollectGenericBehavioralPropertyNames(IList<string> behavioralPropertyNames)
        {
            // Guard kept although callers pass a non-null list; returning early also skips the
            // base names.
            if (behavioralPropertyNames == null)
            {
                return;
            }

            // Base names go in first, so the submodule's PnSubslotNumber is offered for ports too.
            base.CollectGenericBehavioralPropertyNames(behavioralPropertyNames);

            // Every name added below needs a matching case in OnBLPropertyRegistrationRequest; a
            // name without one is handed to the base class instead.
            behavioralPropertyNames.Add("PnEthernetMediumDuplex");
            behavioralPropertyNames.Add("PnFiberOptic");
            behavioralPropertyNames.Add("PnIsMultipleConnectionEnabled");
            behavioralPropertyNames.Add("PnMrpIsDefaultRingPort");
            behavioralPropertyNames.Add("PnMrpIsSelectedRingPort");
            behavioralPropertyNames.Add("PnMrpSupportsRingConfig");
            behavioralPropertyNames.Add("PnNameExtension");
            behavioralPropertyNames.Add("PnPortAutoNegotiation");
            behavioralPropertyNames.Add("PnPortDeactivated");
            behavioralPropertyNames.Add("PnPortNumber");
            behavioralPropertyNames.Add("PnPTPBoundary");
            behavioralPropertyNames.Add("UniqueSlaveId");
        }

        /// <summary>
        /// When this method is called, it should register the BL property which has the given name (within the context of this
        /// object), otherwise pass the message up by calling the method of the base service class.
        /// </summary>
        /// <param name="blPropertyName">BL property name</param>
        protected override void OnBLPropertyRegistrationRequest(string blPropertyName)
        {
            // The default passed to GetAnyAttribute is used when the attribute is not stored, and
            // its type must match the type the getter below asks of GetBLProperty. For example, 0U
            // here pairs with GetBLProperty<uint>, so changing one means changing the other.
            switch (blPropertyName)
            {
                case "PnPortNumber":
                    BehaviorManager.RegisterBLProperty("PnPortNumber",
                                                       ac =>
                                                       ConfigObject.AttributeAccess.GetAnyAttribute(
                                                           "PnPortNumber",
                                                           ac, 0));
                    break;

                case "PnPortDeactivated":
                    // This registration and the PnFiberOptic one use the longer overload.
                    // PnPortDeactivationCapability and IsFiberOptic read the access code of
                    // exactly these two properties.
                    BehaviorManager.RegisterBLProperty("PnPortDeactivated",
                                                       ac =>
                                                       ConfigObject.AttributeAccess.GetAnyAttribute(
                                                           "PnPortDeactivated",
                                                           ac, false), null, true, true, null);
                    break;

                case "PnPortAutoNegotiation":
                    // Defaults to true, so a port with no stored value reports autonegotiation on,
                    // while the other flags default to false.
                    BehaviorManager.RegisterBLProperty("PnPortAutoNegotiation",
                                                       ac =>
                                                       ConfigObject.AttributeAccess.GetAnyAttribute(
                                                           "PnPortAutoNegotiation",
                                                           ac, true));
                    break;

                case "PnEthernetMediumDuplex":
                    // 0U keeps the value uint, matching the PnEthernetMediumDuplex getter.
                    BehaviorManager.RegisterBLProperty("PnEthernetMediumDuplex",
                                                       ac =>
                                                       ConfigObject.AttributeAccess.GetAnyAttribute(
                                                           "PnEthernetMediumDuplex",
                                                           ac, 0U));
                    break;

                case "PnIsMultipleConnectionEnabled":
                    BehaviorManager.RegisterBLProperty("PnIsMultipleConnectionEnabled",
                                                       ac =>
                                                       ConfigObject.AttributeAccess.GetAnyAttribute(
                                                           "PnIsMultipleConnectionEnabled",
                                                           ac, false));
                    break;

                case "PnFiberOptic":
                    // 0UL keeps the value ulong, matching both PnFiberOptic and IsFiberOptic.
                    BehaviorManager.RegisterBLProperty("PnFiberOptic",
                                                       ac =>
                                                       ConfigObject.AttributeAccess.GetAnyAttribute(
                                                           "PnFiberOptic",
                                                           ac, 0UL),
                                                           null, true, true, null);
                    break;

                case "PnNameExtension":
                    // Gives an empty string, not null, when the attribute is absent.
                    BehaviorManager.RegisterBLProperty("PnNameExtension",
                                                       ac =>
                                                       ConfigObject.AttributeAccess.GetAnyAttribute(
                                                           "PnNameExtension",
                                                           ac, String.Empty));
                    break;

                case "PnMrpIsSelectedRingPort":
                    BehaviorManager.RegisterBLProperty("PnMrpIsSelectedRingPort",
                                                       ac =>
                                                       ConfigObject.AttributeAccess.GetAnyAttribute(
                                                           "PnMrpIsSelectedRingPort",
                                                           ac, false));
                    break;

                case "PnMrpIsDefaultRingPort":
                    BehaviorManager.RegisterBLProperty("PnMrpIsDefaultRingPort",
                                                       ac =>
                                                       ConfigObject.AttributeAccess.GetAnyAttribute(
                                                           "PnMrpIsDefaultRingPort",
                                                           ac, false));
                    break;
                case "PnPTPBoundary":
                    // 0U keeps the value uint, matching the PnPTPBoundary getter.
                    BehaviorManager.RegisterBLProperty("PnPTPBoundary",
                                                       ac =>
                                                       ConfigObject.AttributeAccess.GetAnyAttribute(
                                                           "PnPTPBoundary",
                                                           ac, 0U));
                    break;
                case "PnMrpSupportsRingConfig":
                    BehaviorManager.RegisterBLProperty("PnMrpSupportsRingConfig",
                                                       ac =>
                                                       ConfigObject.AttributeAccess.GetAnyAttribute(
                                                           "PnMrpSupportsRingConfig",
                                                           ac, false));
                    break;
                case "UniqueSlaveId":
                    // Gives an empty string, not null, when the attribute is absent.
                    BehaviorManager.RegisterBLProperty("UniqueSlaveId",
                                                       ac =>
                                                       ConfigObject.AttributeAccess.GetAnyAttribute(
                                                           "UniqueSlaveId",
                                                           ac, String.Empty));
                    break;
               default:
                    // Names not handled above, such as PnSubslotNumber, are registered by
                    // PNSubmoduleBL.
                    base.OnBLPropertyRegistrationRequest(blPropertyName);
                    break;
            }
        }

        #endregion ***************************** Protected overriden section *********************************

        #endregion Methods




        #region Properties

        #region ***************************** ITypedObjectPort Interface section ************************************

        /// <summary>
        /// Number of port.
        /// </summary>
        public int PnPortNumber
        {
            get
            {
                return GetBLProperty<int>("PnPortNumber").PropertyValue;
            }
        }

        /// <summary>
        /// Indicates whether this port is deactivated
        /// </summary>
        public bool PnPortDeactivated
        {
            get
            {
                // Only the value is returned here; the access code of this read is what
                // PnPortDeactivationCapability evaluates.
                return GetBLProperty<bool>("PnPortDeactivated").PropertyValue;
            }
        }

        /// <summary>
        /// Indicates whether deactivation of the port is possible
        /// </summary>
        public bool PnPortDeactivationCapability
        {
            get
            {
                // Capability comes from the access code of the PnPortDeactivated read, not from
                // its value, which is discarded. A port whose stored flag is false still reports
                // true here as long as the read is okay.
                var ac = new AttributeAccessCode();
                // ReSharper disable once UnusedVariable
                bool result = GetBLProperty<bool>("PnPortDeactivated").GetProperty(ac);

                return ac.IsOkay;
            }
        }

        /// <summary>
        /// Determines, whether this port is set for autonegotiation.
        /// </summary>
        public bool PnPortAutonegotiation
        {
            get
            {
                return GetBLProperty<bool>("PnPortAutoNegotiation").PropertyValue;
            }
        }

        /// <summary>
        /// Returns the medium dupex in combination with the speed set for the cable.
        /// </summary>
        public uint PnEthernetMediumDuplex
        {
            get
            {
                return GetBLProperty<uint>("PnEthernetMediumDuplex").PropertyValue;
            }
        }

        /// <summary>
        /// Returns a value showing whether multiple connection is checked or not.
        /// </summary>
        public bool PnIsMultipleConnectionEnabled
        {
            get
            {
                return GetBLProperty<bool>("PnIsMultipleConnectionEnabled").PropertyValue;
            }
        }

        /// <summary>
        /// Indicatiors whether fiber optic cables can be used.
        /// </summary>
        public ulong PnFiberOptic
        {
            get
            {
                return GetBLProperty<ulong>("PnFiberOptic").PropertyValue;
            }
        }

        /// <summary>
        /// Extension of port name.
        /// </summary>
        public string PnNameExtension
        {
            get
            {
                return GetBLProperty<string>("PnNameExtension").PropertyValue;
            }
        }

        /// <summary>
        /// Is FiberOptic capability activated.
        /// </summary>
        public bool IsFiberOptic
        {
            get
            {
                // Same pattern as PnPortDeactivationCapability: the result depends only on whether
                // the PnFiberOptic read is okay, so a stored value of 0 still gives true.
                var ac = new AttributeAccessCode();
                // ReSharper disable once UnusedVariable
                ulong result = GetBLProperty<ulong>("PnFiberOptic").GetProperty(ac);

                return ac.IsOkay;
            }
        }

        /// <summary>
        /// Indicates whether this port has been selected as a ring port.
        /// </summary>
        public bool PnMrpIsSelectedRingPort
        {
            get
            {
                return GetBLProperty<bool>("PnMrpIsSelectedRingPort").PropertyValue;
            }
        }

        /// <summary>
        /// Indicates whether this port is a default ring port.
        /// </summary>
        public bool PnMrpIsDefaultRingPort
        {
            get
            {
                return GetBLProperty<bool>("PnMrpIsDefaultRingPort").PropertyValue;
            }
        }

        /// <summary>
        /// PTP boundary setting of this port.
        /// </summary>
        public uint PnPTPBoundary
        {
            get
            {
                return GetBLProperty<uint>("PnPTPBoundary").PropertyValue;
            }
        }

        /// <summary>
        /// Set when ring configuration is supported
        /// </summary>
        public bool PnMrpSupportsRingConfig
        {
            get
            {
                return GetBLProperty<bool>("PnMrpSupportsRingConfig").PropertyValue;
            }
        }

        /// <summary>
        /// PN Interface linked to this port.
        /// </summary>
        public ITypedModelObjectPNInterface PNInterface
        {
            get
            {
                // Only the first registered interface is used; the result is null when the port
                // has none.
                return GetLinkedBLServiceList<ITypedModelObjectPNInterface>("ITypedModelObjectPNInterface").FirstOrDefault();
            }
        }

        /// <summary>
        /// Port to port connections
        /// </summary>
        public IEnumerable<ITypedModelObjectPNPort> PortToPorts
        {
            get
            {
                // Holds only partners linked within the same document; may be empty.
                return GetLinkedBLServiceList<ITypedModelObjectPNPort>("ITypedModelObjectPNPort");
            }
        }
        /// <summary>
        /// Unique slave ID of this port.
        /// </summary>
        public string UniqueSlaveId
        {
            get
            {
                return GetBLProperty<string>("UniqueSlaveId").PropertyValue;
            }
        }


        /// <summary>
        ///   <para>This method indicates that this type type-wraps the given object.</para>
        /// </summary>
        /// <param name="visitor">The node visitor.</param>
        public override void Accept(ITypedObjectModelVisitor visitor)
        {
            // Overridden because the Visit overload is chosen by the static type of this. Without
            // it, a port would reach the visitor's submodule overload.
            visitor.Visit(this);
        }




        #endregion ***************************** ITypedObjectPort Interface section ***************************************

        #endregion Properties
    }
}
