using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect.Container;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect.Container._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.Openness;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement
{
    /// <summary>
    /// A factory for a representation of a PropertyAdapter with a dynamically scalable call chain.
    /// NOTE: This class is only for the openness interface. Because business logic from the ACF is needed.
    /// </summary>
    internal class SyncDomainEomPropertyAdapterFactory : BaseEomPropertyAdapterFactory
    {
        /// <summary>
        /// The sync domain whose properties are exposed; every adapter below binds to this object.
        /// </summary>
        private readonly IConfigBase s_SyncDomain;
        private const int s_PrioNumberSyncDomainName = 999;
        private const int s_PrioNumberSyncConvertedDomainName = 999;
        private const int s_PrioNumberSyncDefaultDomain = 999;
        private const int s_PrioNumberSyncSendClock = 999;
        private const int s_PrioNumberHighPerformance = 999;
        /// <summary>
        /// All properties share priority 999 except fast forwarding, which gets 3000 so it is
        /// ordered apart from the others.
        /// </summary>
        private const int s_PrioNumberFastForwarding = 3000;
        /// <summary>
        /// Resolved once in the constructor; the cast throws if the registered ACF for
        /// IAcfSyncDomain is not an AcfSyncDomain.
        /// </summary>
        private readonly AcfSyncDomain s_AcfSyncDomain;
        private ISyncDomainBLAspectContainer m_SyncDomainBLAspectContainer;
        private ISyncDomainBLAspectContainer SyncDomainBLAspectContainer
        {
            // Created lazily on first use, so building the factory does not build the aspect
            // container.
            get { return m_SyncDomainBLAspectContainer ?? (m_SyncDomainBLAspectContainer = new SyncDomainBLAspectContainer(s_SyncDomain)); }
        }
        private ISubnetBLAspectContainer m_SubnetBLAspectContainer;
        private ISubnetBLAspectContainer SubnetBLAspectContainer
        {
            // Created lazily; if the domain has no linked subnet, the container is built with
            // null.
            get { return m_SubnetBLAspectContainer ?? (m_SubnetBLAspectContainer = new SubnetBLAspectContainer(GetSubnetMethod()?.CoreObject)); }
        }

        /// <summary>
        /// Constructor of the SyncDomainEomPropertyAdapterFactory class.
        /// </summary>
        /// <param name="syncDomain">IConfigBase</param>
        public SyncDomainEomPropertyAdapterFactory(IConfigBase syncDomain)
        {
            s_SyncDomain = syncDomain;
            // Called on syncDomain directly, so a null domain throws here even though later
            // members use null-conditional access.
            s_AcfSyncDomain = (AcfSyncDomain)syncDomain.AcfManager.GetSingleAcfByInterface(typeof(IAcfSyncDomain));
        }

        /// <summary>
        /// Get a list with all property adapter names from the PropertyAdapterFactory.
        /// </summary>
        /// <returns>ICollection</returns>
        public override IList<string> GetAllPropertyAdapterNames()
        {
            // Names.
            IList<string> names = new List<string> { "Name", "ConvertedName", "IsDefault" };

            // High performance and fast forwarding are listed only in expert mode with fast
            // forwarding visible, and this is checked on every call.
            if (IsExpertModeAndFFWAvailable())
            {
                // HighPerformance.
                names.Add("HighPerformanceActive");

                // FastForwardingActive.
                names.Add("FastForwardingActive");
            }

            // SendClock.
            names.Add("SendClock");
            // SendClock is added last, so it always ends the list whichever optional names were
            // added.
            return names;
        }

        /// <summary>
        /// Get the call chain of a PropertyAdapter.
        /// ----------------------------------------------------------------
        /// NOTE: The call of the functions is really restricted by the side effect of data.
        /// ----------------------------------------------------------------
        /// </summary>
        /// <param name="name">string</param>
        /// <returns>IPropertyAdapter</returns>
        public override IPropertyAdapter GetPropertyAdapter(string name)
        {
            // Types.
            IPropertyAdapter propertyPropertyAdapter = null;

            // All call chains are different. Thus a switch method is used.
            switch (name)
            {
                // Each name here must match a string returned by GetAllPropertyAdapterNames; an
                // unknown name returns null.
                case "Name":
                    propertyPropertyAdapter = CreateSyncDomainNamePropertyAdapter(name);
                    break;
                case "ConvertedName":
                    propertyPropertyAdapter = CreateSyncDomainConvertedNamePropertyAdapter(name);
                    break;
                case "IsDefault":
                    propertyPropertyAdapter = CreateSyncDefaultDomainPropertyAdapter(name);
                    break;
                case "HighPerformanceActive":
                    propertyPropertyAdapter = CreateSyncHighPerformancePropertyAdapter(name);
                    break;
                case "FastForwardingActive":
                    propertyPropertyAdapter = CreateSyncFastForwardingPropertyAdapter(name);
                    break;
                case "SendClock":
                    propertyPropertyAdapter = CreateSyncSendClockPropertyAdapter(name);
                    break;
            }
            return propertyPropertyAdapter;
        }

        /// <summary>
        /// Create a PropertyAdapter for the SyncDomain converted name.
        /// </summary>
        /// <param name="name">Name of PropertyAdapter</param>
        /// <returns>IPropertyAdapter</returns>
        private IPropertyAdapter CreateSyncDomainConvertedNamePropertyAdapter(string name)
        {
            // Passing a null setter with readOnly true makes the converted name a read-only
            // property.
            return CreatePropertyAdapter(this, s_SyncDomain, name, typeof(string), SyncDomainBLAspectContainer.SyncDomainConvertedNameBLAspect.GetHandler, (SetPropertyCallback)null, true, s_PrioNumberSyncConvertedDomainName);
        }

        /// <summary>
        /// Create a PropertyAdapter for the SyncDomain name.
        /// </summary>
        /// <param name="name">Name of PropertyAdapter</param>
        /// <returns>IPropertyAdapter</returns>
        private IPropertyAdapter CreateSyncDomainNamePropertyAdapter(string name)
        {
            // Name changes go through ValidateSyncDomainName before the setter runs.
            return CreatePropertyAdapter(this, s_SyncDomain, name, typeof(string), SyncDomainBLAspectContainer.SyncDomainNameHandlerBlAspect.GetHandler, SyncDomainBLAspectContainer.SyncDomainNameHandlerBlAspect.SetHandler,
                false, s_PrioNumberSyncDomainName, false, null, ValidateSyncDomainName);
        }

        /// <summary>
        /// Create a PropertyAdapter for the SyncDomain.
        /// </summary>
        /// <param name="name">Name of PropertyAdapter</param>
        /// <returns>IPropertyAdapter</returns>
        private IPropertyAdapter CreateSyncDefaultDomainPropertyAdapter(string name)
        {
            return CreatePropertyAdapter(this, s_SyncDomain, name, typeof(bool), SyncDomainBLAspectContainer.DefaultDomainHandlerBLAspect.GetHandler, SyncDomainBLAspectContainer.DefaultDomainHandlerBLAspect.SetHandler,
                false, s_PrioNumberSyncDefaultDomain, false, null, SubnetBLAspectContainer.DomainValidatorBLAspect.ValidateIsDefaultDomain);
        }

        /// <summary>
        /// Create a PropertyAdapter for the HighPerformance mode
        /// </summary>
        /// <param name="name">Name of PropertyAdapter</param>
        /// <returns>IPropertyAdapter</returns>
        private IPropertyAdapter CreateSyncHighPerformancePropertyAdapter(string name)
        {
            return CreatePropertyAdapter(this, s_SyncDomain, name, typeof(bool), SyncDomainBLAspectContainer.HighPerformanceBLAspect.GetHandler, SyncDomainBLAspectContainer.HighPerformanceBLAspect.SetHandler,
                false, s_PrioNumberHighPerformance);
        }

        /// <summary>
        /// Create a PropertyAdapter for the FastForwarding mode
        /// </summary>
        /// <param name="name">Name of PropertyAdapter</param>
        /// <returns>IPropertyAdapter</returns>
        private IPropertyAdapter CreateSyncFastForwardingPropertyAdapter(string name)
        {
            // Fast forwarding can be edited only while high performance is on; the state is read
            // when the adapter is created, not when the value is set.
            var readOnly = !IsFastForwardingEnabled();
            return CreatePropertyAdapter(this, s_SyncDomain, name, typeof(bool), SyncDomainBLAspectContainer.FastForwardingBLAspect.GetHandler, SyncDomainBLAspectContainer.FastForwardingBLAspect.SetHandler,
                readOnly, s_PrioNumberFastForwarding);
        }

        /// <summary>
        /// Create a PropertyAdapter for the SyncDomain SendClock.
        /// </summary>
        /// <param name="name">Name of PropertyAdapter</param>
        /// <returns>IPropertyAdapter</returns>
        private IPropertyAdapter CreateSyncSendClockPropertyAdapter(string name)
        {
            // Read-only state is fixed when the adapter is created, so a sync master added later
            // needs a new adapter.
            var readOnlySendClock = IsSendClockReadOnly();

            return CreatePropertyAdapter(this, s_SyncDomain, name, typeof(float), SyncDomainBLAspectContainer.SendClockHandlerBlAspect.GetHandler, SyncDomainBLAspectContainer.SendClockHandlerBlAspect.SetHandler,
                readOnlySendClock, s_PrioNumberSyncSendClock);
        }

        private bool ValidateSyncDomainName(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, Automation.Basics.DataBinding.IErrorInfo errorInfo)
        {
            // Passes the call to the subnet's domain validator, which is why the subnet container
            // is built on first use.
            return SubnetBLAspectContainer.DomainValidatorBLAspect.ValidateSyncDomainName(inputValue, typeContext, cultureInfo, errorInfo);
        }

        private bool IsExpertModeAndFFWAvailable()
        {
            return s_AcfSyncDomain.IsExpertModeAndFFWVisible();
        }

        private bool IsFastForwardingEnabled()
        {
            // Unboxes the getter result; this throws if the handler returns null or a non-bool.
            return (bool)SyncDomainBLAspectContainer.HighPerformanceBLAspect.GetHandler(null);
        }

        private bool IsSendClockReadOnly()
        {
            // Send clock is read-only without a sync master or when no send clock factors are
            // supported.
            return (s_AcfSyncDomain.SyncMaster == null || !(s_AcfSyncDomain.GetSupportedSendClockFactors().Count > 0));
        }

        private IConfigBase GetSubnetMethod()
        {
            // Returns null when there is no domain; DomainData.Subnet selects the subnet link.
            return s_SyncDomain?.LinkAccess.GetLinkedObject((int)DomainData.Subnet);
        }
    }
}
