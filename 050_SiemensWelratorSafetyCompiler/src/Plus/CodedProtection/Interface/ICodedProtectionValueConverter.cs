/*
 * Turns one long into another; CreateValueConverter sets its TypeClass when building it.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface {
  internal interface ICodedProtectionValueConverter {
    long ConvertValue(long value);
  }
}
