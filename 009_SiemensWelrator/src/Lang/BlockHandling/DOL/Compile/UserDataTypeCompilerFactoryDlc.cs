using Siemens.Welrator.Lang.Build.DOLInternal.EntityCompiler;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.Logging;
using Siemens.Welrator.Lang.Build.DOLInternal.TIA.EntityCompiler;
using Siemens.Welrator.Lang.Build.DOLInternal.TIA.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.ObjectWorkflow;
using Siemens.Welrator.Lang.BlockHandling.DI;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;

namespace Siemens.Welrator.Lang.BlockHandling.DOL.Compile
{
  /// <summary>
  /// Dlc sub-component delegating to the user data type compiler factory.
  /// </summary>
  internal class UserDataTypeCompilerFactoryDlc : DlcBase, ICompilerPlugIn
  {
    private ICompilerPlugIn m_UserDataTypeCompilerFactory;
    protected override void Attach()
    {
      // The base attach runs before the factory is created.
      base.Attach();
      m_UserDataTypeCompilerFactory = BlockCompilerFactoryBootstrap.CreateUserDataTypeCompilerFactory();
    }

    /// <summary>
    /// Create the interface compiler with actual implementation.
    /// </summary>
    public IEntityInterfaceCompiler CreateInterfaceCompiler(ICompileEntity compileEntity)
    {
      return m_UserDataTypeCompilerFactory.CreateInterfaceCompiler(compileEntity);
    }

    /// <summary>
    /// Create the code compiler with actual implementation.
    /// </summary>
    public IEntityCompiler CreateCodeCompiler(ICompileEntity compileEntity, 
      ICompileSession compileSession)
    {
      // Null is rejected here before delegating; the other methods pass null straight on to the
      // inner factory.
      if (compileEntity == null)
      {
        throw new ArgumentNullException("compileEntity");
      }
      return m_UserDataTypeCompilerFactory.CreateCodeCompiler(compileEntity, compileSession);
    }
    public ICompileResultSynchronizer CreateResultSynchronizer(ICompileLogger logger, ICompileEntity compileEntity,
      CompileResult compileResult)
    {
      return m_UserDataTypeCompilerFactory.CreateResultSynchronizer(logger, compileEntity, compileResult);
    }
    public IEntityCompileWorkflow GetEntityCompileWorkflow(ICompileEntity compileEntity)
    {
      return m_UserDataTypeCompilerFactory.GetEntityCompileWorkflow(compileEntity);
    }
      public IEntityEnvironmentRestorer CreateEnvironmentRestorer(ICompileEntity compileEntity)
      {
          return m_UserDataTypeCompilerFactory.CreateEnvironmentRestorer(compileEntity);
      }

      public IEntityBodyPreparer CreateBodyPreparer(ICompileEntity compileEntity)
      {
          return m_UserDataTypeCompilerFactory.CreateBodyPreparer(compileEntity);
      }

      public IEntityForegroundCompiler CreateForegroundCompiler(ICompileEntity compileEntity)
      {
          // Whatever the inner factory does for foreground compilers, including throwing, reaches
          // the caller unchanged.
          return m_UserDataTypeCompilerFactory.CreateForegroundCompiler(compileEntity);
      }
  }
}
