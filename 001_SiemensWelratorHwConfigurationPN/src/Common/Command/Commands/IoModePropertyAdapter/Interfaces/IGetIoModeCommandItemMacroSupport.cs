/*
 * Macro support that adds a settable interface submodule name to ICommandMacroItemSupport.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.IoModePropertyAdapter.Interfaces
{
    internal interface IGetIoModeCommandItemMacroSupport: ICommandMacroItemSupport
    {
        string InterfaceSubmoduleName { get; set; }
    }
}
