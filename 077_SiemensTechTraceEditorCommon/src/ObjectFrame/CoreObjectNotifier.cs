/*
 * Wraps one core object as its business logic object and turns the framework's hook callbacks
 * (creation, deletion, attribute and link changes, flush) into .NET events plus empty virtual
 * methods that subclasses override. Each callback runs the subclass hook and the public event in a
 * fixed order: creation runs the hook then the event, and deletion raises the event then the hook.
 * Attribute changes of type BeforeModifyCollections are bracketed by update start and end
 * notifications. ServiceCookie is the key under which this object marks its core object for
 * flushing.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.TechTrace.Editor.Common._Helper;

namespace Siemens.TechTrace.Editor.Common.ObjectFrame
{
    internal class CoreObjectNotifier : IServiceProvider, IBusinessLogicObject, IFlushHook, ICoreHook, ICoreObjectNotifier
    {
        /// <summary>
        /// Assigned from the shared helper instance in the constructor so that subclasses get it
        /// without passing it in.
        /// </summary>
        protected ICoreObjectHelper CoreObjectHelper { get; }

        public event EventHandler ObjectUpdateStarted;
        public event EventHandler ObjectUpdateEnded;
        public event EventHandler BeforeObjectDeleted;
        public event EventHandler AfterObjectCreated;
        public event EventHandler<IEnumerable<ILinkChange>> AfterLinkChanged;
        public event EventHandler<IEnumerable<IAttributeChange>> AfterAttributeChanged;

        /// <summary>
        /// Besides the constructor, the explicit IBusinessLogicObject.CoreObject setter can replace
        /// this value, so it may change or become null after construction.
        /// </summary>
        public ICoreObject CoreObject { get; private set; }

        /// <summary>
        /// Identifies this business logic slot on the core object; the factory registers the
        /// notifier under the same value, and SetFlushFlag marks the object with it.
        /// </summary>
        public int ServiceCookie { get; }

        /// <summary>
        /// A null core object counts as not deleted: only a non-null object reporting IsDeleted
        /// true yields true.
        /// </summary>
        public bool IsDeleted => CoreObject?.IsDeleted == true;

        protected internal CoreObjectNotifier(ICoreObject coreObject, int serviceCookie)
        {
            CoreObject = coreObject;
            ServiceCookie = serviceCookie;
            CoreObjectHelper = _Helper.CoreObjectHelper.Instance;
        }

        /// <summary>
        /// Does nothing when the core object does not implement IBusinessLogicFlush.
        /// </summary>
        public void SetFlushFlag()
        {
            if (CoreObject is IBusinessLogicFlush businessLogicFlush)
            {
                businessLogicFlush.SetFlushFlag(ServiceCookie);
            }
        }

        #region IBusinessLogicObject Members

        ICoreObject IBusinessLogicObject.CoreObject
        {
            get => CoreObject;
            set => CoreObject = value;
        }

        #endregion

        #region IFlushHook Members

        public event EventHandler<EventArgs> Flushing;

        /// <summary>
        /// The target argument is ignored; only flushAll reaches the overridable OnFlush.
        /// </summary>
        FlushAction IFlushHook.Flush(ICoreObject target, bool flushAll)
        {
            return OnFlush(flushAll);
        }

        #endregion

        #region IServiceProvider Members

        object IServiceProvider.GetService(Type serviceType)
        {
            return GetService(serviceType);
        }

        #endregion

        #region ICoreHook Members

        /// <summary>
        /// The subclass hook runs before AfterObjectCreated, so handlers see whatever state the
        /// hook set up.
        /// </summary>
        public void ObjectCreated(NotificationType notificationType)
        {
            OnObjectCreated(notificationType);
            AfterObjectCreated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// BeforeObjectDeleted is raised before OnObjectDeleted, so handlers still see the subclass
        /// state the hook may tear down.
        /// </summary>
        public void ObjectDeleted(NotificationType notificationType)
        {
            BeforeObjectDeleted?.Invoke(this, EventArgs.Empty);
            OnObjectDeleted(notificationType);
        }

        public void AttributeChanged(IEnumerable<IAttributeChange> attributeChanges, NotificationType notificationType)
        {
            // Only BeforeModifyCollections notifications are wrapped in
            // ObjectUpdateStarted/BeforeUpdate and AfterUpdate/ObjectUpdateEnded; any other type
            // just gets the per-change hooks and AfterAttributeChanged.
            if (notificationType == NotificationType.BeforeModifyCollections)
            {
                ObjectUpdateStarted?.Invoke(this, EventArgs.Empty);
                BeforeUpdate();
            }

            foreach (IAttributeChange attributeChange in attributeChanges)
            {
                OnAttributeChanged(attributeChange, notificationType);
            }

            // Subscribers receive the same sequence that the loop above has already enumerated
            // once.
            AfterAttributeChanged?.Invoke(this, attributeChanges);

            if (notificationType == NotificationType.BeforeModifyCollections)
            {
                AfterUpdate();
                ObjectUpdateEnded?.Invoke(this, EventArgs.Empty);
            }
        }

        public void LinkChanged(IEnumerable<ILinkChange> linkChanges, NotificationType notificationType)
        {
            foreach (ILinkChange linkChange in linkChanges)
            {
                OnLinkChanged(linkChange, notificationType);
            }
            AfterLinkChanged?.Invoke(this, linkChanges);
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Raises Flushing through the helper and reports FlushAction.Unknown; overrides decide on
        /// a different action.
        /// </summary>
        protected virtual FlushAction OnFlush(bool flushAll)
        {
            BusinessLogicHelper.FireEventSafe(this, Flushing, EventArgs.Empty);
            return FlushAction.Unknown;
        }

        /// <summary>
        /// Returning null means this notifier offers no services unless a subclass overrides this.
        /// </summary>
        protected virtual object GetService(Type serviceType)
        {
            return null;
        }

        protected virtual void OnObjectCreated(NotificationType notificationType)
        {
        }

        protected virtual void OnObjectDeleted(NotificationType notificationType)
        {
        }

        protected virtual void OnAttributeChanged(IAttributeChange attributeChange, NotificationType notificationType)
        {
        }

        protected virtual void OnLinkChanged(ILinkChange linkChange, NotificationType notificationType)
        {
        }

        protected virtual void BeforeUpdate()
        {
        }

        protected virtual void AfterUpdate()
        {
        }

        #endregion
    }
}
