/*
 * Read-only, disabled adapter that provides a supervision icon for a block or user data type,
 * taken from a BlockSupervisionEvaluator DLC when the PLC target supports supervision. Its
 * PropertyChanged event manages notification-service subscriptions lazily: the first handler
 * subscribes to supervision-added and supervision-removed notifications, and removing the last
 * handler releases both. Each notification raises the event only when the supervision's parent
 * block is this adapter's owner, so views bound to the icon can refresh.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Block.Compiler;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Notification;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL;
using Siemens.Welrator.Lang.ProDiagSv.UI.Services;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal sealed class PropertyAdapterSupervised : IPropertyAdapter, IServiceProvider
    {
        private readonly ICoreObject m_PropertyOwner;
        private readonly IIECPLObject m_IeCplObject;

        private readonly IProDiagNotificationService m_SupervisionNotificationService;
        /// <summary>
        /// Both cookies are non-null only while at least one handler is attached to
        /// PropertyChanged.
        /// </summary>
        private ICookie m_SupervisionAddedSubscriptionCookie;
        private ICookie m_SupervisionRemovedSubscriptionCookie;

        /// <summary>
        /// Private backing event behind the custom PropertyChanged accessors.
        /// </summary>
        private event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChangedEvent;

        public PropertyAdapterSupervised(ICoreObject propertyOwner, Type type)
        {
            m_PropertyOwner = propertyOwner ?? throw new ArgumentNullException("propertyOwner");
            m_IeCplObject = propertyOwner.GetIECPLObject();
            // The caller chooses the type, and TypeConverter is derived from it.
            PropertyType = type;

            // The notification service is obtained once per adapter, at construction.
            var supervisionNotificationServiceCreator = (ISupervisionNotificationServiceCreator)propertyOwner.GetWorkingContext().DlcManager.Load("Siemens.Simatic.Lang.ProDiagSv.DOL.Services.SupervisionNotificationServiceCreator");
            m_SupervisionNotificationService = supervisionNotificationServiceCreator.GetProDiagNotificationService();
        }

        public bool Browsable => true;

        /// <summary>
        /// Always false, which makes ReadOnly always true.
        /// </summary>
        public bool Enable => false;

        public string PropertyName => string.Empty;

        public object PropertyOwner => m_PropertyOwner;

        public Type PropertyType { get; }

        public object PropertyValue
        {
            get
            {
                // Null is returned when the owner has no IECPL object, when the target lacks the
                // feature, or when the object is neither a block nor a user data type.
                if (m_IeCplObject == null)
                {
                    return null;
                }

                if (!ProDiagFeatureSetProvider.IsProDiagAvailableOnTarget(m_IeCplObject.PLC))
                {
                    return null;
                }

                if (m_IeCplObject is IBlock || m_IeCplObject is IUserDataType)
                {
                    // The evaluator DLC is loaded on every read of the value, and the value is
                    // whatever icon it returns for the object.
                    return ((IWorkingContextDlcFacade)WorkingContextExtensionFacade.Instance).LoadDlc<IBlockSupervisionEvaluator>(
                            m_PropertyOwner.GetWorkingContext(),
                            "Siemens.Simatic.Lang.ProDiagSv.UI.Services.BlockSupervisionEvaluator")
                        .ReturnIconForBlock(m_IeCplObject);
                }

                return null;
            }
            // Assignments are ignored, so SetValueWithoutCommand has no effect.
            set
            {
            }
        }

        public bool ReadOnly => !Enable;

        public TypeConverter TypeConverter => TypeDescriptor.GetConverter(PropertyType);

        public object TypeEditor => null;

        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add
            {
                // A null handler is ignored, so it cannot trigger the subscriptions.
                if (value == null)
                {
                    return;
                }

                // The first real handler is stored and then both notification subscriptions are
                // made, which keeps one pair of cookies per adapter.
                if ((PropertyChangedEvent == null || !PropertyChangedEvent.GetInvocationList().Any()))
                {
                    PropertyChangedEvent += value;
                    m_SupervisionAddedSubscriptionCookie = m_SupervisionNotificationService.SubscribeSupervisionChanged(
                        m_IeCplObject, SupervisionSubscriptionType.SupervisionAdded,
                        OnSupervisionAdded);
                    m_SupervisionRemovedSubscriptionCookie = m_SupervisionNotificationService.SubscribeSupervisionChanged(
                        m_IeCplObject,
                        SupervisionSubscriptionType.SupervisionRemoved, OnSupervisionRemoved);
                }
                else
                {
                    PropertyChangedEvent += value;
                }
            }
            remove
            {
                PropertyChangedEvent -= value;
                // The subscriptions are released once no handler remains. The null checks make
                // repeated removals harmless, because the cookies are already cleared.
                if (PropertyChangedEvent == null || !PropertyChangedEvent.GetInvocationList().Any())
                {
                    if (m_SupervisionAddedSubscriptionCookie != null)
                    {
                        m_SupervisionNotificationService.UnSubscribe(m_SupervisionAddedSubscriptionCookie);
                        m_SupervisionAddedSubscriptionCookie = null;
                    }

                    if (m_SupervisionRemovedSubscriptionCookie != null)
                    {
                        m_SupervisionNotificationService.UnSubscribe(m_SupervisionRemovedSubscriptionCookie);
                        m_SupervisionRemovedSubscriptionCookie = null;
                    }
                }
            }
        }

        /// <summary>
        /// Changes the value of the property without adding a corresponding command to the undo stack.
        /// </summary>
        /// <param name="value"> The new value.</param>
        public void SetValueWithoutCommand(object value)
        {
            PropertyValue = value;
        }

        #region IServiceProvider

        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(IPropertyAdapter))
            {
                return this;
            }

            return null;
        }
        #endregion

        private void OnSupervisionAdded(ISupervision supervision,
            SupervisionSubscriptionType subscriptionType, SupervisionProperties changedProperties)
        {
            // Only supervisions held in an ITypeSupervisionContainer resolve to a parent block.
            // Any other container gives null, which never equals the owner.
            var supervisedObject = (supervision.ParentSupervisionContainer as ITypeSupervisionContainer)?.ParentBlock?.CoreObject;
            if (m_PropertyOwner.Equals(supervisedObject))
            {
                // A new event-args instance is raised with no details about which supervision
                // changed.
                PropertyChangedEvent?.Invoke(this, new PropertyAdapterUpdateEventArgs());
            }
        }

        private void OnSupervisionRemoved(ISupervision supervision,
            SupervisionSubscriptionType subscriptionType, SupervisionProperties changedProperties)
        {
            // Uses the same owner filter as OnSupervisionAdded, so removals on other blocks raise
            // nothing.
            var supervisedObject = (supervision.ParentSupervisionContainer as ITypeSupervisionContainer)?.ParentBlock?.CoreObject;
            if (m_PropertyOwner.Equals(supervisedObject))
            {
                PropertyChangedEvent?.Invoke(this, new PropertyAdapterUpdateEventArgs());
            }
        }
    }
}
