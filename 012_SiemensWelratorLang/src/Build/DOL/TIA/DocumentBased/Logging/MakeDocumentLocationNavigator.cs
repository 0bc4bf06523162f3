/*
 * Navigates from a document-based build message to its source position. The constructor captures
 * the message location and a target core object. Goto first makes sure it has a project-view
 * working context: it uses the caller's context if it is one, and otherwise requests one for the
 * target through a command. It then executes an edit command that opens the document at the
 * location's start line and column. LocationText shows only the start line. Comparison reports
 * every pair as equal, and the Changed event keeps no handlers, so the navigator holds no mutable
 * state after construction.
 */
using System;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics.Tools;
using Siemens.Welrator.Lang.Documents.DOLInternal.Logging;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.DocumentBased.Logging
{
    sealed class MakeDocumentLocationNavigator : ILocationNavigator
    {
        /// <summary>
        /// Both arguments are required: Goto reads the location on every call, and
        /// GetProjectViewWorkingContext passes the target to the view-context command.
        /// </summary>
        public MakeDocumentLocationNavigator(IDocumentMessageLocation messageLocation, ICoreObject target)
        {
            if (messageLocation == null)
            {
                throw new ArgumentNullException("messageLocation");
            }
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            m_DocumentMessageLocation = messageLocation;
            m_Target = target;
        }

        #region ILocationNavigator Members

        public bool CanGoto(IWorkingContext workingContext)
        {
            return true;
        }

        /// <summary>
        /// Navigates to the location.
        /// </summary>
        /// <param name="workingContext">Working context.</param>
        /// <param name="message">Message cell.</param>
        public void Goto(IWorkingContext workingContext, Automation.CommonServices.IMessageCell message)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }

            // The edit command is created on the processor of the resolved context rather than the
            // passed one, so the editor opens in that project-view context.
            IWorkingContext workingContextToUse = GetProjectViewWorkingContext(workingContext);

            ICommandProcessor commandProcessor = (ICommandProcessor) workingContextToUse.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor");


            ICommand editCommand = commandProcessor.CreateCommand("Application.EditObject");

            // The command acts on exactly one object, the document held by the message location.
            editCommand.CommandObjects = new Documents.DOLInternal.DocumentService.SplDocument[] {
                m_DocumentMessageLocation.Document
            };
            // Only StartPoint is used for positioning; the location's end point plays no part in
            // navigation.
            editCommand.Arguments.Add("Line", m_DocumentMessageLocation.StartPoint.Line);
            editCommand.Arguments.Add("Column", m_DocumentMessageLocation.StartPoint.Column);
            editCommand.Arguments.Add("ToInterface", true);
            commandProcessor.Execute(editCommand);
        }

        /// <summary>
        /// Gets the project view working context.
        /// </summary>
        /// <returns>Project view working context.</returns>
        /// <remarks>If the passed working context already is a project view context, it is returned
        /// unchanged. Otherwise a view working context is requested for the target.
        /// </remarks>
        IWorkingContext GetProjectViewWorkingContext(IWorkingContext workingContext)
        {
            // Both conditions must hold, so a project-view context that is not a view context
            // still leads to a new request.
            if (workingContext.WorkingContextEnvironment == WorkingContextEnvironment.ProjectView &&
                workingContext.IsViewContext)
            {
                return workingContext;
            }

            // request a view working context for the own target

            ICommandProcessor commandProcessor = (ICommandProcessor)workingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor");
            // The target is the command's only object; once Execute returns, the command's
            // WorkingContext is handed back as the context to use.
            ICommand command = commandProcessor.CreateCommand(m_CommandIdViewWorkingContext, new ICoreObject[]{m_Target});
            command.Arguments["RequiresInputValidation"] = false;
            commandProcessor.Execute(command);
            return command.WorkingContext;
        }

        #endregion ILocationNavigator Members

        #region IComparable Members

        /// <summary>
        /// Compares 2 navigators
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Always returns 0</returns>
        public int CompareTo(object obj)
        {
            return 0;
        }

        #endregion

        #region ILocationNavigator Members

        ///<inheritdoc />
        public MultiLanguageString LocationText
        {
            get
            {
                return new MultiLanguageString(m_DocumentMessageLocation.StartPoint.Line.ToString());
            }
        }

        /// <summary>
        /// Add and remove discard the handler, so subscribers are never stored or called.
        /// </summary>
        event EventHandler ILocationNavigator.Changed
        {
            add { ; }
            remove { ; }
        }

        #endregion

        #region Members

        readonly IDocumentMessageLocation m_DocumentMessageLocation;
        readonly ICoreObject m_Target;
        const string m_CommandIdViewWorkingContext = "IECPL.BlockEditorFrame.GetViewWorkingContext";

        #endregion Members
    }
}
