/*
 * Computes an interface checksum for a block; nothing is returned to the caller.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
  public interface IFailsafeSignature
  {
    void CalculateInterfaceChecksum(IFBlock block);
  }
}
