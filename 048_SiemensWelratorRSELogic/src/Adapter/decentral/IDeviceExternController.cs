/*
 * Adapts a controller attached to an IO system as an IO device, supplying its address and
 * subsystem id. The constructor classifies the node once as a CPU by its subtype name, and
 * GetAddressInfo branches on that result. A non-CPU takes a local address derived from its own
 * DnnId. A CPU takes the address of a virtual PN submodule under its first typed child, or of that
 * child itself. The subsystem id comes from the IoSystem adapter of the parent node.
 */
using System;
using Siemens.Welrator.Rse.Interfaces;
using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using Siemens.Welrator.Rse.Interfaces.Logic.Validation;
using Siemens.Welrator.Rse.Interfaces.StlStructures;
using Siemens.Welrator.Rse.Logic.Adapter;
using Siemens.Welrator.RSE.Interfaces.Adapter;
using Siemens.Welrator.Rse.Logic.Hardware;

namespace Siemens.Welrator.RSE.Logic.Adapter.decentral
{
    /// <summary>
    /// An adapter for modules of type controller which are connected to the IO system.
    /// </summary>
    public class IDeviceExternController : IoDevice
    {
        /// <summary>
        /// Fixed at construction; false makes isHMI true and routes GetAddressInfo to
        /// GetLocalAddressInfo.
        /// </summary>
        private bool m_xIsCPU;
        /// <summary>
        /// Constructor of the adapter
        /// </summary>
        public IDeviceExternController(AdapterType adapterType, IStation station, INodeBaseInfo nodeBaseInfo, IServiceProvider serviceProvider)
            : base(adapterType, station, nodeBaseInfo, serviceProvider)
        {
            m_xIsCPU = IsCPU(nodeBaseInfo);
        }



        /// <summary>
        /// A subtype ending in .CPU, or equal to the internal virtual CpIDevice name, counts as a
        /// CPU; a null node or subtype yields false.
        /// </summary>
        private bool IsCPU(INodeBaseInfo nodeBaseInfo)
        {
            bool ret = false;
            if (nodeBaseInfo != null && nodeBaseInfo.Subtype != null)
            {
                string slaveSubtypName = nodeBaseInfo.Subtype.ToString();

                ret = DnnModule.EndsWithInvariantCulture(slaveSubtypName, ".CPU") || DnnModule.EqualWithInvariantCulture("Internal.Virtual.PnDevice.CpIDevice", slaveSubtypName);
            }
            return ret;
        }

        /// <summary>
        /// Returns the peripheral address of the IO device.
        /// </summary>
        /// <returns>Peripheral address.</returns>
        public override ComponentInfoBaseGetAddressReturnValue GetAddressInfo()
        {
            ComponentInfoBaseGetAddressReturnValue retVal;
            if (isHMI())
            {
                retVal = GetLocalAddressInfo();
            }
            else
            {
                // Stays at -1 with AddressType.Error if no child has a DeviceItemType.
                retVal = new ComponentInfoBaseGetAddressReturnValue(-1, AddressType.Error);
                bool sucess = false;

                // Only the first child with a DeviceItemType is used: a matching virtual PN
                // submodule inside it wins, otherwise the child's own address is taken, and the
                // outer loop then stops.
                foreach (INodeBaseInfo connectionModule in ComponentInfo.Children)
                {
                    IRSEDeviceItemType devType = null;
                    if (connectionModule != null)
                    {
                        devType = connectionModule.DeviceItemType;
                    }
                    if (devType != null)
                    {
                        foreach (INodeBaseInfo child in connectionModule.Children)
                        {
                            // virtual submodule on UPN submodule
                            if (child.Subtype != null && HWCheck.IDeviceExternControllerIsVirtualPnSubmodule(child.Subtype.ToString()))
                            {
                                retVal = GetAddressInfo(child);
                                sucess = true;
                                break;
                            }
                        }
                        // Reached when no grandchild matched, so the connection module itself
                        // supplies the address.
                        if (!sucess)
                        {
                            retVal = GetAddressInfo(connectionModule);
                            sucess = true;
                        }
                    }
                    if (sucess)
                    {
                        break;
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Classifies the own DnnId by range unless Behind300erCP is set, which gives
        /// SystemAddress. Example: 100 gives ProzessPeripherie, 40000 gives NormalPeripherie and
        /// 50000 gives SystemAddress.
        /// </summary>
        private ComponentInfoBaseGetAddressReturnValue GetLocalAddressInfo()
        {
            int returnCode = -1;
            AddressType addressType = AddressType.Error;
            returnCode = DnnId;

            if (ComponentInfo.Behind300erCP)
            {
                addressType = AddressType.SystemAddress;
            }
            else if (returnCode < 32768)
            {
                addressType = AddressType.ProzessPeripherie;      //I/O-Address
            }
            else if (returnCode < 49152)
            {
                addressType = AddressType.NormalPeripherie;
            }
            else
            {
                addressType = AddressType.SystemAddress;
            }
            return new ComponentInfoBaseGetAddressReturnValue(returnCode, addressType);
        }
        private bool isHMI()
        {
            return !m_xIsCPU;
        }
        /// <summary>
        /// Returns the peripheral address of this adapter.
        /// </summary>
        /// <returns>Field device.</returns>
        public override Peripherie GetPeripherie()
        {
            return Peripherie.NormalPeripherie;
        }

        /// <summary>
        /// Returns the id of the subsystem relevant for this IO device.
        /// </summary>
        /// <param name="redundant">Indicates if IO device is redundant. (Not used)</param>
        /// <returns>Id of subsystem.</returns>
        public override int GetSystemId(bool redundant)
        {
            // Returns -1 when there is no parent or the parent's adapter is not an IoSystem,
            // instead of throwing as the station adapter does.
            int ret = -1;
            INodeBaseInfo nodeInfo = this.ComponentInfo.Parent;
            if (nodeInfo != null)
            {
                IoSystem ioSys = nodeInfo.AssociatedComponent as IoSystem;
                if (ioSys != null)
                {
                    ret = ioSys.GetSystemId(redundant);
                }
            }
            return ret;
        }

    }
}
