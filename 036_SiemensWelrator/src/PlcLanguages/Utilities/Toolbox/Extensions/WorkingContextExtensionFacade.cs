/*
 * Wraps access to an IWorkingContext: DLC loading through its DlcManager, standard-service lookup
 * in ServiceContainer, test detection by ApplicationId, bulk operations and command execution. The
 * methods build on one another: GetCommonService falls back to IsUnderTest, LoadDlcs enumerates
 * FindDlcs, and ActivateObjectFrameBulkMode uses TryLoadDlc. ExecuteActionInCommand wraps an
 * action in the nested ExecuteActionHelper target and runs it through ExecuteCommand under the
 * fixed id SPL.ExecuteAction. The class keeps no state beyond the single Instance, so each call
 * works only on the context passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;

namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions
{
    /// <summary>
    /// The single entry point for PL OA/Diag software towards WorkingContext.
    /// </summary>
    public class WorkingContextExtensionFacade : IWorkingContextExtensionFacade,
        IWorkingContextDlcFacade,
        IWorkingContextServiceFacade,
        IWorkingContextCommandFacade,
        IWorkingContextDebugFacade
    {
        /// <summary>
        /// Only instance, since the constructor is private.
        /// </summary>
        public static readonly IWorkingContextExtensionFacade Instance = new WorkingContextExtensionFacade();

        private WorkingContextExtensionFacade() { }

        #region ICoreExtensionInfoFacade

        /// <summary>
        /// Compares ApplicationId with three fixed test application ids, case-sensitively and
        /// ordinally. Any other value, null included, gives false, while a null context throws.
        /// </summary>
        public bool IsUnderTest(Automation.Basics.IWorkingContext wc)
        {
            if (wc == null)
            {
                throw new ArgumentNullException(nameof(wc));
            }
            var appId = wc.ApplicationId;
            return "NUnitTest".Equals(appId)
                || "Hwcn.Application.Test".Equals(appId)
                || "MigImportTest".Equals(appId)
                ;
        }

        #endregion

        #region ICoreExtensionDlcFacade

        /// <summary>
        /// Looks in ServiceContainer first and loads through DlcManager only when that yields null.
        /// The direct cast throws InvalidCastException if the loaded DLC is not a T, and unlike
        /// TryLoadDlc there is no IServiceProvider fallback.
        /// </summary>
        public T LoadDlc<T>(Automation.Basics.IWorkingContext wc, string dlcServiceId)
            where T : class
        {
            if (wc == null)
            {
                throw new ArgumentNullException(nameof(wc));
            }
            T returnValue = ServiceContainer.GetStandardService<T>(wc); // get it from the BuiltInDlc if available
            if (returnValue == null)
            {
                returnValue = (T)wc.DlcManager.Load(dlcServiceId, true);
            }
            return returnValue;
        }

        /// <summary>
        /// Skips ServiceContainer and loads with the second argument false. It returns the DLC when
        /// it is a T, otherwise asks it as an IServiceProvider for T, and returns null when neither
        /// works, including when Load returns null.
        /// </summary>
        public T TryLoadDlc<T>(Automation.Basics.IWorkingContext wc, string dlcServiceId)
          where T : class
        {
            if (wc == null)
            {
                throw new ArgumentNullException(nameof(wc));
            }

            Automation.Basics.IDlc dlc = wc.DlcManager.Load(dlcServiceId, false);
            T result = dlc as T;
            if (result != null)
            {
                return result;
            }

            IServiceProvider serviceProvider = dlc as IServiceProvider;
            if (serviceProvider != null)
            {
                return serviceProvider.GetService<T>();
            }

            return null;
        }

        /// <summary>
        /// Being an iterator, this method runs nothing, not even the null check, until the result
        /// is first enumerated.
        /// </summary>
        public IEnumerable<T> LoadDlcs<T>(Automation.Basics.IWorkingContext wc)
        where T : class
        {
            if (wc == null)
            {
                throw new ArgumentNullException(nameof(wc));
            }

            Automation.Basics.IDlcManager dlcManager = wc.DlcManager;
            foreach (Automation.Basics.IDlcMetaInfo dlcMetaInfo in FindDlcs<T>(wc))
            {
                // A loaded object that is not an IDlc is skipped silently. An IDlc that neither is
                // nor provides T throws NotSupportedException, which ends the enumeration after
                // any services already yielded.
                Automation.Basics.IDlc dlc = dlcManager.Load(dlcMetaInfo.ServiceId) as Automation.Basics.IDlc;
                if (dlc != null)
                {
                    var service = (dlc as T) ?? (dlc as IServiceProvider)?.GetService<T>();

                    if (service == null)
                    {
                        throw new NotSupportedException(dlc.ClassName + " is configured to support " +
                                                    typeof(T).FullName + " but does not implement that interface.");
                    }
                    yield return service;
                }
            }
        }

        /// <summary>
        /// Selects DLCs by typeof(T).FullName in InterfaceIds. This method is not an iterator, so a
        /// null context throws at the call, not on enumeration.
        /// </summary>
        public IEnumerable<Automation.Basics.IDlcMetaInfo> FindDlcs<T>(Automation.Basics.IWorkingContext wc)
            where T : class
        {
            if (wc == null)
            {
                throw new ArgumentNullException(nameof(wc));
            }
            var filter = new Automation.Basics.DlcLoadFilter
            {
                InterfaceIds = new[] { typeof(T).FullName }
            };
            return wc.DlcManager.FindDlcMetaInfos(filter);
        }

        #endregion ICoreExtensionDlcFacade

        #region ICoreExtensionServiceFacade

        /// <summary>
        /// wc is not checked here. When the lookup yields null, IsUnderTest decides the outcome: a
        /// null context throws ArgumentNullException, a test application id gets null back, and any
        /// other context gets NotSupportedException.
        /// </summary>
        public T GetCommonService<T>(Automation.Basics.IWorkingContext wc)
            where T : class
        {
            T returnValue = ServiceContainer.GetStandardService<T>(wc);

            if (returnValue == null)
            {
                // asserting for underTest is to hard! So allow null under test for doing common Services..
                if (!IsUnderTest(wc))
                {
                    throw new NotSupportedException("DLC implementing the common interface '" + typeof(T).Name + "' is not configured in class ServiceContainer!");
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Same lookup without the test check and without an exception for a missing service, so
        /// callers must handle null.
        /// </summary>
        public T TryGetCommonService<T>(Automation.Basics.IWorkingContext wc)
            where T : class
        {
            return ServiceContainer.GetStandardService<T>(wc);
        }
        #endregion ICoreExtensionServiceFacade

        #region ICoreExtensionBulkModeFacade

        /// <summary>
        /// Returns a no-op disposable when the bulk service is missing or a bulk operation is
        /// already running, so only the call that started the operation stops it. For example, an
        /// outer call starts it and an inner call gets DoNothing; disposing the inner scope leaves
        /// bulk mode on, and disposing the outer one calls StopBulkOperation.
        /// </summary>
        public IDisposable ActivateObjectFrameBulkMode(Automation.Basics.IWorkingContext wc)
        {
            Automation.Basics.IBulkService bulkService = TryLoadDlc<Automation.Basics.IBulkService>(wc, "Siemens.Automation.Basics.BulkService");
            if (bulkService == null || bulkService.BulkOperationStarted)
            {
                return OnDispose.DoNothing();
            }

            bulkService.StartBulkOperation();
            return OnDispose.Invoke(() => bulkService.StopBulkOperation());
        }
        #endregion ICoreExtensionBulkModeFacade

        #region Additional WorkingContext extension methods

        /// <summary>
        /// Exposes the same unit service factory that the core facade's GetUnitService reaches
        /// through a working context.
        /// </summary>
        public ISplSwUnitServiceFactory GetUnitServiceFactory(Automation.Basics.IWorkingContext wc)
        {
            return wc.GetUnitServiceFactory();
        }

        public Automation.CommonServices.ICommand ExecuteCommand(Automation.Basics.IWorkingContext wc, string commandId, object commandObject = null,
            Automation.Basics.NameObjectCollection arguments = null,
            Automation.CommonServices.ICommandTarget commandTarget = null)
        {
            if (wc == null)
            {
                throw new ArgumentNullException(nameof(wc));
            }
            // Throws NotSupportedException when no command processor is configured, unless the
            // context is a test application.
            Automation.CommonServices.ICommandProcessor processor = GetCommonService<Automation.CommonServices.ICommandProcessor>(wc);
            // A single commandObject is wrapped in a one-element array; a null commandObject
            // passes null, not an empty array.
            Automation.CommonServices.ICommand command = processor.CreateCommand(commandId, commandObject == null ? null : new[] { commandObject }, arguments, commandTarget);
            // The caller's context is set on the created command before Execute runs it.
            command.WorkingContext = wc;
            return processor.Execute(command);
        }

        /// <summary>
        /// undoDescription may be null only when undoBehavior is not CreateUndo, so with the
        /// default behavior, omitting it throws. The null check on wc happens later, inside
        /// ExecuteCommand.
        /// </summary>
        public Automation.CommonServices.ICommand ExecuteActionInCommand(Automation.Basics.IWorkingContext wc, Action action,
            Automation.Basics.MultiLanguageString undoDescription = null,
            Automation.CommonServices.TargetUndoBehavior undoBehavior = Automation.CommonServices.TargetUndoBehavior.CreateUndo)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }
            if (undoDescription == null && undoBehavior == Automation.CommonServices.TargetUndoBehavior.CreateUndo)
            {
                throw new ArgumentNullException(nameof(undoDescription));
            }
            // The helper is passed as the command target, so executing the command runs the
            // action.
            var commandTarget = new ExecuteActionHelper(action, undoDescription, undoBehavior);
            return ExecuteCommand(wc, "SPL.ExecuteAction", commandTarget: commandTarget);
        }

        /// <summary>
        /// Command target for ExecuteActionInCommand: IsResponsible claims every command, and
        /// Execute runs the stored action and reports Success. It offers no macro and no UI update,
        /// and exceptions from the action are not caught here.
        /// </summary>
        private sealed class ExecuteActionHelper : Automation.CommonServices.ICommandTarget
        {
            private readonly Action m_Action;
            private readonly Automation.Basics.MultiLanguageString m_UndoDescription;
            private readonly Automation.CommonServices.TargetUndoBehavior m_UndoBehavior;

            public ExecuteActionHelper(
                Action action,
                Automation.Basics.MultiLanguageString undoDescription,
                Automation.CommonServices.TargetUndoBehavior undoBehavior)
            {
                m_Action = action;
                m_UndoDescription = undoDescription;
                m_UndoBehavior = undoBehavior;
            }

            string Automation.CommonServices.ICommandTarget.CreateMacro(Automation.CommonServices.ICommand command)
            {
                return null;
            }

            Automation.CommonServices.CommandResult Automation.CommonServices.ICommandTarget.Execute(Automation.CommonServices.ICommand command)
            {
                m_Action.Invoke();
                return new Automation.CommonServices.CommandResult(Automation.CommonServices.CommandReturnCodes.Success);
            }

            void Automation.CommonServices.ICommandTarget.GetDescription(Automation.CommonServices.ICommand command,
                out Automation.Basics.MultiLanguageString simpleDescription,
                out Automation.Basics.MultiLanguageString detailedDescription,
                out Automation.Basics.MultiLanguageString tooltipText)
            {
                // The one undo description serves as the simple description, the detailed
                // description and the tooltip.
                simpleDescription = detailedDescription = tooltipText = m_UndoDescription;
            }

            Automation.CommonServices.TargetUndoBehavior Automation.CommonServices.ICommandTarget.GetUndoBehavior(Automation.CommonServices.ICommand command)
            {
                return m_UndoBehavior;
            }

            bool Automation.CommonServices.ICommandTarget.IsResponsible(Automation.CommonServices.ICommand command)
            {
                return true;
            }

            bool Automation.CommonServices.ICommandTarget.UpdateCommandUI(Automation.CommonServices.ICommand command, Automation.CommonServices.ICommandUIUpdate updateUI)
            {
                return false;
            }
        }
        #endregion

    }
}
