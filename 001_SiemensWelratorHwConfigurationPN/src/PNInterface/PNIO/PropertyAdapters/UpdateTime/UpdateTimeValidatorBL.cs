/*
 * Decides whether a typed update time in milliseconds fits the IO device on a decentral interface
 * submodule, and returns the first UpdateTimeError found. In order it checks for an assigned
 * connector, reduction ratios in the frame data, and a nonzero value in automatic mode. When there
 * is a controller it then checks the device-local ratio against an unchanged value and isochron
 * equality with the send clock. Last it checks membership in the possible update times. Navigation
 * and attribute reads go through the injected INavigator and IAttributeHelper.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.PropertyAdapters.UpdateTime
{
    internal class UpdateTimeValidatorBL : IUpdateTimeValidatorBL
    {
        private INavigator m_Navigator;
        private IAttributeHelper m_AttributeHelper;

        public UpdateTimeValidatorBL( INavigator navigator, IAttributeHelper attributeHelper )
        {
            m_Navigator = navigator ?? throw new ArgumentNullException( "navigator" );
            m_AttributeHelper = attributeHelper ?? throw new ArgumentNullException( "attributeHelper" );
        }

        [SuppressMessage( "Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Refactoring" )]
        public UpdateTimeError SecondLevelValidationUpdateTime( float value, ICoreObject decentralInterfaceSubmodule )
        {
            if (decentralInterfaceSubmodule == null)
            {
                throw new ArgumentNullException( "decentralInterfaceSubmodule" );
            }

            // mind hierarchy: updateTimeMode / sendClock / non-isochron
            ICoreObject ioConnector;
            if (!HasIOConnector( decentralInterfaceSubmodule, out ioConnector ))
            {
                return UpdateTimeError.ValidationErrorNoUpdateTime;
            }

            var pnFrameData = m_Navigator.GetPnFrameDataListOfIODevice( ioConnector );
            // A null or empty frame list skips this check; otherwise only the first frame is
            // inspected.
            if (pnFrameData != null && pnFrameData.Count > 0 && !HasPossibleReductionRatios( pnFrameData ))
            {
                return UpdateTimeError.ValidationErrorNoUpdateTime;
            }

            var updateTimeMode = m_AttributeHelper.GetUpdateTimeMode( ioConnector );
            // Automatic mode returns before the controller and possible-time checks, so any value
            // whose invariant string is not "0" passes.
            if (updateTimeMode == PnUpdateTimeMode.Automatic)
            {
                if (!HasAutomaticValue( value ))
                {
                    return UpdateTimeError.ValidationErrorNoUpdateTime;
                }

                return UpdateTimeError.Empty;
            }

            // Without a controller both controller checks are skipped, but the possible-time check
            // still runs.
            var controllerInterfaceSubmodule = m_Navigator.GetControllerInterfaceSubmodule( decentralInterfaceSubmodule );
            if (controllerInterfaceSubmodule != null)
            {
                // This fails only when the first frame's ratio is not positive and the value
                // equals the stored time; for example a stored factor of 64 and a typed 2.0 give
                // NotApplicable.
                if (pnFrameData != null && pnFrameData.Count > 0 && !HasDeviceLocalReductionRatio( pnFrameData ) && !IsDifferentThanCurrentUpdateTime( ioConnector, value ))
                {
                    return UpdateTimeError.ValidationErrorUpdateTimeNotApplicable;
                }

                // With a send clock factor of 32 (1 ms), 1.0005 passes and 1.002 fails.
                if (m_AttributeHelper.IsPnIsochronModeActive( decentralInterfaceSubmodule ) && !IsEqualToSendClock( controllerInterfaceSubmodule, value ))
                {
                    return UpdateTimeError.ValidationErrorUpdateTimeNotEqualSendClock;
                }
            }

            if (!IsUpdateTimePossible( ioConnector, value ))
            {
                return UpdateTimeError.ValidationErrorUpdateTimeNotApplicable;
            }

            return UpdateTimeError.Empty;
        }

        private bool HasIOConnector( ICoreObject decentralInterfaceSubmodule, out ICoreObject ioConnector )
        {
            ioConnector = m_Navigator.GetFirstAssignedIODeviceConnector( decentralInterfaceSubmodule );

            return ioConnector != null;
        }

        private bool HasPossibleReductionRatios( System.Collections.Generic.IList<IPnFrameData> frames )
        {
            return frames[0].PossibleReductionRatios.Count > 0;
        }

        private bool HasAutomaticValue( float value )
        {
            // Only a value whose invariant text is exactly "0" fails; 0.0001 prints as "0.0001"
            // and passes.
            return value.ToString( CultureInfo.InvariantCulture ) != "0";
        }

        private bool HasDeviceLocalReductionRatio( System.Collections.Generic.IList<IPnFrameData> frames )
        {
            return frames[0].DeviceLocalReductionRatio > 0;
        }

        private bool IsDifferentThanCurrentUpdateTime( ICoreObject ioConnector, float value )
        {
            // Unlike the other comparisons this uses exact float equality with no tolerance; 64 ×
            // 0.03125 equals 2.0 exactly.
            return !( (float)m_AttributeHelper.GetUserAdjustedUpdateTime( ioConnector ) * 0.03125f == value );
        }

        private bool IsEqualToSendClock( ICoreObject controllerInterfaceSubmodule, float value )
        {
            var sendClock = (float)m_AttributeHelper.GetSendClockFactor( controllerInterfaceSubmodule ) * 0.03125f;

            const float delta = 0.001f;
            // A difference of exactly delta still counts as equal here, whereas
            // IsUpdateTimePossible requires a difference strictly below delta.
            return !(Math.Abs( value - sendClock ) > delta);
        }

        private bool IsUpdateTimePossible( ICoreObject ioConnector, float value )
        {
            const float delta = 0.001f;
            // An empty list of possible times gives false, which the caller reports as
            // ValidationErrorUpdateTimeNotApplicable.
            return m_AttributeHelper.GetPossibleUpdateTimes( ioConnector ).Any( u => Math.Abs( u - value ) < delta );
        }
    }
}
