/*
 * String identifiers for domain commands: the create, delete and rename ids share the prefix
 * Hwcn.PN.NetDialogControllerDomainManagement, while the application delete id and the dummy
 * selection type stand apart.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement
{
    internal static class DomainManagementConsts
    {
        public const string ApplicationDeleteCommand = "Application.Delete";

        public const string CreateDomainCommand = "Hwcn.PN.NetDialogControllerDomainManagement.CreateDomain";
        public const string DeleteDomainCommand = "Hwcn.PN.NetDialogControllerDomainManagement.DeleteDomain";
        public const string RenameDomainCommand = "Hwcn.PN.NetDialogControllerDomainManagement.RenameDomain";
        public const string DelObjectType = "TextViewDummySelection";
    }
}
