namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  using Siemens.Automation.ObjectFrame;

  /// <summary>
  /// Interface to provide upload functionality for IIECPLObject.
  /// Actually, it only provides a key comparison
  /// </summary>
  public interface IUploadSupport : IDoTargetDependentAdaptation
  {
    /// <summary>
    /// Compare the interesting part of two OMS/CPU-Family-Keys (feature only part of equality and hashcode)
    /// </summary>
    /// <param name="plc1">first plc-Object to extract the CPU-family-Key</param>
    /// <param name="plc2">second plc-Object to extract the CPU-family-Key</param>
    bool CompareOmsCpuFamilyKeys(ICoreObject plc1, ICoreObject plc2);
  }
}
