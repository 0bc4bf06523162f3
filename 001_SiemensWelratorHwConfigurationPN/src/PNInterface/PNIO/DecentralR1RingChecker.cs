namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
    using Siemens.Automation.ObjectFrame;
	
    /// <summary>
    /// Provides the functionality to check an interface submodule of I devices or I slaves for one common big ring in R1 topology.
    /// </summary>
    internal class DecentralR1RingChecker : IDecentralR1RingChecker
    {
        /// <summary>
        /// The interface submodule to check this componend for.
        /// </summary>
        private ICoreObject m_InterfaceSubmodule;

        /// <summary>
        /// The attribute utility for accessing ActualAttributes.
        /// </summary>
        private IR1MrpAttributeUtility m_AttributeUtility;

        /// <summary>
        /// The navigation helper to travel through the configuration.
        /// </summary>
        private IR1MrpNavigation m_Navigation;

        /// <summary>
        /// Initializes a new instance of the <see cref="DecentralR1RingChecker"/> class.
        /// </summary>
        /// <param name="interfaceSubmodule">The interface submodule to check this componend for.</param>
        /// <param name="attributeUtility">The attribute utility for accessing ActualAttributes.</param>
        /// <param name="navigation">The navigation helper to travel through the configuration.</param>
        public DecentralR1RingChecker(
            ICoreObject interfaceSubmodule, 
            IR1MrpAttributeUtility attributeUtility, 
            IR1MrpNavigation navigation)
        {
            // All three collaborators are required because every check step uses the submodule
            // together with the utility or the navigation.
            this.m_InterfaceSubmodule = interfaceSubmodule ?? throw new System.ArgumentNullException("interfaceSubmodule");
            this.m_AttributeUtility = attributeUtility ?? throw new System.ArgumentNullException("attributeUtility");
            this.m_Navigation = navigation ?? throw new System.ArgumentNullException("navigation");
        }

        /// <summary>
        /// Performs the actual check for inconsistencies of a ring in R1.
        /// </summary>
        /// <param name="checkLeadingInterfaceOnly">
        ///     True: only the leading interface in a redundant pair is checked.
        ///     False: the leading and the non leading interface of a redundant pair are checked.
        /// </param>
        /// <returns>The representation of the consequences of this check.</returns>
        public IDecentralR1RingCheckerDto CheckForOneBigRingInR1(bool checkLeadingInterfaceOnly)
        {
            // The early exits run in this order because later steps need the out values of earlier
            // ones: the partner from the redundancy step and the master interface from the PLC
            // step. Every exit other than a shared domain yields a consistent result.
            if (this.IsMrpRoleNotInTheRing())
            {
                return this.CreateConsistentResult();
            }

            // Any ring role other than 0 must exist to get here, since role 0 means the interface
            // takes no part in a ring.
            if (this.NotRedundantOrNotLeading(checkLeadingInterfaceOnly, out ICoreObject redundantPartnerInterface))
            {
                return this.CreateConsistentResult();
            }

            if (this.NotAssignedToPlusPlc(this.m_InterfaceSubmodule, out ICoreObject masterControllerInterfaceModule))
            {
                return this.CreateConsistentResult();
            }

            if (this.NotR1Configuration(masterControllerInterfaceModule, redundantPartnerInterface))
            {
                return this.CreateConsistentResult();
            }

            // An error is reported only when both interfaces have an MRP domain and the domain
            // names are equal under ordinal, case-sensitive comparison.
            if (this.AreInterfacesInTheSameMrpDomain(this.m_InterfaceSubmodule, redundantPartnerInterface, out string mrpDomainName))
            {
                return this.CreateErrorResult(mrpDomainName);
            }

            return this.CreateConsistentResult();
        }

        /// <summary>
        /// Determines if the configured MrpRole is not the ring in the current interface module.
        /// </summary>
        /// <returns>True: MrpRole is not the ring.</returns>
        private bool IsMrpRoleNotInTheRing()
        {
            return this.m_AttributeUtility.GetMRPRole(this.m_InterfaceSubmodule) == 0u;
        }        

        /// <summary>
        /// Gets a value indicating if interface wants to be leading, but does not have a redundant partner.
        /// It therefor is not part of an R1 solution.
        /// </summary>
        /// <param name="redundantPartnerInterface">Partner which might be in the R1 solution.</param>
        /// <returns>True: partner exists.</returns>
        private bool PartnerInterfaceExists(ICoreObject redundantPartnerInterface)
        {
           return (redundantPartnerInterface != null);
        }

        /// <summary>
        /// Determines if the interface is not configured as redundant leading interface.
        /// </summary>
        /// <param name="hasToBeLeading">True: only the leading one should be checked.</param>
        /// <param name="redundantPartnerInterface">The partner interface.</param>
        /// <returns>True: not redundant leading.</returns>
        private bool NotRedundantOrNotLeading(bool hasToBeLeading, out ICoreObject redundantPartnerInterface)
        {
            // Leading interfaces always continue. A non-leading interface is skipped when only
            // leading ones are checked, or when it has no partner.
            if (!this.m_Navigation.IsLeadingRedundantInterface(this.m_InterfaceSubmodule, out redundantPartnerInterface))
            {
                return hasToBeLeading || !this.PartnerInterfaceExists(redundantPartnerInterface);
            }

            return false;
        }

        /// <summary>
        /// Determines if the master PLC module supports different MRP domains.
        /// </summary>
        /// <param name="masterControllerInterfaceModule">The interface module of the master PLC module.</param>
        /// <returns>True: supported.</returns>
        private bool DoesPLCSupportDifferentDomains(ICoreObject masterControllerInterfaceModule)
        {
            return this.m_AttributeUtility.DifferentDomainsSupported(masterControllerInterfaceModule);
        }

        /// <summary>
        /// Determines if the interface is not assigned to a + PLC.
        /// </summary>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        /// <param name="masterControllerInterfaceModule">The interface of the master PLC module.</param>
        /// <returns>True: no plus PLC.</returns>
        private bool NotAssignedToPlusPlc(ICoreObject interfaceSubmodule, out ICoreObject masterControllerInterfaceModule)
        {
            // A missing master PLC interface, or a master that does not support different domains,
            // ends the check as consistent.
            masterControllerInterfaceModule = this.m_Navigation.GetMasterPlcInterface(interfaceSubmodule);
            if (masterControllerInterfaceModule == null)
            {
                return true;
            }

            return !this.DoesPLCSupportDifferentDomains(masterControllerInterfaceModule);
        }

        /// <summary>
        /// Determines if the given interface modules are part of an R1 solution.
        /// </summary>
        /// <param name="masterControllerInterfaceModule">The interface of the master PLC module.</param>
        /// <param name="redundantPartnerInterface">The partner of the current leading/non-leading one.</param>
        /// <returns>True: both modules are part.</returns>
        private bool NotR1Configuration(ICoreObject masterControllerInterfaceModule, ICoreObject redundantPartnerInterface)
        {
            ICoreObject controlledHeadmodule = this.m_Navigation.GetHeadmodule(masterControllerInterfaceModule);
            ICoreObject partnerHeadmodule = this.m_Navigation.GetRedundantPartnerHeadmodule(controlledHeadmodule);
            ICoreObject masterPlcHeadmodulePlusPlc = this.m_Navigation.GetMasterPlcHeadmodule(redundantPartnerInterface);
            // R1 needs the master's headmodule to have a redundant partner headmodule that is also
            // the master of the partner interface. A null partner master gives differing Ids and
            // therefore counts as not R1.
            if (partnerHeadmodule != null)
            {
                return masterPlcHeadmodulePlusPlc?.Id != partnerHeadmodule.Id;
            }

            return true;
        }

        /// <summary>
        /// Checks if the current interface module and its partner interface module are both member in the given mrp domain.
        /// </summary>
        /// <param name="interfaceSubmodule">The current interface module.</param>
        /// <param name="partnerSubmodule">The partner interface module.</param>
        /// <param name="commonMrpDomainName">Output parameter returns the name of the commonMrpDomain.</param>
        /// <returns>True: both submodules are in the same mrp domain.</returns>
        private bool AreInterfacesInTheSameMrpDomain(ICoreObject interfaceSubmodule, ICoreObject partnerSubmodule, out string commonMrpDomainName)
        {
            // Every false path leaves the name empty. Only a match replaces it with the shared
            // domain name.
            commonMrpDomainName = string.Empty;

            ICoreObject mrpDomain = this.m_Navigation.GetMrpDomain(interfaceSubmodule);
            if (mrpDomain == null)
            {
                return false;
            }

            ICoreObject partnerDomain = this.m_Navigation.GetMrpDomain(partnerSubmodule);
            if (partnerDomain == null)
            {
                return false;
            }

            string interfaceDomainName = this.m_AttributeUtility.GetPnDomainName(mrpDomain);
            string partnerDomainName = this.m_AttributeUtility.GetPnDomainName(partnerDomain);
            if (string.Equals(interfaceDomainName, partnerDomainName))
            {
                commonMrpDomainName = interfaceDomainName;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Creates the result of a successful / consistent check.
        /// </summary>
        /// <returns>The representation of the consequences.</returns>
        private IDecentralR1RingCheckerDto CreateConsistentResult()
        {
            // A consistent result carries empty domain and station names.
            return new DecentralR1RingCheckerDto(true, string.Empty, string.Empty);
        }

        /// <summary>
        /// Creates the result of a failed / inconsistent check.
        /// </summary>
        /// <param name="mrpDomainName">The name of the mrp domain indicating the error.</param>
        /// <returns>The representation of the consequences.</returns>
        private IDecentralR1RingCheckerDto CreateErrorResult(string mrpDomainName)
        {
            // If no station is found, the error is still reported, with an empty station name.
            string stationWithError = string.Empty;
            ICoreObject stationModule = this.m_Navigation.GetStation(this.m_InterfaceSubmodule);
            if (stationModule != null)
            {
                stationWithError = this.m_AttributeUtility.GetCoreObjectName(stationModule);
            }
            return new DecentralR1RingCheckerDto(false, mrpDomainName, stationWithError);
        }
    }
}
