using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed
{
    internal interface ISysRedNavigation
    {
        /// <summary>
        /// Tries to get the redundant partner of the redundant head module.
        /// </summary>
        /// <param name="headModule">The head module of a plc or a decentral device.</param>
        /// <param name="partnerHeadModule">The expected redundant partner.</param>
        /// <returns>Returns <c>true</c>, in successful case, otherwise <c>false</c>.</returns>
        bool TryGetRedundantPartner(ICoreObject headModule, out ICoreObject partnerHeadModule);

        /// <summary>
        /// Tries to get the controller head module, in which the <paramref name="ioHeadModule"/> is assigned to.
        /// </summary>
        /// <param name="ioHeadModule">The head module of a decentral device.</param>
        /// <param name="cpuHeadModule">The expected head module of the controller.</param>
        /// <returns>Returns <c>true</c> if <paramref name="ioHeadModule"/> is assigned to just one head module,
        /// otherwise <c>false</c>.</returns>
        bool TryGetSingleAssignedController(ICoreObject ioHeadModule, out ICoreObject cpuHeadModule);
    }
}
