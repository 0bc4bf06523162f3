/*
 * Keeps a per-CPU cache of the web applications and of the default web application, filled by
 * running web-application commands from a command factory that is resolved through the working
 * context. The public getters fill the cache on demand through RefreshWebApplicationList, and
 * SetDefaultWebApplication runs a set-default command and then refreshes. Two subscribed
 * notifications lead to one handler, which reads the PermitDataAccessOnlyViaWebApi attribute,
 * deletes or creates the type 0 web application to match it, and then refreshes. Every command
 * goes through ExecuteCommand, which configures the command before it is executed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.CommonInterface.Commands.SystemWebPages;
using Siemens.Welrator.HwConfiguration.CommonInterface.Commands.SystemWebPages.CommandItems;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ModulesFramework;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.NewSystemPages.DomainLogic
{
    internal class DefaultWebPagesRole : IDefaultWebPagesRole
    {
        private readonly ICoreObject m_Cpu;
        private readonly IConfigBase m_ConfigObject;
        private readonly IHwcnNotificationService m_HwcnNotificationService;
        private readonly IWorkingContext m_WorkingContext;
        /// <summary>
        /// Stays null until the CommonCommandFactory property resolves it on first use.
        /// </summary>
        private IHwcnCommonCommandFactory m_CommonCommandFactory;

        internal const string CommonCommandFactoryDlcId = "Siemens.Welrator.HwConfiguration.Basics.CommonInterface.HwcnCommonCommandFactory";
        /// <summary>
        /// Holds the list from the last refresh; it starts as an empty list, so the first
        /// GetAllWebApplications call queries the commands.
        /// </summary>
        private IEnumerable<IWebApplicationData> m_WebApplications;
        /// <summary>
        /// Holds the default from the last refresh; while it is null, the next
        /// GetDefaultWebApplication call fetches it again.
        /// </summary>
        private IWebApplicationData m_DefaultWebApplication;

        internal DefaultWebPagesRole(IConfigBase cpu)
        {
            if (cpu == null)
            {
                throw new ArgumentNullException(nameof(cpu));
            }

            m_ConfigObject = cpu;
            m_Cpu = cpu.ConfigObject.CoreObject;
            m_WorkingContext = GeneralUtilities.GetWorkingContext(cpu.ConfigObject);
            m_HwcnNotificationService = m_WorkingContext.DlcResolver.Get<IHwcnNotificationService>();
            if (m_HwcnNotificationService != null)
            {
                // Both notifications run the same logic; the handler ignores the payload and reads
                // the attribute again itself.
                m_HwcnNotificationService.Subscribe("PermitDataAccessOnlyViaWebApi", OnPermitWebServerAccessViaAPIChanged);
                m_HwcnNotificationService.Subscribe("EnableWebServerAccess4IE", OnWebServerActivate);
            }

            m_WebApplications = new List<IWebApplicationData>();
        }

        public IWebApplicationData GetDefaultWebApplication()
        {
            // If the commands report no default, this stays null, and every call repeats the full
            // refresh, including the list query.
            if (m_DefaultWebApplication == null)
            {
                RefreshWebApplicationList();
            }

            return m_DefaultWebApplication;
        }

        public IEnumerable<IWebApplicationData> GetAllWebApplications()
        {
            if (m_WebApplications == null || !m_WebApplications.Any())
            {
                RefreshWebApplicationList();
            }

            if (m_WebApplications == null)
            {
                return new List<IWebApplicationData>();
            }

            var isPermitDataAccessOnlyViaWebApiEnabled = GetPermitDataAccessOnlyViaWebApiEnabled();
            // API-only access is off, yet no type 0 application exists, so the handler creates one
            // and refreshes. Example: the attribute is false and the list holds only type 1
            // entries, so a create command runs (when undo is not recording) and the list is
            // reloaded.
            if (!isPermitDataAccessOnlyViaWebApiEnabled && !m_WebApplications.Any(x => x.ApplicationType == 0))
            {
                OnPermitWebServerAccessViaAPIChanged(isPermitDataAccessOnlyViaWebApiEnabled);
            }
            else if (!m_WebApplications.Any())
            {
                RefreshWebApplicationList();
            }

            return m_WebApplications ?? new List<IWebApplicationData>();
        }

        public void SetDefaultWebApplication(IWebApplicationData webApplicationData)
        {
            if (webApplicationData is null)
            {
                throw new ArgumentNullException(nameof(webApplicationData));
            }

            // The refresh afterwards reloads both caches, so the getters see the new default and
            // any change to the list.
            ExecuteCommand<ISetDefaultWebApplicationCommandItem>(cmd => cmd.SetDefault(m_Cpu, webApplicationData));

            RefreshWebApplicationList();
        }

        private void RefreshWebApplicationList()
        {
            // The list and the default come from two separate commands, and each refresh
            // overwrites both caches.
            var allWebApplications = ExecuteCommand<IGetAllWebApplicationCommandItem>(cmd => cmd.GetAll(m_Cpu));
            m_WebApplications = allWebApplications.WebApplications;

            var defaultWebApplication = ExecuteCommand<IGetDefaultWebApplicationCommandItem>(cmd => cmd.GetDefault(m_Cpu));
            m_DefaultWebApplication = defaultWebApplication.SelectedWebApplication;
        }

        private T ExecuteCommand<T>(Func<IWebApplicationCommand, T> commandAction)
        {
            var command = CommonCommandFactory.CreateCommand<IWebApplicationCommand>();

            // The delegate runs while the command is being set up, so the result object is taken
            // from the command before Execute and returned after it.
            var result = commandAction(command);

            // Execute is tried only when CanExecute succeeds. If CanExecute reports anything else,
            // nothing runs and the result is returned without an exception. A failed Execute
            // throws.
            if (command.CanExecute() == CommonCommandResult.Succeeded && command.Execute() != CommonCommandResult.Succeeded)
            {
                throw new InvalidOperationException("Command execution failed.");
            }

            return result;
        }

        /// <summary>
        /// Uses the working context of the core object, not m_WorkingContext. A null factory from
        /// the resolver is not cached, so the next access tries to resolve it again.
        /// </summary>
        private IHwcnCommonCommandFactory CommonCommandFactory => m_CommonCommandFactory ?? (m_CommonCommandFactory = GeneralUtilities.GetWorkingContext(m_Cpu).DlcResolver.Get<IHwcnCommonCommandFactory>());

        private void OnPermitWebServerAccessViaAPIChanged(object obj)
        {
            // Changes happen only while the undo manager is in the NoRecording phase; in any other
            // phase nothing is created, deleted or refreshed.
            if (m_WorkingContext.DlcResolver.Get<Automation.CommonServices.Undo.IUndoManager>().UndoActionPhase == Automation.CommonServices.Undo.UndoActionPhase.NoRecording)
            {
                // When API-only access is on, the type 0 application is removed; when it is off,
                // it is created, so the list follows the attribute.
                if (GetPermitDataAccessOnlyViaWebApiEnabled())
                {
                    ExecuteCommand<IDeleteWebApplicationCommandItem>(cmd => cmd.Delete(m_Cpu, 0));
                }
                else
                {
                    ExecuteCommand<ICreateWebApplicationCommandItem>(cmd => cmd.Create(m_Cpu, 0));
                }

                RefreshWebApplicationList();
            }
        }

        private void OnWebServerActivate(object obj)
        {
            // The handler ignores the value passed in and reads the attribute again.
            OnPermitWebServerAccessViaAPIChanged(GetPermitDataAccessOnlyViaWebApiEnabled());
        }

        private bool GetPermitDataAccessOnlyViaWebApiEnabled()
        {
            return m_ConfigObject.AttributeAccess.GetAnyAttribute<bool>("PermitDataAccessOnlyViaWebApi", new AttributeAccessCode(), false);
        }
    }
}
