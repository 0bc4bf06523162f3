/*
 * Its one method takes no arguments, so its inputs come from the implementer.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.WriteSignatures {
  internal interface ISignatureWriter {
    void WriteSignaturesToSystemInfoDb();
  }
}
