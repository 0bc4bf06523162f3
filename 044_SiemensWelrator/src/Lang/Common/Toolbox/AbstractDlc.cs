using Siemens.Automation.Basics;
using System;

namespace Siemens.Welrator.Lang.Common.Toolbox
{
  /// <summary>
  /// This class implements the default behavior for all plant systems DLCs.
  /// Use this class as base for all new plant systems DLCs
  /// </summary>
  public abstract class AbstractDlc : IDlc
  {
    #region IDlc implementation
    /// <remarks/>
    bool IDlc.Attach(IWorkingContext workingContext)
    {
      // Attaching after Detach throws ObjectDisposedException.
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

      // Unlike the other AbstractDlc, the context is cleared on detach, so overrides must not use
      // it after OnDetach returns.
      WorkingContext = null;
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

      // Returns null when no new instance is provided or when attaching it fails.
      IDlc newInstance = OnRequestNewInstance();
      if (newInstance != null && newInstance.Attach(workingContext))
      {
        // This runs PostAttach on the clone after it attached successfully.
        newInstance.PostAttach();

        return newInstance;
      }

      return null;
    }

    /// <remarks/>
    public virtual string ClassName => GetType().FullName;

    /// <remarks/>
    IWorkingContext IDlc.WorkingContext
    {
      get
      {
        CheckForDetach();

        return WorkingContext;
      }
    }
    #endregion IDlc implementation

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

    private bool m_DetachCalled;

    #region Virtual methods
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
    #endregion Virtual methods
  }
}
