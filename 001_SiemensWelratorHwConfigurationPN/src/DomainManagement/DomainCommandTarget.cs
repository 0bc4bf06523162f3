namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement
{
    using System;
    using System.Linq;
    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
    using Siemens.Welrator.HwConfiguration.Model;

    /// <summary>
    /// The command target of the domain management of a subnet: it creates, renames and deletes domains as the
    /// create, rename and delete domain commands ask (their arguments name the domain management ACF, the domain,
    /// its type and name). The created domain is the create command's result.
    /// </summary>
    internal class DomainCommandTarget : ICommandTarget
    {
        internal const string CreateDomainCommandId = "Hwcn.PN.NetDialogControllerDomainManagement.CreateDomain";
        internal const string RenameDomainCommandId = "Hwcn.PN.NetDialogControllerDomainManagement.RenameDomain";
        internal const string DeleteDomainCommandId = "Hwcn.PN.NetDialogControllerDomainManagement.DeleteDomain";

        /// <param name="owner">The dialog the commands come from (its lists are told of changes), or null.</param>
        public DomainCommandTarget(object owner)
        {
            Owner = owner;
        }

        public object Owner { get; }

        public bool IsResponsible(ICommand command)
        {
            return command != null && (command.CommandID == CreateDomainCommandId || command.CommandID == RenameDomainCommandId || command.CommandID == DeleteDomainCommandId);
        }

        public CommandResult Execute(ICommand command)
        {
            if (!IsResponsible(command))
            {
                return new CommandResult(CommandReturnCodes.NotHandled);
            }
            NameObjectCollection arguments = command.Arguments ?? new NameObjectCollection();
            var domainType = (PnDomainType)Convert.ToInt32(arguments["PnDomainType"]);
            var result = new CommandResult(CommandReturnCodes.Done);
            switch (command.CommandID)
            {
                case CreateDomainCommandId:
                    var acfDomainManagement = (IAcfDomainManagement)arguments["AcfDomainManagement"];
                    string name = (string)arguments["DomainName"];
                    acfDomainManagement.AddDomain(name, domainType, arguments["IsDefaultDomain"] is bool isDefault && isDefault);
                    result.ReturnValue = acfDomainManagement.GetDomain(name, domainType);
                    break;
                case RenameDomainCommandId:
                    var renamed = (IConfigBase)arguments["Domain"];
                    string newName = (string)arguments["NewDomainName"];
                    // A name another domain of the type has is refused, as the create path and the domain dialogs refuse it (the
                    // domain management given, else the domain's subnet's).
                    var management = arguments["AcfDomainManagement"] as IAcfDomainManagement
                        ?? renamed.LinkAccess.GetLinkedObject(DomainData.Subnet)?.AcfManager.GetAcfByName("AcfDomainManagement") as IAcfDomainManagement;
                    IConfigBase namesake = management?.GetDomain(newName, domainType);
                    if (namesake != null && namesake != renamed)
                    {
                        throw new ArgumentException("The subnet has a domain named " + newName + " already.", "NewDomainName");
                    }
                    renamed.AttributeAccess.SetAnyAttribute("Name", newName);
                    result.ReturnValue = renamed;
                    break;
                case DeleteDomainCommandId:
                    DeleteDomain((IConfigBase)arguments["Domain"], arguments["AcfDomainManagement"] as IAcfDomainManagement, domainType);
                    break;
            }
            command.CommandResult = result;
            return result;
        }

        public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI) => IsResponsible(command);

        public TargetUndoBehavior GetUndoBehavior(ICommand command) => TargetUndoBehavior.None;

        public string CreateMacro(ICommand command) => command?.CommandID ?? string.Empty;

        public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            simpleDescription = detailedDescription = tooltipText = new MultiLanguageString(command?.CommandID ?? string.Empty);
        }

        /// <summary>Deletes the domain; when it was the default of its type, the first domain left becomes the default.</summary>
        private static void DeleteDomain(IConfigBase domain, IAcfDomainManagement acfDomainManagement, PnDomainType domainType)
        {
            if (domain == null)
            {
                return;
            }
            bool wasDefault = acfDomainManagement != null && acfDomainManagement.IsDefaultDomain(domain, domainType);
            domain.CoreObject.Delete();
            if (wasDefault)
            {
                IConfigBase next = acfDomainManagement.GetDomainsOfType(domainType).Values.FirstOrDefault();
                if (next != null)
                {
                    acfDomainManagement.AssignAsDefaultDomain(next, domainType);
                }
            }
        }
    }
}
