namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

/// <summary>
/// Logical assembler level of F_Cover.
/// </summary>
public enum CoverSchemaType
{
  /// <summary>
  /// Abstract schema for moduledriver compiled out of multiple blocks.
  /// </summary>
  ModuleDriver,

  /// <summary>
  /// Abstract schema for channeldriver compiled out of multiple blocks.
  /// </summary>
  ChannelDriver,

  /// <summary>
  /// Schema of a CoverSchema.
  /// </summary>
  DriverCover,

  /// <summary>
  /// Schema of a QAnalogConvertSchema.
  /// </summary>
  QAnalogConvert,

  /// <summary>
  /// Schema of a Cover in CommunicationMode.
  /// </summary>
  CommunicationCover,

  /// <summary>
  /// Schema of a Cover in ProviderOpCMode.
  /// </summary>
  OpcProviderCover,

  /// <summary>
  /// Schema of a Cover in ProviderOpCMode with Diagnostics activated.
  /// </summary>
  OpcProviderDiagnosticsCover = 7,

  /// <summary>
  /// Schema of a Cover in ConsumerOpCMode with Pro-response.
  /// </summary>
  OpcConsumerResponseCover,

  /// <summary>
  /// Schema of a Cover in ConsumerOpCMode with Pro-request.
  /// </summary>
  OpcConsumerRequestCover,
  // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
  ChannelIsG120Schema = 10,
  Communication = 11,
  Cover = 12,
  // 070's cover generator stores its driver covers as Driver, 049's cover regeneration as UserRelevantSchema (the
  // user relevant and shadow covers), and the Q analog convert block as QAnalogConvertSchema.
  Driver = DriverCover,
  FOPCUADiagnosticProvider = 14,
  FOPCUAProvider = 15,
  ISafeOp = 16,
  QAnalogConvertSchema = QAnalogConvert,
  SimpleCover = 18,
  UserRelevantSchema = DriverCover,
}
