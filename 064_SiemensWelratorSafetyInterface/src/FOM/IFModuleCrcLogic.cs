using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;

namespace Siemens.Welrator.Safety.Interface.FOM
{
  /// <summary>
  /// Used to access crc related module information
  /// </summary>
  public interface IFModuleCrcLogic
  {
    /// <summary>
    /// CRC7 over all safety dependent parameters (channel count, addresses, channel types, parameters). 
    /// Is used to verify compatibility between the module and the program that uses this module.
    /// </summary>
    FailsafeCRC7State CheckCRC7();

    /// <summary>
    /// CRC7 over all safety dependent parameters (channel count, addresses, channel types, parameters). 
    /// Is used to verify compatibility between the module and the program that uses this module.
    /// </summary>
    uint ComputeCRC7();

    /// <summary>
    /// Gets the aggregated CRC7 value that describes the CRCs of the FFB and F-Instance (F-Module) together.
    /// </summary>
    uint GetAggregatedCRC7();
  }
}
