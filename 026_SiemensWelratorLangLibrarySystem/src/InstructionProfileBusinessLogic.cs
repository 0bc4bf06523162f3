/*
 * Supplies the business-logic object for an instruction profile core object. It exposes one "Icon"
 * property adapter and turns model notifications on that object into a ProfileChanged event.
 * Adding the first handler subscribes to PostPersist and PreWrite notifications for the core
 * object, and removing the last handler unsubscribes both. The shared handler raises the event
 * only for ProfileData attribute changes or business-logic changes. The factory creates one such
 * object per request and, once Detach has run, rejects its other IDlc calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.ReleaseManagement.Services.Releasable;
using Siemens.Welrator.Lang.Model.Libraries;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL
{
    internal sealed class InstructionProfileBusinessLogic : IPropertyContainerExtender, IServiceProvider, IInstructionProfileBusinessLogic, IBusinessLogicObject
    {
        readonly ICoreObject m_CoreObject;
        /// <summary>
        /// Created on the first "Icon" lookup and reused for every later lookup.
        /// </summary>
        InstructionProfileObjectIconPropertyAdapter m_PropertyAdapter;

        private const string s_IconPropertyName = "Icon";

        /// <summary>
        /// The service is fetched from the facade on first use and cached; a null result is not
        /// cached, so the next read asks the facade again.
        /// </summary>
        private INotificationService NotificationService
        {
            get
            {
                return m_NotificationService ??
                       (m_NotificationService =
                            ((ICoreExtensionNotificationFacade)CoreExtensionFacade.Instance).GetNotificationService(m_CoreObject));
            }
        }

        private INotificationService m_NotificationService;
        /// <summary>
        /// Hold the ids of the PostPersist and PreWrite subscriptions so they can be removed later;
        /// both are reset to InvalidId after unsubscribing.
        /// </summary>
        private NotificationId m_NotificationIdUpdateBL;
        private NotificationId m_NotificationIdWrite;

        internal InstructionProfileBusinessLogic(ICoreObject coreObject)
        {
            if ( coreObject == null )
            {
                throw new ArgumentNullException("coreObject");
            }
            m_CoreObject = coreObject;
        }
    
        event EventHandler<ProfileChangedEventArgs> IInstructionProfileBusinessLogic.ProfileChanged
        {
            add
            {
                // A null handler is ignored, so it can neither trigger a subscription nor count as
                // a listener.
                if ( value == null )
                { return; }
                // check explicitly for null so that we only subscribe to notification service once
            
                if ( (m_ProfileChanged == null) )
                {
                    SubscribeToNotificationService();
                }
                m_ProfileChanged += value;
            }

            remove
            {
                // Unsubscribing runs whenever the handler list is empty after the removal,
                // including when the removed handler was never added.
                m_ProfileChanged -= value;
                if ( m_ProfileChanged == null )
                { UnsubscribeFromNotificationService(); }
            }
        }
        private event EventHandler<ProfileChangedEventArgs> m_ProfileChanged;

        #region Implementation of IPropertyExtender & BusinessLogic
#pragma warning disable 67
        /// <summary>
        /// ObjectChanged is never raised; added handlers are discarded.
        /// </summary>
        public event EventHandler ObjectChanged
        {
            add { }
            remove { }
        }
        #pragma warning restore 67
        /// <summary>
        /// A new list is built on each read, so a caller changing it does not affect the container.
        /// </summary>
        public IList<String> Properties { get { return new List<String>(new[] { s_IconPropertyName}); } }

        public IPropertyAdapter this[String name]
        {
            get 
            {
                // Only the exact, case-sensitive name "Icon" matches, so "icon" or null yields
                // null.
                if ( s_IconPropertyName == name )
                {
                    return m_PropertyAdapter ?? (m_PropertyAdapter = new InstructionProfileObjectIconPropertyAdapter(m_CoreObject));
                }
                return null; 
            }
        }

        public object GetService(Type serviceType)
        {
            // Requests for any other service type return null.
            if ( (typeof(IBusinessLogicObject) == serviceType) ||
                 (typeof(IPropertyContainerExtender) == serviceType) )
            {
                return this;
            }
            return null;
        }

        public ICoreObject CoreObject
        {
            get
            {
                return m_CoreObject;
            }
            // The core object is fixed at construction and cannot be replaced.
            set
            {
              // Not supported
              throw new NotSupportedException();
            }
        }

        #endregion

        #region Notify instruction profile event subscribers

        private void ProfileChangedNotification(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
        {
            bool isDo;
            // Change event can be issued for InstructionSet (BL lock) or ProfileData (write). Those need to be filtered out
            bool attributeChanged = ( ( modelChangeTypes.HasFlag(ModelChangeTypes.Change) &&
                                        modelChanges.GetObjectChanges(CoreObject.Id).GetChangedAttributes().
                                            Any(c => c.AttributeName == "ProfileData" ) )
                                      || modelChangeTypes.HasFlag(ModelChangeTypes.BusinessLogic) );
            // Example: a PreWrite Change touching only InstructionSet gives false and fires
            // nothing; a PreWrite Change of ProfileData fires with isDo true; a PostPersist
            // carrying the BusinessLogic flag fires with isDo false.
            if ( attributeChanged )
            {
                isDo = NotificationType.PreWrite == notificationType;
                FireProfileChangedEvent(isDo);
            }
        }

        private void FireProfileChangedEvent(Boolean isDo)
        {
            // Handlers receive this object as sender and a new ProfileChangedEventArgs for each
            // firing.
            var tmpEvent = m_ProfileChanged;
            // Avoid null reference exception during event dispatching
// ReSharper disable once UseNullPropagation
            if (null != tmpEvent)
            {
                tmpEvent(this, new ProfileChangedEventArgs(isDo));
            }
        }

        /// <summary>
        ///  This Method creates the subscriptions for the notification service that allows the push notification of profile changes.
        /// </summary>
        private void SubscribeToNotificationService()
        {
            // Just to be sure, but if there are notification ids, then it will be overwritten anyway
            UnsubscribeFromNotificationService();

            // For an object in the "Library" core scope, or when no service is available, no
            // subscription is made and both ids stay InvalidId after the call above, so added
            // handlers are never invoked.
            if (m_CoreObject.GetCoreScope() != "Library" && NotificationService != null)
            {
                // Precondition is, that the notification service was retrieved from working context. Hence no Dispose has to be called
                // (See Service Manager Doc on this)
                m_NotificationIdUpdateBL = NotificationService.SubscribeNotification(
                    NotificationType.PostPersist, ModelChangeTypes.All, CoreObject, ProfileChangedNotification);
                m_NotificationIdWrite = NotificationService.SubscribeNotification(
                    NotificationType.PreWrite, ModelChangeTypes.All, CoreObject, ProfileChangedNotification);
            }
        }

        private void UnsubscribeFromNotificationService()
        {
            // unsubscribe if the notification service was subscribed; remove notification handler
            if (m_NotificationIdUpdateBL != NotificationId.InvalidId)
            {
                NotificationService.UnsubscribeNotification(m_NotificationIdUpdateBL);
            }
            if (m_NotificationIdWrite != NotificationId.InvalidId)
            {
                NotificationService.UnsubscribeNotification(m_NotificationIdWrite);
            }
            // Resetting the ids after unsubscribing keeps a repeated call from unsubscribing the
            // same ids again.
            m_NotificationIdUpdateBL = NotificationId.InvalidId;
            m_NotificationIdWrite = NotificationId.InvalidId;
        }
        #endregion
    }

    internal class InstructionProfileBusinessLogicFactory : IDlc, IBusinessLogicObjectFactory
    {
        #region private members

        /// <summary>
        /// In the code shown, only Clone creates instances.
        /// </summary>
        private InstructionProfileBusinessLogicFactory()
        {
        }

        #endregion

        #region implement interface IDlc

        /// <summary>
        /// The detach check runs before the null check, so a detached factory reports disposal even
        /// when given null.
        /// </summary>
        bool IDlc.Attach(IWorkingContext workingContext)
        {
            CheckForDetach();

            if (workingContext == null)
                throw new ArgumentNullException("workingContext");

            m_WorkingContext = workingContext;

            return true;
        }

        void IDlc.PostAttach()
        {
            CheckForDetach();
        }

        void IDlc.PreDetach()
        {
        }

        /// <summary>
        /// Unloading is always allowed, and PreDetach does no work.
        /// </summary>
        PreDetachResults IDlc.CanUnload
        {
            get { return PreDetachResults.CanUnload; }
        }

        /// <summary>
        /// Afterwards Attach, PostAttach, Clone and the WorkingContext getter throw
        /// ObjectDisposedException; CreateBusinessLogicObject does not check this flag.
        /// </summary>
        void IDlc.Detach()
        {
            m_DetachCalled = true;
        }

        IDlc IDlc.Clone(IWorkingContext workingContext)
        {
            CheckForDetach();

            if (workingContext == null)
                throw new ArgumentNullException("workingContext");

            // The copy is a fresh factory bound to the given context; PostAttach runs only if
            // Attach returns true, which it does for any non-null context.
            IDlc newHandler = new InstructionProfileBusinessLogicFactory();

            if (newHandler.Attach(workingContext))
                newHandler.PostAttach();

            return newHandler;
        }

        string IDlc.ClassName
        {
            get { return s_ClassName; }
        }

        IWorkingContext IDlc.WorkingContext
        {
            get
            {
                CheckForDetach();
                return m_WorkingContext;
            }
        }
        #endregion

        #region members

        private bool m_DetachCalled;

        IWorkingContext m_WorkingContext;

        private const string s_ClassName = "Siemens.Simatic.PlcLanguages.BlockLogic.InstructionProfileBusinessLogicFactory";

        #endregion

        #region IBusinessLogicObjectFactory methods

        /// <summary>
        /// serviceCookie is ignored, and each call returns a new object; a null coreObject throws
        /// ArgumentNullException from the constructor.
        /// </summary>
        public IBusinessLogicObject CreateBusinessLogicObject(ICoreObject coreObject, int serviceCookie)
        {
            return new InstructionProfileBusinessLogic(coreObject);
        }

        #endregion

        private void CheckForDetach()
        {
            if (m_DetachCalled)
                throw new ObjectDisposedException("Class InstructionProfileObjectHandler", "Detach already called");
        }
    }

}
