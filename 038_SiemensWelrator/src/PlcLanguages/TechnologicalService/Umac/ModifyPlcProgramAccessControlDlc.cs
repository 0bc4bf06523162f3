/*
 * Keeps an access-control deny token registered whenever the current user lacks the
 * SPL_MODIFY_PLC_PROGRAM function right, and releases it once the right is present. PostAttach
 * resolves the access-control, project-manager and logon services and subscribes to project-opened
 * and user-changed events. Each event re-evaluates the right through RegisterDenyAccessToken,
 * which holds at most one disposable token. PreDetach removes the subscriptions and disposes the
 * token, and Detach then clears the working context.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Openness.ServerAdapter;
using Siemens.Automation.ProjectManager;
using Siemens.Automation.Umac.BL.AccessControl.Authorization;
using Siemens.Automation.Umac.BL.UserManagement.Authentication;
using IAccessControlCheckFacade = Siemens.Automation.CommonServices.AccessControl.IAccessControlCheckFacade;

namespace Siemens.Welrator.PlcLanguages.TechnologicalService.Umac
{
  internal class ModifyPlcProgramAccessControlDlc : IDlc
  {
    public bool Attach(IWorkingContext workingContext)
    {
      WorkingContext = workingContext;
      return true;
    }

    public void PostAttach()
    {
      // The CreateSysLib application gets no access-control handling: no services are resolved and
      // no events are subscribed.
      if (WorkingContext.ApplicationId == CreateSysLibApplicationId)
      {
        return;
      }

      // Without an access-control manager factory the DLC stays passive. PreDetach then finds no
      // subscriptions and only clears fields.
      WorkingContext.DlcResolver.TryGet(out m_AccessControlManagerFactory);

      if (m_AccessControlManagerFactory == null)
      {
        return;
      }

      m_AccessControlCheckFacade = WorkingContext.DlcResolver.Get<IAccessControlCheckFacade>();

      m_TiaProjectManager = WorkingContext.DlcResolver.Get<ITiaProjectManager>();
      // These subscriptions are removed in PreDetach.
      m_TiaProjectManager.Opened += OnProjectOpened;

      m_LogonServiceFacade = WorkingContext.DlcResolver.Get<ILogonServiceFacade>();
      m_LogonServiceFacade.CurrentUserChanged += OnCurrentUserChanged;
    }

    public void PreDetach()
    {
      if (m_TiaProjectManager != null)
      {
        m_TiaProjectManager.Opened -= OnProjectOpened;
        m_TiaProjectManager = null;
      }

      if (m_LogonServiceFacade != null)
      {
        m_LogonServiceFacade.CurrentUserChanged -= OnCurrentUserChanged;
        m_LogonServiceFacade = null;
      }

      m_AccessControlCheckFacade = null;
      m_AccessControlManagerFactory = null;

      // Any registered token is disposed last, after the event sources have been released.
      UnRegisterDenyAccessToken();
    }

    public void Detach()
    {
      WorkingContext = null;
    }

    public IDlc Clone(IWorkingContext workingContext)
    {
      return null;
    }

    public PreDetachResults CanUnload => PreDetachResults.Ok;

    public string ClassName => GetType().FullName;


    private void OnProjectOpened(object sender, TiaProjectEventArgs e)
    {
      // Library projects never register the token.
      if (IsLibrary(e))
      {
        return;
      }

      RegisterDenyAccessToken();
    }

    private void OnCurrentUserChanged(object sender, CurrentUserChangedEventArgs e)
    {
      // A change to no user identity leaves the token state as it is.
      if (e.UserIdentity == null)
      {
        return;
      }

      RegisterDenyAccessToken();
    }

    private void RegisterDenyAccessToken()
    {
      // If the user holds the right, any earlier token is disposed. A user change can therefore
      // both add and remove the denial.
      if (IsModifyPlcProgramFunctionRightAssigned())
      {
        UnRegisterDenyAccessToken();
        return;
      }

      // Ensures at most one token is registered at a time.
      if (IsDenyAccessTokenAlreadyRegistered())
      {
        return;
      }

      IAccessControlManager accessControlManager = m_AccessControlManagerFactory.GetGlobalInstance();
      MultilingualText multilingualText = MultilingualTextFactory.CreateResourceBased(s_EngineeringFunctionRightId, typeof(Resource));

      // The message argument is the function right's resource text wrapped in single quotes. The
      // returned IDisposable is the only handle for removing the denial.
      m_FunctionRightAccessToken = accessControlManager.RegisterDenyAccessToken(
        s_ModifyPlcProgramFunctionRightAccessToken,
        s_ServiceId,
        s_MessageId,
        string.Format("'{0}'", multilingualText));
    }

    private void UnRegisterDenyAccessToken()
    {
      // Does nothing when no token is held, so it can be called repeatedly.
      m_FunctionRightAccessToken?.Dispose();
      m_FunctionRightAccessToken = null;
    }

    private static bool IsLibrary(TiaProjectEventArgs tiaProjectEventArgs)
    {
      return tiaProjectEventArgs.TiaProject.IsLibrary;
    }

    private bool IsDenyAccessTokenAlreadyRegistered()
    {
      return m_FunctionRightAccessToken != null;
    }


    private bool IsModifyPlcProgramFunctionRightAssigned()
    {
      return m_AccessControlCheckFacade.Check(s_EngineeringFunctionRightId);
    }


    public IWorkingContext WorkingContext { get; private set; }

    /// <summary>
    /// PostAttach does nothing for this ApplicationId.
    /// </summary>
    private const string CreateSysLibApplicationId = "CreateSysLib";

    // ReSharper disable InconsistentNaming
    private const string s_ServiceId = "Automation-Openness-ServerAdapter";
    private const string s_MessageId = "UmacAccessControlException";
    private const string s_ModifyPlcProgramFunctionRightAccessToken = "DenyIfModifyPlcFRNotSet";
    private const string s_EngineeringFunctionRightId = "SPL_MODIFY_PLC_PROGRAM";

    private IAccessControlManagerFactory m_AccessControlManagerFactory;
    private IAccessControlCheckFacade m_AccessControlCheckFacade;

    private IDisposable m_FunctionRightAccessToken;
    private ITiaProjectManager m_TiaProjectManager;
    private ILogonServiceFacade m_LogonServiceFacade;
  }
}
