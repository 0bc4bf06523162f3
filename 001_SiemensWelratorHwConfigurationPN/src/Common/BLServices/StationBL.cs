using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Base;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Modules;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Station;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.LogicalFilters;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.BLServices
{
    /// <summary>
    /// Wrapper for station with PROFINET content.
    /// </summary>
    internal class StationBL : TypedModelObjectBaseBL, ITypedModelObjectStation
    {
        #region Constructor

        #region ***************************** Protected static section ************************************

        /// <summary>
        /// Constructor for sub classes
        /// </summary>
        /// <param name="blServiceName">BL service name</param>
        /// <param name="configObject">config object</param>
        protected StationBL(string blServiceName, IConfigBase configObject)
            : base(blServiceName, configObject)
        {
        }

        /// <summary>
        /// Constructor for sub classes
        /// </summary>
        /// <param name="blServiceName">BL service name</param>
        /// <param name="coreObject">core object</param>
        protected StationBL(string blServiceName, ICoreObject coreObject)
            : base(blServiceName, coreObject)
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
            // Stays null only on the default path, which returns before the loop; both handled
            // cases assign it.
            IEnumerable<ICoreObject> linkedChildObjects = null;
            switch (linkedBLServiceKey)
            {
                // Runtime modules are collected through a station context that carries a
                // SharedAccessFilter.
                case "RuntimeModules":

                    var basicContext = new ModulesOfStation(CoreObject);
                    // The filter is attached before the context is handed to
                    // GetRuntimeElementsWithBLExtension.
                    basicContext.AddCustomRelatedObjectsFilter(new SharedAccessFilter());

                    linkedChildObjects = GeneralUtilities.GetRuntimeElementsWithBLExtension(
                        CoreObject, basicContext);

                    break;
                // All modules come straight from the device, with no filter added here.
                case "AllModules":
                    linkedChildObjects = NavigationUtilities.GetModulesOfDevice(CoreObject,
                                                                          false); 
                    break;
                default:
                    base.OnLinkedBLServiceRegistrationRequest(linkedBLServiceKey, linkedBLServiceName);
                    // Return, not break: the base has handled this key, and the loop below would
                    // otherwise run on a null list.
                    return;
            }

            // We can not store ContextModulesOfStation in local structures because they are
            // not valid for caching. Therefore it has to be created newly for every call.
            foreach (ICoreObject linkedChildObject in linkedChildObjects)
            { 
                // Head modules, CPUs and CPs are registered under the interface container name;
                // every other child keeps the name the caller passed.
                RegisterLinkedBLService(linkedChildObject, linkedBLServiceKey, GetSpecificLinkedBLServiceName(linkedChildObject, linkedBLServiceName));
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

            base.CollectGenericBehavioralPropertyNames(behavioralPropertyNames);

            // Both names need a matching case in OnBLPropertyRegistrationRequest.
            behavioralPropertyNames.Add("UICapabilities");
            behavioralPropertyNames.Add("Subtype");
        }

        /// <summary>
        /// When this method is called, it should register the BL property which has the given name (within the context of this
        /// object), otherwise pass the message up by calling the method of the base service class.
        /// </summary>
        /// <param name="blPropertyName">BL property name</param>
        protected override void OnBLPropertyRegistrationRequest(string blPropertyName)
        {
            switch (blPropertyName)
            {
                case "UICapabilities":
                    // 0L keeps the value long, matching the UICapabilities getter.
                    BehaviorManager.RegisterBLProperty("UICapabilities",
                                                       ac =>
                                                       ConfigObject.AttributeAccess.GetAnyAttribute(
                                                           "UICapabilities",
                                                           ac, 0L));
                    break;

                case "Subtype":

                    // The key is spelled Subtype while the C# property is SubType, so the getter
                    // must use the key spelling.
                    BehaviorManager.RegisterBLProperty("Subtype",
                                                       ac => ConfigObject.AttributeAccess.GetAnyAttribute(
                                                           "Subtype",
                                                           ac, String.Empty));
                    break;

                default:
                    base.OnBLPropertyRegistrationRequest(blPropertyName);
                    break;
            }
        }

        #endregion ***************************** Protected overriden section *********************************

        /// <summary>
        /// Linked BL services which implement the ITypedModelObjectInterfaceContainer services.
        /// </summary>
        protected override string GetSpecificLinkedBLServiceName(ICoreObject linkedObject, string baseLinkedBLServiceName)
        {
            // The base implementation is never called, so only the three head types below are
            // renamed.
            DeviceItemType deviceItemType = DeviceItemType.Get(linkedObject);

            // group all headmodules to one special container retrieval function
            if (deviceItemType.Headmodule || deviceItemType.Cpu ||
                deviceItemType.Cp)
            {
                baseLinkedBLServiceName = "ITypedModelObjectInterfaceContainer";
            }
            return baseLinkedBLServiceName;
        }

        #endregion Methods




        #region Properties

        #region ***************************** ITypedModelObjectStation Interface section ************************************

        /// <summary>
        /// Station UI Capabilities
        /// </summary>
        public long UICapabilities
        {
            get
            {
                return GetBLProperty<long>("UICapabilities").PropertyValue;
            }
        }

        /// <summary>
        /// Station Subtype
        /// </summary>
        public string SubType
        {
            get
            {
                return GetBLProperty<string>("Subtype").PropertyValue;
            }
        }

        /// <summary>
        /// Enumerable over all typed device item presentations that can be used for interface retrieval.
        /// Includes modules (first module only) and station element.
        /// </summary>
        public IEnumerable<ITypedModelObjectModule> RuntimeModules
        {
            get
            {
                return GetLinkedBLServiceList<ITypedModelObjectModule>("RuntimeModules", "ITypedModelObjectModule");
            }
        }

        /// <summary>
        /// Enumerable over all modules, including slot 0, without any filter.
        /// </summary>
        public IEnumerable<ITypedModelObjectModule> AllModules
        {
            get
            {
                return GetLinkedBLServiceList<ITypedModelObjectModule>("AllModules", "ITypedModelObjectModule");
            }
        }

        /// <summary>
        ///   <para>This method indicates that this type type-wraps the given object.</para>
        /// </summary>
        /// <param name="visitor">The node visitor.</param>
        public override void Accept(ITypedObjectModelVisitor visitor)
        {
            // Overridden because the Visit overload is chosen by the static type of this, so the
            // visitor gets the station overload.
            visitor.Visit(this);
        }

        #endregion ***************************** ITypedModelObjectStation Interface section ***************************************

        #endregion Properties
    }
}
