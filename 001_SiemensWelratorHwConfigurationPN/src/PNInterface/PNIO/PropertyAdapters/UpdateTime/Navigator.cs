/*
 * Walks the object model outward from a decentral interface submodule. It finds the first IO
 * device connector linked to a master system, the controller interface submodule that owns that
 * master system, and the frame data of a device connector. A null argument throws; a missing link
 * at any step yields null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.PropertyAdapters.UpdateTime
{
    internal class Navigator : INavigator
    {
        public ICoreObject GetFirstAssignedIODeviceConnector( ICoreObject decentralInterfaceSubmodule )
        {
            if (decentralInterfaceSubmodule == null)
            {
                throw new ArgumentNullException( "decentralInterfaceSubmodule" );
            }

            var ioDevices = NavigationUtilities.GetIODevices( decentralInterfaceSubmodule );
            if (ioDevices == null)
            {
                return null;
            }

            // Devices without a HeadModuleToMastersystem link are skipped, and an empty list
            // yields null.
            return ioDevices.FirstOrDefault( io => io.GetLinkedObject( DeviceItemBaseData.HeadModuleToMastersystem ) != null );
        }

        public ICoreObject GetControllerInterfaceSubmodule( ICoreObject decentralInterfaceSubmodule )
        {
            if (decentralInterfaceSubmodule == null)
            {
                throw new ArgumentNullException( "decentralInterfaceSubmodule" );
            }

            var ioDevices = NavigationUtilities.GetIODevices( decentralInterfaceSubmodule );
            if (ioDevices == null || ioDevices.Count == 0)
            {
                return null;
            }

            // The connector is chosen by GetNotEsObjectOnlyConnector rather than by the link
            // filter used in GetFirstAssignedIODeviceConnector, so the two methods can pick
            // different connectors.
            var ioDeviceConnector = NavigationUtilities.GetNotEsObjectOnlyConnector( ioDevices );
            if (ioDeviceConnector == null)
            {
                return null;
            }

            var headModule = ioDeviceConnector.GetLinkedObject( DeviceItemBaseData.HeadModuleToMastersystem );
            if (headModule == null)
            {
                return null;
            }

            var masterSystem = headModule.GetLinkedObject( MastersystemData.Master );
            // The chain runs connector, then head module, then the master system's Master link,
            // then its parent; a missing Master link yields null.
            return masterSystem?.GetParent();
        }

        public IList<IPnFrameData> GetPnFrameDataListOfIODevice( ICoreObject ioDeviceConnector )
        {
            if (ioDeviceConnector == null)
            {
                throw new ArgumentNullException( "ioDeviceConnector" );
            }
            return NavigationUtilities.GetPnFrameDataListOfIODevice( ioDeviceConnector.GetConfigObject() );
        }
    }
}
