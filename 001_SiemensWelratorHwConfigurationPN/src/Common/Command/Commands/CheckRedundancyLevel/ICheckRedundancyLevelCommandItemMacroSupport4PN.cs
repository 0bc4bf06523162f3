/*
 * Adds a settable SubModuleName to the CreateMacro contract of ICommandMacroItemSupport.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.CheckRedundancyLevel
{
    internal interface ICheckRedundancyLevelCommandItemMacroSupport4PN: ICommandMacroItemSupport
    {
        string SubModuleName
        {
            get;
            set;
        }
    }
}
