using System;
using System.ComponentModel;

namespace Siemens.Welrator.Safety.Interface.FOM
{
  /// <summary>
  /// Represents a signature of an Failsafe module.
  /// Signatures are used to compare
  /// </summary>
  public interface IFModuleSignature : IFObject, IEquatable<IFObject>, IRelatedFObjects, INotifyPropertyChanged
  {
    /// <summary>
    /// Gets the name of the signature (optional).
    /// </summary>
    string SignatureName { get; }

    /// <summary>
    /// Gets or sets the value of the signature.
    /// </summary>
    int SignatureValue { get; set; }

    /// <summary>
    /// Value of the signature as string.
    /// </summary>
    string ValueString { get; set; }

    /// <summary>
    /// The value string encoded as value that defines the order of ascii-signed-byte-arrays of the values (if any).
    /// </summary>
    string ValueStringCoded { get; }
  }
}
