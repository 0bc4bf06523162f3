using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Interface
{
  /// <summary>
  /// This base class simplifies the correct implementation of <see cref="IDisposable"/>.
  /// Implement in the protected <see cref="OnDispose"/> method the same code
  /// as you previously had in your Dispose method.
  /// It is guaranteed that you don't get multiple dispose calls.
  /// You have to call <see cref="CheckForDisposed"/> at the beginning of
  /// every other public method.
  /// Override <see cref="OnDispose()"/>, if there is more to do, but still call the base class method.
  /// </summary>
  public class DisposableObjectBase : IDisposable
  {
    /// <summary>
    /// True, if the base object is already disposed.
    /// </summary>
    private bool m_Disposed;

    /// <summary>
    /// IDisposable interface implementation.
    /// Calls OnDispose on the first call only.
    /// </summary>
    public void Dispose()
    {
      // The flag is set before OnDispose runs. Re-entrant or repeated Dispose calls are then
      // no-ops, and an OnDispose that throws is never retried.
      if (!m_Disposed)
      {
        m_Disposed = true;
        DisposeInternal(true);
        // This is reached only when OnDispose completes. If it throws, the object is still marked
        // disposed but finalization is not suppressed.
        GC.SuppressFinalize(this);
      }
    }

    /// <summary>
    /// Internal dispose where the OnDispose method should be called
    /// </summary>
    /// <param name="disposing">
    /// true, when disposing is called from an explicit Dispose
    /// false, when the finalizer initializes dispose
    /// </param>
    private void DisposeInternal(bool disposing)
    {
      // The class declares no finalizer, so this path is only ever taken with true; the flag marks
      // managed-only cleanup.
      if (disposing)
      {
        OnDispose();
      }
    }

    /// <summary>
    /// Override this method to dispose all owned disposable resources.
    /// </summary>
    protected virtual void OnDispose()
    {
    }

    /// <summary>
    /// Calls <see cref="ObjectDisposedException"/> if <see cref="OnDispose"/> has been called.
    /// </summary>
    /// <exception cref="System.ObjectDisposedException">If the object is already disposed.</exception>
    protected void CheckForDisposed()
    {
      // This reads the same flag Dispose sets first, so it already throws while OnDispose is still
      // running.
      if (m_Disposed)
      {
        throw new ObjectDisposedException(GetType().FullName);
      }
    }

    /// <summary>
    /// Disposes the member and automatically sets it to null afterwards.
    /// Can be called several times.
    /// </summary>
    protected void DisposeClearMember<T>(ref T member) where T : class, IDisposable
    {
      // The member is cleared only after Dispose returns; if Dispose throws, the reference is
      // kept.
      if (member != null)
      {
        member.Dispose();
        member = null;
      }
    }

    /// <summary>
    /// If a list is not null, it will be cleared by Clear
    /// and set to null afterwards.
    /// </summary>
    /// <param name="listmember">Reference to list member</param>
    protected void ClearListMember<T>(ref HashSet<T> listmember)
    {
      if (listmember != null)
      {
        listmember.Clear();
        listmember = null;
      }
    }

    /// <summary>
    /// Disposes all members of the list. After disposing the list is cleared
    /// and set to null afterwards.
    /// </summary>
    /// <param name="listmember">Reference to the list member.</param>
    protected void DisposeClearListMember<T>(ref IList<T> listmember) where T : class
    {
      if (listmember != null)
      {
        // Elements are disposed before Clear, because once the list is cleared and dropped they
        // can no longer be reached.
        DisposeMembersOfAEnumeration(listmember);
        listmember.Clear();
        listmember = null;
      }
    }

    /// <summary>
    /// Disposes all members of the list. After disposing the list is cleared
    /// and set to null afterwards.
    /// </summary>
    /// <param name="listmember">Reference to the list member.</param>
    protected void DisposeClearListMember<T>(ref List<T> listmember) where T : class
    {
      if (listmember != null)
      {
        DisposeMembersOfAEnumeration(listmember);
        listmember.Clear();
        listmember = null;
      }
    }

    /// <summary>
    /// Disposes all members of the list. After disposing the list is set to null.
    /// </summary>
    /// <param name="listmember">Reference to the list member.</param>
    protected void DisposeClearEnumeration<T>(ref IEnumerable<T> listmember) where T : class
    {
      if (listmember != null)
      {
        // The sequence is enumerated once here, so a lazily built enumerable creates and disposes
        // fresh items, not stored ones.
        DisposeMembersOfAEnumeration(listmember);
        listmember = null;
      }
    }

    /// <summary>
    /// Disposes all IDisposable members of the IEnumable.
    /// </summary>
    private void DisposeMembersOfAEnumeration<T>(IEnumerable<T> listmember) where T : class
    {
      // OfType skips elements that are null or do not implement IDisposable, so mixed or sparse
      // lists are fine.
      foreach (IDisposable enumMem in listmember.OfType<IDisposable>())
      {
        enumMem.Dispose();
      }
    }
  }
}
