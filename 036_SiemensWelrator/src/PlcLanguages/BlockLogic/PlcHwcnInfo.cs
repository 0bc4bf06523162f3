namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  /// <summary>
  /// Contains info about a PLC represented via HWCN.
  /// </summary>
  public sealed class PlcHwcnInfo
  {
    /// <summary>
    /// Initializes attributes of PlcHwcnInfo.
    /// </summary>
    public PlcHwcnInfo(string configTypeName, string configTypeVersion, string mlfb, string fwVersion)
    {
      ConfigTypeName = configTypeName;
      ConfigTypeVersion = configTypeVersion;
      Mlfb = mlfb;
      FwVersion = fwVersion;
    }

    /// <summary>
    /// The name of the PLC configuratiotn type.
    /// </summary>
    public string ConfigTypeName { get; }

    /// <summary>
    /// The version of the PLC configuratiotn type.
    /// </summary>
    public string ConfigTypeVersion { get; }

    /// /// <summary>
    /// The MLFB of the PLC configuratiotn type.
    /// </summary>
    public string Mlfb { get; }

    /// /// <summary>
    /// The firmware version of the PLC configuratiotn type.
    /// </summary>
    public string FwVersion { get; }

  }
}
