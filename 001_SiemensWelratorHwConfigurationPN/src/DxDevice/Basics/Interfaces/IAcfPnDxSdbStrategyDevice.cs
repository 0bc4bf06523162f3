using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics.Interfaces
{
    /// <summary>
    /// This class provides operations in connection with "SdbStrategyBase"
    /// </summary>
    public interface IAcfPnDxSdbStrategyDevice : IPnDeviceSdbStrategyBase
    {
        /// <summary>
        /// Gets the name of the station
        /// </summary>
        string GetNameOfStation(int stationNumber);

        /// <summary>
        /// Initializes the ar data.
        /// </summary>
        /// <param name="stationNumber">The station number.</param>
        void InitializeArData(int stationNumber);

        /// <summary>
        /// Gets the CR multicast entry.
        /// </summary>
        /// <param name="stationNumber">The station number.</param>
        IList<byte[]> GetCRMulticastEntry(int stationNumber);

        /// <summary>
        /// Gets the CR entry.
        /// </summary>
        /// <param name="input">if set to <c>true</c> input.</param>
        /// <param name="b">if set to <c>true</c> [b].</param>
        IList<byte[]> GetCREntry(bool input, bool b);

        /// <summary>
        /// Gets the ident number.
        /// </summary>
        /// <param name="module">The module.</param>
        ushort GetIdentNumber(object module);

        /// <summary>
        /// Get logical address blocks of a module this is only the device version....
        /// </summary>
        /// <param name="module">module in question</param>
        /// <param name="offsetVGAInput">input offset</param>
        /// <param name="offsetVGAOutput">output offset</param>
        /// <param name="inputDSNr">input data set number</param>
        /// <param name="outputDSNr">output data set number</param>
        /// <param name="isVgaGenerationForIOXSDisabled">flag as to whether VGA should be generated for IOXS</param>
        /// <param name="stationNumber">The station number.</param>
        IList<byte[]> GetLogicalAddressBlocks(object module, ref int offsetVGAInput, ref int offsetVGAOutput, ref int inputDSNr, ref int outputDSNr, bool isVgaGenerationForIOXSDisabled, int stationNumber);

        /// <summary>
        /// Generates a DAP block.
        /// </summary>
        /// <param name="addressBlock">The address block.</param>
        byte[] GenerateDapBlock(byte[] addressBlock);

        /// <summary>The device data the DX SDB generator reads from the strategy (as its DX ACF serves them).</summary>
        ushort GetIOSystemNr();

        uint GetDeviceFunctionStatus();

        ushort GetDeviceType();

        ushort GetToolChangerStationNumber();

        ushort GetToolChangerPortSlotNumber();

        ushort GetToolChangerPortSubSlotNumber();

        ushort GetToolId();

        ushort GetDeviceId();

        ushort GetVendorId();

        uint GetDeviceAddressMode();

        IStartupModeParams GetStartupModeEx();

        ushort GetStartupMode();

        bool IsExchangeWithoutMMCSupported();

        IList<byte[]> GetStationNameAliases();

        IList<byte[]> GetParamData();
    }
}
