/*
 * Holds a single partner-port object picker adapter for a hardware object and makes it refresh
 * when the model changes. The constructor stores the hardware object's config object and builds
 * the adapter, wiring tooltip, style, validation, dynamic-behaviour callbacks and its change
 * subscription before registering it with the container. SubscribeNotification registers
 * NotificationHandler for property-change notifications on a core object, and the handler passes
 * attribute and link changes to two filters. When a read-only attribute or the port-to-port
 * relation changes, the adapters registered for the changed core object are copied out of
 * PropertyAdapterToNotify and each picker adapter among them gets NotifyPropertyChange.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Port.Containers
{
    using System;
    using System.Collections.Generic;
    using System.Resources;
    using System.Linq;

    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.Browsing;
    using Siemens.Automation.DomainServices.Interfaces;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Notification;
    using Siemens.Automation.UI.Abstraction;
    using Siemens.Automation.CommonServices.Utilities;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Notification;
    using Siemens.Welrator.HwConfiguration.Basics.CommonInterface;
    using Siemens.Welrator.HwConfiguration.CommonInterface;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Common;
    using Siemens.Welrator.HwConfiguration.Model;
    using Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Port.Adapters;

    /// <summary>
    /// PROFINET IO Device partner port container.
    /// </summary>
    /// <remarks>Test case 287751, 317265, 332344</remarks>
    internal class PartnerPortContainerPropertyContainer : PnIoCommonCommandBaseContainer
    {
        /// <summary>
        /// Help identifier passed together with the partner-port tooltip when the adapter is built.
        /// </summary>
        private const Int32 s_HelpId_Tooltip_PartnerPort = 8268;

        /// <summary>
        /// Config object of the hardware object, set once in the constructor; its CoreObject is the
        /// object handed to the picker adapter.
        /// </summary>
        private IConfigBase m_ConfigObject;

        /// <summary>
        /// Returns the tooltip.
        /// </summary>
        private MultiLanguageString PartnerPortToolTip
        {
            get
            {
                // A new MultiLanguageString is built from the resource text on every read, so
                // callers never share an instance.
                return new MultiLanguageString(global::Siemens.Welrator.HwConfiguration.PNFunctions.PNFunctions.Tooltip_PartnerPort);
            }
        }
        /// <summary>
        /// Initializes a new instance of <see cref="Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Port.Containers.PartnerPortContainerPropertyContainer"/> class.
        /// </summary>
        /// <param name="hardwareObject">Hardware Object.</param>
        /// <param name="partnerPort">Partner port.</param>
        /// <remarks>Test case 287319, 287751, 317265, 332344</remarks>
        public PartnerPortContainerPropertyContainer(
            IConfigObject hardwareObject, 
            IConfigBase partnerPort) :
            base(hardwareObject.ConfigObject.CoreObject)
        {

            if (hardwareObject == null)
            {
                throw new ArgumentNullException(
                    string.Format("{0} : ConfigObject as paremeter is null.", "HardwareObject"));
            }

            // Must be assigned before LoadPropertyAdapter runs, because that method reads
            // m_ConfigObject.CoreObject.
            this.m_ConfigObject = hardwareObject.ConfigObject;
            LoadPropertyAdapter(partnerPort);
        }

        /// <summary>
        /// Loads partner port object picker property adapter.
        /// </summary>
        /// <param name="partnerPort">Partner port.</param>
        /// <remarks>Test case 287319, 287751, 317265, 332344</remarks>
        private void LoadPropertyAdapter(IConfigBase partnerPort)
        {
            // The adapter gets this container as its owner, the name heading, the hardware core
            // object, the currently connected partner port and the AnyPartner option; the
            // initializer makes it browsable and enabled with an IBrowsable value type.
            PartnerPortObjectPickerPropertyAdapter portAdapter
                    = new PartnerPortObjectPickerPropertyAdapter(
                        this,
                        global::Siemens.Welrator.HwConfiguration.PNFunctions.PNFunctions.Heading_Name,
                        this.m_ConfigObject.CoreObject,
                        partnerPort,
                        PartnerPortObjectPickerPropertyAdapter.AnyPartner,
                        true)
                        {
                            PropertyType = typeof(IBrowsable),
                            Browsable = true,
                            Enable = true
                        };

            portAdapter.AddTooltip(PartnerPortToolTip, s_HelpId_Tooltip_PartnerPort);

            portAdapter.AddStyle(HwcnCommonCommandStyles.HighImportance);
            // The adapter is registered as its own validator.
            portAdapter.AddValidation(portAdapter);
            // The container's base handlers are hooked in so the adapter can switch dynamic
            // behaviour on and off through its owner.
            portAdapter.AddActivateDynamicBehaviourCallback(this.ActivateDynamicBehaviourAdapter);
            portAdapter.AddDeactivateDynamicBehaviourCallback(this.DeactivateDynamicBehaviourAdapter);
            // The object-change subscription starts only after tooltip, style, validation and
            // callbacks are in place, and the adapter is registered with the container last.
            portAdapter.InitializeObjectChangeSubscription();
            this.AddPropertyAdapter(portAdapter);
        }

        /// <summary>
        /// Delegate function to handle the notifications.
        /// </summary>
        /// <param name="notificationType">notification type</param>
        /// <param name="objectChanges">notification event details</param>
        protected override void NotificationHandler(
            Automation.ObjectFrame.Notification.NotificationType notificationType, 
            IObjectChangesHwcn objectChanges)
        {
            // Notification types other than PropertyChange are ignored.
            if (notificationType == Automation.ObjectFrame.Notification.NotificationType.PropertyChange)
            {
                // Attribute changes are checked first. When a notification reports both attribute
                // and link changes, both branches are taken.
                if (objectChanges.IsAttributesChanged)
                {
                    this.HandleAttributeChangedNotification(objectChanges);
                }
                if (objectChanges.IsLinkChanged)
                {
                    this.HandleLinkChangedNotification(objectChanges);
                }
            }
        }

        /// <summary>
        /// Subscribe Notification.
        /// </summary>
        /// <param name="hardwareObject">hardwareObject</param>
        /// <returns>Returns the hwcn notification interface</returns>
        protected override IHwcnNotification SubscribeNotification(ICoreObject hardwareObject)
        {
            // A null core object yields no subscription instead of an exception.
            if (hardwareObject == null)
            {
                return null;
            }

            // The notification facade is loaded by its full type name from the object's working
            // context, and the subscription covers every model change type with
            // NotificationHandler as the callback.
            return
                (GeneralUtilities.GetWorkingContext(hardwareObject).DlcManager.Load(
                    typeof(Siemens.Welrator.HwConfiguration.Basics.Basics.HwcnBasicsFacade).FullName) as
                 HwcnBasicsFacade)
                .SubscribeHwcnNotification(
                    Automation.ObjectFrame.Notification.NotificationType.PropertyChange,
                    ModelChangeTypes.All,
                    hardwareObject,
                    this.NotificationHandler);
        }

        #region IDisposable member 

        /// <summary>
        /// Performs clean-up of the <see cref="Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Port.Containers.PartnerPortContainerPropertyContainer"/> class.
        /// </summary>
        public override void Dispose()
        {
            // No cleanup of its own; everything is left to the base container.
            base.Dispose();
        }

        #endregion

        /// <summary>
        /// Handles the attribute changed notification.
        /// </summary>
        /// <param name="objectChanges">notification event details.</param>
        private void HandleAttributeChangedNotification(IObjectChangesHwcn objectChanges)
        {
            // Each matching attribute triggers its own round of notifications, so a change to both
            // IsReadOnly and IsSessionReadOnly in one notification refreshes the adapters twice.
            foreach (IAttributeChangeHwcn attr in objectChanges.GetChangedAttributes())
            {
                string attributeName = attr.AttributeName;

                if (attributeName == "IsReadOnly" || 
                    attributeName == "IsSessionReadOnly")
                {
                    // A change in read-only state is what lets the adapters enable or disable the
                    // drop-down.
                    SendNotificationToAdapters<PartnerPortObjectPickerPropertyAdapter>(objectChanges);
                }
            }
        }

        /// <summary>
        /// Handles the link changed notification.
        /// </summary>
        /// <param name="objectChanges">notification event details.</param>
        private void HandleLinkChangedNotification(IObjectChangesHwcn objectChanges)
        {
            foreach (ILinkChangeHwcn link in objectChanges.GetChangedLinks())
            {
                IRelationInfo changedRelation = link.Relation;

                // Only links of the port-to-port relation count; every other relation change is
                // ignored, and each matching link causes a separate notification round.
                if (changedRelation.Id.Id == DeviceItemBaseData.PortToPorts)
                {
                    SendNotificationToAdapters<PartnerPortObjectPickerPropertyAdapter>(objectChanges);
                }
            }
        }

        /// <summary>
        /// Sends the notification to property adapters.
        /// </summary>
        /// <typeparam name="T">Type of property adapter</typeparam>
        /// <param name="objectChanges">notification event details</param>
        private void SendNotificationToAdapters<T>(IObjectChangesHwcn objectChanges) where T : HwcnCommonCommandPropertyAdapterBase
        {
            // The changed core object is the key used to look up the adapters that registered for
            // it.
            ICoreObject coreObject = objectChanges.GetCoreObject();
            Tuple<IHwcnNotification, IList<IHwcnCommonCommandPropertyAdapter>> notificationInfo;

            // Iterating over a copy means that if NotifyPropertyChange alters
            // PropertyAdapterToNotify, the loop below is not disturbed.
            var propertyAdapterToNotifyCopy = this.CreateDeepcopyOf(PropertyAdapterToNotify);

            //// Notifies interested property adapters to enable/disable the drop down control
            bool isNotificationInfoExists = propertyAdapterToNotifyCopy.TryGetValue(coreObject, out notificationInfo);
            // If no adapter registered for this core object, nothing is notified.
            if (isNotificationInfoExists)
            {
                foreach (HwcnCommonCommandPropertyAdapterBase propertyAdapter in notificationInfo.Item2)
                {
                    // Adapters of other types in the same list are skipped, so only T receives the
                    // refresh.
                    T hwcnCommonCommandPropertyAdapter = propertyAdapter as T;
                    if (hwcnCommonCommandPropertyAdapter != null)
                    {
                        hwcnCommonCommandPropertyAdapter.NotifyPropertyChange();
                    }
                }
            }
        }

        #region CreateDeepcopyOf
        /// <summary>
        /// Builds a new dictionary with the same keys and notification objects, where each key gets
        /// a new list holding the same adapter instances; the adapters themselves are not cloned.
        /// </summary>
        private IDictionary<ICoreObject, Tuple<IHwcnNotification, IList<IHwcnCommonCommandPropertyAdapter>>> CreateDeepcopyOf(IDictionary<ICoreObject, Tuple<IHwcnNotification, IList<IHwcnCommonCommandPropertyAdapter>>> propertyAdapterToNotify)
        {
            IList<IHwcnCommonCommandPropertyAdapter> adapter;
            IDictionary<ICoreObject, Tuple<IHwcnNotification, IList<IHwcnCommonCommandPropertyAdapter>>> propertyAdapterToNotifyCopy = new Dictionary<ICoreObject, Tuple<IHwcnNotification, IList<IHwcnCommonCommandPropertyAdapter>>>();

            foreach (KeyValuePair<ICoreObject, Tuple<IHwcnNotification, IList<IHwcnCommonCommandPropertyAdapter>>> keyValuePair in propertyAdapterToNotify)
            {
                // A fresh list per key keeps later additions to or removals from the original list
                // out of the copy.
                adapter = new List<IHwcnCommonCommandPropertyAdapter>();

                foreach (IHwcnCommonCommandPropertyAdapter item in keyValuePair.Value.Item2)
                {
                    adapter.Add(item);
                }

                // The notification object in Item1 is reused as is, and only the adapter list is
                // replaced by the new one.
                propertyAdapterToNotifyCopy.Add(new KeyValuePair<ICoreObject, Tuple<IHwcnNotification, IList<IHwcnCommonCommandPropertyAdapter>>>(keyValuePair.Key, Tuple.Create<IHwcnNotification, IList<IHwcnCommonCommandPropertyAdapter>>(keyValuePair.Value.Item1, adapter)));
            }

            return propertyAdapterToNotifyCopy;
        }
        #endregion
    }
}
