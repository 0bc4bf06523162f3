namespace Siemens.Welrator.Safety.Interface.KnowHow.Objects
{
  /// <summary>
  /// Contains all data which is needed about the FCalls and FRcvDs of a failsafe existent communication relation.
  /// </summary>
  public interface ISafetyModeBlockInfo
  { 
    /// <summary>
    /// The instance block number of the callee of diagnostic block FS_SPMON, which is inserted into the generated FSC1 within the FDirSigChange driver block
    /// </summary>
    int IDbNumber { get; set; }

    /// <summary>
    /// The Ack-ID, parameter of diagnostic block FS_SPMON, which is inserted into the generated FSC1
    /// </summary>
    uint AckId { get; set; }
  }
}
