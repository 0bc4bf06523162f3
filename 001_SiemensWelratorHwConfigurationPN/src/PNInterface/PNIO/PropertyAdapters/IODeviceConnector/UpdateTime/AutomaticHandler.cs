/*
 * Supplies the callbacks used while the update time mode is Automatic. The value is read from the
 * IO device connector's config through Utility.GetUpdateTimeOfIODevice, and no setter is offered.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.PropertyAdapters.IODeviceConnector.UpdateTime
{
    internal class AutomaticHandler : IHandler
    {
        private readonly IInputData m_InputData;

        public GetPropertyCallback GetHandler =>
            new GetPropertyCallback(GetHandlerAutomaticUpdate);

        /// <summary>
        /// Null leaves the adapter without a set callback in this mode, which matches the read-only
        /// state the adapters set for Automatic.
        /// </summary>
        public SetPropertyCallback SetHandler => null;

        public AutomaticHandler(IInputData inputData)
        {
            m_InputData = inputData ?? throw new ArgumentNullException(nameof(inputData));
        }

        private object GetHandlerAutomaticUpdate(PropertyAdapterBase adapter)
        {
            return Utility.GetUpdateTimeOfIODevice(m_InputData.IODeviceConnectorConfig, true);
        }
    }
}
