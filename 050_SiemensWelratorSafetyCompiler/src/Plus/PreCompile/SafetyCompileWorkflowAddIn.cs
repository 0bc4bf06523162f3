/*
 * Runs an optional compile workflow add-in for an F-CPU and keeps the CPU's
 * UsedCompileWorkflowAddIn setting in step with the outcome. InvokeAddIn runs only if no developer
 * setting skips the add-in and the add-in environment is valid. A manager from the factory then
 * executes the work item. Depending on the returned state, the work item is rolled back, the
 * add-in is recorded in the settings, or the setting may be cleared. SafetyCompileAddInException
 * is logged to the default feedback context, and other exceptions propagate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.FeedbackService;
using Siemens.Automation.Openness.AddIn.Common;
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.Safety.CompileWorkflowAddIn.Services.Enums;
using Siemens.Welrator.Safety.CompileWorkflowAddIn.Services.Exceptions;
using Siemens.Welrator.Safety.CompileWorkflowAddIn.Services;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface;
using BlockOrigin = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.BlockOrigin;

namespace Siemens.Welrator.Safety.Compiler.Plus.PreCompile
{
    [DlcServiceId("Siemens.Welrator.Safety.Compiler.Plus.PreCompile.SafetyCompileWorkflowAddIn")]
    internal class SafetyCompileWorkflowAddIn : ISafetyCompileWorkflowAddIn, IDisposable
    {
        readonly IFeedbackService m_FeedbackService;
        readonly IAddInEnvironmentValidator m_AddInEnvironmentValidator;
        readonly ISafetyCompileAddInExecuteFactoryDlc m_SafetyCompileAddInExecuteFactory;

        public SafetyCompileWorkflowAddIn(IFeedbackService feedbackService,
                                          IAddInEnvironmentValidator addInEnvironmentValidator,
                                          ISafetyCompileAddInExecuteFactoryDlc safetyCompileAddInExecuteFactory)
        {
            m_FeedbackService = feedbackService;
            m_AddInEnvironmentValidator = addInEnvironmentValidator;
            m_SafetyCompileAddInExecuteFactory = safetyCompileAddInExecuteFactory;
        }

        /// <summary>
        /// The developer setting is checked first, so the environment validator is never asked when
        /// the add-in is skipped.
        /// </summary>
        private bool CanInvokeAddIn(IFailsafeDevSetting failsafeDevSettings)
        {
            if (failsafeDevSettings.IsDeveloperSettingActive(DevelopmentSettings.CompileSkipSafetyCompileAddIn))
                return false;

            return this.m_AddInEnvironmentValidator.IsValidEnvironment();
        }

        /// <summary>
        /// The factory's result is returned directly; the manager is meaningful only when it is
        /// true.
        /// </summary>
        bool TryGetFactoryAndManager(out ISafetyCompileSupportManager manager)
        {
            manager = null;

            return m_SafetyCompileAddInExecuteFactory.TryCreateAddInManagerForSafetyCompile(out manager);
        }

        /// <summary>
        /// The setting is cleared only if it holds a value and at least one manual F-block is in
        /// the Changed state. Example: a stored add-in name and one changed manual block give an
        /// empty string, while with no changed manual block the name is kept.
        /// </summary>
        void ClearUsedCompileWorkflowAddInSetting(IFCpu fCpu)
        {
            if (!string.IsNullOrEmpty(fCpu.FProgramSettings.UsedCompileWorkflowAddIn))
            {
                // Clear value only if there is a changed manual fblock, because the AddIn was not applied to it.
                if (fCpu.FailsafeProgram.GetAllFBlocks().Any(t => t.FBlockExtension.Origin == BlockOrigin.Manual && t.CompileState == Lang.BlockHandling.DOLExternal.ChangeState.Changed))
                {
                    fCpu.FProgramSettings.UsedCompileWorkflowAddIn = string.Empty;
                }
            }
        }

        private void InvokeAddInInternal(IFCpu fCpu, ICompileFeedback compileFeedback)
        {
            if (this.TryGetFactoryAndManager(out ISafetyCompileSupportManager safetyCompileSupportManager))
            {
                // The using block disposes the manager on every path, including after a caught
                // SafetyCompileAddInException.
                using (safetyCompileSupportManager)
                {
                    IFeedbackContext context = this.m_FeedbackService.DefaultContext;
                    try
                    {
                        var executionContextForSafetyCompile = this.m_SafetyCompileAddInExecuteFactory.CreateExecutionContext(context, null, null, fCpu.Name);

                        // The same single-element context list is passed to execute and, on Undo,
                        // to rollback.
                        AddInExecutionState addInExecutionState = safetyCompileSupportManager.ExecuteSafetyCompileWorkItem(new List<IBrowsable> { executionContextForSafetyCompile }, fCpu, compileFeedback);

                        // Any state other than Undo, Compiled or Unknown leaves the settings
                        // untouched.
                        if (addInExecutionState == AddInExecutionState.Undo)
                        {
                            safetyCompileSupportManager.RollbackSafetyCompileWorkItem(new List<IBrowsable> { executionContextForSafetyCompile });
                        }
                        else if (addInExecutionState == AddInExecutionState.Compiled)
                        {
                            // UsedCompileWorkflowAddIn should only be written if the complete package was compiled without any errors
                            fCpu.FProgramSettings.UsedCompileWorkflowAddIn = safetyCompileSupportManager.SafetyCompileWorkflowItem();
                        }
                        else if (addInExecutionState == AddInExecutionState.Unknown)
                        {
                            // if there are no manual blocks no call for applying
                            ClearUsedCompileWorkflowAddInSetting(fCpu);
                        }
                    }
                    catch (SafetyCompileAddInException ex)
                    {
                        // The exception message is logged as a compiler failure and not rethrown,
                        // so the compile goes on after the add-in fails.
                        context.Log("FeedbackFCompiler", NotificationType.CompilerFailed.ToString(), DisplayStrategy.Default, new MessageCellParameters(null, new object[] { ex.Message }));
                    }
                }
            }
            else
            {
                // When no manager can be created, the same clearing rule applies as for an Unknown
                // state.
                ClearUsedCompileWorkflowAddInSetting(fCpu);
            }
        }
        /// <summary>
        /// Invokes the AddIn is needed, to set the used AddIn in failsafe settings (fCpu.FProgramSettings.UsedCompileWorkflowAddIn)
        /// </summary>
        /// <param name="fCpu"></param>
        /// <param name="compileFeedback"></param>
        /// <param name="failsafeDevSettings"></param>
        public void InvokeAddIn(IFCpu fCpu, ICompileFeedback compileFeedback, IFailsafeDevSetting failsafeDevSettings)
        {
            if (CanInvokeAddIn(failsafeDevSettings))
            {
                InvokeAddInInternal(fCpu, compileFeedback);
            }
        }

        #region IDisposable
        /// <summary>
        /// Holds nothing to release; each invocation disposes its own manager.
        /// </summary>
        public void Dispose()
        {
        }
        #endregion
    }
}
