/*
 * Adds and deletes syslog servers on a CPU module by building commands from a common command
 * factory, running them and reporting whether they succeeded. The factory is loaded on first use
 * through the module's working context and then reused by both operations. Each operation creates
 * its own command, fills it with the module and the caller's input, and compares the result with
 * CommandExecutedSuccessful.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.Command;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.ViewModel
{

/// <summary>
/// Handles the user actions on the PrimarySysLog UserTask on the PrimarySysLog Dialog
/// </summary>
internal class SysLogServerUserActionHandler : ISysLogServerUserActionHandler
{
    #region Member data

    private readonly ICoreObject m_CpuCommonModule;
    private IHwcnCommonCommandFactory m_CommonCommandFactory;
    internal const string CommonCommandFactoryDlcId = "Siemens.Welrator.HwConfiguration.Basics.CommonInterface.HwcnCommonCommandFactory";

    internal IHwcnCommonCommandFactory CommonCommandFactory
    {
        get
        {
            // Loaded on first access and then cached; if Load returns something that is not an
            // IHwcnCommonCommandFactory, the as cast gives null, the field stays null, and the
            // next access loads again.
            return m_CommonCommandFactory ?? (m_CommonCommandFactory = GeneralUtilities.GetWorkingContext(m_CpuCommonModule).DlcManager.Load(CommonCommandFactoryDlcId, true) as IHwcnCommonCommandFactory);
        }
    }

    #endregion

    internal SysLogServerUserActionHandler(ICoreObject cpuCommonModule)
    {
        m_CpuCommonModule = cpuCommonModule;
    }

    #region ISysLogServerUserActionHandler Interface Implementation

    ISysLogServer ISysLogServerUserActionHandler.AddNewSysLogServer(string address, string port)
    {
        var createCommand = CommonCommandFactory.CreateCommand<ISysLogServerAddCommand>();
        var commandItem = createCommand.AddSysLogServer(m_CpuCommonModule, address, port);
        var commandResult = createCommand.Execute();
        // Stays null unless execution reports CommandExecutedSuccessful, so for any other result
        // callers get null instead of the item's server.
        ISysLogServer newSysLogServer = null;
        if (commandResult == CommonCommandResult.CommandExecutedSuccessful)
        {
            newSysLogServer = commandItem.NewSysLogServer;
        }
        return newSysLogServer;
    }

    bool ISysLogServerUserActionHandler.DeleteSysLogServers(IList<ISysLogServer> sysLogServerList)
    {
        var deleteCommand = CommonCommandFactory.CreateCommand<ISysLogServersDeleteCommand>();
        deleteCommand.DeleteSysLogServers(m_CpuCommonModule, sysLogServerList);
        // Any result other than CommandExecutedSuccessful becomes false.
        return deleteCommand.Execute() == CommonCommandResult.CommandExecutedSuccessful;
    }
    #endregion
}

}
