/*
 * Wraps the navigation and redundancy utility calls behind IConnectionSupportedCheckerHelper, so
 * ConnectionSupportedChecker never calls the utilities directly.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.ConnectionSupported
{
    internal class ConnectionSupportedCheckerHelper : IConnectionSupportedCheckerHelper
    {
        public ICoreObject GetControllerHeadModule(ICoreObject deviceItem)
        {
            return NavigationUtilities.GetCpuOfModule(deviceItem);
        }

        public ICoreObject GetIoDeviceHeadModule(ICoreObject deviceItem)
        {
            // A null device item gives a null head module and never reaches the navigation call.
            if (deviceItem == null)
            {
                return null;
            }

            return NavigationUtilities.GetHeadmodule(deviceItem);
        }

        public ICoreObject GetRedundantPartner(ICoreObject headModule)
        {
            return HSystemBasics.GetRedundantPartner(headModule);
        }

        public bool IsProfinetModule(ICoreObject module)
        {
            // The module counts as Profinet only if its first node exists and carries an INodeData
            // set whose type is Profinet; if any step is missing, the result is false.
            var firstNode = NavigationUtilities.GetFirstNode(module);
            var nodeData = (INodeData) firstNode?.GetAttributeSet(typeof(INodeData));
            return nodeData != null && nodeData.NodeType == NodeType.Profinet;
        }
    }
}
