/*
 * One void operation over an F CPU, given the failsafe object factory to use.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.PreCompile.Blocks {
  internal interface IInvalidBlocksCleaner {
    void RemoveInvalidFobBlocks(IFailsafeObjectFactory failsafeObjectFactory, IFCpu fCpu);
  }
}
