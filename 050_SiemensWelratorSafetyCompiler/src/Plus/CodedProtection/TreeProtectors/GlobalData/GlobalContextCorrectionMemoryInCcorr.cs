/*
 * Immutable holder for one compile interface member, supplied at construction and exposed as
 * CCorrInterfaceMember. Nothing is validated, so null is stored as given.
 */
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
  internal class GlobalContextCorrectionMemoryInCcorr: IGlobalContextCorrectionMemoryInCcorr
  {
    public GlobalContextCorrectionMemoryInCcorr(ICompileInterfaceMember cCorrInterfaceMember)
    {
      CCorrInterfaceMember = cCorrInterfaceMember;
    }

    public ICompileInterfaceMember CCorrInterfaceMember { get; }
  }
}
