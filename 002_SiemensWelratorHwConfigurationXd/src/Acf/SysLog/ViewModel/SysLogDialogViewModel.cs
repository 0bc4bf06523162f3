using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.Command;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.ViewModel
{

/// <summary>
/// Holds the view model of the SysLog dialog. 
/// The view model holds data provided by the domain logic and provides it in an UI-aware manner 
/// and forwards the changes to the dialog through proper UI related data structures like the adapters.
/// </summary>
internal class SysLogDialogViewModel : ISysLogDialogViewModel
{
    #region member data

    private readonly ISysLogCommandHandler m_SysLoggCommandHandler;
    private readonly ISysLogUiPropertyAdapterFactory m_SysLoggUiPropertyAdapterFactory;
    private readonly IEnumerable<string> m_SelectedProperties;
    private IPropertyAdapter m_EnableSystemLogUiAdapter;
    private IPropertyAdapter m_TransportProtocolUiAdapter;
    private IPropertyAdapter m_SysLogUiGridAdapter;
    private IServerPropertyContainers m_ServerPropertyContainers;

    #endregion

    #region construction and destruction

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="sysLogCommandHandler">Dialog command handler whose purpose is creation of commands</param>
    /// <param name="sysLogUiPropertyAdapterFactory">Ui property adapter factory which should be used
    /// for creating ui property adapters</param>
    internal SysLogDialogViewModel(ISysLogCommandHandler sysLogCommandHandler, ISysLogUiPropertyAdapterFactory sysLogUiPropertyAdapterFactory)
    {
        m_SysLoggCommandHandler = sysLogCommandHandler;
        m_SysLoggUiPropertyAdapterFactory = sysLogUiPropertyAdapterFactory;
        // These names must match the keys read in CreatePropertyAdapter and the cases of the
        // adapter factory.
        m_SelectedProperties = new List<string>
                               {
                                   "EnableSystemLogging",
                                   "TransportProtocol",
                                   "ServerPropertyContainers"
                               };

        // Adapters are built once here; if the property query yields null, all four properties
        // stay null.
        CreatePropertyAdapter();
    }
    #endregion

    #region implemet ISysLogDialogViewModel

    #region properties

    IPropertyAdapter ISysLogDialogViewModel.EnableSystemLogUiAdapter
    {
        get { return m_EnableSystemLogUiAdapter; }
    }

    IPropertyAdapter ISysLogDialogViewModel.TransportProtocalUiAdapter
    {
        get { return m_TransportProtocolUiAdapter; }
    }

    IPropertyAdapter ISysLogDialogViewModel.SysLogUiGridAdapter
    {
        get { return m_SysLogUiGridAdapter; }
    }
    IServerPropertyContainers ISysLogDialogViewModel.ServerPropertyContainers
    {
        get { return m_ServerPropertyContainers; }
    }

    #endregion
    #region methodes
    /// <summary>
    /// Creates the ui property adapters. This creation requires multiple steps. 
    /// First the required properties are queried from the CPU server via CommandHandler 
    /// (it is used to create a PropertyContainer).
    /// Second the ui property adapters are created via the ui property adapter factory.
    /// </summary>
    private void CreatePropertyAdapter()
    {
        var sysLogDialogModelPropertyContainer = m_SysLoggCommandHandler.CallCommandGetProperties(m_SelectedProperties);
        if (sysLogDialogModelPropertyContainer != null)
        {
            // Created first because it is passed as the enable adapter of the transport protocol
            // adapter.
            m_EnableSystemLogUiAdapter = m_SysLoggUiPropertyAdapterFactory.CreatePropertyAdapter(
                sysLogDialogModelPropertyContainer["EnableSystemLogging"], null);

            // The transport protocol adapter gets the UI enable adapter as its enable source.
            m_TransportProtocolUiAdapter = m_SysLoggUiPropertyAdapterFactory.CreatePropertyAdapter(
                sysLogDialogModelPropertyContainer["TransportProtocol"],
                m_EnableSystemLogUiAdapter);

            // The grid gets the business-logic enable adapter; the factory does not use either
            // argument for this name.
            m_SysLogUiGridAdapter = m_SysLoggUiPropertyAdapterFactory.CreatePropertyAdapter(
                sysLogDialogModelPropertyContainer["ServerPropertyContainers"],
                sysLogDialogModelPropertyContainer["EnableSystemLogging"]);

            // The same entry is also exposed directly; null if it does not implement
            // IServerPropertyContainers.
            m_ServerPropertyContainers = sysLogDialogModelPropertyContainer["ServerPropertyContainers"]
                                              as IServerPropertyContainers;
        }
    }
    #endregion
    #endregion
}

}
