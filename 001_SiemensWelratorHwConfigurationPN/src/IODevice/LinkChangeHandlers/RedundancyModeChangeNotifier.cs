/*
 * Triggers the DiagExecTriggerForRedundancyCategory action method on a head module, either
 * directly or by starting from an IO device connector and climbing to its station.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.LinkChangeHandlers
{
    internal class RedundancyModeChangeNotifier : IRedundancyModeChangeNotifier
    {
        public void OnRedundancyModeChangePossibleOnHeadModule(IConfigBase headModule)
        {
            if (headModule == null)
            {
                throw new System.ArgumentNullException(nameof(headModule));
            }

            // The method data is created by the head module's own facade and dispatched through
            // its BaseActions.
            var actionMethodData = headModule.HwcnBasicsFacade.CreateMethodData();
            actionMethodData.Name = "DiagExecTriggerForRedundancyCategory";
            ((IConfigObject)headModule).BaseActions.CallMethod(actionMethodData);
        }

        public void OnRedundancyModeChangePossibleOnConnector(ICoreObject ioDeviceConnector)
        {
            if (ioDeviceConnector == null)
            {
                throw new System.ArgumentNullException(nameof(ioDeviceConnector));
            }
            // The grandparent of the passed object is treated as the station, and its config
            // object is treated as the head module; a missing parent at either step ends quietly
            // without a call.
            var connector = ioDeviceConnector.GetParent();
            var station = connector?.GetParent();
            var headModule = station?.GetConfigObject();

            if (headModule != null)
            {
                OnRedundancyModeChangePossibleOnHeadModule(headModule);
            }
        }
    }
}
