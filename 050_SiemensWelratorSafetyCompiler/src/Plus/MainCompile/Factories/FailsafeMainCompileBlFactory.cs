/*
 * Supplies the main compile with coded protection and coded interfaces. CreateCodedProtection
 * returns the registered protection service, and CreateCodedInterface combines a coded block's
 * compile interface with the variable conventions and the feedback provider. The conventions
 * object is created on first use and shared by every interface this factory creates.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Factories
{
  using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface;
  using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Entities.CodedInterface;
  using Siemens.Welrator.Safety.Interface;
  using Siemens.Welrator.Safety.Interface.Common;
  using Siemens.Welrator.Safety.Interface.Feedback;
  using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
  using Siemens.Welrator.Safety.Interface.ServiceContainer;


  internal class FailsafeMainCompileBlFactory : AbstractFactory, IFailsafeMainCompileBlFactory
  {
    /// <summary>
    /// Stays null until the first CreateCodedInterface call fills it through
    /// GetPlainCodedVariableConventions.
    /// </summary>
    private IPlainCodedVariableConventions      m_PlusCpuPlainCodedVariableConventions;


    public FailsafeMainCompileBlFactory(IServiceContainer serviceContainer)
      : base(serviceContainer)
    {
    }


    protected override void RegisterServices()
    {
      Register<IFailsafeCodedProtection>  (Dlcs.CodedProtection);
      Register<ICompileFeedbackProvider>  (Dlcs.CompileFeedbackProvider);
    }


    public IFailsafeCodedProtection CreateCodedProtection()
    {
      return Resolve<IFailsafeCodedProtection>();
    }

    /// <summary>
    /// Reads fCodedSourceBlock.FBlock.CompileInterface, so the block and its FBlock must be
    /// non-null. Every call returns a new CodedInterface.
    /// </summary>
    public ICodedInterface CreateCodedInterface(IFCodedBlock fCodedSourceBlock)
    {
      return new CodedInterface(fCodedSourceBlock.FBlock.CompileInterface,
                                GetPlainCodedVariableConventions(),
                                Resolve<ICompileFeedbackProvider>());
    }


    private IPlainCodedVariableConventions GetPlainCodedVariableConventions()
    {
      if (m_PlusCpuPlainCodedVariableConventions == null)
      {
        // The constructor takes a double-quote string as its only argument.
        m_PlusCpuPlainCodedVariableConventions = new PlainCodedVariableConventions("\"");
      }
      return m_PlusCpuPlainCodedVariableConventions;
    }
  }
}
