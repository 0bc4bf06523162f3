/*
 * Supplies the get and set callbacks for a manually adjusted update time on an IE-PB Link device
 * connector. The getter reads the stored factor "PnIoUserAdjustedUpdTimeIePbLink" and turns it
 * into milliseconds by multiplying by 0.03125. It returns 0 when the interface has no owner or the
 * owner is in gateway-only mode. The setter turns milliseconds back into that factor and into a
 * reduction ratio against the controller send clock, and stores both. It then copies the ratio
 * into every slave frame and raises the SLC counters of the sync domain.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.IEPBLink;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.PropertyAdapters.IODeviceConnector.UpdateTime
{
    /// <summary>
    /// Class for manual update time for proxy devices for IE-PB Link.
    /// Get and set handler for update time manual modes.
    /// </summary>
    internal class ManualHandlerIepbLink : IHandler
    {
        private readonly IInputData m_InputData;

        public GetPropertyCallback GetHandler
        {
            get
            {
                return GetHandlerAdjustableUpdate;
            }
        }

        public SetPropertyCallback SetHandler
        {
            get
            {
                return SetHandlerAdjustableUpdate;
            }
        }

        #region constructor as inner class

        public ManualHandlerIepbLink( IInputData inputData )
        {
            m_InputData = inputData ?? throw new ArgumentNullException( "inputData" );
        }

        #endregion


        private object GetHandlerAdjustableUpdate( PropertyAdapterBase adapter )
        {
            var owner = NavigationUtilities.GetOwnerOfInterface( m_InputData.InterfaceSubmodule );
            if (null != owner && !AttributeUtilities.IsInGatewayOnlyMode(owner.GetConfigObject()))
            {
                // If the attribute is missing it reads as 0, so the result is 0; a stored 64 gives
                // 2 ms.
                return m_InputData.IODeviceConnectorConfig.AttributeAccess.GetAnyAttribute<long>( "PnIoUserAdjustedUpdTimeIePbLink", new AttributeAccessCode(), 0 ) * 0.03125f;
            }
            // no task happens => no calculation => use dummy value for display
            return 0f;
        }

        private void SetHandlerAdjustableUpdate( PropertyAdapterBase adapter, object propertyValue )
        {
            float updateTimeInMillisec;
            // Values that are not a float, such as a double or a string, return early and store
            // nothing.
            if (propertyValue is float)
            {
                updateTimeInMillisec = (float)propertyValue;
            }
            else
            {
                return;
            }

            var controller = m_InputData.GetControllerInterfaceSubmoduleConfig();
            if (null == controller)
            {
                return;
            }
            long transientSendclockfactor = 0;
            long userAdjustedUpdateTime = 0;

            // Example: send clock factor 32 and 2 ms give a reduction ratio of 2 / (32 × 0.03125)
            // = 2 and a user factor of 2 / 0.03125 = 64. Convert.ToInt64 rounds to the nearest
            // integer, with halves going to even.
            var controllerSendClock = controller.GetTransientPnSendClockFactor( 32 );
            // With a send clock of 0 both values stay 0 and are still written below, so earlier
            // settings are overwritten with 0.
            if (controllerSendClock != 0)
            {
                transientSendclockfactor = Convert.ToInt64( updateTimeInMillisec / ( controllerSendClock * 0.03125f ) );
                userAdjustedUpdateTime = Convert.ToInt64( updateTimeInMillisec / 0.03125f );
            }

            m_InputData.IODeviceConnectorConfig.AttributeAccess.SetAnyAttribute( "PnIoUserAdjustedUpdTimeIePbLink", userAdjustedUpdateTime );
            m_InputData.IODeviceConnectorConfig.AttributeAccess.SetAnyAttribute( "PnDeviceLocalReductionRatioIePbLink", transientSendclockfactor );
            // This must come after the ratio attribute is written, because it reads that attribute
            // back.
            UpdateTransientPnDeviceLocalReductionRatioIePbLink();

            DirtyUpdateTime();
        }

        #region Transient attribut access

        /// <summary>
        /// Recalculate the Transient Attribute "PnDeviceLocalReductionRatioIePbLink" for the IEPBLink proxy module.
        /// </summary>
        private void UpdateTransientPnDeviceLocalReductionRatioIePbLink()
        {
            var deviceLocalReductionRatio = m_InputData.IODeviceConnectorConfig.AttributeAccess.GetAnyAttribute<long>( "PnDeviceLocalReductionRatioIePbLink", new AttributeAccessCode(), 0 );

            // If the result is null no frame is changed; otherwise every frame gets the same
            // ratio.
            var result = PnIOIFDecentralIePbLinkBLWrapper.GetFrameDataOfSlaves( m_InputData.IODeviceConnectorConfig );
            if (result != null)
            {
                foreach (var frame in result)
                {
                    frame.DeviceLocalReductionRatio = deviceLocalReductionRatio;
                }
            }
        }
        #endregion

        /// <summary>
        /// Will SLC and CheckConsistency be executed at the end of one set handler.
        /// </summary>
        private void DirtyUpdateTime()
        {
            // The facade is loaded even when there is no sync domain, but the counters are raised
            // only when one exists, keyed by the hash codes of the sync domain and interface IDs.
            var hwcnFacade = m_InputData.IODeviceConnector.LoadHwcnBasicsFacadeDlc();
            var syncDomain = m_InputData.GetSyncDomain();
            if (null != syncDomain)
            {
                hwcnFacade.WorkingContext.DlcManager.IncreaseSLCCountersOfAddressContainersInSyncDomain( syncDomain.Id.GetHashCode(), m_InputData.InterfaceSubmodule.Id.GetHashCode(), Basics.Basics.GuiltyPart.Context, Basics.Basics.DirtyActionType.AllChangesOnCoreObjectBehaviorProperty );
            }
        }
    }
}
