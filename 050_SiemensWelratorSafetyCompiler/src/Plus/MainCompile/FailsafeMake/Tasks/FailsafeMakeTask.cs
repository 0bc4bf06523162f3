/*
 * Wraps a delegate that performs one failsafe make step, together with the task definition it
 * belongs to. Initilialize must be called before Process. Process forwards its three arguments
 * unchanged to the stored action, and calling Initilialize again replaces that action.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Tasks
{
  /// <summary>
  /// Implementation of <see cref="IFailsafeMakeTask"/>.
  /// </summary>
  [DebuggerDisplay("{DebugString(),nq}")]
  class FailsafeMakeTask : IFailsafeMakeTask
  {
    Action<IFProgram, IEnumerable<IPlainTree>, ICodedTree> m_Action;

    public FailsafeMakeTaskDefinition TaskDefinition { get; }

    public FailsafeMakeTask(FailsafeMakeTaskDefinition taskDefinition)
    {
      TaskDefinition = taskDefinition;
    }

    public void Process(IFProgram fProgram, IEnumerable<IPlainTree> plainTrees, ICodedTree codedTree)
    {
      // Calling Process before Initilialize fails here rather than with a null delegate call.
      if (m_Action == null)
      {
        throw new InvalidOperationException("The failsafe make task is not initialized!");
      }

      m_Action(fProgram, plainTrees, codedTree);
    }

    public void Initilialize(Action<IFProgram, IEnumerable<IPlainTree>, ICodedTree> action)
    {
      if (action == null)
      {
        throw new ArgumentNullException(nameof(action));
      }

      m_Action = action;
    }

    [UsedImplicitly]
    protected virtual string DebugString()
    {
      // The debugger shows the compact type name followed by the task definition.
      string compactName = GetType().GetCompactName();
      return $"{compactName} Task={TaskDefinition}";
    }
  }
}
