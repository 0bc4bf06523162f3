/*
 * Builds and runs rename and delete commands for one existing domain, through the command
 * processor that DomainCommandBLAspectBase sets up. The constructor stores the domain and its
 * type, fetches the domain-management ACF, gives it to InitCommandProcessor and registers the
 * command target; each command method later depends on that processor. Each command method packs
 * its arguments into a NameObjectCollection, creates a named command, points it at
 * m_DomainCommandTarget and executes it at once. It returns that command, or null. GetSubnet gives
 * the base class the subnet linked to the domain.
 */
using System;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;

using Siemens.Welrator.HwConfiguration.Basics.Basics;


using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Command;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect._Interface;

using Siemens.Welrator.HwConfiguration.Model;

using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;

using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Validator;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect
{
    internal class DomainCommandTargetBLAspect : DomainCommandBLAspectBase, IDomainCommandTargetBLAspect
    {
        private IAcfDomainManagement m_AcfDomainManagement;
        /// <summary>
        /// Stored as given and sent to the command handlers as its int value under the key
        /// PnDomainType.
        /// </summary>
        private AttributeValues.PnDomainType m_DomainType;

        public DomainCommandTargetBLAspect(IConfigObject domain, ICommandTarget commandTarget, AttributeValues.PnDomainType domainType)
        {
            if (domain == null)
            {
                throw new ArgumentNullException("domain");
            }
            if (commandTarget == null)
            {
                throw new ArgumentNullException("commandTarget");
            }
            Domain = domain;
            m_DomainType = domainType;
            // The ACF must be fetched before InitCommandProcessor receives it, and it is kept
            // because the delete arguments pass it on. Domain is assigned first because the
            // registration below reads its facade.
            m_AcfDomainManagement = GetAcfDomainManagement();
            InitCommandProcessor(m_AcfDomainManagement);
            RegisterCommandTarget(commandTarget, Domain.ConfigObject.HwcnBasicsFacade);
        }

        /// <summary>
        /// Reports the type that was passed to the constructor, the same value the command
        /// arguments use.
        /// </summary>
        public AttributeValues.PnDomainType DomainType
        {
            get
            {
                return m_DomainType;
            }
        }

        public IConfigObject Domain
        {
            get;
            private set;
        }

        /// <summary>
        /// Returns null and runs nothing when no command processor exists. Otherwise the command is
        /// already executed when the caller gets it. newDomainName goes into the arguments
        /// unchecked, so a null from the caller is passed on as null.
        /// </summary>
        public ICommand RenameDomainCommand(string newDomainName)
        {
            ICommand renameDomainCommand = null;
            if (m_CommandProcessor != null)
            {
                NameObjectCollection args = RenameDomainCommandArguments(newDomainName);
                renameDomainCommand = m_CommandProcessor.CreateCommand("Hwcn.PN.NetDialogControllerDomainManagement.RenameDomain", null, args);
                renameDomainCommand.CommandTarget = m_DomainCommandTarget;
                m_CommandProcessor.Execute(renameDomainCommand);
            }
            return renameDomainCommand;
        }

        /// <summary>
        /// The name is not a parameter: it is read from the domain at the time of the call.
        /// </summary>
        public ICommand DeleteDomainCommand()
        {
            AttributeAccessCode accessCode = new AttributeAccessCode();
            // A failed read leaves accessCode not okay and returns string.Empty.
            string domainName = Domain.AttributeAccess.GetAnyAttribute<string>("Name", accessCode, string.Empty);

            ICommand deleteDomainCommand = null;
            // Three conditions gate the command: a processor exists, the Name read succeeded, and
            // the name is not empty. If any of them fails, nothing runs and null comes back, which
            // DeleteDomain turns into Failure.
            if ((m_CommandProcessor != null) && accessCode.IsOkay && !string.IsNullOrEmpty(domainName))
            {
                NameObjectCollection args = DeleteDomainCommandArguments(domainName);
                deleteDomainCommand = m_CommandProcessor.CreateCommand("Hwcn.PN.NetDialogControllerDomainManagement.DeleteDomain", null, args);
                deleteDomainCommand.CommandTarget = m_DomainCommandTarget;
                m_CommandProcessor.Execute(deleteDomainCommand);
            }
            return deleteDomainCommand;
        }

        /// <summary>
        /// This can be called alone to build the argument set without running anything. Of the two
        /// argument builders, only delete passes the ACF, and both send the domain type as an int.
        /// </summary>
        public NameObjectCollection DeleteDomainCommandArguments(string domainName)
        {
            NameObjectCollection nameObjectCollection = new NameObjectCollection()
            {
                ["AcfDomainManagement"] = m_AcfDomainManagement,
                ["Name"] = domainName,
                ["Domain"] = Domain,
                ["PnDomainType"] = (int)m_DomainType
            };
            return nameObjectCollection;
        }

        /// <summary>
        /// Rename sets two flags that turn off auto-selection and input validation in the handler.
        /// It passes the new name under NewDomainName, not Name.
        /// </summary>
        public NameObjectCollection RenameDomainCommandArguments(string newDomainName)
        {
            NameObjectCollection nameObjectCollection = new NameObjectCollection()
            {
                ["NewDomainName"] = newDomainName,
                ["Domain"] = Domain,
                ["PnDomainType"] = (int)m_DomainType,
                ["SuppressAutoSelection"] = true,
                ["RequiresInputValidation"] = false
            };
            return nameObjectCollection;
        }

        #region overridden methods from the base


        /// <summary>
        /// Follows the domain's DomainData.Subnet link to give the base class the subnet this
        /// domain belongs to.
        /// </summary>
        protected override IConfigBase GetSubnet()
        {
            return Domain.LinkAccess.GetLinkedObject((int)DomainData.Subnet);
        }

        #endregion
    }
}
