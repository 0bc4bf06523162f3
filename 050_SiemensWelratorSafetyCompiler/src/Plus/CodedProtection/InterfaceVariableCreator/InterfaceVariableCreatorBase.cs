/*
 * Base for the interface variable creators: the public entry point rejects a null block with
 * ArgumentNullException and then hands the block and the session to the subclass hook. The session
 * is passed on without a check.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.InterfaceVariableCreator
{
  using System;
  using Siemens.Welrator.Safety.Interface.CompileInterface;
  using Siemens.Welrator.Safety.Interface.FOM;

  internal abstract class InterfaceVariableCreatorBase : IInterfaceVariableCreator
  {
    public void CreateInterfaceParameters(IFCodeBlock codeBlock, ICompileInterfaceEditSession interfaceEditSession)
    {
      if (codeBlock == null) 
      { 
        throw new ArgumentNullException("codeBlock");  
      }

      OnCreateInterfaceParameters(codeBlock, interfaceEditSession);
    }

    /// <summary>
    /// Overrides may rely on codeBlock being non-null, but not on interfaceEditSession.
    /// </summary>
    protected abstract void OnCreateInterfaceParameters(IFCodeBlock codeBlock, ICompileInterfaceEditSession interfaceEditSession);
  }
}
