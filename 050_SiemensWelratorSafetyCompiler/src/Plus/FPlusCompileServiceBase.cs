/*
 * Adapts a failsafe compile object to the host ICompile interface and exposes its feedback. Init
 * creates the compile object through the factory and stores its compile filter if the filter
 * belongs to the Init stage. Compile runs the object, turns exceptions into feedback and a return
 * value, and reports that value into the compile result. It then stores either a disabled filter
 * or the after-main-compile filter. Dispose releases the object, so the calls must come in the
 * order Init, Compile, Dispose.
 */
using System;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Compiler.CompileSelectors.Step;
using Siemens.Welrator.Safety.Compiler.Plus.Datas;
using Siemens.Welrator.Safety.Compiler.Plus.Factory;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Safety.Interface.Services;
using System.Linq;
using ICompile = global::Siemens.Welrator.Lang.Build.DOLExternal.ICompile;
using ICompileCommonData = global::Siemens.Welrator.Lang.Build.DOLExternal.ICompileCommonData;
using ICompileData = global::Siemens.Welrator.Lang.Build.DOLExternal.ICompileData;

namespace Siemens.Welrator.Safety.Compiler.Plus
{
    internal abstract class FPlusCompileServiceBase : ICompile, ICompileFeedbackProvider
    {
        #region Fields
        /// <summary>
        /// Set by Init and cleared by Dispose; IsCompileActive and CompileFeedback both depend on
        /// whether it is null.
        /// </summary>
        private IFCompile m_FCompile;
        private readonly IFailsafeDevSetting m_FailsafeDevSetting;
        private readonly IPlusCompileBlFactory m_PlusCompilerBlFactory;
        /// <summary>
        /// Passed unchanged to the factory when Init creates the compile object.
        /// </summary>
        private readonly FCompileStep m_FCompileStep;
        #endregion


        #region constructor
        protected FPlusCompileServiceBase(IFailsafeDevSetting failsafeDevSetting, IPlusCompileBlFactory plusCompilerBlFactory, FCompileStep fCompileStep)
        {
            if (failsafeDevSetting == null)
            {
                throw new System.ArgumentNullException("failsafeDevSetting");
            }
            if (plusCompilerBlFactory == null)
            {
                throw new System.ArgumentNullException("plusCompilerBlFactory");
            }

            m_FailsafeDevSetting = failsafeDevSetting;
            m_PlusCompilerBlFactory = plusCompilerBlFactory;
            m_FCompileStep = fCompileStep;
        }
        #endregion


        #region ICompile
        public void Init(Int32 id, ICommand command, IMessagePathFactory messagePathFactory, IDomainServiceProcessState domainServiceProcessState, ICompileData compileData, ICompileCommonData compileCommonData)
        {
            try
            {
                // If creation throws, m_FCompile is still null, so the catch below has no
                // feedback to report to and only rethrows.
                m_FCompile = m_PlusCompilerBlFactory.CreateFCompileBl(command, compileData, compileCommonData, messagePathFactory, domainServiceProcessState, m_FCompileStep);
                // Stores the filter now only if the created object's filter type is Init and its
                // result is valid; other filter types are handled after Compile.
                SetupCompileFilter(CompileFilterType.Init);
            }
            catch (Siemens.Welrator.Safety.Interface.FOM.FomException fomException)
            {
                if (m_FCompile != null)
                {
                    // The error is sent under a CPU-level compile section of the created object's
                    // own feedback.
                    HandleError(fomException, m_FCompile.CompileFeedback, m_FCompile.FCompileData.FCpu, FeedbackEntryFactory.CreateCpuSection(FeedbackType.Compile, m_FCompile.FCompileData.Cpu));
                }
                // The FomException is reported as feedback first when a compile object exists, then rethrown wrapped, so the
                // caller still sees init as failed.
                throw new ArgumentException("Error during init. See inner exception!", fomException);
            }
        }

        /// <summary>
        /// Size estimation is not offered: this always returns false, and CalculateTotalCompileSize
        /// always returns 0.
        /// </summary>
        public bool CanCalculateTotalCompileSize(Int32 id)
        {
            return false;
        }

        public Int64 CalculateTotalCompileSize(Int32 id)
        {
            return 0;
        }

