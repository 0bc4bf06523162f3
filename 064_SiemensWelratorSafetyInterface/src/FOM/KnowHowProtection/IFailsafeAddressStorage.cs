using System;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection
{
  /// <summary>
  /// Storage for a fail-safe address.
  /// </summary>
  public interface IFailsafeAddressStorage : IEquatable<IFailsafeAddressStorage>
  {
    /// <summary>
    /// Gets the absolute bit address (e.g some addresses are words) of the address relative to the beginning of the failsafe region in the process image (e.g. 4.0 = 32).
    /// </summary>
    uint BitAddress { get; }

    /// <summary>
    /// Gets the byteaddress region of the address relative to the beginning of the failsafe region in the process image (e.g. 4 from 4.0 or 4.7 in a byte array representation).
    /// </summary>
    uint ByteAddress { get; }

    /// <summary>
    /// Gets the internal type of the address (Byte, Word, DWord)
    /// </summary>
    OperandRange Range { get; }

    /// <summary>
    /// Gets the overall bit address of the address (e.g. 4.0 = 32, 4.7=39).
    /// </summary>
    uint OverallBitAddress { get; }
  }
}
