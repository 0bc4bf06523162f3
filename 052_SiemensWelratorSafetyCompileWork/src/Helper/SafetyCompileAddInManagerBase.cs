using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Openness.AddIn.Feature.Workflow;
using Siemens.Welrator.Safety.CompileWorkflowAddIn.Services.Enums;
using Siemens.Welrator.Safety.CompileWorkflowAddIn.Services.Exceptions;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;

namespace Siemens.Welrator.Safety.CompileWorkflowAddIn.Services.Helper
{
    /// <summary>
    /// Derived classes supply the feature instance data type and the workflow support name that
    /// select which add-in context is created.
    /// </summary>
    [UsedImplicitly]
    internal abstract class SafetyCompileAddInManagerBase<TFeatureInstanceData> where TFeatureInstanceData: class, IWorkflowFeatureInstanceData
    {
        /// <summary>
        /// The working context.
        /// </summary>
        private IWorkingContext m_WorkingContext;

        /// <summary>
        /// The workflow feature instance factory.
        /// </summary>
        private IWorkflowFeatureInstanceFactory m_WorkflowFeatureInstanceFactory;

        /// <summary>
        /// The workflow execution context.
        /// </summary>
        private IWorkflowExecutionContext m_WorkflowExecutionContext;

        /// <summary>
        /// The feedback service id.
        /// </summary>
        private const string FeedbackServiceId = "Automation-SafetyCompile-AddIn-Workflow-Feedback";

        /// <summary>
        /// The addin execution failed message id.
        /// </summary>
        private const string AddInExecutionFailedMessageId = "AddInExecutionFailed";

        /// <summary>
        /// The execution context may be null when the factory cannot create one; every member
        /// checks IsExecutionContextAvailable before using it.
        /// </summary>
        protected SafetyCompileAddInManagerBase(IWorkingContext workingContext, string workflowSupport)
        {
            m_WorkingContext = workingContext;

            // Initializing the workflow feature instance factory
            m_WorkflowFeatureInstanceFactory = m_WorkingContext.DlcResolver.Get<IWorkflowFeatureInstanceFactory>();

            // Initializing the workflow execution context;
            m_WorkflowExecutionContext =
                m_WorkflowFeatureInstanceFactory
                    .TryCreateWorkflowExecutionContext<TFeatureInstanceData>(workflowSupport);
        }

        /// <summary>
        /// Gets a value indicating whether is execution context available.
        /// </summary>
        /// <value>The boolean value indicating whether is execution context available.</value>
        protected bool IsExecutionContextAvailable
        {
            get
            {
                return m_WorkflowExecutionContext != null;
            }
        }

        /// <summary>
        /// Disposing the resources if they are available.
        /// </summary>
        protected void Dispose()
        {
            // Clearing the context after disposing makes a second Dispose call a no-op for the
            // context.
            if (IsExecutionContextAvailable)
            {
                m_WorkflowExecutionContext.Dispose();

                m_WorkflowExecutionContext = null;
            }

            // Dispose variables
            m_WorkflowFeatureInstanceFactory = null;
            // After Dispose, WorkflowItem will throw because the factory reference is cleared;
            // ExecuteWorkflowItem and RollbackWorkflowItem return early instead.
            m_WorkingContext = null;

        }
        
        /// <summary>
        /// Executes the workflow item.
        /// </summary>
        /// <param name="inputBrowsables">The input browsables.</param>
        /// <param name="workflowItem">The workflow item.</param>
        /// <param name="fCpu"></param>
        /// <param name="compileFeedback">The compile feedback</param>
        /// <returns>The execution result.</returns>
        /// <exception cref="SafetyCompileAddInException">
        /// AddInExecutionFailed,
        /// </exception>
        protected AddInExecutionState ExecuteWorkflowItem(IEnumerable<IBrowsable> inputBrowsables, string workflowItem, IFCpu fCpu, ICompileFeedback compileFeedback)
        {
            // Without an execution context nothing runs and no feedback is sent; callers see
            // NotExecuted instead of an exception.
            if (!IsExecutionContextAvailable)
            {
                return AddInExecutionState.NotExecuted;
            }

            try
            {
                // Executing the workflow item
                WorkflowExecutionResult workflowExecutionResult = m_WorkflowExecutionContext.Execute(new BrowsableCollection(inputBrowsables.ToList()), workflowItem);

                // The feedback entry is sent before the null check, so a null result is still
                // reported (with empty code and message) before the exception is thrown.
                var feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(
                    FeedbackEntryFactory.CreateCpuSection(FeedbackType.Task, fCpu),
                    MessageClass.Info, FeedbackMessage.CallingAddInText, fCpu, workflowItem, string.Format("WorkflowReturnCode : {0}   FeedbackMessage : {1}", workflowExecutionResult?.ReturnCode, workflowExecutionResult?.FeedbackMessage)); //lang: en-US only text from static fcp
                compileFeedback.Send(feedbackEntry);

                if (workflowExecutionResult == null)
                {
                    // InvalidOperationException is not caught by the WorkflowException handler
                    // below, so it propagates unwrapped to the caller.
                    throw new InvalidOperationException("Workflow result is null");
                }

                switch (workflowExecutionResult.ReturnCode)
                {
                    // Connected is treated the same as Successful, so the compile step continues.
                    case WorkflowReturnCode.Connected:
                    case WorkflowReturnCode.Successful:
                        return AddInExecutionState.Success;
                    case WorkflowReturnCode.Failed:
                        return AddInExecutionState.Failed;
                    case WorkflowReturnCode.Cancelled:
                        return AddInExecutionState.Cancelled;
                    // Any return code not listed above counts as a failure rather than success, so
                    // an unknown code never lets the compile proceed.
                    default:
                        return AddInExecutionState.Failed;
                }
            }
            catch (WorkflowException workflowException)
            {
                // The declared failed-message id is passed, with the add-in's message as its
                // parameter and the original WorkflowException as the inner exception.
                throw new SafetyCompileAddInException(
                            FeedbackServiceId,
                            AddInExecutionFailedMessageId,
                            new MultilingualText[] { workflowException.Message },
                            workflowException);
            }
        }
        
        /// <summary>
        /// Rollback to the workflow item.
        /// </summary>
        /// <param name="workflowItem">The workflow item.</param>
        /// <param name="inputBrowsables">The input browsables.</param>
        protected void RollbackWorkflowItem(IEnumerable<IBrowsable> inputBrowsables, string workflowItem)
        {
            // Without an execution context rollback is silently skipped.
            if (!IsExecutionContextAvailable)
            {
                return;
            }

            try
            {
                // Rolling back the workflow item
                m_WorkflowExecutionContext.Rollback(new BrowsableCollection(inputBrowsables.ToList()), workflowItem);
            }
            catch (WorkflowException workflowException)
            {
                throw new SafetyCompileAddInException(
                            FeedbackServiceId,
                            AddInExecutionFailedMessageId,
                            new MultilingualText[] { workflowException.Message },
                            workflowException);
            }
        }

        /// <summary>
        /// Retrieves the workflow item.
        /// </summary>
        /// <returns>The workflow item.</returns>
        protected string WorkflowItem()
        {
            // Unlike the other members, this does not check IsExecutionContextAvailable and only
            // needs the factory.
            return m_WorkflowFeatureInstanceFactory.GetDefaultAddInInfo<TFeatureInstanceData>().AddInName;
        }
    }
}
