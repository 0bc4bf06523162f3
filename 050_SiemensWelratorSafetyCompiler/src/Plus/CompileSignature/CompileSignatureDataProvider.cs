/*
 * Registers the coded-protection service and a compile-signature factory when attached, then hands
 * each extraction of signature expectation data to a new implementation made by that factory. It
 * also takes the safety-compile notifications. Nothing happens before a compile. After one, the
 * supplement cache of the caching failsafe object factory is cleaned, so cached supplement objects
 * do not reach the next compile.
 */
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CompileSignature.Factories;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CompileSignature;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CompileSignature
{
  internal class CompileSignatureDataProvider : AbstractDlc, ICompileSignatureDataProvider, IFCompileNotifications
  {
    protected override void OnPostAttach()
    {
      Register<IFailsafeCodedProtection>(Dlcs.CodedProtection);

      Register<ICompileSignatureFactory, CompileSignatureFactory>();

      // Resolves the coded protection registered two lines above, so that registration has to come
      // first.
      RegisterFomPackage(Resolve<IFailsafeCodedProtection>().CreateCodedProtectionFomPackage());
    }

    private CompileSignatureDataProvider()
    {
    }

    public ICompileSignatureExpectationData Extract(ICodedTree codedTree, bool preProtectRun)
    {
      return Resolve<ICompileSignatureFactory>().CreateCompileSignatureDataProviderImplementation().Extract(codedTree, preProtectRun);
    }

    public void NotifyBeforeSafetyCompile(IFCpu fCpu)
    {
      // no operation for now
    }

    public void NotifyAfterSafetyCompile(IFCpu fCpu)
    {
      Resolve<ISupplementCachingFailsafeObjectFactory>().CleanCache();
    }
  }
}
