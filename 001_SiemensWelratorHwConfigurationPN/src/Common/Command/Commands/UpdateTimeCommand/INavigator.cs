/*
 * Declares the tree walks the update-time command needs: modules below a station, address
 * containers of a module, assigned PB stations, and the head modules under a master system.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.UpdateTimeCommand
{
    internal interface INavigator
    {
        IEnumerable<ICoreObject> GetModules(ICoreObject station);
        IEnumerable<IPropertyContainer> GetAddressContainers(ICoreObject module);
        IEnumerable<ICoreObject> GetAssignedPBStations(ICoreObject station);
        /// <summary>
        /// Returns an ICoreObject, which is the input type GetAssignedHeadmodules expects, so the
        /// two calls can be chained.
        /// </summary>
        ICoreObject GetMasterSystem(ICoreObject interfaceSubmodule);
        IEnumerable<ICoreObject> GetAssignedHeadmodules(ICoreObject masterSystem);
    }
}