        public CompileReturnValue Compile(Int32 id)
        {
            
            // Starts as Aborted, so when NeedsCompileExecution says no, Aborted is what gets
            // reported and returned.
            var returnValue = CompileReturnValue.Aborted;
            var compileData = m_FCompile.FCompileData;

            try
            {
                if (NeedsCompileExecution())
                {
                    returnValue = m_FCompile.Compile();
                }
            }
            catch (FailsafeUserException userException)
            {
                // User exceptions are expected. They become feedback and the compile counts as
                // Aborted, without rethrowing.
                HandleExpectedError(compileData.FCpu, userException, m_FCompile.CompileFeedback);
                returnValue = CompileReturnValue.Aborted;
            }
            catch (Exception ex)
            {
                // Other exceptions are caught only when the developer setting is on, after being
                // sent as feedback with stack traces; cancellation then maps to UserCancel and
                // anything else to Aborted. With the setting off the exception propagates, but the
                // finally block still reports the value held so far.
                if (IsDeveloperSettingActive(DevelopmentSettings.ShowStackAndInnerExceptionsInAbortedCompiles))
                {
                    HandleUnexpectedError(ex);
                    returnValue = ex is OperationCanceledException ? CompileReturnValue.UserCancel : CompileReturnValue.Aborted;
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                // Runs on every exit path, including a rethrow. For example, if the inner Compile
                // throws an unexpected exception while the developer setting is off, Aborted is
                // reported before the exception leaves.
                compileData.FCompileResult.Report(returnValue);
                // An invalid result stores a disabled filter for this CPU in the common compile
                // data. A valid result stores the compile object's own filter, but only if its
                // type is AfterMainCompile.
                if (!compileData.FCompileResult.IsValid)
                {
                    m_PlusCompilerBlFactory.CreateFDisabledCompileFilter(compileData.Cpu).Store(m_FCompile.FCompileData.CompileCommonData);
                }
                else
                {
                    SetupCompileFilter(CompileFilterType.AfterMainCompile);
                }
            }

            return returnValue;
        }
        
        /// <summary>
        /// After this, IsCompileActive is false and CompileFeedback throws until Init runs again.
        /// </summary>
        public void Dispose(int id)
        {
            m_FCompile.Dispose();
            m_FCompile = null;
        }
        #endregion


        #region ICompileFeedbackProvider
        public bool IsCompileActive
        {
            get { return m_FCompile != null; }
        }

        public ICompileFeedback CompileFeedback
        {
            get
            {
                // Throws InvalidOperationException before Init has created a compile object, or
                // after Dispose has cleared it.
                if (m_FCompile == null)
                {
                    throw new InvalidOperationException("No feedback available because no compile is active.");
                }
                return m_FCompile.CompileFeedback;
            }
        }
        #endregion


        #region Compile
        protected abstract bool NeedStep7CompileResultAnalyzing { get; }
        
        /// <summary>
        /// Compile runs when the subclass needs no result analysis, or when it does and the compile
        /// result is already valid. For example, NeedStep7CompileResultAnalyzing true with an
        /// invalid result skips the compile, and Aborted is reported.
        /// </summary>
        private bool NeedsCompileExecution()
        {
            return !NeedStep7CompileResultAnalyzing || m_FCompile.FCompileData.FCompileResult.IsValid;
        }
        #endregion


        #region Error handling
        /// <summary>
        /// Picks the feedback entry. The two exception types that carry a ready-made FeedbackEntry
        /// use it as is. Any other user exception gets a new ApplicationError entry under a CPU
        /// compile section, built from its message id, editor definition and parameters.
        /// </summary>
        private void HandleExpectedError(IUnspecificCpu cpu, Siemens.Welrator.Safety.Interface.FailsafeUserException userException, ICompileFeedback compileFeedback)
        {
            IFeedbackEntry greenControlSubSection;

            FCompilerUserException fCompilerUserException = userException as FCompilerUserException;
            FailsafeBlockGenerationException failsafeBlockGenerationException = userException as FailsafeBlockGenerationException;

            if (fCompilerUserException != null)
            {
                greenControlSubSection = fCompilerUserException.FeedbackEntry;
            }
            else if (failsafeBlockGenerationException != null)
            {
                greenControlSubSection = failsafeBlockGenerationException.FeedbackEntry;
            }
            else
            {
                greenControlSubSection = FeedbackEntryFactory.CreateFeedbackEntry(FeedbackEntryFactory.CreateCpuSection(FeedbackType.Compile, cpu), MessageClass.ApplicationError, userException.FeedbackMessageId, cpu, userException.FeedbackEditorDefinition, userException.MessageParameters.ToArray());
            }

            compileFeedback.Send(greenControlSubSection);
        }
        #endregion


        #region private methods
        private void SetupCompileFilter(CompileFilterType compileFilterType)
        {
            // Both conditions must hold: the filter type must equal the requested stage and the
            // result must be valid, otherwise nothing is stored.
            if (m_FCompile.FCompileFilterType == compileFilterType && m_FCompile.FCompileData.FCompileResult.IsValid)
            {
                m_FCompile.FCompileFilter.Store(m_FCompile.FCompileData.CompileCommonData);
            }
        }

        private bool IsDeveloperSettingActive(DevelopmentSettings developmentSettings)
        {
            return m_FailsafeDevSetting.IsDeveloperSettingActive(developmentSettings);
        }

        private void HandleUnexpectedError(Exception exception)
        {
            HandleError(exception, m_FCompile.CompileFeedback, m_FCompile.FCompileData.FCpu, FeedbackEntryFactory.CreateCpuSection(FeedbackType.Compile, m_FCompile.FCompileData.Cpu));
        }

        /// <summary>
        /// Sends one error section under parent. With the developer setting on, it adds the stack
        /// trace as a child entry and recurses into the inner or aggregated exceptions, nesting
        /// each under this error's entry. For example, an exception wrapping one inner exception
        /// yields two nested error sections.
        /// </summary>
        private void HandleError(Exception exception, ICompileFeedback compileFeedback, IFCpu fCpu, IFeedbackEntry parent)
        {
            IFeedbackEntry errorFeedback = FeedbackEntryFactory.CreateCompileErrorFeedbackSection(parent, fCpu, exception, IsDeveloperSettingActive(DevelopmentSettings.ShowStackAndInnerExceptionsInAbortedCompiles));

            compileFeedback.Send(errorFeedback);

            if (IsDeveloperSettingActive(DevelopmentSettings.ShowStackAndInnerExceptionsInAbortedCompiles))
            {
                // An exception that was never thrown has a null StackTrace, so no trace entry is
                // sent for it.
                if (!string.IsNullOrEmpty(exception.StackTrace))
                {
                    var stackTraceFeedback = FeedbackEntryFactory.CreateFeedbackEntry(errorFeedback, MessageClass.Message, FeedbackMessage.CompileStackTrace, fCpu, exception.StackTrace);
                    compileFeedback.Send(stackTraceFeedback);   
                }

                if (!(exception is AggregateException))
                {
                    HandleInnerErrors(exception, compileFeedback, fCpu, errorFeedback);
                }
                // An AggregateException's InnerException is also its first InnerExceptions item,
                // so for it only the aggregated list is walked.
                HandleAggregatedErrors(exception, compileFeedback, fCpu, errorFeedback);
            }
        }

        private void HandleAggregatedErrors(Exception ex, ICompileFeedback compileFeedback, IFCpu fCpu, IFeedbackEntry parent)
        {
            AggregateException aggregateException = ex as AggregateException;
            if (aggregateException != null)
            {
                foreach (Exception aggregatedException in aggregateException.InnerExceptions)
                {
                    HandleError(aggregatedException, compileFeedback, fCpu, parent);
                }
            }
        }

        /// <summary>
        /// Recursion stops at an exception without an inner exception. Each deeper level is reached
        /// only while the developer setting is on, because HandleError calls this only inside that
        /// check.
        /// </summary>
        private void HandleInnerErrors(Exception ex, ICompileFeedback compileFeedback, IFCpu fCpu, IFeedbackEntry parent)
        {
            if (ex.InnerException != null)
            {
                HandleError(ex.InnerException, compileFeedback, fCpu, parent);
            }
        }
        #endregion
    }
}
