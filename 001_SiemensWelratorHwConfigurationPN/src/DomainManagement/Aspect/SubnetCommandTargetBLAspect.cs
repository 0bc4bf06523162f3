/*
 * Builds and runs domain-creation commands for one subnet, using the command processor and command
 * target that DomainCommandBLAspectBase sets up. The constructor stores the subnet and domain
 * type, fetches the domain-management ACF, gives it to InitCommandProcessor and registers the
 * target. CreateDomainCommand then depends on that processor. GetSubnet gives the base class the
 * subnet itself.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;

using Siemens.Welrator.HwConfiguration.Basics.Basics;

using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Command;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect._Interface;

using Siemens.Welrator.HwConfiguration.Model;

using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;

using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Validator;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect
{
    internal class SubnetCommandTargetBLAspect : DomainCommandBLAspectBase, ISubnetCommandTargetBLAspect
    {
        private IAcfDomainManagement m_AcfDomainManagement;
        /// <summary>
        /// Stored as given and sent as its int value, so each new domain gets this type.
        /// </summary>
        private AttributeValues.PnDomainType m_DomainType;

        public SubnetCommandTargetBLAspect(IConfigObject subnet, ICommandTarget commandTarget, AttributeValues.PnDomainType domainType)
        {
            if (subnet == null)
            {
                throw new ArgumentNullException("subnet");
            }
            if (commandTarget == null)
            {
                throw new ArgumentNullException("commandTarget");
            }
            Subnet = subnet;
            m_DomainType = domainType;
            // The ACF is fetched before the processor is set up with it, and is kept for the
            // creation arguments. Subnet is assigned first because the registration below reads
            // its facade.
            m_AcfDomainManagement = GetAcfDomainManagement();
            InitCommandProcessor(m_AcfDomainManagement);
            RegisterCommandTarget(commandTarget, Subnet.ConfigObject.HwcnBasicsFacade);
        }

        public IConfigObject Subnet
        {
            get;
            private set;
        }

        /// <summary>
        /// Returns null and runs nothing when there is no processor. Otherwise the command comes
        /// back already executed.
        /// </summary>
        public ICommand CreateDomainCommand(string newDomainName)
        {
            ICommand createDomainCommand = null;

            if (m_CommandProcessor != null)
            {
                NameObjectCollection args = CreateDomainCommandArguments(newDomainName);
                createDomainCommand = m_CommandProcessor.CreateCommand("Hwcn.PN.NetDialogControllerDomainManagement.CreateDomain", null, args);
                createDomainCommand.CommandTarget = m_DomainCommandTarget;

                // Unlike rename and delete, this keeps the result of Execute, on the command returned.
                createDomainCommand.CommandResult = m_CommandProcessor.Execute(createDomainCommand)?.CommandResult;
            }
            return createDomainCommand;
        }

        /// <summary>
        /// Creation asks for a non-default domain, turns off auto-selection and skips input
        /// validation, whatever the caller does. The name goes under DomainName, where rename uses
        /// NewDomainName, and the domain type is sent as an int.
        /// </summary>
        public NameObjectCollection CreateDomainCommandArguments(string newDomainName)
        {
            NameObjectCollection nameObjectCollection = new NameObjectCollection()
            {
                ["DomainName"] = newDomainName,
                ["AcfDomainManagement"] = m_AcfDomainManagement,
                ["IsDefaultDomain"] = false,
                ["PnDomainType"] = (int)m_DomainType,
                ["SuppressAutoSelection"] = true,
                ["RequiresInputValidation"] = false
            };

            return nameObjectCollection;
        }

        #region overrides

        /// <summary>
        /// Subnet is typed IConfigObject, so the as cast gives null when that object does not also
        /// implement IConfigBase.
        /// </summary>
        protected override IConfigBase GetSubnet()
        {
            return Subnet as IConfigBase;
        }

        #endregion
    }
}
