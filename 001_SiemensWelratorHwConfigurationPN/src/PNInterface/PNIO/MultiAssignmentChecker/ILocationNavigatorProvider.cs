/*
 * Declares factories for location navigators that point at an interface submodule, a head module
 * where possible, or a controller interface. All three take the same editor, section and detail
 * arguments.
 */
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.MultiAssignmentChecker
{
    internal interface ILocationNavigatorProvider
    {
        /// <summary>
        /// locationText is optional and defaults to null in each of the three methods.
        /// </summary>
        ILocationNavigator ToInterfaceSubmodule(string preferredEditor, string sectionName, string detailInfo, string locationText = null);
        ILocationNavigator ToHeadModuleIfPossible(string preferredEditor, string sectionName, string detailInfo, string locationText = null);
        ILocationNavigator ToControllerInterface(string preferredEditor, string sectionName, string detailInfo, string locationText = null);
    }
}
