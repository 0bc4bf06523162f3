using Siemens.Welrator.PlcLanguages;

namespace Siemens.Welrator.Safety.Interface.SignatureService
{
  /// <summary>
  /// Interface signature in raw and user-facing string form; both describe the same value.
  /// </summary>
  public interface IInterfaceSignatureSupplement
  {
    /// <summary>
    /// For the NvtDocument this is the interface signature of the entire source element, for nvts in safety program which is used
    /// in fprogram, this is the interface signature of this nvt, nothing else, their the same value. In the future
    /// the entire source element signature shall be exposed over another interface.
    /// </summary>
    uint InterfaceSignature { get; }

    /// <summary>
    /// For the NvtDocument this is the interface signature of the entire source element, for nvts in safety program which is used
    /// in fprogram, this is the interface signature of this nvt, nothing else, their the same value. In the future
    /// the entire source element signature shall be exposed over another interface.
    /// </summary>
    string InterfaceSignatureUserFormatted { get; }
  }
}
