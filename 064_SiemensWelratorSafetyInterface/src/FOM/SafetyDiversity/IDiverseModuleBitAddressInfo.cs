namespace Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;

/// <summary>
/// Represents information of a specific address
/// </summary>
public interface IDiverseModuleBitAddressInfo
{
  /// <summary>
  /// Gets a value indicating whether the address is a reserved address
  /// </summary>
  bool IsReserved { get; }

  /// <summary>
  /// Gets a value indicating whether the address is a qualifier address
  /// </summary>
  bool IsQualifier { get; }

  /// <summary>
  /// Gets the subchannel number if the address is a valid subchannel address
  /// </summary>
  byte SubChannelNumber { get; }
  
  /// <summary>
  /// Gets the corresponding diverse module
  /// </summary>
  IDiverseFModule DiverseFModule { get; }

  /// <summary>
  /// Gets the corresponding diverse channel
  /// </summary>
  IDiverseFChannel DiverseFChannel { get; }
  
  /// <summary>
  /// Gets the address (Hex) in the process image
  /// </summary>
  uint BitAddressInProcessImage { get; }
}
