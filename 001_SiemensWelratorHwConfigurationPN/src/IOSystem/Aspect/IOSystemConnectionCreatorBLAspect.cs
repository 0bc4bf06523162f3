/*
 * Connects one device interface to one or more controller interfaces, or only tests whether it
 * could. It rejects repeated controller interfaces, resolves each interface to its I/O controller
 * and fetches the device connectors of the device interface. It then pairs connector i with
 * controller i, checking each connector against every controller before connecting it. With
 * checkOnly set, it returns after the checks on the first connector and connects nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Aspect._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.Aspect.Container;


namespace Siemens.Welrator.HwConfiguration.PNFunctions.IOSystem.Aspect
{
    internal class IOSystemConnectionCreatorBLAspect : IIOSystemConnectionCreatorBLAspect, IBLAspect
    {
        public bool ConnectInterfaceToControllerInterfaces(ICoreObject slaveInterface,
            IEnumerable<ICoreObject> controllerInterfaceCollection, bool checkOnly = false)
        {
            // Duplicates are found by grouping with the objects' default equality, so the same
            // interface listed twice fails at once.
            if (IsDuplicateExists(controllerInterfaceCollection))
            {
                return false;
            }

            IList<ICoreObject> ioControllers = GetIOControllersOfInterfaces(controllerInterfaceCollection);
            // Every interface must yield a controller: for three interfaces where one has none, 2
            // differs from 3 and the call fails. An empty collection gives 0 and fails too.
            if (ioControllers.Count == 0 || 
                ioControllers.Count != controllerInterfaceCollection.Count())
            {
                return false;
            }

            // More than one controller interface switches to the list that keeps every connector
            // of the device interface.
            var ioDeviceConnectorsOfInterface = GetIODeviceConnectorsOfInterface(slaveInterface,
                                                                                 controllerInterfaceCollection.Count() > 1);
            // At least one connector per controller is needed, since connectors are indexed by
            // controller position.
            if (ioDeviceConnectorsOfInterface == null ||
                ioDeviceConnectorsOfInterface.Count() < ioControllers.Count)
            {
                return false;
            }

            bool success = true;
            int ioDeviceId = 0;
            foreach (var ioController in ioControllers)
            {
                IIODeviceBLAspectContainer clone = new IODeviceBLAspectContainer(ioDeviceConnectorsOfInterface[ioDeviceId]);
                if (clone.ConnectToMastersystemBLAspect == null)
                {
                    return false;
                }

                if (!CheckConnectionIsPossible(clone, ioControllers))
                {
                    return false;
                }

                // In check mode only the first connector is checked before true is returned.
                if (checkOnly)
                {
                    return true;
                }

                // Once one connection fails, the && short-circuits, so no later ConnectToIoSystem
                // call is made and the index stops advancing. The method then returns false.
                success = success && clone.ConnectToMastersystemBLAspect.ConnectToIoSystem(ioController);
                if (success)
                {
                    ioDeviceId++;
                }
            }

            return success;
        }

        private bool IsDuplicateExists(IEnumerable<ICoreObject> controllerInterfaceCollection)
        {
            return controllerInterfaceCollection.GroupBy(x => x).Any(x => x.Count() > 1);
        }

        private bool CheckConnectionIsPossible(IIODeviceBLAspectContainer ioDeviceBLAspectContainer, 
            IEnumerable<ICoreObject> ioControllers)
        {
            bool canConnect = true;
            bool listIsNotEmpty = false;
            foreach (var ioController in ioControllers)
            {
                listIsNotEmpty = true;
                canConnect = canConnect && ioDeviceBLAspectContainer.ConnectToMastersystemBLAspect.CheckCanConnectToIoSystem(ioController);
            }

            // An empty controller sequence counts as not connectable.
            return canConnect && listIsNotEmpty;
        }

        private IList<ICoreObject> GetIOControllersOfInterfaces(
           IEnumerable<ICoreObject> controllerInterfaceCollection)
        {
            IList<ICoreObject> ioControllers = new List<ICoreObject>();
            foreach (var controllerInterface in controllerInterfaceCollection)
            {
                ICoreObject ioController = controllerInterface.GetIOController();
                if (ioController != null)
                {
                    ioControllers.Add(ioController);
                }
            }

            return ioControllers;
        }

        private IList<ICoreObject> GetIODeviceConnectorsOfInterface(ICoreObject interfaceSubmodule,
            bool isS2Config)
        {
            var result = interfaceSubmodule.GetIODevices();
            // With several controllers all connectors are kept, and those for which
            // NotESObjectOnly is true come first because true sorts above false in descending
            // order. Otherwise the list holds just the one connector that
            // GetNotEsObjectOnlyConnector returns.
            return isS2Config
                ? result.OrderByDescending(x => x.NotESObjectOnly()).ToList()
                : new List<ICoreObject> { result.GetNotEsObjectOnlyConnector() };
        }
    }
}
