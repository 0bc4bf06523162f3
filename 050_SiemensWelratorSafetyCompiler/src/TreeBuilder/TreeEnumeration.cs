/*
 * Wraps a sequence of plain trees as an enumerable that can also find the content for a given code
 * block and disposes every tree it holds. After Dispose, enumeration and lookups throw
 * ObjectDisposedException, and a second Dispose does nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder
{
  internal class TreeEnumeration : ITreeEnumeration
  {
    // Fields

    private IEnumerable<IPlainTree> m_Trees = null;
    private bool m_Disposed = false;

    /// <summary>
    /// One instance is shared by all callers, so if it is disposed, every user sees the disposed
    /// state.
    /// </summary>
    public static ITreeEnumeration Empty = new TreeEnumeration(Enumerable.Empty<IPlainTree>());

    // Constructor

    public TreeEnumeration(IEnumerable<IPlainTree> trees)
    {
      m_Trees = trees;
    }

    // Methods

    public IEnumerator<IPlainTree> GetEnumerator()
    {
      CheckForDisposed();
      return m_Trees.GetEnumerator();
    }

    public bool TryGetContent(IFCodeBlock codeBlock, out IPlainSourceBlockContent plsbContent)
    {
      CheckForDisposed();

      // Flattens the code blocks of every tree and returns the first whose source block's FBlock
      // equals codeBlock. If there are duplicates, the earliest tree wins, and m_Trees is
      // enumerated again on each call.
      plsbContent = m_Trees.SelectMany(t => t.GetAllCodeBlocks()).FirstOrDefault((t => t.FPlainSourceBlock.FBlock.Equals(codeBlock)));

      return plsbContent != null;
    }

    #region IEnumerable interface

    IEnumerator IEnumerable.GetEnumerator() { return this.GetEnumerator(); }

    #endregion

    #region IDisposable interface
    public void Dispose()
    {
      if (!m_Disposed)
      {
        foreach (var item in m_Trees)
        {
          item.Dispose();
        }
        m_Trees = null;

        m_Disposed = true;
      }
    }

    private void CheckForDisposed()
    {
      if (m_Disposed)
      {
        throw new ObjectDisposedException("TreeEnumeration");
      }
    }
    #endregion
  }
}
