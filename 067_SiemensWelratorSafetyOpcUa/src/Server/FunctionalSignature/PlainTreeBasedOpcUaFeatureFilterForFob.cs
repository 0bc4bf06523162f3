/*
 * Removes operations from a code template's logic groups when they refer to OPC UA provider IDB
 * members that the current provider does not map. FilterByUnusedFeature first runs a visitor pass
 * over the template's groups, children, operators and operands, then detaches the collected
 * children in a second step. A stack of per-operation state lets the operator visit mark an
 * operation for checking and the operand visits that follow read that mark. The cover accessor
 * found on a logic group is kept in a field, and the mapping's Has flags on its provider decide
 * which operations stay.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature
{
  class PlainTreeBasedOpcUaFeatureFilterForFob : ICodeExpectationFeatureFilter, IExpectationVistor<LogicGroup, bool>
  {
    /// <summary>
    /// Handed to each feature predicate; the predicates shown here ignore it and read the current
    /// cover instead.
    /// </summary>
    private readonly IPlainTree m_PlainTree;
    /// <summary>
    /// The top entry belongs to the operation being visited; Visit(Operation) pushes it before
    /// visiting the operator and operands and pops it afterwards.
    /// </summary>
    private readonly Stack<OperationStateInfo> m_CurrentOperation = new Stack<OperationStateInfo>();
    private readonly OperatorType m_OperatorType;
    /// <summary>
    /// Maps each parameter type that can trigger removal to a predicate saying whether that feature
    /// is present; parameters of other types never cause removal.
    /// </summary>
    private readonly IDictionary<ParameterType, Func<Operation, IPlainTree, bool>> m_FobOperationToFeatureFilter;
    /// <summary>
    /// Pairs of parent group and child to detach, filled during the visit and applied afterwards.
    /// </summary>
    private readonly IList<Tuple<LogicGroup, GroupChild>> m_GroupchildrenToRemove = new List<Tuple<LogicGroup, GroupChild>>();
    /// <summary>
    /// The cover accessor most recently seen on a visited logic group; it is reset to null at the
    /// start of each collection.
    /// </summary>
    private IOpcUaProviderCoverBlockInfoAccessor m_CurrentOpcUaProviderCover;

    /// <summary>
    /// Ctor
    /// </summary>
    /// <param name="plainTree"></param>
    public PlainTreeBasedOpcUaFeatureFilterForFob(IPlainTree plainTree)
    {
      m_PlainTree = plainTree ?? throw new ArgumentNullException(nameof(plainTree));
      m_FobOperationToFeatureFilter = new Dictionary<ParameterType, Func<Operation, IPlainTree, bool>>
      {
        { ParameterType.OpcUaProviderBaseIdIdbMemberName, NeedsBaseIdExpectation},
        { ParameterType.OpcUaProviderProviderIdIdbMemberName, NeedsProviderIdExpectation  },
        { ParameterType.OpcUaProviderInputSignalsIdbMemberName, NeedsInputSignalsExpectation },
      };
    }

    /// <inheritdoc />
    public CodeTemplate FilterByUnusedFeature(CodeTemplate codeTemplate)
    {
      m_GroupchildrenToRemove.Clear();
      CollectData(codeTemplate);
      // Removal waits until the visit has finished, so no group's Children change while
      // Visit(LogicGroup) is still enumerating them.
      ApplyFilter();
      // The same template instance is returned, changed in place.
      return codeTemplate;
    }

    /// <summary>
    /// Applies the filter by removing all group childs from their parent which should be filtered
    /// </summary>
    private void ApplyFilter()
    {
      // The removal list is cleared at each FilterByUnusedFeature, so only this call's removals apply.
      foreach (var tuples in m_GroupchildrenToRemove)
      {
        tuples.Item1.RemoveChild(tuples.Item2);
      }

    }

    /// <summary>
    /// Collects all data needed for filtering, i.e. the target bkdts and their used feature information
    /// </summary>
    /// <param name="codeTemplate"><see cref="CodeTemplate"/>The target template structure describing invocation</param>
    private void CollectData(CodeTemplate codeTemplate)
    {
      // Clearing the cover keeps a provider from an earlier template from applying to this one.
      m_CurrentOpcUaProviderCover = null;
      ((IExpectationVisitable) codeTemplate).Accept(this, null); // start the visit
    }

    /// <summary>
    /// Operations naming the SafetyBaseId member are kept only when the provider's mapping has one;
    /// the operation and tree arguments are not read.
    /// </summary>
    private bool NeedsBaseIdExpectation(Operation operation, IPlainTree plainTree)
    {
      return m_CurrentOpcUaProviderCover.GetOpcUaProvider().ObjectMapping.HasSafetyBaseId;
    }

    private bool NeedsProviderIdExpectation(Operation operation, IPlainTree plainTree)
    {
      return m_CurrentOpcUaProviderCover.GetOpcUaProvider().ObjectMapping.HasSafetyProviderId;
    }

    private bool NeedsInputSignalsExpectation(Operation operation, IPlainTree plainTree)
    {
      return m_CurrentOpcUaProviderCover.GetOpcUaProvider().ObjectMapping.HasInputSignals;
    }

    /// <inheritdoc cref="IExpectationVistor{CodeTemplate,TData}"/>
    public bool Visit(CodeTemplate element, LogicGroup data)
    {
      if (element == null)
      {
        throw new ArgumentNullException(nameof(element));
      }
      foreach (var logicgroup in element.Groups)
      {
        ((IExpectationVisitable) logicgroup).Accept(this, null);
      }
      return true;
    }

    /// <inheritdoc cref="IExpectationVistor{LogicGroup,TData}"/>
    public bool Visit(LogicGroup element, LogicGroup data)
    {
      if (element == null)
      {
        throw new ArgumentNullException(nameof(element));
      }
      // Groups with no operation anywhere below them are skipped entirely, so they neither change
      // the cover nor queue removals.
      if (!element.ContainsAnyOperationDeep())
      {
        return true; ;
      }
      // Groups without their own cover accessor keep the last one set, which may come from an
      // enclosing group or an earlier sibling.
      if (element.HasContextObject<IOpcUaProviderCoverBlockInfoAccessor>()) // logicgroup must be visited in order to implement context :(
      {
        m_CurrentOpcUaProviderCover = element.GetContextObject<IOpcUaProviderCoverBlockInfoAccessor>();
      }
      // The group is passed as data so each operation visit knows which parent to remove it from.
      foreach (var child in element.Children)
      {
        ((IExpectationVisitable) child).Accept(this, element);
      }
      return true;
    }

    /// <inheritdoc cref="IExpectationVistor{Operation,TData}"/>
    public bool Visit(Operation element, LogicGroup parent)
    {
      if (element == null)
      {
        throw new ArgumentNullException(nameof(element));
      }
      if (parent == null)
      {
        throw new ArgumentNullException(nameof(parent));
      }
      // The operation starts unmarked, and only the operator visit can mark it, which is why the
      // operator is visited before the operands.
      m_CurrentOperation.Push(OperationStateInfo.GetNew(element, false, parent));
      ((IExpectationVisitable) element.Operator).Accept(this, parent);
      foreach (Operand operand in element.Operands)
      {
        ((IExpectationVisitable) operand).Accept(this, parent);
      }
      m_CurrentOperation.Pop();
      return true;
    }

    /// <inheritdoc cref="IExpectationVistor{Operator,TData}"/>
    public bool Visit(Operator element, LogicGroup parent)
    {
      if (element == null)
      {
        throw new ArgumentNullException(nameof(element));
      }
      if (parent == null)
      {
        throw new ArgumentNullException(nameof(parent));
      }
      if (element.Type == m_OperatorType)
      {
        m_CurrentOperation.Peek().MustBeCheckedForFiltering = true;
      }
      return true;
    }

    /// <inheritdoc cref="IExpectationVistor{Operand,TData}"/>
    public bool Visit(Operand element, LogicGroup parent)
    {
      if (element == null)
      {
        throw new ArgumentNullException(nameof(element));
      }
      if (parent == null)
      {
        throw new ArgumentNullException(nameof(parent));
      }
      OperationStateInfo currentOperationToInspect = m_CurrentOperation.Peek();

      if (currentOperationToInspect.MustBeCheckedForFiltering)
      {
        Operation operationToInspect = currentOperationToInspect.Operation;

        // An operation is queued when any operand parameter has a type with a predicate and that
        // predicate returns false, for example an InputSignals member name while the mapping has
        // no input signals.
        if (element.Parameter.Select(t => t.Type).Any(t => m_FobOperationToFeatureFilter.ContainsKey(t) && !m_FobOperationToFeatureFilter[t].Invoke(operationToInspect, m_PlainTree)))
        {
          this.m_GroupchildrenToRemove.Add(new Tuple<LogicGroup, GroupChild>(currentOperationToInspect.Parent, operationToInspect));
        }
      }
      return true;
    }

    /// <summary>
    /// Per-operation entry on the stack, holding the operation, its parent group and whether its
    /// operator matched.
    /// </summary>
    private class OperationStateInfo
    {
      public Operation Operation { get; }

      public bool MustBeCheckedForFiltering { get; set; }

      public LogicGroup Parent { get; }

      private OperationStateInfo(Operation operation, bool mustBeCheckedForFiltering, LogicGroup logicGroup)
      {
        this.Operation = operation;
        this.MustBeCheckedForFiltering = mustBeCheckedForFiltering;
        this.Parent = logicGroup;
      }

      public static OperationStateInfo GetNew(Operation operation, bool mustBeFilteredAway, LogicGroup parent)
      {
        return new OperationStateInfo(operation, mustBeFilteredAway, parent);
      }
    }
  }
}
