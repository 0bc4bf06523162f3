/*
 * Adapts the shared Common.Utility.MessageLogger delegate to IMessageLogger. Every consistency
 * message is bound to one controller interface submodule, which is fixed at construction.
 */
using System;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.PNFunctions.IOController.ConsistencyCheck.PNIOMaxDevices.Interfaces;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IOController.ConsistencyCheck.PNIOMaxDevices
{
    internal class MessageLogger : IMessageLogger
    {
        /// <summary>
        /// This is a delegate and is called directly with the target object, the text key, the
        /// section and the parameters.
        /// </summary>
        private readonly Common.Utility.MessageLogger m_Logger;
        private readonly IConfigBase m_ControllerInterfaceSubmodule;

        #region Construction

        /// <summary>
        /// Both arguments throw ArgumentNullException when null, so CreateCCMessage never calls a
        /// null delegate or logs against a null object.
        /// </summary>
        internal MessageLogger(Common.Utility.MessageLogger logger, IConfigBase controllerInterfaceSubmodule)
        {
            if (logger == null)                          { throw new ArgumentNullException(nameof(logger)); }
            if (controllerInterfaceSubmodule == null)    { throw new ArgumentNullException(nameof(controllerInterfaceSubmodule)); }

            m_Logger = logger;
            m_ControllerInterfaceSubmodule = controllerInterfaceSubmodule;
        }

        #endregion

        #region Public interface implementation

        public void CreateCCMessage(string errorText, string preferredSection, int pnIoMaxDevices, int exceededWithHowMany)
        {
            // The limit and the overshoot become the message parameters, in that order. The
            // severity is always Error and the last argument is always "LogicalNet".
            m_Logger(m_ControllerInterfaceSubmodule, errorText, preferredSection, new object[] { pnIoMaxDevices, exceededWithHowMany }, ActionReturnCode.Error, "LogicalNet");
        }

        #endregion
    }
}
