/*
 * Opens an editor for a core object indirectly: it builds an "Application.EditObject" command and
 * runs it through the command processor against the command target given at construction.
 * OpenEditor reads the command's return code right after Execute and turns it into either a
 * success result or a FailureInCommandTarget result. On success the caller gets a new
 * EditorAdapter, which reports no capabilities and throws NotSupportedException from every other
 * member, so it holds no state of the editor the command opened. Compare editors are never opened
 * this way, because OpenCompareEditor always returns a failure.
 */
using System;
using System.Collections;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics;


namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
    #region ----- Public Classes -----

    /// <summary>
    /// Holds only the two references passed in, so one instance can serve any number of OpenEditor
    /// calls.
    /// </summary>
    internal sealed class CommandTargetEditorStarterAdapter : IEditorStarter
    {
        #region ---------- Construction and Destruction -----------

        #region ---------- Fields -------------

        /// <summary>
        /// Creates and executes the edit command on every OpenEditor call.
        /// </summary>
        private readonly ICommandProcessor m_CommandProcessor;
        /// <summary>
        /// Handed to every created command as the object that handles it.
        /// </summary>
        private readonly ICommandTarget m_CommandTarget;

        #endregion -------- Fields -------------


        /// <summary>
        /// Both references are stored as given and are first used when OpenEditor runs.
        /// </summary>
        public CommandTargetEditorStarterAdapter(ICommandProcessor commandProcessor, ICommandTarget commandTarget)
        {
            m_CommandProcessor = commandProcessor;
            m_CommandTarget = commandTarget;
        }

        #endregion ------ Construction and Destruction -----------


        #region ------------ IEditorStarter Members ---------------

        OpenEditorResult IEditorStarter.OpenEditor(OpenEditorContext context)
        {
            // The core object is the only element of the object list. It is wrapped in an array
            // because CreateCommand takes a non-generic IList, and the context arguments are
            // passed through unchanged.
            ICommand commandOpenEditor = m_CommandProcessor.CreateCommand("Application.EditObject", (IList)new object[] { context.CoreObject }, context.Arguments, m_CommandTarget);
            m_CommandProcessor.Execute(commandOpenEditor);

            // Only a code that has NotExecuted and lacks MaybeOk counts as a failure. NotExecuted
            // alone gives the failure, NotExecuted together with MaybeOk is treated as possibly
            // opened, and a code without NotExecuted succeeds. No retry happens in this method.
            bool openEditorNeedsToBeRetried = commandOpenEditor.CommandResult.ReturnCode.HasAnyFlag(CommandReturnCodes.NotExecuted) && !commandOpenEditor.CommandResult.ReturnCode.HasAnyFlag(CommandReturnCodes.MaybeOk);

            // When the flag above is true, the result is FailureInCommandTarget. All other
            // cases reach the success branch.
            if (openEditorNeedsToBeRetried)
            {
                return OpenEditorResult.Failure(OpenEditorResultHint.FailureInCommandTarget);
            }

            // This is a fresh EditorAdapter and is not tied to the editor the command opened, so
            // code that receives it can rely only on Capabilities.
            return OpenEditorResult.Success(new EditorAdapter());
        }

        OpenCompareEditorResult IEditorStarter.OpenCompareEditor(OpenCompareEditorContext context)
        {
            // The context is ignored, and every call yields a failure result without a hint.
            return OpenCompareEditorResult.Failure();
        }

        #endregion --------- IEditorStarter Members ---------------


        #region ------- Inner Classes -------

        /// <summary>
        /// Minimal IEditor returned after a command-based open. Every member except Capabilities
        /// throws NotSupportedException, so callers have to check Capabilities before they touch
        /// anything else.
        /// </summary>
        private sealed class EditorAdapter : IEditor
        {
            IEditorTrigger IEditor.Trigger
            {
                get { throw new NotSupportedException(); }
            }

            IWorkingContext IEditor.WorkingContext
            {
                get { throw new NotSupportedException(); }
            }

            ICoreObject IEditor.CoreObject
            {
                get { throw new NotSupportedException(); }
            }

            CoreObjectOrigin IEditor.CoreObjectOrigin
            {
                get { throw new NotSupportedException(); }
            }

            EditorMode IEditor.Mode
            {
                get { throw new NotSupportedException(); }
            }

            EditorCapabilities IEditor.Capabilities
            {
                // The one member that answers instead of throwing; None means no capability flag
                // is set.
                get { return EditorCapabilities.None; }
            }

            IEditorFrameGroup IEditor.FrameGroup
            {
                get { throw new NotSupportedException(); }
            }

            bool IEditor.CompileTimestampUndone
            {
                get { throw new NotSupportedException(); }
            }

            #region ---------- IEditorServices Members -----------

            /// <summary>
            /// Public instead of explicit, but it throws just the same as the explicit members.
            /// </summary>
            public ILanguageServiceContainer LanguageServiceContainer
            {
                get { throw new NotSupportedException(); }
            }

            public IEditorFindReplaceSupport FindReplaceSupport
            {
                get { throw new NotSupportedException(); }
            }

            #endregion ------- IEditorServices Members -----------

            #region ------------ IEditor Members -------------

            public string Id
            {
                get { throw new NotSupportedException(); }
            }

            #endregion --------- IEditor Members --------------

            #region -------- ILanguageServiceContainer Members -------

            /// <summary>
            /// Every AddService and RemoveService overload throws, so no language service can be
            /// registered on this editor or removed from it.
            /// </summary>
            void ILanguageServiceContainer.AddService(System.Type serviceType, object serviceInstance)
            {
                throw new NotSupportedException();
            }

            void ILanguageServiceContainer.AddService(string serviceName, object serviceInstance)
            {
                throw new NotSupportedException();
            }

            void ILanguageServiceContainer.AddService(System.Type serviceType, LanguageServiceCreatorCallback callback)
            {
                throw new NotSupportedException();
            }

            void ILanguageServiceContainer.AddService(string serviceName, LanguageServiceCreatorCallback callback)
            {
                throw new NotSupportedException();
            }

            void ILanguageServiceContainer.RemoveService(System.Type serviceType)
            {
                throw new NotSupportedException();
            }

            void ILanguageServiceContainer.RemoveService(string serviceName)
            {
                throw new NotSupportedException();
            }

            void ILanguageServiceContainer.RemoveService(System.Type serviceType, bool promote)
            {
                throw new NotSupportedException();
            }

            void ILanguageServiceContainer.RemoveService(string serviceName, bool promote)
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// Both the getter and the setter throw, so no parent container can be attached either.
            /// </summary>
            ILanguageServiceContainer ILanguageServiceContainer.ParentServiceContainer
            {
                get { throw new NotSupportedException(); }
                set { throw new NotSupportedException(); }
            }

            string ILanguageServiceContainer.Name
            {
                get { throw new NotSupportedException(); }
            }

            ILanguageServiceContainer ILanguageServiceContainer.FindContainer(string name)
            {
                throw new NotSupportedException();
            }

            #endregion ------- ILanguageServiceContainer Members -------

            #region --------- ILanguageServiceProvider Members -------

            /// <summary>
            /// Lookups throw instead of returning null, so callers cannot probe this editor for
            /// services.
            /// </summary>
            object ILanguageServiceProvider.GetLanguageService(System.Type serviceType)
            {
                throw new NotSupportedException();
            }

            object ILanguageServiceProvider.GetLanguageService(string serviceName)
            {
                throw new NotSupportedException();
            }

            #endregion ------ ILanguageServiceProvider Members -------

            #region ------- IEditorViewFrameProvider Members ---------

            IViewFrame IEditorViewFrameProvider.MainViewFrame
            {
                get { throw new NotSupportedException(); }
            }

            System.Collections.Generic.IList<IViewFrame> IEditorViewFrameProvider.ViewFrames
            {
                get { throw new NotSupportedException(); }
            }

            /// <summary>
            /// Subscribing or unsubscribing throws, so any code that hooks this event on the
            /// returned editor fails at the point of subscription.
            /// </summary>
            event System.EventHandler<EditorEventArgs> IEditorViewFrameProvider.MainViewFrameClosing
            {
                add { throw new NotSupportedException(); }
                remove { throw new NotSupportedException(); }
            }

            bool IEditorViewFrameProvider.IsClosed
            {
                get { throw new NotSupportedException(); }
            }

            void IEditorViewFrameProvider.Close()
            {
                throw new NotSupportedException();
            }

            #endregion -------- IEditorViewFrameProvider Members ------

            #region ------------ IEditorEvents Members --------

            /// <summary>
            /// Hooking block deletion fails the same way.
            /// </summary>
            event System.EventHandler<EditorEventArgs> IEditorEvents.BlockDeleted
            {
                add { throw new NotSupportedException(); }
                remove { throw new NotSupportedException(); }
            }

            #endregion --------- IEditorEvents Members -------
        }

        #endregion ------ Inner Classes -------

    }
    #endregion ----- Public Classes -----

}
