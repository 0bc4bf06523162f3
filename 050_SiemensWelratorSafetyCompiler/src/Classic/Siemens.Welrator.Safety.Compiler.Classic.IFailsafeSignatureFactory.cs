/*
 * Yields an IFailsafeSignature service for the given controller target.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
  internal interface IFailsafeSignatureFactory
  {
    IFailsafeSignature GetOrCreateSignatureService(IFCpu controllerTarget);
  }
}
