/*
 * Runs MRP auto-configuration for one ring of a subnet. The configurator is built on first access
 * to MrpDomainConfigurator. The ring collector lists the subnet's MRP rings, and the ring whose
 * generated ID equals currRing.Id is chosen. Its members are turned into a core-object collection,
 * and a MrpDomainConfigurator is created from all the rings, that ring and the subnet's config
 * object. CanExecuteInternal reports Ok only if that build worked. ExecuteInternal calls
 * AutoConfig and, on success, reads the ring back through the ring provider into ConfiguredRing.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.CommonInterface.Commands;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.DomainManagement.Interfaces;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement._Interfaces;
using Siemens.Welrator.HwConfiguration.PNFunctions.Mrp;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.DomainManagement
{
    internal sealed class AutoConfigMrpCommandItem : BaseCommandItem, IAutoConfigMrpCommandItem
    {
        private readonly ICoreObject m_Subnet;
        /// <summary>
        /// Set by GetRingById when a ring matches; ExecuteInternal reads it to rebuild
        /// ConfiguredRing.
        /// </summary>
        private IConfigObjectCollection m_CurrentRingConfigObjectCollection;
        private IMrpDomainConfigurator m_MrpDomainConfigurator;
        private IMrpRingProvider m_MrpRingProvider;
        private IMrpRing m_CurrentRing;
        private IRingCollector m_RingCollector;
        private IRingIdGenerator m_RingIdGenerator;
        private ICoreObjectCollection m_CurrentRingCoreObjectCollection;

        /// <summary>
        /// Null until an execution succeeds, and set back to null whenever an execution fails.
        /// </summary>
        public IMrpRing ConfiguredRing { get; private set; }

        /// <summary>
        /// Lazy creation: if the build returns null, the field stays null and each later access
        /// repeats the lookup.
        /// </summary>
        private IMrpDomainConfigurator MrpDomainConfigurator
        {
            get
            {
                if (this.m_MrpDomainConfigurator == null)
                {
                    this.m_MrpDomainConfigurator = this.GetMrpDomainConfigurator(this.m_Subnet, this.m_CurrentRing);
                }

                return this.m_MrpDomainConfigurator;
            }
        }

        public AutoConfigMrpCommandItem(
            IBaseCommand baseCommand,
            ICoreObject subnet,
            IMrpRing currRing,
            IAutoConfigMrpCommandItemMacroSupport commandItemMacroSupport)
            : base(baseCommand)
        {
            this.m_Subnet = subnet ?? throw new ArgumentNullException(nameof(subnet));
            this.m_CurrentRing = currRing ?? throw new ArgumentNullException(nameof(currRing));
            this.MacroSupport = commandItemMacroSupport ?? throw new ArgumentNullException(nameof(commandItemMacroSupport));
            this.m_RingCollector = new RingCollector();
            this.m_RingIdGenerator = new RingIdGenerator();
            this.m_MrpRingProvider = new MrpRingProvider();
        }

        protected override ICommandMacroItemSupport MacroSupport { get; }

        public override CommonCommandResult CanExecuteInternal()
        {
            if (this.MrpDomainConfigurator != null)
            {
                return CommonCommandResult.Ok;
            }

            return CommonCommandResult.ObjectStateNotCompatible;
        }

        public override CommonCommandResult ExecuteInternal()
        {
            bool retVal = false;

            // The check also triggers the lazy configurator creation when it has not happened yet.
            if (this.CanExecuteInternal() == CommonCommandResult.Ok)
            {
                retVal = this.MrpDomainConfigurator.AutoConfig();
            }

            // The configured ring is rebuilt from the config collection captured during the
            // lookup, using the current ring's name.
            this.ConfiguredRing = retVal ? this.m_MrpRingProvider.GetMrpRing(this.m_CurrentRingConfigObjectCollection, this.m_CurrentRing.Name) : null;

            if (!retVal)
            {
                return CommonCommandResult.ObjectStateNotCompatible;
            }

            return CommonCommandResult.Ok;
        }

        private MrpDomainConfigurator GetMrpDomainConfigurator(ICoreObject subnet, IMrpRing currRing)
        {
            // The ring list is materialized once, because both GetRingById and the configurator
            // constructor use it; a null result from the collector leads to
            // ObjectStateNotCompatible.
            List<IConfigObjectCollection> ringsOfSubnet = this.m_RingCollector.GetMrpRingsOfSubnet(subnet)?.ToList();

            if (ringsOfSubnet == null)
            {
                return null;
            }

            // Besides returning the core-object collection, this call stores the matching config
            // collection in m_CurrentRingConfigObjectCollection.
            this.m_CurrentRingCoreObjectCollection = this.GetRingById(ringsOfSubnet, currRing.Id);

            // Null here means that no ring ID matched or that the matching ring has no members.
            if (this.m_CurrentRingCoreObjectCollection == null)
            {
                return null;
            }

            return new MrpDomainConfigurator(ringsOfSubnet, this.m_CurrentRingCoreObjectCollection, subnet.GetConfigObject());
        }

        private ICoreObjectCollection GetRingById(IEnumerable<IConfigObjectCollection> ringsOfSubnet, int ringId)
        {
            if (ringsOfSubnet == null)
            {
                return null;
            }

            foreach (IConfigObjectCollection ringOfSubnet in ringsOfSubnet)
            {
                // The first ring whose generated ID matches wins; later rings with the same ID are
                // ignored.
                if (ringId == this.m_RingIdGenerator.GetRingId(ringOfSubnet))
                {
                    this.m_CurrentRingConfigObjectCollection = ringOfSubnet;
                    break;
                }
            }

            return this.ConvertConfigToCoreObjectCollection(this.m_CurrentRingConfigObjectCollection);
        }

        private ICoreObjectCollection ConvertConfigToCoreObjectCollection(IBaseConfigObjectCollection configObjectCollection)
        {
            ICoreObjectCollection retVal = null;

            // An empty or null collection gives null, which in turn makes the configurator null.
            if (configObjectCollection != null && configObjectCollection.Count > 0)
            {
                // The new collection is created through the persistence of the first element.
                retVal = configObjectCollection[0].CoreObject.Persistence.CreateCoreObjectCollection();

                foreach (IConfigObject configObject in configObjectCollection)
                {
                    // Each entry contributes its inner config object's core object.
                    retVal.Add(configObject.ConfigObject.CoreObject);
                }
            }

            return retVal;
        }
    }
}
