/*
 * Macro support with only a settable subnet name, unlike the ring participants variant, which also
 * carries a ring name.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.DomainManagement.Interfaces
{
    internal interface IGetRingsCommandItemMacroSupport : ICommandMacroItemSupport
    {
        string SubnetName
        {
            get;
            set;
        }
    }
}
