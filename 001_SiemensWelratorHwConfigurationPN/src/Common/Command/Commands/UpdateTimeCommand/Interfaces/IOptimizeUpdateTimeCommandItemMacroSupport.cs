/*
 * Macro support that adds a settable subnet name to ICommandMacroItemSupport.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.UpdateTimeCommand.Interfaces
{
    internal interface IOptimizeUpdateTimeCommandItemMacroSupport : ICommandMacroItemSupport
    {
        string SubnetName { get; set; }
    }
}
