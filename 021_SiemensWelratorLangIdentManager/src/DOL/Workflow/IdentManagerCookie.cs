/*
 * Acts as the handle a client of an ident manager gets back for a registration or a notification
 * subscription. Dispose either unregisters the cookie through PerformUnregister or unsubscribes it
 * from the notification service, depending on forUnregister. Dispose and Unregister both clear the
 * manager reference, so after either one a later Dispose does nothing.
 */
using System;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Workflow
{
  internal sealed class IdentManagerCookie : IIdentManagerCookie
  {
    private IBaseIdentManagerPrivate m_IdentManager;
    private readonly int m_CookieValue;
    private readonly bool m_ForUnregister;
    private readonly object m_ClientIdentification;

    internal IdentManagerCookie( IBaseIdentManagerPrivate identManager, int value, bool forUnregister, object client )
    {
      if ( identManager == null )
      {
        throw new ArgumentNullException( "identManager" );
      }

      this.m_IdentManager = identManager;
      this.m_CookieValue = value;
      this.m_ForUnregister = forUnregister;
      this.m_ClientIdentification = client;
    }

    #region IDispose Member

    public void Dispose()
    {
      // Nothing happens when the manager's working context is missing or detached, and the manager
      // reference then stays set.
      if ( m_IdentManager != null && m_IdentManager.WorkingContext != null && !m_IdentManager.WorkingContext.IsDetached )
      {
        if ( m_ForUnregister )
        {
          m_IdentManager.PerformUnregister( this );
        }
        else
        {
          m_IdentManager.GetService<INotificationServiceIdent>().UnsubscribeNotification( this );
        }
        m_IdentManager = null;
      }
    }

    #endregion

    #region IIdentManagerCookie Members

    /// <summary>
    /// Detaches the cookie without calling back into the manager and hands the value to the caller,
    /// so a later Dispose no longer reaches the manager.
    /// </summary>
    public int Unregister( )
    {
      m_IdentManager = null;
      return this.m_CookieValue;
    }

    public IBaseIdentManager IdentManager
    {
      get { return this.m_IdentManager; }
    }

    public int CookieValue
    {
      get { return this.m_CookieValue; }
    }

    internal object ClientIdentification
    {
      get { return this.m_ClientIdentification; }
    }

    #endregion
  }
}
