/*
 * Combines several creators behind one IInterfaceVariableCreator, so a single
 * CreateInterfaceParameters call runs each of them on the same block and the same edit session.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.InterfaceVariableCreator
{
  using System;
  using System.Collections.Generic;
  using Siemens.Welrator.Safety.Interface.CompileInterface;
  using Siemens.Welrator.Safety.Interface.FOM;

  internal class InterfaceVariableCreatorAggregation : IInterfaceVariableCreator
  {
    private readonly IEnumerable<IInterfaceVariableCreator> m_InterfaceCreators;

    public InterfaceVariableCreatorAggregation(IEnumerable<IInterfaceVariableCreator> interfaceCreators)
    {
      if (interfaceCreators == null)
      {
        throw new ArgumentNullException("interfaceCreators");
      }

      // The sequence is stored as given, so a lazily evaluated sequence is enumerated anew on
      // every CreateInterfaceParameters call.
      m_InterfaceCreators = interfaceCreators;
    }

    public void CreateInterfaceParameters(IFCodeBlock codeBlock, ICompileInterfaceEditSession interfaceEditSession)
    {
      // Creators run in sequence order; an exception from one stops the ones after it. This class
      // checks neither the block nor the session.
      foreach (var interfaceCreator in m_InterfaceCreators)
      {
        interfaceCreator.CreateInterfaceParameters(codeBlock, interfaceEditSession);
      }
    }
  }
}
