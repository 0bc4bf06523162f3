using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.KnowHow.Objects
{
  /// <summary>
  /// The interface that defines the face of one member of the driver block struct (described elsewhere...)
  /// </summary>
  public interface IIoChannelDriverInfo
  {
    /// <summary>
    /// The logical address of the FIO modules.
    /// </summary>
    int LogicalAddressOfModule { get; set; }

    /// <summary>
    /// The number of the related channel driver instance block. This should be equal to driverInstanceBlocksData[driverinstanceblockIndexChannelDriverData].Number, where driverInstanceBlocksData is the member list of the driver block struct (described elsewhere...) and driverinstanceblockIndexChannelDriverData is the value of the member of the driver block struct member channelDriverData
    /// </summary>
    int NumberOfCorrespondingCoverDriverInstanceBlock { get; set; }

    /// <summary>
    /// The operand range of the fio module which is assigned to the fio instance block.
    /// </summary>
    OperandRange RangeOfDriver { get; set; }

    ///<summary>
    /// The DataType of the channel. It can be any data type which is used at F In-/F Outputs.
    ///</summary>
    ProfisafeDataType DataTypeOfChannel { get; set; }

    ///<summary>
    /// CountOfSubchannels is zero if it is no module with subchannels.
    ///</summary>
    uint CountOfSubchannels { get; set; }

    ///<summary>
    /// The absolute start address of the channel in the process image in byte
    ///</summary>
    int ChannelStartAddressByte { get; set; }

    ///<summary>
    /// The start bit of the channel in the process image
    ///</summary>
    int ChannelStartAddressBit { get; set; }

    ///<summary>
    /// The absolute end address of the channel in the process image in byte
    ///</summary>
    int ChannelEndAddressByte { get; set; }

    ///<summary>
    /// The end bit of the channel in the process image
    ///</summary>
    int ChannelEndAddressBit { get; set; }

    ///<summary>
    /// The absolute start address of the module in the process image in byte (IN Module)
    ///</summary>
    int StartAddressOfModuleInRangeByte { get; set; }

    /// <summary>
    /// End byte of the module's input range; with StartAddressOfModuleInRangeByte it bounds the
    /// input part, and the two Out members below bound the output part the same way.
    /// </summary>
    int EndAddressOfModuleInRangeByte { get; set; }
    int StartAddressOfModuleOutRangeByte { get; set; }
    int EndAddressOfModuleOutRangeByte { get; set; }
    /// <summary>
    /// The bit start address of the qualifier bits of the module
    /// </summary>
    int QualifierBitStartAddress { get; set; }

    ///<summary>
    /// The number of qualifier bits, which are used in the channel
    ///</summary>
    int QualifierCount { get; set; }

    ///<summary>
    /// The active bits mask for activating the channel, can be anyone if its no module with subchannels 
    ///</summary>
    char[] IsActiveChannelMask { get; set; }

    ///<summary>
    /// The number of the channel in the whole watchdog
    ///</summary>
    uint ChannelNumber { get; set; }
  }
}
