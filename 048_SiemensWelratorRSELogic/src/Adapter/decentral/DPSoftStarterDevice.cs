/*
 * Works out the address of a PROFIBUS soft starter slave, using the logical address of its child
 * at slot 0, subslot 0 in place of the address the base class reports. GetAddressInfo starts from
 * the base result and scans ComponentInfo.Children in order. On the first non-null child at slot 0
 * and subslot 0, it replaces that result with the output of GetLogicalAddress for the child.
 * GetLogicalAddress turns the child's logical base address and I/O type into an address/type pair.
 * It falls back to -1 with AdrNull when the child has no logical address.
 */
using System;

using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.StlStructures;
using Siemens.Welrator.Rse.Logic.Adapter;
using Siemens.Welrator.RSE.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using Siemens.Welrator.Rse.Interfaces;

namespace Siemens.Welrator.RSE.Logic.Adapter.decentral
{
    /// <summary>
    /// Logik für das Sanftstarter-Gerät am PROFIBUS
    /// </summary>
    public class DPSoftStarterDevice : DpSlave
    {
        #region Constructor
        //-------------------------------------------------------------------------
        /// <summary>	Standardkonstruktor.
        /// </summary>
        ///
        /// <param name="adapterType">	Adapter type.
        /// Adaptertyp des Elements. </param>
        /// <param name="station">	   	Station.
        /// Station des Elements </param>
        /// <param name="nodeBaseInfo">	Information describing the node base.
        /// Die Hardwareinformationen des Elements. </param>
        ///
        /// <param name="serviceProvider">Der Serviceprovider </param>
        public DPSoftStarterDevice(AdapterType adapterType, IStation station, INodeBaseInfo nodeBaseInfo, IServiceProvider serviceProvider)
            : base(adapterType, station, nodeBaseInfo, serviceProvider)
        {
        }
        #endregion

        #region Interface
        /// <summary>
        /// Gibt die Adressinformationen des Elementes zurück
        /// </summary>
        /// <returns>
        /// Die Adressinformationen
        /// </returns>
        public override ComponentInfoBaseGetAddressReturnValue GetAddressInfo()
        {
            // The base result is kept only when no non-null child sits at slot 0, subslot 0.
            ComponentInfoBaseGetAddressReturnValue retVal = base.GetAddressInfo();

            // Children is walked in stored order, so if several children sit at slot 0, subslot 0,
            // only the first one counts.
            foreach (INodeBaseInfo child in ComponentInfo.Children)
            {
                if (null != child)
                {
                    int slot = child.Slot;
                    int subSlot = child.SubSlot;
                    // A child at slot 1, subslot 0 or at slot 0, subslot 1 is skipped; both
                    // numbers must be zero.
                    if (0 == slot && 0 == subSlot)
                    {
                        // This replaces the base result even when the child has no logical
                        // address, so the caller then gets -1 with AdrNull rather than the base
                        // address.
                        retVal = GetLogicalAddress(child);
                        // Stopping here leaves later children at slot 0, subslot 0 unread.
                        break;
                    }
                }
            }


            return retVal;
        }

        private ComponentInfoBaseGetAddressReturnValue GetLogicalAddress(INodeBaseInfo componentInfo)
        {
            int addr;
            AddressType addrType = AddressType.AdrNull;
            addr = -1;
            // The null-conditional chain makes a null node, a null NodeBase or a null
            // LogicalAddress all give the default -1 with AdrNull.
            if (null != componentInfo?.NodeBase?.LogicalAddress)
            {
                // The base address is cast to int before it is packed into the return value.
                addr = (int)componentInfo.NodeBase.LogicalAddress.BaseAddress;
                RSEIOType ioType = componentInfo.NodeBase.LogicalAddress.IOType;
                if (RSEIOType.Output == ioType)
                {
                    addrType = AddressType.Output;
                }
                else if (RSEIOType.Input == ioType)
                {
                    addrType = AddressType.Input;
                }
                else
                {
                    // Any I/O type other than Input or Output is reported as Output.
                    addrType = AddressType.Output;
                }
            }
            return new ComponentInfoBaseGetAddressReturnValue(addr, addrType);
        }

        #endregion
    }
}
