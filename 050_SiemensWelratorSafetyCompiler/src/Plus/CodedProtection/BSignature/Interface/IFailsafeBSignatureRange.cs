/*
 * Describes a B-signature value range by its type and two short bounds, so each bound lies within
 * -32768..32767.
 */
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface
{
  /// <summary>
  /// Ranges of BSignature values 
  /// </summary>
  public interface IFailsafeBSignatureRange
  {
    FailsafeBSignatureRangeType FailsafeBSignatureRangeType { get; }
    short LowerBoundIncluded { get; }
    short UpperBoundIncluded { get; }
  }
}
