/*
 * SubnetIEBL exposes an Industrial Ethernet subnet's configuration values and its linked sync
 * domains and nodes as business-logic properties and linked services. Names added in
 * CollectGenericBehavioralPropertyNames match the cases in OnBLPropertyRegistrationRequest, where
 * each name is bound to a private getter that reads a core attribute with a fallback value. The
 * public properties read those values back through GetBLProperty. Linked services are registered
 * per key by walking the subnet's linked core objects, and SyncDomains and Nodes retrieve them by
 * the same key strings.
 */
using System;
using System.Collections.Generic;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Domains;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Subnet;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.BLServices
{
    /// <summary>
    /// Implement <see cref="ITypedModelObjectSubnetIE"/>
    /// </summary>
    /// <seealso cref="TypedModelObjectBaseBL" />
    /// <seealso cref="ITypedModelObjectSubnetIE" />
    internal class SubnetIEBL : TypedModelObjectBaseBL, ITypedModelObjectSubnetIE
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="SubnetIEBL"/> class.
        /// ctor for smartconfig
        /// </summary>
        /// <param name="blServiceName">BlName</param>
        /// <param name="configObject">The config object.</param>
        protected SubnetIEBL(string blServiceName, IConfigBase configObject) : base(blServiceName, configObject)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SubnetIEBL"/> class.
        /// ctor for aw-core
        /// </summary>
        /// <param name="blServiceName">BlName</param>
        /// <param name="coreObject">The core object.</param>
        protected SubnetIEBL(string blServiceName, ICoreObject coreObject) : base(blServiceName, coreObject)
        {
        }
        #endregion

        #region Overrides/implementations
        /// <summary>
        /// adds generic behavioral BLProperty names to the list
        /// </summary>
        /// <param name="behavioralPropertyNames">The behavioral property names.</param>
        protected override void CollectGenericBehavioralPropertyNames(IList<string> behavioralPropertyNames)
        {
            // A null list returns at once, so neither the base names nor this class's four names
            // are collected.
            if (behavioralPropertyNames == null)
            {
                return;
            }
            // Base names are added first, so the four subnet names follow the inherited ones in
            // the list.
            base.CollectGenericBehavioralPropertyNames(behavioralPropertyNames);
            // Each string added here must match a case in OnBLPropertyRegistrationRequest exactly;
            // a mismatch would send the name to the base registration instead of binding it to a
            // getter here.
            behavioralPropertyNames.Add("NetDefaultSubnetIE");
            behavioralPropertyNames.Add("NetParticipantsBeforeUpload");
            behavioralPropertyNames.Add("NetSubnetId");
            behavioralPropertyNames.Add("NetType");
        }

        /// <summary>
        /// registers BLProperties
        /// </summary>
        /// <param name="blPropertyName"></param>
        protected override void OnBLPropertyRegistrationRequest(string blPropertyName)
        {
            switch (blPropertyName)
            {
                case "NetDefaultSubnetIE":
                    // The bound getter is called with an AttributeAccessCode and returns the
                    // attribute value with its fallback applied.
                    BehaviorManager.RegisterBLProperty("NetDefaultSubnetIE", IsDefaultIESubnet, null, true, false);
                    break;
                case "NetParticipantsBeforeUpload":
                    // The getter is referenced by its name as spelled,
                    // GetNetParticiantsBeforeUpload.
                    BehaviorManager.RegisterBLProperty("NetParticipantsBeforeUpload", GetNetParticiantsBeforeUpload, null, true, false);
                    break;
                case "NetSubnetId":
                    BehaviorManager.RegisterBLProperty("NetSubnetId", GetNetSubnetId, null, true, false);
                    break;
                case "NetType":
                    BehaviorManager.RegisterBLProperty("NetType", GetNetType, null, true, false);
                    break;
                default:
                    // Names this class does not handle are passed to the base class so inherited
                    // properties still register.
                    base.OnBLPropertyRegistrationRequest(blPropertyName);
                    break;
            }
        }

        /// <summary>
        /// registers associated BLServices.
        /// </summary>
        /// <param name="linkedBLServiceKey"></param>
        /// <param name="linkedBLServiceName"></param>
        protected override void OnLinkedBLServiceRegistrationRequest(string linkedBLServiceKey, string linkedBLServiceName)
        {
            // The keys are the same strings that SyncDomains and Nodes pass to
            // GetLinkedBLServiceList, so a renamed key must change in both places.
            switch (linkedBLServiceKey)
            {
                case "ITypedModelObjectSyncDomain":
                    RegisterSubBLServicesForSyncDomains(linkedBLServiceKey, linkedBLServiceName);
                    break;
                case "ITypedModelObjectNodeIE":
                    RegisterSubBLServicesForNodes(linkedBLServiceKey, linkedBLServiceName);
                    break;
                default:
                    base.OnLinkedBLServiceRegistrationRequest(linkedBLServiceKey, linkedBLServiceName);
                    break;
            }
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Only linked domains whose PnDomainType equals the master-domain value are registered;
        /// all other domain types are skipped, so SyncDomains returns master domains only.
        /// </summary>
        private void RegisterSubBLServicesForSyncDomains(string subBLServiceKey, string subBLServiceName)
        {
            foreach (ICoreObject secondarySyncDomain in CoreObject.GetLinkedObjects(SubnetData.Domains))
            {
                // The domain type is read from the lean config object of each linked domain, with
                // 0 passed as the fallback, so a domain without the attribute is treated as type
                // 0.
                byte pnDomainType = ((IConfigObject)base.HwcnBasicsFacade.GetLeanConfigObject(secondarySyncDomain)).AttributeAccess.GetAnyAttribute<byte>("PnDomainType", new AttributeAccessCode(), 0);
                // The constant is converted to byte so it can be compared with the byte attribute
                // value.
                if (pnDomainType == Convert.ToByte(BusinessLogic.Constants.AttributeValues.PnDomainType.MasterDomain))
                {
                    RegisterLinkedBLService(secondarySyncDomain, subBLServiceKey, subBLServiceName);
                }
            }
        }

        /// <summary>
        /// Unlike sync domains, every node linked through SubnetNodes is registered with no
        /// filtering.
        /// </summary>
        private void RegisterSubBLServicesForNodes(string subBLServiceKey, string subBLServiceName)
        {
            foreach (ICoreObject node in CoreObject.GetLinkedObjects(SubnetData.SubnetNodes))
            {
                RegisterLinkedBLService(node, subBLServiceKey, subBLServiceName);
            }
        }
        #endregion Helpers

        #region Interface implementation
        /// <summary>
        /// See <see cref="ITypedModelObjectSubnetIE.NetParticipantsBeforeUpload"/>
        /// </summary>
        public int NetParticipantsBeforeUpload
        {
            // The value comes from GetNetParticiantsBeforeUpload, so an unset attribute reads as
            // -1.
            get { return (GetBLProperty<int>("NetParticipantsBeforeUpload").PropertyValue); }
        }

        /// <summary>
        /// See <see cref="ITypedModelObjectSubnetIE.NetType"/>
        /// </summary>
        public int NetType
        {
            // The value comes from GetNetType, which falls back to 0.
            get { return (GetBLProperty<int>("NetType").PropertyValue); }
        }

        ///<inheritdoc cref="ITypedModelObjectSubnetIE.NetDefaultSubnetIE"/>
        public bool NetDefaultSubnetIE
        {
            get { return (GetBLProperty<bool>("NetDefaultSubnetIE").PropertyValue); }
        }

        /// <summary>
        /// See <see cref="ITypedModelObjectSubnetIE.NetSubnetId"/>
        /// </summary>
        public long NetSubnetId
        {
            // The value is a long, read by GetNetSubnetId with a fallback of 0.
            get { return (GetBLProperty<long>("NetSubnetId").PropertyValue); }
        }

        /// <summary>
        /// See <see cref="ITypedModelObjectSubnetIE.SyncDomains"/>
        /// </summary>
        public IEnumerable<ITypedModelObjectSyncDomain> SyncDomains
        {
            // The list holds only the master domains registered by
            // RegisterSubBLServicesForSyncDomains.
            get { return GetLinkedBLServiceList<ITypedModelObjectSyncDomain>("ITypedModelObjectSyncDomain", null, false); }
        }

        /// <summary>
        /// See <see cref="ITypedModelObjectSubnetIE.Nodes"/>
        /// </summary>
        public IEnumerable<ITypedModelObjectNodeIE> Nodes
        {
            // The list holds every node registered by RegisterSubBLServicesForNodes.
            get { return (GetLinkedBLServiceList<ITypedModelObjectNodeIE>("ITypedModelObjectNodeIE", null, false)); }
        }
        #endregion Interface implementation

        #region BLProperty getter
        /// <summary>
        /// Get NetType from config
        /// </summary>
        /// <param name="ac">see <see cref="AttributeAccessCode"/></param>
        private int GetNetType(AttributeAccessCode ac)
        {
            // NetType is read through the ISubnetData interface; 0 is returned when no value is
            // found.
            return (GetCoreAttributeValue<int>("NetType", ac, typeof(ISubnetData), 0));
        }

        /// <summary>
        /// Get NetSubnetId from config
        /// </summary>
        /// <param name="ac">see <see cref="AttributeAccessCode"/></param>
        private long GetNetSubnetId(AttributeAccessCode ac)
        {
            // NetSubnetId is also read through ISubnetData, as a long with fallback 0.
            return (GetCoreAttributeValue<long>("NetSubnetId", ac, typeof(ISubnetData), 0));
        }

        /// <summary>
        /// Get NetParticipantsBeforeUpload from config.
        /// </summary>
        /// <param name="ac">see <see cref="AttributeAccessCode"/></param>
        private int GetNetParticiantsBeforeUpload(AttributeAccessCode ac)
        {
            // This attribute is read through IPersistentExpandoData rather than ISubnetData, and
            // its fallback of -1 keeps an absent value apart from a real count of 0 participants.
            return (GetCoreAttributeValue<int>("NetParticipantsBeforeUpload", ac, typeof(IPersistentExpandoData), -1));
        }

        /// <summary>
        /// Get value from config.
        /// </summary>
        /// <param name="ac"></param>
        /// <returns>is default IE subnet</returns>
        private bool IsDefaultIESubnet(AttributeAccessCode ac)
        {
            // The default-subnet flag is read through IPersistentExpandoData, so a subnet without
            // the attribute reads as false.
            return (GetCoreAttributeValue<bool>("NetDefaultSubnetIE", ac, typeof(IPersistentExpandoData), false));
        }
        #endregion BLProperty getter
    }
}
