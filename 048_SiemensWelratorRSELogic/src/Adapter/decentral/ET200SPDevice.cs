/*
 * Models an ET 200SP as an IO device with a fixed message-type map and its own address lookup. The
 * static map, built once and shared by every instance, maps Diagnostics to DIAG_REPEATER and
 * SystemError to OB82. GetAddressInfo uses the logical base address and its I/O type when a
 * logical address exists. Otherwise it falls back to the node's DnnId and derives the address type
 * from the DnnId's numeric range.
 */
using System;
using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.StlStructures;

using Siemens.Welrator.Rse.Logic.Adapter;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using System.Collections.Generic;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using Siemens.Welrator.RSE.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces;

namespace Siemens.Welrator.RSE.Logic.Adapter.decentral
{
    /// <summary>
    /// Logik für die ET 200SP
    /// </summary>
    /// 
    public class ET200SPDevice : IoDevice
    {
        #region Private Fields
        /// <summary>
        /// Shared by all instances; the property hands out this same object.
        /// </summary>
        private static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypes = InternSupportedMessageTypes();

        #endregion // #region Private Fields

        private static Dictionary<MessageBandType, AlarmCategoryTypeId> InternSupportedMessageTypes()
        {
            Dictionary<MessageBandType, AlarmCategoryTypeId> temp = new Dictionary<MessageBandType, AlarmCategoryTypeId>();
            temp.Add(MessageBandType.Diagnostics, AlarmCategoryTypeId.DIAG_REPEATER);
            temp.Add(MessageBandType.SystemError, AlarmCategoryTypeId.OB82);
            return temp;
        }

        #region Constructors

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
        /// <param name="serviceProvider">Der Serviceprovider</param>
        //-------------------------------------------------------------------------
        public ET200SPDevice(AdapterType adapterType, IStation station, INodeBaseInfo nodeBaseInfo, IServiceProvider serviceProvider)
            : base(adapterType, station, nodeBaseInfo, serviceProvider)
        {
        }
        #endregion

        internal override IDictionary<MessageBandType, AlarmCategoryTypeId> SupportedMessageTypes
        {
            get
            {
                return s_SupportedMessageTypes;
            }
        }

        public override ComponentInfoBaseGetAddressReturnValue GetAddressInfo()
        {
            int ret;
            AddressType addrType;
            INodeBaseInfo IDE = this.ComponentInfo;
            addrType = AddressType.AdrNull;
            // These defaults, -1 with AdrNull, are returned when ComponentInfo or its NodeBase is
            // missing.
            ret = -1;

            if (IDE != null && IDE.NodeBase != null)
            {
                if (IDE.NodeBase.LogicalAddress != null)
                {
                    // Logical Base Address
                    ret = (int)IDE.NodeBase.LogicalAddress.BaseAddress;

                    RSEIOType ioType = IDE.NodeBase.LogicalAddress.IOType;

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
                        // I/O types other than Input and Output are reported as Output.
                        addrType = AddressType.Output;
                    }
                }
                else
                {
                    // DnnId as address
                    ret = IDE.NodeBase.DnnId;

                    // Example: DnnId 40000 lies in 32768 to 49151 and is reported as Input, while
                    // 100 or 0xC000 (49152) is reported as Output; the DnnId itself is returned as
                    // the address in both cases.
                    if ((ret < 32768) || (ret >= 0xC000)) // < 0x8000 | > 0xBFFF -> keine E/A_Adresse
                        addrType = AddressType.Output;
                    else
                        addrType = AddressType.Input;
                }
            }
            return new ComponentInfoBaseGetAddressReturnValue(ret, addrType);
        }
    }
}
