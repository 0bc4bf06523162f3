using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Openness;
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.IM;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.CpuDisplayPassword.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.Im
{
    /// <summary>
    /// This class is responsible for creating openness port objects.
    /// If an openness im port acf is registered at the source port it is returned,
    /// otherwise a new port object is created that validates connect and disconnect operations.
    /// </summary>
    class OpenessImPortFactory : DlcBase, IOpenessImPortFactory
    {
        /// <summary>
        /// Fully qualified name for MC Drives AcxDQPortOpeness.
        /// </summary>
        private const string AcfMCDrivesAcxDQPortOpeness = "AcfMCDrivesAcxDQPortOpenness";

        #region Public Methods and Operators
        
        /// <summary>
        /// Clones the specified working context.
        /// </summary>
        /// <param name="workingContext">The working context.</param>
        /// <returns>The cloned factory</returns>
        /// <exception cref="ArgumentNullException"><paramref name="workingContext" /> is null</exception>
         
        public override IDlc Clone(IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }

            OpenessImPortFactory imPortFactory = new OpenessImPortFactory();
            imPortFactory.Attach(workingContext);
            return imPortFactory;
        }

        /// <summary>
        /// Returns instance of openness im port.
        /// </summary>
        /// <param name="sourcePort">Source port</param>
        /// <returns>The im port</returns>
        public IAcfImPort GetOpennessImPortService(IConfigBase sourcePort)
        {
            if (sourcePort == null)
            {
                throw new ArgumentNullException("sourcePort");
            }

            // A port ACF registered under this name takes precedence over the validating wrapper.
            IAcfImPort port = sourcePort.AcfManager.GetAcfByName(AcfMCDrivesAcxDQPortOpeness) as IAcfImPort;
            if (port != null)
            {
                return port;
            }
            ImConnectionValidationService validationService = new ImConnectionValidationService(sourcePort);
            return new OpennessImPort(sourcePort, validationService);
        }

        #endregion
    }

    /// <summary>
    /// Acf port for openness call API
    /// </summary>
    class OpennessImPort : IAcfImPort
    {
        private IAcfImPort m_AcfPort;
        private IConfigBase m_SourcePort;
        private readonly IImConnectionValidationService m_validater;
        IConfigBase IAcfImPort.ImPortOwner
        {
            get
            {
                return m_AcfPort.ImPortOwner;
            }
        }

        bool IAcfImPort.IsImReceiver
        {
            get
            {
                return m_AcfPort.IsImReceiver;
            }
        }

        bool IAcfImPort.IsImSender
        {
            get
            {
                return m_AcfPort.IsImSender;
            }
        }

        IConfigBase IAcfImPort.NeighborImPort
        {
            get
            {
                return m_AcfPort.NeighborImPort;
            }
        }

        IConfigBase IAcfImPort.PartnerImPort
        {
            get
            {
                return m_AcfPort.PartnerImPort;
            }
        }

        public OpennessImPort(IConfigBase sourcePort, IImConnectionValidationService validater)
        {
            m_SourcePort = sourcePort;
            m_validater = validater;
            m_AcfPort = GetAcfImPort(m_SourcePort);
        }

        bool IAcfImPort.ConnectToImPort(IConfigBase partner, bool checkOnly)
        {
            // The wrapper always validates itself, then passes the caller's checkOnly flag to the
            // inner port; a failed rule throws rather than returning false.
            return CanConnect(partner) && m_AcfPort.ConnectToImPort(partner, checkOnly);
        }

        void IAcfImPort.DisconnectImPort()
        {
            // If a rule fails, Validate throws, so the inner disconnect never runs.
            if (CanDisconnect())
            {
                m_AcfPort.DisconnectImPort();
            }
        }

        private IAcfImPort GetAcfImPort(IConfigBase sourcePort)
        {
            return sourcePort.AcfManager.GetSingleAcfByInterface(typeof(IAcfImPort)) as IAcfImPort;
        }

        private bool CanConnect(IConfigBase partner)
        {
            return m_validater.Validate(m_validater.GetConnectRules(partner));
        }

        private bool CanDisconnect()
        {
            // Disconnect rules are evaluated against the current partner of the wrapped port,
            // which may be null.
            return m_validater.Validate(m_validater.GetDisconnectRules(m_AcfPort.PartnerImPort));
        }
    }

    /// <summary>
    /// This class returns the list of rules that needs to be included while validating
    /// connection and disconnection in IM scenario
    /// </summary>
    class ImConnectionValidationService : IImConnectionValidationService
    {
        private readonly IConfigBase m_SourcePort;

        internal ImConnectionValidationService(IConfigBase sourcePort)
        {
            if (sourcePort == null)
            {
                throw new ArgumentNullException("sourcePort");
            }

            m_SourcePort = sourcePort;
        }

        bool IImConnectionValidationService.Validate(IList<IRule> rules)
        {
            foreach (IRule rule in rules)
            {
                if (!rule.Validate())
                {
                    // The first failing rule stops validation and is reported as an openness user
                    // exception carrying its message id; later rules are not checked.
                    throw new Basics.Services.Openness.ConfigOpennessUserException("ImFeedback", rule.ErrorMessageId);
                }
            }

            return true;
        }

        public IList<IRule> GetConnectRules(IConfigBase partner)
        {
            // Rules are checked in this order, so the device-item and port-existence checks run
            // before any rule reads the partner's port ACF.
            List<IRule> rules = new List<IRule>();
            rules.Add(new InvalidDeviceItemRule(partner));
            rules.Add(new PortNotExistRule(partner));
            rules.Add(new ImFamilyRule(m_SourcePort, partner));
            rules.Add(new ConnectionAvailabilityRule(partner));
            rules.Add(new ConnectionPossibilityRule(m_SourcePort, partner));
            rules.Add(new ConnectionPossibilityForSamePortTypeRule(m_SourcePort, partner));
            rules.Add(new ConnectionPossibilityForRackLevelRule(m_SourcePort, partner));
            return rules;
        }

        public IList<IRule> GetDisconnectRules(IConfigBase partner)
        {
            List<IRule> rules = new List<IRule>();
            rules.Add(new Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.IM._Validations.PartnerPortNullRule(partner));
            rules.Add(new Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.IM._Validations.AutoConnectModuleRule(m_SourcePort));
            return rules;
        }
    }

    /// <summary>
    /// Connection availability validation rule for openness
    /// </summary>
    class ConnectionAvailabilityRule : IRule
    {
        private readonly IConfigBase m_PartnerModule;
        string IRule.ErrorMessageId
        {
            get
            {
                return "FeedbackMsgOpnsImConnectionAlreadyAvailable";
            }
        }

        internal ConnectionAvailabilityRule(IConfigBase partnerModule)
        {
            m_PartnerModule = partnerModule;
        }

        bool IRule.Validate()
        {
            return (((IAcfImPort)(m_PartnerModule.ConfigObject).AcfManager.GetSingleAcfByInterface(typeof(IAcfImPort))).PartnerImPort == null);
        }
    }

    /// <summary>
    /// validation rule for openness
    /// </summary>
    class ConnectionPossibilityRule : IRule
    {
        private readonly IConfigBase m_PartnerModule;
        private readonly IConfigBase m_SourcePort;
        private const string m_MaxLengthReachedMessageId = "FeedbackMsgOpnsImConnectionMaximumConnectionReached";

        string IRule.ErrorMessageId
        {
            get
            {
                return m_MessageFeedbackId;
            }
        }

        private string m_MessageFeedbackId = "FeedbackMsgOpnsImConnectionNotValidPort";

        internal ConnectionPossibilityRule(IConfigBase partnerModule, IConfigBase sourcePort)
        {
            m_PartnerModule = sourcePort;
            m_SourcePort = partnerModule;
        }

        bool IRule.Validate()
        {
            bool result = true;
            IConfigObjectCollection partnerChainValidationItems = GetChainMembers(m_PartnerModule);
            IConfigObjectCollection sourceChainValidationItems = GetChainMembers(m_SourcePort);
            IConfigBase sourceModule = (m_SourcePort.AcfManager.GetSingleAcfByInterface(typeof(IAcfImPort)) as IAcfImPort).ImPortOwner;

            foreach (IConfigBase item in sourceChainValidationItems)
            {
                // A module on both chains means connecting would form a loop, so the connection is
                // refused.
                if (partnerChainValidationItems.Contains(item))
                {
                    return false;
                }

                partnerChainValidationItems.Add(item);
            }

            // The merged chain less one is compared with the source module's ImMaxChainLength,
            // read as 0 when unset; exceeding it switches the reported message to the
            // maximum-length id.
            if ((partnerChainValidationItems.Count - 1) > sourceModule.AttributeAccess.GetAnyAttribute<int>("ImMaxChainLength", new AttributeAccessCode(), 0))
            {
                m_MessageFeedbackId = m_MaxLengthReachedMessageId;
                return false;
            }

            return result;
        }

        /// <summary>
        /// method to chain validation items.
        /// </summary>
        /// <param name="startPort">start port</param>
        /// <returns>chain members</returns>
        private IConfigObjectCollection GetChainMembers(IConfigBase startPort)
        {
            IConfigObjectCollection returnCollection = startPort.HwcnBasicsFacade.CreateConfigObjectCollection();
            bool senderFlag = ((IAcfImPort)startPort.ConfigObject.AcfManager.GetSingleAcfByInterface(typeof(IAcfImPort))).IsImSender;
            IConfigBase compInfo = startPort;
            // The chain is walked across IM ports, taking the partner link or the neighbor link
            // depending on the starting port's role, and collects each distinct owning module.
            while (compInfo != null)
            {
                IAcfImPort actComponentAcf = (IAcfImPort)compInfo.ConfigObject.AcfManager.GetSingleAcfByInterface(typeof(IAcfImPort));

                IConfigBase actComponent = actComponentAcf.ImPortOwner;
                bool isModuleAdded = false;
                if (!returnCollection.Contains(actComponent))
                {
                    returnCollection.Add(actComponent);
                    isModuleAdded = true;
                }
                // if im port is a sender and chain flow is also from sender 
                //or if im port is receiver and chain flow is called from receiver to sender, 
                // then move forward the chain to the partner data side.
                if ((senderFlag && actComponentAcf.IsImReceiver)
                    || (!senderFlag && actComponentAcf.IsImSender))
                {
                    compInfo = actComponentAcf.PartnerImPort;
                }
                /*if im port is a sender and chain flow is from receiver to sender, 
                 * or im port is receiver and chain flow is called from sender to receiver,
                 * then move forward the chain to the neighbor port. in receiver to sender call, if found module is already added
                 * to the list, avoid moving forward the chain. This avoids infinite chain call.
                */
                else
                {
                    compInfo = actComponentAcf.NeighborImPort;

                    // Stopping when a neighbor is reached through an already collected module
                    // keeps the walk from looping forever on a closed chain.
                    if (compInfo != null && !isModuleAdded)
                    {
                        break;
                    }
                }
            }

            return returnCollection;
        }
    }
}
