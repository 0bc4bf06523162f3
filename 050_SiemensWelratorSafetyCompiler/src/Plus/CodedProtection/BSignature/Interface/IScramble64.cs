/*
 * Transforms one ulong into another ulong through Scramble.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface {
  public interface IScramble64 {

    ulong Scramble(ulong sigcrc);
  }
}
