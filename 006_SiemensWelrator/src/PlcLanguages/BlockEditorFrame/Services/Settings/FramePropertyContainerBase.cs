using System;
using System.Collections.Generic;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Settings {
    /// <summary>
    /// A base class for block property containers.
    /// </summary>
    public abstract class FramePropertyContainerBase : IDlc, IPropertyContainer {
        /// <summary>
        /// Both fields stay null until Attach succeeds; SettingsService and WorkingContext return
        /// null before then.
        /// </summary>
        private ISettingsService m_SettingsService;
        private IWorkingContext m_WorkingContext;

        /// <summary>
        /// Gets the list of property names provided by this container.
        /// </summary>
        public abstract IList<string> Properties { get; }

        /// <summary>
        /// Gets the property adapter with the given name.
        /// </summary>
        /// <param name="name">The name of the property</param>
        /// <returns>One property adapter.</returns>
        public abstract IPropertyAdapter this[string name] {
            get;
        }

        /// <summary>
        /// Gets the settings service which is used by the container.
        /// </summary>
        protected ISettingsService SettingsService {
            get {
                return m_SettingsService;
            }
        }

        #region IDlc Members
        /// <summary>
        /// Attach this instance to the working context.
        /// </summary>
        /// <param name="workingContext">Working context.</param>
        /// <returns>Success.</returns>
        public virtual bool Attach(IWorkingContext workingContext) {
            // A null context is rejected without touching any context or service from an earlier
            // Attach.
            if (null == workingContext)
                return false;

            m_WorkingContext = workingContext;
            // Every successful Attach replaces both the context and the settings service.
            m_SettingsService = m_WorkingContext.DlcResolver.Get<ISettingsService>("Siemens.Automation.CommonServices.SettingsService.InstantFlushSettingsService");
            return true;
        }

        /// <summary>
        /// Gets the current unload state.
        /// </summary>
        public PreDetachResults CanUnload {
            get {
                // Always approves; the container has no pending state to protect on unload.
                return PreDetachResults.ApproveDetach;
            }
        }

        /// <summary>
        /// Gets the full type name.
        /// </summary>
        public string ClassName {
            get { return GetType().FullName; }
        }

        /// <summary>
        /// Note:    This interface member is called directly after changed.
        ///          Thus controls, which have more than one controllers
        ///          (like the Browser) need to use the "ObjectChanged"
        ///          member method of the object, which raises an event after the undo buffer
        ///          has been notified of the change.
        /// </summary>
        public event EventHandler ObjectChanged {
            // Subscriptions are discarded, so handlers added here are never called.
            add { }
            remove { }
        }

        /// <summary>
        /// Clones the object for a working context. This container provides no clone.
        /// </summary>
        /// <param name="workingContext">Working context.</param>
        /// <returns>Always null.</returns>
        public IDlc Clone(IWorkingContext workingContext) {
            // Containers are not cloned per working context.
            return null;
        }

        /// <summary>
        /// Function Detach is called when the client is unloaded.
        /// </summary>
        public void Detach() {
        }

        /// <summary>
        /// Called after all clients are attached.
        /// </summary>
        public void PostAttach() {
        }

        /// <summary>
        /// Function PreDetach is called before the client is unloaded.
        /// </summary>
        public void PreDetach() {
        }
        #endregion

        /// <summary>
        /// Gets the working context which is used by this container.
        /// </summary>
        public IWorkingContext WorkingContext {
            get {
                return m_WorkingContext;
            }
        }

        /// <summary>
        /// Sets an error for the property in the <see cref="PropertyAdapterUpdateEventArgs"/> to display its invalid value and prevent it from being processed.
        /// </summary>
        /// <param name="e">A <see cref="PropertyAdapterUpdateEventArgs"/> object with information about the invalid property.</param>
        protected void SetError(PropertyAdapterUpdateEventArgs e) {
            if (null == e) {
                throw new ArgumentNullException("e");
            }

            // The message is resolved in the current UI culture at the moment the error is set,
            // not when the container was created.
            MultiLanguageString messageString = new MultiLanguageString("SettingInvalid", typeof(Resources.SettingsResources));

            string messageText = messageString.ToString(CultureInfo.CurrentUICulture);

            // The error info and UpdateControlState are set together; callers must pass the same
            // event args they hand back to the control.
            e.ErrorInfo = new SettingsError(messageText, ErrorState.ErrorDecoration);
            e.UpdateControlState = true;
        }

        /// <summary>
        /// Represents an error on a specified property.
        /// </summary>
        private class SettingsError : IErrorInfo {
            /// <summary>
            /// Initializes a new instance of the class <see cref="SettingsError"/> with a specified description and the error state.
            /// </summary>
            /// <param name="description">The description of the error.</param>
            /// <param name="state"> An <see cref="ErrorState"/> value that specifies the error state of a property.</param>
            public SettingsError(string description, ErrorState state) {
                ErrorDescription = description;
                ErrorState = state;
            }

            /// <summary>
            /// Gets or sets the description of the error.
            /// </summary>
            public string ErrorDescription {
                get;
                set;
            }

            /// <summary>
            /// Gets or sets an <see cref="ErrorState"/> value that specifies the error state of the property.
            /// </summary>
            public ErrorState ErrorState {
                get;
                set;
            }
        }
    }
}
