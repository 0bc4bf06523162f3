using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.IEPBLink;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.PropertyAdapters.IODeviceConnector.UpdateTime
{
    /// <summary>
    /// Class for automatic update time for proxy devices for IE-PB Link.
    /// This means, no manual update time modes. Transfer times depend on the complete bus parameter set of the IE-PB Link station.
    /// Only update time get-handler is implemented.
    /// </summary>
    internal class AutomaticHandlerIepbLink : IHandler
    {
        private readonly IInputData m_InputData;

        public GetPropertyCallback GetHandler
        {
            get
            {
                return GetHandlerAutomaticUpdate;
            }
        }

        public SetPropertyCallback SetHandler
        {
            get
            {
                return null;    // no set handler for these handlers
            }
        }

        #region construction as inner class for HandlerFactory

        public AutomaticHandlerIepbLink( IInputData inputData )
        {
            m_InputData = inputData ?? throw new ArgumentNullException( "inputData" );
        }
        #endregion

        #region methods

        /// <summary>
        /// Derived from the first slave frame as send clock factor × device-local ratio × 0.03125.
        /// For example, 32 × 2 × 0.03125 = 2.0.
        /// </summary>
        private object GetHandlerAutomaticUpdate( PropertyAdapterBase adapter )
        {
            var owner = NavigationUtilities.GetOwnerOfInterface( m_InputData.InterfaceSubmodule );
            // With no owner, in gateway-only mode, or with no frames, 0 is shown.
            if (null != owner && !AttributeUtilities.IsInGatewayOnlyMode(owner.GetConfigObject()))
            {
                var result = PnIOIFDecentralIePbLinkBLWrapper.GetFrameDataOfSlaves( m_InputData.IODeviceConnectorConfig );
                if (result != null && result.Count > 0)
                {
                    return result[0].SendClockFactor * result[0].DeviceLocalReductionRatio * 0.03125f;
                }
            }
            // no task happens => no calculation => use dummy value for display
            return 0f;
        }
        #endregion
    }
}
