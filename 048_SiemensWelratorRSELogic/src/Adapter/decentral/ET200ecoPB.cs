using System;

using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.RSE.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.StlStructures;
using Siemens.Welrator.Rse.Logic.Adapter;

namespace Siemens.Welrator.RSE.Logic.Adapter.decentral
{
    /// <summary>
    /// Logik für die ET 200eco PB
    /// </summary>
    /// 
    public class ET200ecoPB : DpSlave
    {
        #region Constructor

        //-------------------------------------------------------------------------
        /// <summary>	Standardkonstruktor.
        /// </summary>
        ///
        /// <exception cref="ArgumentNullException">	Thrown when an argument null error condition
        /// 											occurs. </exception>
        ///
        /// <param name="adapterType">	Adapter type.
        /// Adaptertyp des Elements. </param>
        /// <param name="station">	   	Station.
        /// Station des Elements </param>
        /// <param name="nodeBaseInfo">	Information describing the node base.
        /// Die Hardwareinformationen des Elements. </param>
        /// <param name="serviceProvider">Der Serviceprovider</param>
        //-------------------------------------------------------------------------
        public ET200ecoPB(AdapterType adapterType, IStation station, Siemens.Welrator.Rse.Interfaces.Logic.Hardware.INodeBaseInfo nodeBaseInfo, IServiceProvider serviceProvider)
            : base(adapterType, station, nodeBaseInfo, serviceProvider)
        {
            // add manufacturer specific diagnostic block
            const uint dFirstValue = 1;
            // These values are passed to the vendor block unchanged, in the order the constructor
            // expects.
            const ushort wDiagnosticDataType = (ushort)0x8000;
            const int iSecondValue = 1;
            const int iThirdValue = 1;
            const int iFourthValue = 1;
            const ushort wET200ecoValue = 6000;
            // The station check comes after the base constructor call, so the base class has
            // already received the station.
            if (null == station)
            {
                throw new ArgumentNullException("station");
            }
            // Each construction appends another block to the station's list; building the same
            // device twice adds duplicate entries.
            station.GetManufacturerSpecificBlocks().Add(new VendorSpecificDiagnosticBlockInfo(dFirstValue, wDiagnosticDataType, iSecondValue, iThirdValue, iFourthValue, wET200ecoValue, ""));
        }
        #endregion
    }
}
