using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Utilities.FFunctionDataSettings;

namespace Siemens.Welrator.Safety.Interface.SignatureService
{
  /// <summary>
  /// Set of 32-bit functional signatures of a safety program.
  /// </summary>
  public interface IFunctionalSignatures
  {
    /// <summary>
    /// Calculates a junktim-signature of the block itself and all subsystems it's calling
    /// (but the seperate hardware signature and safety address signature). Bit 17 exists twice:
    /// Once represents the entire functional software signature, another time the hardware bit (NOT the safety addresses bit)
    /// </summary>
    uint FunctionalOverallSignature { get; }

    /// <summary>
    /// Signature of the software part alone.
    /// </summary>
    uint FunctionalSoftwareSignature { get; }

    /// <summary>
    /// Signature of the hardware part alone.
    /// </summary>
    uint FunctionalHardwareSignature { get; }
    
    /// <summary>
    /// Signature of the communication properties.
    /// </summary>
    uint CommunicationPropertiesSignature { get; }

    /// <summary>
    /// Signature of the communication addresses, kept apart from the overall signature.
    /// </summary>
    uint CommunicationAdressSignature { get; }
  }
}
