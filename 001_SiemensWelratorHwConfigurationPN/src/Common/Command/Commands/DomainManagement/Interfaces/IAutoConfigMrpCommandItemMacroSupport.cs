/*
 * Macro support that adds two settable strings, the subnet name and the configured Mrp ring name,
 * to ICommandMacroItemSupport.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.DomainManagement.Interfaces
{
    internal interface IAutoConfigMrpCommandItemMacroSupport: ICommandMacroItemSupport
    {
        string SubnetName
        {
            get;
            set;
        }

        string ConfiguredMrpRingName
        {
            get;
            set;
        }
    }
}
