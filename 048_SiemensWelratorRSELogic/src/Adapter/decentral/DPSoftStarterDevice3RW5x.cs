/*
 * Represents the 3RW5x soft starter as a DpSlave that is built through the base constructor and
 * declares no override of GetAddressInfo, so address queries go to the inherited DpSlave code. The
 * class adds a private helper that turns a node's logical address into an address/type pair,
 * returning -1 with AdrNull when no logical address exists.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using Siemens.Welrator.Rse.Logic.Adapter;
using Siemens.Welrator.Rse.Interfaces;
using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.RSE.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.StlStructures;
using Siemens.Welrator.Rse.Interfaces.Exceptions;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;

namespace Siemens.Welrator.RSE.Logic.Adapter.decentral
{
    /// <summary>
    /// Logik für das Sanftstarter-Gerät 3RW5x am PROFIBUS
    /// </summary>
    public class DPSoftStarterDevice3RW5x : DpSlave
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
        public DPSoftStarterDevice3RW5x(AdapterType adapterType, IStation station, INodeBaseInfo nodeBaseInfo, IServiceProvider serviceProvider)
            : base(adapterType, station, nodeBaseInfo, serviceProvider)
        {
        }
        #endregion

        #region Interface

        /// <summary>
        /// The result pairs an integer base address with Input, Output or AdrNull.
        /// </summary>
        private ComponentInfoBaseGetAddressReturnValue GetLogicalAddress(INodeBaseInfo componentInfo)
        {
            int addr;
            AddressType addrType = AddressType.AdrNull;
            addr = -1;
            // A null node, NodeBase or LogicalAddress skips the block and leaves the default -1
            // with AdrNull.
            if (null != componentInfo?.NodeBase?.LogicalAddress)
            {
                // The logical base address is cast to int for the return value.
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
                    // I/O types other than Input and Output fall through to Output, so only a
                    // missing logical address yields AdrNull.
                    addrType = AddressType.Output;
                }
            }
            return new ComponentInfoBaseGetAddressReturnValue(addr, addrType);
        }

        #endregion
    }
}
