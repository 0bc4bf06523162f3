/*
 * Supplies the address of an IEPBLink device as process I/O. It takes the DnnId of the first child
 * of the link's first child, and falls back to a fixed default when either level has no child.
 */
using System;
using Siemens.Welrator.Rse.Interfaces;
using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using Siemens.Welrator.Rse.Interfaces.StlStructures;
using Siemens.Welrator.Rse.Logic.Adapter;
using Siemens.Welrator.RSE.Interfaces.Adapter;
using Siemens.Welrator.Rse.Logic.Hardware;

namespace Siemens.Welrator.RSE.Logic.Adapter.decentral
{
    /// <summary>
    /// Class representing an IEPBLink.
    /// </summary>
    public class IEPBLink : IoDevice
    {
        #region constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public IEPBLink(AdapterType adapterType, IStation station, INodeBaseInfo nodeBaseInfo, IServiceProvider serviceProvider)
            : base(adapterType , station , nodeBaseInfo , serviceProvider)
        {
            // Inhalt leider nicht nötig
        }

        #endregion

        #region overrides
        /// <summary>
        /// Returns the peripheral address of the IO device.
        /// </summary>
        /// <returns>Peripheral address.</returns>
        public override ComponentInfoBaseGetAddressReturnValue GetAddressInfo()
        {
            // Default used when the link has no child or its first child has none; the result is
            // typed ProzessPeripherie in every case.
            ushort addressToTransfer = 0xc001;
            INodeBaseInfo subModule = Siemens.Welrator.Rse.Logic.Adapter.Component.GetFirstChild(ComponentInfo) as INodeBaseInfo;
            if (subModule != null)
            {
                // Second level down: the first child of the link's first child, whose DnnId
                // becomes the address.
                subModule = Siemens.Welrator.Rse.Logic.Adapter.Component.GetFirstChild(subModule) as INodeBaseInfo;
                if (subModule != null)
                {
                    addressToTransfer = subModule.NodeBase.DnnId;
                }
            }
            return new ComponentInfoBaseGetAddressReturnValue((int)addressToTransfer, AddressType.ProzessPeripherie);
        }
        #endregion
    }
}
