using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Base;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Domains;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Subnet;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.BLServices
{
    /// <summary>
    /// Implement <see cref="ITypedModelObjectSyncDomain"/>
    /// </summary>
    /// <seealso cref="DomainBL" />
    /// <seealso cref="ITypedModelObjectSyncDomain" />
    internal class SyncDomainBL : DomainBL, ITypedModelObjectSyncDomain
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="SyncDomainBL"/> class.
        /// Ctor for smartconfig
        /// </summary>
        /// <param name="blServiceName">Bl service name.</param>
        /// <param name="configObject">The config object.</param>
        protected SyncDomainBL(string blServiceName, IConfigBase configObject) : base(blServiceName, configObject)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="SyncDomainBL"/> class.
        /// Ctor for aw-core
        /// </summary>
        /// <param name="blServiceName">Bl service name.</param>
        /// <param name="coreObject">The core object.</param>
        protected SyncDomainBL(string blServiceName, ICoreObject coreObject) : base(blServiceName, coreObject)
        { }
        #endregion

        #region Overrides/implementations

        /// <summary>
        /// adds generic behavioral BLProperty names to the list
        /// </summary>
        /// <param name="behavioralPropertyNames">The behavioral property names.</param>
        protected override void CollectGenericBehavioralPropertyNames(IList<string> behavioralPropertyNames)
        {
            // A null list returns before the base call, so inherited names are skipped as well.
            if (behavioralPropertyNames == null)
            {
                return;
            }
            base.CollectGenericBehavioralPropertyNames(behavioralPropertyNames);

            // Must match the case label in OnBLPropertyRegistrationRequest; otherwise the name
            // falls through to the base class.
            behavioralPropertyNames.Add("PnIrtSyncDomainFFW");
        }

        /// <summary>
        /// Registers BL properties.
        /// </summary>
        /// <param name="blPropertyName"></param>
        protected override void OnBLPropertyRegistrationRequest(string blPropertyName)
        {
            switch (blPropertyName)
            {
                case "PnIrtSyncDomainFFW":
                    // Registers under the incoming name, which equals the case label here.
                    BehaviorManager.RegisterBLProperty(blPropertyName, GetPnIrtSyncDomainFFWBLP, null, true, false);
                    break;
                default:
                    base.OnBLPropertyRegistrationRequest(blPropertyName);
                    break;
            }
        }

        /// <summary>
        /// Registers associated BL services.
        /// </summary>
        /// <param name="linkedBLServiceKey"></param>
        /// <param name="linkedBLServiceName"></param>
        protected override void OnLinkedBLServiceRegistrationRequest(string linkedBLServiceKey, string linkedBLServiceName)
        {
            switch (linkedBLServiceKey)
            {
                case "ITypedModelObjectSubnetIE":
                {
                    // A domain may have no subnet link; then nothing is registered and SubnetIE
                    // returns null.
                    var subnetIE = CoreObject.GetLinkedObject(DomainData.Subnet);
                    if (subnetIE != null)
                    {
                        RegisterLinkedBLService(subnetIE, linkedBLServiceKey, linkedBLServiceName);
                    }
                    break;
                }
                default:
                    base.OnLinkedBLServiceRegistrationRequest(linkedBLServiceKey, linkedBLServiceName);
                    break;
            }
        }

        #endregion

        #region Interface implementation

        /// <summary>
        /// See <see cref="ITypedModelObjectSyncDomain.SubnetIE"/>
        /// </summary>
        public ITypedModelObjectSubnetIE SubnetIE
        {
            get
            {
                // Only one subnet is ever registered for a domain; FirstOrDefault yields null when
                // none was.
                return (GetLinkedBLServiceList<ITypedModelObjectSubnetIE>("ITypedModelObjectSubnetIE", null, false).FirstOrDefault());
            }
        }

        /// <summary>
        /// See <see cref="ITypedModelObjectSyncDomain.PnIrtSyncDomainFFW"/>
        /// </summary>
        public bool PnIrtSyncDomainFFW
        {
            get
            {
                return (GetBLProperty<bool>("PnIrtSyncDomainFFW").PropertyValue);
            }
        }

        #endregion

        #region BLProperty getter

        private bool GetPnIrtSyncDomainFFWBLP(AttributeAccessCode ac)
        {
            // Reads from the config object directly instead of through GetCoreAttributeValue; a
            // missing attribute gives false.
            return (((IConfigObject)ConfigObject).AttributeAccess.GetAnyAttribute<bool>("PnIrtSyncDomainFFW", ac, false));
        }

        #endregion BLProperty getter
    }
}
