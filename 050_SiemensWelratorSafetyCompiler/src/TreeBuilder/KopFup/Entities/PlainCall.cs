/*
 * Provides the shared state of a plain callable: the code block it targets, plus the call and
 * access nodes recorded against it. Derived classes override the instance data block and
 * multi-instance members, which by default report absent and throw when read.
 * PlainCallableComparer treats two callables as equal when they reach the same target, whatever
 * calls each has collected.
 */
using System;
using System.Collections.Generic;

using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.IdentFactory;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.TreeBuilder.Nodes;
using Siemens.Welrator.Safety.Compiler.TreeBuilder.SFS.StorageDefinitions;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{  
  internal abstract class PlainCallableBase: IPlainCallableEdit
  {
    /// <summary>
    /// Filled only through AddCall and AddAccess; neither checks for duplicates or nulls, so adding
    /// a node twice lists it twice.
    /// </summary>
    readonly List<IFNode> m_AllCallsOfCallable = new List<IFNode>();
    readonly List<IFNode> m_AllAccesses = new List<IFNode>();

    protected PlainCallableBase(IFCodeBlock calledCodeBlock)
    {
      if(calledCodeBlock == null)
        throw new ArgumentNullException("calledCodeBlock");
      CalledCodeBlock = calledCodeBlock;
    }

    public abstract string Name { get; }

    #region IPlainCallableEdit Members

    public IFCodeBlock CalledCodeBlock { get; private set; }

    /// <summary>
    /// Read HasInstanceDataBlock before InstanceDataBlock, and HasMultiInstance before
    /// MultiInstance; the base getters throw.
    /// </summary>
    public virtual bool HasInstanceDataBlock { get { return false; } }
    public virtual IFInstanceDataBlock InstanceDataBlock
    {
      get
      {
        throw new InvalidOperationException("This PlainCallable has no InstanceDataBlock. Call HasInstanceDataBlock before.");
      }
    }

    public virtual bool HasMultiInstance { get { return false; } }
    public virtual IFDataMember MultiInstance
    {
      get
      {
        throw new InvalidOperationException("This PlainCallable has no MultiInstance. Call HasMultiInstance before.");
      }
    }

    public IEnumerable<IFNode> AllCallsOfCallable
    {
      // The read-only wrapper views the live list, so calls added later show up through an earlier
      // result.
      get { return m_AllCallsOfCallable.AsReadOnly(); }
    }

    public void AddCall(IFNode fNode)
    {
      m_AllCallsOfCallable.Add(fNode);
    }

    public void AddAccess(IFNode fNode)
    {
      m_AllAccesses.Add(fNode);
    }
    #endregion
  }

  internal static class PlainCallableComparer
  {
    /// <summary>
    /// Equal if child CodeBlock is the same, InstanceDataBlock is the same or both HasInstanceDataBlock is false and MultiInstance is the same or HasMultiinstance is false
    /// </summary>
    internal static IEqualityComparer<IPlainCallable> IgnoreCalls
    {
      get
      {
        // Each read creates a new comparer.
        return new LambdaComparer<IPlainCallable>(IgnoreCallsCompare, IgnoreCallsHashCode);
      }
    }

    #region private methods
    /// <summary>
    /// The Has flags are compared before the objects, and the &amp;&amp; order means
    /// InstanceDataBlock and MultiInstance are only read when both sides have them, so the throwing
    /// base getters are never hit.
    /// </summary>
    private static bool IgnoreCallsCompare(IPlainCallable left, IPlainCallable right)
    {
      return
        left.CalledCodeBlock.Equals(right.CalledCodeBlock) &&
        left.HasInstanceDataBlock.Equals(right.HasInstanceDataBlock) &&
        left.HasMultiInstance.Equals(right.HasMultiInstance) &&
        (!left.HasMultiInstance || left.MultiInstance.Equals(right.MultiInstance)) &&
        (!left.HasInstanceDataBlock || left.InstanceDataBlock.Equals(right.InstanceDataBlock));
    }

    /// <summary>
    /// Uses the same parts as the comparison, with fixed constants for an absent instance data
    /// block or multi-instance. Callables that compare equal therefore hash equally.
    /// </summary>
    private static int IgnoreCallsHashCode(IPlainCallable callable)
    {
      return 
        callable.CalledCodeBlock.GetHashCode() ^ 
        callable.HasInstanceDataBlock.GetHashCode() ^ 
        callable.HasMultiInstance.GetHashCode() ^
        (callable.HasInstanceDataBlock ? callable.InstanceDataBlock.GetHashCode() : 23) ^ 
        (callable.HasMultiInstance ? callable.MultiInstance.GetHashCode() : 13);
    }
    #endregion
  }
}
