/*
 * Logs consistency-check messages against the single controller interface submodule given at
 * construction. Each call builds a location navigator on that submodule for the requested editor
 * and section. It wraps the navigator with the caller's parameters and passes them, with the
 * submodule's config object and the service and message IDs, to the check data's Log method.
 */
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO;
using System;
using Siemens.Automation.CommonServices;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DC
{
    internal class CCMessageLogger : ICCMessageLogger
    {
        private ICheckConsistencyMethodData m_CheckData;
        private ICoreObject m_ControllerInterfaceSubmodule;

        public CCMessageLogger(ICheckConsistencyMethodData checkData, ICoreObject controllerInterfaceSubmodule)
        {
            // Both dependencies are required, so a null argument fails here rather than at the
            // first logged message.
            m_CheckData = checkData ?? throw new ArgumentNullException(nameof(checkData));
            m_ControllerInterfaceSubmodule = controllerInterfaceSubmodule ?? throw new ArgumentNullException(nameof(controllerInterfaceSubmodule));
        }

        public void LogCCMessage(string preferredEditor, 
            string preferredSection, 
            string serviceId,
            string messageId,
            object[] parameters)
        {
            // The navigator is built anew on every call, so each message points to the editor and
            // section passed with it.
            ILocationNavigator navigator = m_ControllerInterfaceSubmodule.GetLocationNavigator(
                preferredEditor, preferredSection, string.Empty);

            m_CheckData.Log(m_ControllerInterfaceSubmodule.GetConfigObject(), serviceId, messageId,
                new MessageCellParameters(navigator, parameters), string.Empty);
        }
    }
}
