using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Base;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Submodules;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.BLServices
{
    /// <summary>
    /// Wrapper for submodule with PROFINET content.
    /// </summary>
    internal class PNSubmoduleBL : TypedModelObjectBaseBL, ITypedModelObjectPNSubmodule
    {
        #region Constructor

        #region ***************************** Protected static section ************************************
        /// <summary>
        /// Constructor for derived classes.
        /// </summary>
        protected PNSubmoduleBL(string blServiceName, IConfigBase configObject)
            : base(blServiceName, configObject)
        {
        }

        /// <summary>
        /// Constructor for derived classes.
        /// </summary>
        protected PNSubmoduleBL(string blServiceName, ICoreObject coreObject)
            : base(blServiceName, coreObject)
        { }

        #endregion ***************************** Protected static section *************************************
        #endregion Constructor





        #region Methods

        #region ***************************** Protected overriden section ************************************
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

            base.CollectGenericBehavioralPropertyNames(behavioralPropertyNames);

            // Must match the name checked in OnBLPropertyRegistrationRequest and read by
            // PnSubslotNumber.
            behavioralPropertyNames.Add("PnSubslotNumber");
        }

        /// <summary>
        /// When this method is called, it should register the BL property which has the given name (within the context of this
        /// object), otherwise pass the message up by calling the method of the base service class.
        /// </summary>
        /// <param name="blPropertyName">BL property name</param>
        protected override void OnBLPropertyRegistrationRequest(string blPropertyName)
        {
            if (blPropertyName == "PnSubslotNumber")
            {
                // The explicit int type ties this property to GetBLProperty<int> in
                // PnSubslotNumber.
                BehaviorManager.RegisterBLProperty<int>("PnSubslotNumber", GetPnSubslotNumberBLP);
            }
            else
            {
                base.OnBLPropertyRegistrationRequest(blPropertyName);
            }
        }

        /// <summary>
        /// Lets other BL services to register linked BL service objects at the enclosed object manager.
        /// Behavioral capable object wrapper classes should be allowed to register BL services to the linked
        /// BL service objects that were registered.
        /// </summary>
        /// <param name="linkedBLServiceKey">linked BL service key</param>
        /// <param name="linkedBLServiceName">linked BL service name</param>
        protected override void OnLinkedBLServiceRegistrationRequest(string linkedBLServiceKey, string linkedBLServiceName)
        {
            // Only these two keys are handled, and no other key is passed on to the base class.
            // The device item key registers this submodule's own core object, so DeviceItem is a
            // second typed view of the same object.
            if (linkedBLServiceKey == "ITypedModelObjectDeviceItem")
            {
                RegisterLinkedBLService(CoreObject, linkedBLServiceKey, linkedBLServiceName);
            }
            else if (linkedBLServiceKey == "AllSubmodules")
            {
                // The collection is disposed once all children are registered; only children in
                // the same document are taken.
                using (ICoreObjectCollection subSubmodulesCoreObjects = CoreObject.GetLinkedObjects(DeviceItemData.Elements, GetLinkedObjectsFlags.GetIntraDocumentObjectsOnly))
                {
                    // Register all submodules that are children of this submodule
                    foreach (ICoreObject subSubmoduleCoreObject in subSubmodulesCoreObjects)
                    {
                        // Each child gets its own service name, so port children are wrapped as
                        // ports and other children get the name chosen by the base class.
                        RegisterLinkedBLService(subSubmoduleCoreObject, linkedBLServiceKey, GetSpecificLinkedBLServiceName(subSubmoduleCoreObject, linkedBLServiceName));
                    }
                }
            }
        }



        /// <summary>
        /// Retrieves the specific name of the linked BL service for the given linked core object
        /// (depending on requested base name and object-specific BL service). Note that this method
        /// is called by the method which registers linked BL services although the method may have 
        /// been called for objects that are not part of a Linked BLS list. The method
        /// should usually be overridden by derived classes.
        /// </summary>
        /// <param name="linkedObject">linked object which is registered as a linked BL
        /// service. Pass null to retrieve the specific BL service name which this class
        /// would usually want to register.</param>
        /// <param name="baseLinkedBLServiceName">linked BL service name which is specific to a certain
        /// BLS list.</param>
        /// <returns>interface name</returns>
        protected override string GetSpecificLinkedBLServiceName(ICoreObject linkedObject, string baseLinkedBLServiceName)
        {
            DeviceItemType deviceItemType = DeviceItemType.Get(linkedObject);

            // Port and port submodule objects always map to the port service, whatever base name
            // the caller asked for.
            if ((deviceItemType.Port) || (deviceItemType.PortSubmodule))
            {
                return "ITypedModelObjectPNPort";
            }
            else
            {
                return base.GetSpecificLinkedBLServiceName(linkedObject, baseLinkedBLServiceName);
            }
        }
        #endregion ***************************** Protected overriden section *********************************
        #endregion Methods



        #region Properties
        #region ***************************** ITypedModelObjectPNSubmodule Interface section ************************************
        /// <summary>
        /// Typed model object presentation of the linked device item (which has type-specific functionality therefore).
        /// </summary>
        public ITypedModelObjectDeviceItem DeviceItem
        {
            get
            {
                // Resolves the wrapper registered for this object's own core object under the
                // device item key.
                return GetLinkedBLService<ITypedModelObjectDeviceItem>(CoreObject, "ITypedModelObjectDeviceItem", null);
            }
        }


        /// <summary>
        /// Enumerable over all children whose device items support the interface "ITypedModelObjectPNSubmodule".
        /// These are usually sub submodules
        /// </summary>
        public IEnumerable<ITypedModelObjectPNSubmodule> SubSubmodules
        {
            get
            {
                // Lists only children whose wrapper offers ITypedModelObjectPNSubmodule.
                return GetLinkedBLServiceList<ITypedModelObjectPNSubmodule>("AllSubmodules", "ITypedModelObjectPNSubmodule");
            }
        }

        /// <summary>
        /// Number of Subslot.
        /// </summary>
        public int PnSubslotNumber
        {
            get
            {
                return GetBLProperty<int>("PnSubslotNumber").PropertyValue;
            }
        }

        /// <summary>
        ///   <para>This method indicates that this type type-wraps the given object.</para>
        /// </summary>
        /// <param name="visitor">The node visitor.</param>
        public override void Accept(ITypedObjectModelVisitor visitor)
        {
            // Overridden because the Visit overload is chosen by the static type of this, so the
            // visitor gets the submodule overload.
            visitor.Visit(this);
        }
        #endregion ***************************** ITypedModelObjectPNSubmodule Interface section ***************************************
        #endregion Properties





        #region Private section
        #region Methods

        #region Behavioral properties

        /// <summary>
        /// Reads the subslot number; defaults to 1.
        /// </summary>
        private int GetPnSubslotNumberBLP(AttributeAccessCode ac)
        {
            // A submodule without a stored subslot number reports 1, whereas a port without a
            // stored port number reports 0.
            return ConfigObject.AttributeAccess.GetAnyAttribute("PnSubslotNumber", ac, 1);
        }
        #endregion Behavioral properties
        #endregion Methods
        #endregion Private section
    }
}
