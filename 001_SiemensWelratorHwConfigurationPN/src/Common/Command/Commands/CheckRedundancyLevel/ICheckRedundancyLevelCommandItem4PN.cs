/*
 * Combines the generic, PN and redundancy-level command item contracts and adds the interface
 * submodule the item acts on, readable and writable, plus its macro support.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.CommonInterface.Commands;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.CheckRedundancyLevel
{
    internal interface ICheckRedundancyLevelCommandItem4PN : IBaseCommandItem, IPNBaseCommandItem, ICheckRedundancyLevelCommandItem
    {
        ICoreObject InterfaceSubModule
        {
            get;
            set;
        }

        /// <summary>
        /// Has only a getter, so the macro support object cannot be replaced through this
        /// interface.
        /// </summary>
        ICheckRedundancyLevelCommandItemMacroSupport4PN CheckRedundancyLevelCommandItemMacroSupport
        {
            get;
        }
    }
}
