/*
 * Reads the attribute values that update time validation needs from core objects: the update time
 * mode, the controller send clock factor, the isochron flag, the user-adjusted factor and the list
 * of possible update times. Every method throws ArgumentNullException for a null object. The mode
 * and the user factor use fast access on persistent expando data; the send clock factor and the
 * isochron flag go through the config object's AttributeAccess with defaults.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Constants;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.PropertyAdapters.UpdateTime
{
    internal class AttributeHelper : IAttributeHelper
    {
        public PnUpdateTimeMode GetUpdateTimeMode( ICoreObject ioDeviceConnector )
        {
            if (ioDeviceConnector == null)
            {
                throw new ArgumentNullException( "ioDeviceConnector" );
            }

            // The stored byte is cast to PnUpdateTimeMode without a range check, so a byte outside
            // the enum still yields a value.
            byte key;
            CoreAttributeAccess.GetAttributeFast( ioDeviceConnector, Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeNames.PnUpdateTimeMode, typeof( IPersistentExpandoData ), out key );
            return (PnUpdateTimeMode)key;
        }

        public long GetSendClockFactor( ICoreObject controllerInterfaceSubmodule )
        {
            if (controllerInterfaceSubmodule == null)
            {
                throw new ArgumentNullException( "controllerInterfaceSubmodule" );
            }

            var controller = controllerInterfaceSubmodule.GetConfigObject();
            // The default is 32 when the attribute is absent; the validator turns this into 32 ×
            // 0.03125 = 1 ms.
            return controller.AttributeAccess.GetAnyAttribute<long>( "PnIoSendClockFactor", new AttributeAccessCode(), 32 );
        }

        public bool IsPnIsochronModeActive( ICoreObject decentralInterfaceSubmodule )
        {
            if (decentralInterfaceSubmodule == null)
            {
                throw new ArgumentNullException( "decentralInterfaceSubmodule" );
            }

            var decentral = decentralInterfaceSubmodule.GetConfigObject();
            // A missing attribute counts as isochron mode off.
            return decentral.AttributeAccess.GetAnyAttribute<bool>( "PnIsochron", new AttributeAccessCode(), false );
        }

        public long GetUserAdjustedUpdateTime( ICoreObject ioDeviceConnector )
        {
            if (ioDeviceConnector == null)
            {
                throw new ArgumentNullException( "ioDeviceConnector" );
            }

            long updateTimeFactor;
            // This is the raw factor, not milliseconds; callers multiply by 0.03125.
            CoreAttributeAccess.GetAttributeFast(ioDeviceConnector, "PnIoUserAdjustedUpdTime", typeof( IPersistentExpandoData ), out updateTimeFactor );
            return updateTimeFactor;
        }

        public IList<float> GetPossibleUpdateTimes( ICoreObject ioDeviceConnector )
        {
            if (ioDeviceConnector == null)
            {
                throw new ArgumentNullException( "ioDeviceConnector" );
            }

            // The validator matches a typed value against these entries with a tolerance of 0.001.
            return CheckConsistencyUtility.GetPossibleUpdateTimes( ioDeviceConnector.GetConfigObject() );
        }
    }
}
