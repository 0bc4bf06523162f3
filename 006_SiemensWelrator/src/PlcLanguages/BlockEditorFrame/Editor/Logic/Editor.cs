/*
 * Holds the context of one opened editor object and hands it out through explicit interface
 * members. The constructor checks and stores the core object, working context, trigger, language
 * service container, view frames, frame group and settings. It also picks an event wrapper once,
 * from what the navigation facade returns for the core object. Every service container and
 * provider member is forwarded unchanged to the wrapped container. Main-frame closing and block
 * deletion are relayed lazily: the editor subscribes to the underlying source when its first
 * handler is added and unsubscribes when its last handler is removed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic
{
    /// <summary>
    /// Contains the context information of the Language Editor.
    /// </summary>
    public sealed class Editor : IEditor, ILanguageServiceContainer, ILanguageServiceProvider, IEditorViewFrameProvider, IEditorEvents
    {
        /// <summary>
        /// Every argument except coreObjectOrigin, capabilities and mode is checked for null, so a
        /// missing dependency fails here and not on first use. iecplInfoPublic is not stored; it is
        /// used only to choose the event wrapper.
        /// </summary>
        public Editor(ICoreObject coreObject, CoreObjectOrigin coreObjectOrigin, IWorkingContext workingContext, IEditorTrigger trigger, ILanguageServiceContainer serviceContainer, EditorViewFrameCollection viewFrames, EditorCapabilities capabilities, EditorMode mode, IEditorFrameGroup frameGroup, ICoreExtensionInfoFacade coreExtensionInfo, IIecplNavigationFacade iecplInfoPublic)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }
            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }
            if (trigger == null) throw new ArgumentNullException("trigger");
            if (serviceContainer == null) throw new ArgumentNullException("serviceContainer");
            if (viewFrames == null) throw new ArgumentNullException("viewFrames");
            if (frameGroup == null) throw new ArgumentNullException("frameGroup");
            if (coreExtensionInfo == null) throw new ArgumentNullException("coreExtensionInfo");
            if (iecplInfoPublic == null) throw new ArgumentNullException("iecplInfoPublic");

            m_CoreObject = coreObject;
            m_CoreObjectOrigin = coreObjectOrigin;
            m_WorkingContext = workingContext;
            m_Trigger = trigger;
            m_ServiceContainer = serviceContainer;
            m_ViewFrames = viewFrames;
            m_Capabilities = capabilities;
            m_Mode = mode;
            m_FrameGroup = frameGroup;
            m_CoreExtensionInfo = coreExtensionInfo;

            // The wrapper is chosen once and kept in a readonly field, so the editor's
            // block-deleted source is fixed for its whole lifetime.
            m_EventWrapper = EventWrapper.Create(iecplInfoPublic, m_CoreObject);
        }

        #region IEditor implementation

        IEditorTrigger IEditor.Trigger
        {
            get { return m_Trigger; }
        }

        ICoreObject IEditor.CoreObject
        {
            get { return m_CoreObject; }
        }

        IWorkingContext IEditor.WorkingContext
        {
            get { return m_WorkingContext; }
        }

        EditorMode IEditor.Mode
        {
            get { return m_Mode; }
        }

        EditorCapabilities IEditor.Capabilities
        {
            get { return m_Capabilities; }
        }

        CoreObjectOrigin IEditor.CoreObjectOrigin
        {
            get { return m_CoreObjectOrigin; }
        }

        IEditorFrameGroup IEditor.FrameGroup
        {
            get { return m_FrameGroup; }
        }

        /// <summary>
        /// Returns false when no BlockEditorLogicBase language service can be resolved; otherwise
        /// returns that service's CodeBlockCompileTimeUndone flag.
        /// </summary>
        bool IEditor.CompileTimestampUndone
        {
            get
            {
                bool result = false;
                if (m_ServiceContainer != null)
                {
                    Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.Editor.Logic.BlockEditorLogicBase languageLogic = this.GetLanguageService<Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.Editor.Logic.BlockEditorLogicBase>();
                    if (languageLogic != null)
                    {
                        result = languageLogic.CodeBlockCompileTimeUndone;
                    }
                }
                return result;
            }
        }

        #endregion

        /// <summary>
        /// Gets the language service container of the editor.
        /// </summary>
        public ILanguageServiceContainer LanguageServiceContainer
        {
            get
            {
                return m_ServiceContainer;
            }
        }

        /// <summary>
        /// Provides utilities for Find and Replace (FindReplaceController)
        /// </summary>
        public IEditorFindReplaceSupport FindReplaceSupport
        {
            // Returns the view frame collection itself, because that collection implements
            // IEditorFindReplaceSupport.
            get { return m_ViewFrames; }
        }

        public EditorViewFrameCollection ViewFrameCollection
        {
            get { return m_ViewFrames; }
        }

        /// <summary>
        /// Gets a unique identifier of the editor.
        /// </summary>
        public string Id
        {
            // Builds "Editor-" plus the core object's reference. For example, a reference "X"
            // gives "Editor-X", or "Editor-X-ReferenceProject" for a valid object from a reference
            // project. The same object opened both ways therefore gets two distinct ids. The &&
            // runs the reference-project check only for a valid object.
            get
            {
                string result = string.Format("Editor-{0}", m_CoreObject.GetObjectReference());
                if (m_CoreExtensionInfo.IsValidObject(m_CoreObject) && ProjectStateHelper.IsFromReferenceProject(m_CoreObject))
                {
                    result += "-ReferenceProject";
                }

                return result;
            }
        }

        #region EditorViewFrameProvider implementation

        IViewFrame IEditorViewFrameProvider.MainViewFrame
        {
            get { return m_ViewFrames.MainViewFrame; }
        }

        IList<IViewFrame> IEditorViewFrameProvider.ViewFrames
        {
            get { return m_ViewFrames.ViewFrames; }
        }

        bool IEditorViewFrameProvider.IsClosed
        {
            // Reflects only the main frame; sub frames may still be open when this returns true.
            get { return m_ViewFrames.MainViewFrame.IsClosed; }
        }

        /// <summary>
        /// Holds the external subscribers; the main frame itself receives at most one handler from
        /// this editor.
        /// </summary>
        private event EventHandler<EditorEventArgs> ClosingInternal;

        event EventHandler<EditorEventArgs> IEditorViewFrameProvider.MainViewFrameClosing
        {
            // Hooks the main frame only when the first handler arrives, so repeated subscriptions
            // never stack several MainViewFrame_Closing handlers on the frame.
            add
            {
                if (this.ClosingInternal == null)
                {
                    m_ViewFrames.MainViewFrame.Closing += this.MainViewFrame_Closing;
                }

                this.ClosingInternal += value;
            }
            remove
            {
                // Unhooks from the main frame once the last handler is gone, so the frame no
                // longer holds a reference to this editor through the event.
                this.ClosingInternal -= value;

                if (this.ClosingInternal == null)
                {
                    m_ViewFrames.MainViewFrame.Closing -= this.MainViewFrame_Closing;
                }
            }
        }

        /// <summary>
        /// The delegate is copied to a local before the null check, so a handler removed between
        /// check and call cannot cause a null invocation. The sender passed on is the main frame,
        /// and the args carry this editor. The CancelEventArgs is not passed on, so subscribers
        /// cannot cancel the close through this event.
        /// </summary>
        private void MainViewFrame_Closing(object sender, CancelEventArgs e)
        {
            var closing = this.ClosingInternal;
            if (closing != null)
            {
                closing(sender, new EditorEventArgs(this));
            }
        }
        #endregion

        #region Close
        /// <summary>
        /// Does nothing if the main frame is already closed. Otherwise it closes the main frame's
        /// IEditorFrame service if that service exists and is still open; without such a service
        /// the call has no effect.
        /// </summary>
        public void Close()
        {
            if (m_ViewFrames.MainViewFrame.IsClosed)
            {
                return;
            }

            var editorFrame = m_ViewFrames.MainViewFrame.GetService<IEditorFrame>();
            if (editorFrame != null && !editorFrame.IsClosed)
            {
                editorFrame.Close();
            }
        }
        #endregion

        #region IEditorEvents implementation

        /// <summary>
        /// Backing store for block-deleted subscribers; it is filled through the explicit
        /// IEditorEvents.BlockDeleted accessors.
        /// </summary>
        private event EventHandler<EditorEventArgs> BlockDeleted;

        event EventHandler<EditorEventArgs> IEditorEvents.BlockDeleted
        {
            // Same lazy pattern as the closing relay: the wrapper is subscribed to on the first
            // handler and released after the last.
            add
            {
                if (this.BlockDeleted == null)
                {
                    m_EventWrapper.BlockDeleted += this.EventWrapper_BlockDeleted;
                }
                this.BlockDeleted += value;
            }
            remove
            {
                this.BlockDeleted -= value;

                if (this.BlockDeleted == null)
                {
                    m_EventWrapper.BlockDeleted -= this.EventWrapper_BlockDeleted;
                }
            }
        }

        /// <summary>
        /// Unlike the closing relay, this one reports the editor itself as sender and drops the
        /// wrapper's EventArgs.
        /// </summary>
        private void EventWrapper_BlockDeleted(object sender, EventArgs e)
        {
            var closing = this.BlockDeleted;
            if (closing != null)
            {
                closing(this, new EditorEventArgs(this));
            }
        }

        #endregion

        #region ILanguageServiceContainer implementation

        /// <summary>
        /// Every container member below forwards unchanged, so services added through the editor or
        /// through LanguageServiceContainer land in the same store.
        /// </summary>
        void ILanguageServiceContainer.AddService(Type serviceType, object serviceInstance)
        {
            m_ServiceContainer.AddService(serviceType, serviceInstance);
        }

        void ILanguageServiceContainer.AddService(string serviceName, object serviceInstance)
        {
            m_ServiceContainer.AddService(serviceName, serviceInstance);
        }

        void ILanguageServiceContainer.AddService(Type serviceType, LanguageServiceCreatorCallback callback)
        {
            m_ServiceContainer.AddService(serviceType, callback);
        }

        void ILanguageServiceContainer.AddService(string serviceName, LanguageServiceCreatorCallback callback)
        {
            m_ServiceContainer.AddService(serviceName, callback);
        }

        void ILanguageServiceContainer.RemoveService(Type serviceType)
        {
            m_ServiceContainer.RemoveService(serviceType);
        }

        void ILanguageServiceContainer.RemoveService(string serviceName)
        {
            m_ServiceContainer.RemoveService(serviceName);
        }

        void ILanguageServiceContainer.RemoveService(Type serviceType, bool promote)
        {
            m_ServiceContainer.RemoveService(serviceType, promote);
        }

        void ILanguageServiceContainer.RemoveService(string serviceName, bool promote)
        {
            m_ServiceContainer.RemoveService(serviceName, promote);
        }

        /// <summary>
        /// The setter changes the parent of the wrapped container directly, which also affects
        /// anyone holding that container.
        /// </summary>
        ILanguageServiceContainer ILanguageServiceContainer.ParentServiceContainer
        {
            get { return m_ServiceContainer.ParentServiceContainer; }
            set { m_ServiceContainer.ParentServiceContainer = value; }
        }

        string ILanguageServiceContainer.Name
        {
            get { return m_ServiceContainer.Name; }
        }

        ILanguageServiceContainer ILanguageServiceContainer.FindContainer(string name)
        {
            return m_ServiceContainer.FindContainer(name);
        }

        #endregion

        #region ILanguageServiceProvider implementation

        /// <summary>
        /// The field is typed as a container, so it is cast to the provider interface; the cast
        /// throws InvalidCastException if the container does not also implement
        /// ILanguageServiceProvider.
        /// </summary>
        object ILanguageServiceProvider.GetLanguageService(Type serviceType)
        {
            return ((ILanguageServiceProvider)m_ServiceContainer).GetLanguageService(serviceType);
        }

        object ILanguageServiceProvider.GetLanguageService(string serviceName)
        {
            return ((ILanguageServiceProvider)m_ServiceContainer).GetLanguageService(serviceName);
        }

        #endregion

        private readonly IEditorTrigger m_Trigger;
        private readonly ICoreObject m_CoreObject;
        private readonly IWorkingContext m_WorkingContext;
        private readonly EditorMode m_Mode;
        private readonly CoreObjectOrigin m_CoreObjectOrigin;
        private readonly IEditorFrameGroup m_FrameGroup;
        private readonly ICoreExtensionInfoFacade m_CoreExtensionInfo;
        private readonly EditorViewFrameCollection m_ViewFrames;
        private readonly EditorCapabilities m_Capabilities;

        // The service container (should not be used directly)
        private readonly ILanguageServiceContainer m_ServiceContainer;

        private readonly EventWrapper m_EventWrapper;

        /// <summary>
        /// Gives the editor one BlockDeleted event whatever the object is. The private constructor
        /// means only the nested wrappers can derive from it.
        /// </summary>
        private abstract class EventWrapper
        {
            /// <summary>
            /// The navigation facade's result decides the wrapper: an IBlockBase gets
            /// BlockEventWrapper, an IUserDataType gets TypeEventWrapper, and anything else,
            /// including null, gets NullEventWrapper. The block test runs first, so an object
            /// implementing both interfaces is treated as a block.
            /// </summary>
            public static EventWrapper Create(IIecplNavigationFacade iecplInfoPublic, ICoreObject coreObject)
            {
                if (coreObject == null) throw new ArgumentNullException("coreObject");

                var iecplObject = iecplInfoPublic.GetIECPLObject(coreObject);

                var block = iecplObject as IBlockBase;
                if (block != null)
                {
                    return new BlockEventWrapper(block);
                }

                var type = iecplObject as IUserDataType;
                if (type != null)
                {
                    return new TypeEventWrapper(type);
                }

                return new NullEventWrapper();
            }

            private EventWrapper()
            {
            }

            public abstract event EventHandler BlockDeleted;

            private class BlockEventWrapper : EventWrapper
            {
                public BlockEventWrapper(IBlockBase block)
                {
                    if (block == null) throw new ArgumentNullException("block");

                    m_Block = block;
                }

                /// <summary>
                /// Subscribes to the block's own event only for the first handler and removes it
                /// after the last, so the block holds at most one reference to this wrapper.
                /// </summary>
                public override event EventHandler BlockDeleted
                {
                    add
                    {
                        if (this.BlockDeletedInternal == null)
                        {
                            m_Block.BlockDeleted += this.HandleBlockDeleted;
                        }
                        this.BlockDeletedInternal += value;
                    }
                    remove
                    {
                        this.BlockDeletedInternal -= value;

                        if (this.BlockDeletedInternal == null)
                        {
                            m_Block.BlockDeleted -= this.HandleBlockDeleted;
                        }
                    }
                }

                /// <summary>
                /// Matches the block's parameterless delegate and re-raises it as a standard
                /// EventHandler, with this wrapper as sender and empty args.
                /// </summary>
                private void HandleBlockDeleted()
                {
                    var blockDeleted = this.BlockDeletedInternal;
                    if (blockDeleted != null)
                    {
                        blockDeleted(this, EventArgs.Empty);
                    }
                }

                /// <summary>
                /// Backing store behind the public BlockDeleted accessors; it is raised only from
                /// HandleBlockDeleted.
                /// </summary>
                internal event EventHandler BlockDeletedInternal;

                private readonly IBlockBase m_Block;
            }

            private class TypeEventWrapper : EventWrapper
            {
                public TypeEventWrapper(IUserDataType type)
                {
                    if (type == null) throw new ArgumentNullException("type");

                    m_Type = type;
                }

                /// <summary>
                /// Mirrors the block wrapper, but listens to the user data type's BlockDeleted
                /// event.
                /// </summary>
                public override event EventHandler BlockDeleted
                {
                    add
                    {
                        if (this.BlockDeletedInternal == null)
                        {
                            m_Type.BlockDeleted += this.HandleBlockDeleted;
                        }
                        this.BlockDeletedInternal += value;
                    }
                    remove
                    {
                        this.BlockDeletedInternal -= value;

                        if (this.BlockDeletedInternal == null)
                        {
                            m_Type.BlockDeleted -= this.HandleBlockDeleted;
                        }
                    }
                }

                private void HandleBlockDeleted()
                {
                    var blockDeleted = this.BlockDeletedInternal;
                    if (blockDeleted != null)
                    {
                        blockDeleted(this, EventArgs.Empty);
                    }
                }

                internal event EventHandler BlockDeletedInternal;

                private readonly IUserDataType m_Type;
            }

            /// <summary>
            /// Add and remove discard the handler, so subscribing on an editor for any other kind
            /// of object is harmless and the event is never raised.
            /// </summary>
            private class NullEventWrapper : EventWrapper
            {
                public override event EventHandler BlockDeleted
                {
                    add { }
                    remove { }
                }
            }
        }
    }
}
