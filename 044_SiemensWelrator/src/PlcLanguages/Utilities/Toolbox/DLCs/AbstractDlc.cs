/*
 * Gives DLCs a default lifecycle. Attach stores the working context and returns OnAttach, and
 * derived classes change behaviour only through the protected On* hooks. Once Detach has run,
 * CheckForDetach makes Attach, PostAttach, Clone and the WorkingContext getter throw. Clone builds
 * its instance through OnRequestNewInstance, whose default returns null, so Clone returns null
 * unless that hook is overridden.
 */
using System;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs
{
  /// <summary>
  /// This class implements the default behavior for all plant systems DLCs.
  /// Use this class as base for all new plant systems DLCs
  /// </summary>
  public abstract class AbstractDlc : IDlc
  {
    /// <remarks/>
    bool IDlc.Attach(IWorkingContext workingContext)
    {
      CheckForDetach();

      WorkingContext = workingContext ?? throw new ArgumentNullException(nameof(workingContext));

      return OnAttach();
    }

    /// <remarks/>
    void IDlc.PostAttach()
    {
      CheckForDetach();

      OnPostAttach();
    }

    /// <remarks/>
    void IDlc.PreDetach()
    {
      OnPreDetach();
    }

    /// <remarks/>
    PreDetachResults IDlc.CanUnload => OnCanUnload();

    /// <remarks/>
    void IDlc.Detach()
    {
      OnDetach();

      // The stored WorkingContext is kept after Detach. PreDetach, CanUnload and Detach itself
      // still run after this flag is set.
      m_DetachCalled = true;
    }

    /// <remarks/>
    IDlc IDlc.Clone(IWorkingContext workingContext)
    {
      CheckForDetach();
      if (workingContext == null)
      {
        throw new ArgumentNullException(nameof(workingContext));
      }

      IDlc newInstance = OnRequestNewInstance();
      // Null is returned both when the hook produces no instance and when its Attach returns
      // false. A successful clone is attached but not post-attached here.
      if (newInstance != null && newInstance.Attach(workingContext))
      {
        return newInstance;
      }

      return null;
    }

    /// <remarks/>
    string IDlc.ClassName => m_ClassName ?? (m_ClassName = GetType().FullName);

    /// <remarks/>
    IWorkingContext IDlc.WorkingContext
    {
      get
      {
        CheckForDetach();

        return WorkingContext;
      }
    }

    private bool m_DetachCalled;

    /// <summary>
    /// Filled with the full type name on the first ClassName read and reused afterwards.
    /// </summary>
    private string m_ClassName;

    /// <summary/>
    protected void CheckForDetach()
    {
      if (m_DetachCalled)
      {
        throw new ObjectDisposedException(GetType().FullName, "Detach already called");
      }
    }

    /// <summary/>
    protected IWorkingContext WorkingContext { get; private set; }

    /// <summary/>
    protected virtual bool OnAttach()
    {
      return true;
    }

    /// <summary/>
    protected virtual void OnPostAttach()
    {
    }

    /// <summary/>
    protected virtual void OnPreDetach()
    {
    }

    /// <summary/>
    protected virtual void OnDetach()
    {
    }

    /// <summary/>
    protected virtual PreDetachResults OnCanUnload() => PreDetachResults.Allow;

    /// <summary/>
    protected virtual IDlc OnRequestNewInstance() => null;
  }
}
