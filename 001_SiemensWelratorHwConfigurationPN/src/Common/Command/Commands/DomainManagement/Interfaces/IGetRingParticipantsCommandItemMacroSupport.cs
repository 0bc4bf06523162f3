/*
 * Macro support with a settable subnet name and ring name; here the ring property is MrpRingName,
 * not ConfiguredMrpRingName as in the auto-config variant.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.DomainManagement.Interfaces
{
    internal interface IGetRingParticipantsCommandItemMacroSupport : ICommandMacroItemSupport
    {
        string SubnetName
        {
            get;
            set;
        }

        string MrpRingName
        {
            get;
            set;
        }
    }
}
