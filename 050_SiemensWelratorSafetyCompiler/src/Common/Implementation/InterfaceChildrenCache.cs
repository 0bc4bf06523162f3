using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Common.Implementation
{
  /// <summary>
  /// The class describes a cache for saving already retrieved interface children. Calling GetChildren()
  /// returns children. This is much faster than InterfaceMember.Children().
  /// </summary>
  internal class InterfaceChildrenCache<T> : IInterfaceChildrenCache<T> where T : IInterfaceMember
  {
    #region IInterfaceMemberChildrenCache Members

    /// <summary>
    /// Get children for a compile interface member. If the given interface member is not cached in the 
    /// private order book the children are retrieved and saved in the order book. Where ever possible use children from order book!!!
    /// </summary>
    /// <param name="compileInterfaceMember">The interface member to get the children of.</param>
    /// <returns>The children of the interface member.</returns>
    public IReadOnlyCollection<T> GetChildren(T compileInterfaceMember)
    {
      if (null == compileInterfaceMember)
      {
        throw new System.ArgumentNullException("compileInterfaceMember");
      }

      // The cache is keyed by the member itself, so equality of T decides whether two members
      // share one cached list; entries are never removed, so later changes to a member's children
      // are not seen.
      IReadOnlyCollection<T> childs;
      if (false == m_CompileInterfaceMemberChildren.TryGetValue(compileInterfaceMember, out childs))
      {
        // ToList snapshots the children once; AsReadOnly stops callers from changing the cached
        // list that every later call returns.
        childs = compileInterfaceMember.Children.Cast<T>().ToList().AsReadOnly();
        // Add rather than the indexer: the key was just shown to be missing, so this cannot throw
        // unless the cache is used from several threads at once.
        m_CompileInterfaceMemberChildren.Add(compileInterfaceMember, childs);
      }

      return childs;
    }

    #endregion

    #region Privat member variables

    // The already retrieved children per interface member
    private readonly System.Collections.Generic.Dictionary<T, System.Collections.Generic.IReadOnlyCollection<T>> m_CompileInterfaceMemberChildren = new System.Collections.Generic.Dictionary<T, System.Collections.Generic.IReadOnlyCollection<T>>();

    #endregion
  }
}
