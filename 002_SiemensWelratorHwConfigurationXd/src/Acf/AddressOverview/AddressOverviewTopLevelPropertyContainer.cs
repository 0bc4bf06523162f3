/*
 * Builds the top-level property container of an address overview. It reads the input, output and
 * address-gap filter flags and the slot-status flag stored as attributes on the hardware object,
 * asks an AddressOverviewManager for the address rows, filters them, and adds one child container
 * per row named Row0, Row1 and so on. While dynamic behaviour is active, it subscribes to
 * attribute changes on the object. When one of the four flag attributes changes, it rebuilds the
 * rows through LoadAddressProperties. Each rebuild first removes the previous Row adapters, so
 * repeated loads replace rows rather than append them.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Notification;
using Siemens.Welrator.HwConfiguration.Basics.CommonInterface;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.CommonInterface;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.AddressOverview
{
    internal class AddressOverviewTopLevelPropertyContainer : HwcnCommonCommandPropertyContainerBase
    {
        /// <summary>
        /// Hardware object whose attributes hold the filter flags; it is set in the constructor
        /// before the first load.
        /// </summary>
        private IConfigBase m_ConfigObject;
        /// <summary>
        /// Replaced by a new manager on every load and used only within that load.
        /// </summary>
        private AddressOverviewManager m_AddressOverviewManager;
        /// <summary>
        /// Handle from the activation subscription; it is null when the facade could not be loaded,
        /// which UnsubscribeNotfications tolerates.
        /// </summary>
        private IHwcnNotification m_FilterNotificationId;
        /// <summary>
        /// These attribute names are both read by GetFilteredSelection and GetSlotStatus and
        /// matched by IsFilterChanged, so renaming one changes both what is read and what triggers
        /// a reload.
        /// </summary>
        private const string m_FilterInputAttributeName = "Inputs";
        private const string m_FilterOutPutAttributeName = "Outputs";
        private const string m_FilterAddressGapAttributeName = "AddressGaps";
		private const string m_SlotStatusAttributeName = "SlotStatus";

        /// <summary>
        /// Rows are loaded immediately, so the container is populated before any activation; the
        /// callbacks only decide whether later attribute changes trigger a reload.
        /// </summary>
        public AddressOverviewTopLevelPropertyContainer(IConfigObject hardwareObject)
            : base(hardwareObject.ConfigObject.CoreObject)
        {
            m_ConfigObject = hardwareObject.ConfigObject;
            LoadAddressProperties();
            //Add Eye catcher for White Rectangle at the top
            AddStyle(HwcnCommonCommandStyles.FormHeaderEyeCatcher | HwcnCommonCommandStyles.Expandable |
                     HwcnCommonCommandStyles.Home | HwcnCommonCommandStyles.HomeButton);
            AddActivateDynamicBehaviourCallback(ActivateDynamicBehaviour);
            AddDeactivateDynamicBehaviourCallback(DeactivateDynamicBehaviour);
        }

        /// <summary>
        /// Rebuilds every row container from scratch; it runs at construction and again from
        /// NotificationHandler whenever a flag attribute changes.
        /// </summary>
        public void LoadAddressProperties()
        {
            Selection filteredSelection = GetFilteredSelection(m_ConfigObject.CoreObject);
            var slotStatus = GetSlotStatus(m_ConfigObject.CoreObject);

            m_AddressOverviewManager = new AddressOverviewManager(m_ConfigObject, GeneralUtilities.GetWorkingContext(m_ConfigObject), m_ConfigObject);
            IList<AddressDetails> addressDetailsCollection = m_AddressOverviewManager.GetAddressDetails();

            // The row names follow the "Row" + index scheme used in AddPropertyAddapters. Rows
            // are removed for as long as the next index is still present.
            if (PropertyAdapterNames.Count() != 0)
            {
                // Example: after a previous load of three rows, Row0 to Row2 are removed and the
                // loop stops at the missing Row3.
                for (int counter = 0; PropertyAdapterNames.Contains("Row" + counter); counter++)
                {
                    RemovePropertyAdapter("Row" + counter);

                }
            }

            TypePnDp whichPNDPFilterIsNeeded = m_AddressOverviewManager.GetWhichPNDPFilterIsNeeded();
            // The filtered list is always computed, but it is used only when at least one filter
            // flag is set.
            IList<AddressDetails> filteredAddressDetailsCollection = m_AddressOverviewManager.FilterAddressDetails(addressDetailsCollection, filteredSelection, whichPNDPFilterIsNeeded);

            // A selection that converts to 0 means no filter flag is set, so the unfiltered list
            // is shown.
            AddPropertyAddapters((int)filteredSelection == 0 ? addressDetailsCollection : filteredAddressDetailsCollection, slotStatus);

            // The manager serves only this load, so its notification subscription is released as
            // soon as the rows are built.
            m_AddressOverviewManager.UnSubscribeHwcnNotification();
        }

        /// <summary>
        /// Row names are contiguous from Row0 in list order, which the removal loop in
        /// LoadAddressProperties relies on to find every old row.
        /// </summary>
        private void AddPropertyAddapters(IList<AddressDetails> addressDetailsCollection, bool isSlotSelected)
        {
            for (int counter = 0; counter < addressDetailsCollection.Count; counter++)
            {
                AddressDetails addressDetails = addressDetailsCollection[counter];

                AddressOverviewPropertyContainer addressPropertyContainer = new AddressOverviewPropertyContainer(((IConfigObject)m_ConfigObject).ConfigObject, addressDetails);
                AddPropertyContainer(addressPropertyContainer, "Row" + counter, addressDetails.CoreObject);
				
				// With slot status off, each row drops its Slot adapter. ToList takes a snapshot
				// of the names so that removing an adapter does not alter the sequence being
				// enumerated.
				if (!isSlotSelected)
                {
                    foreach (string propertyAdapterName in addressPropertyContainer.PropertyAdapterNames.ToList())
                    {
                        if (propertyAdapterName == "Slot")
                        {
                            addressPropertyContainer.RemovePropertyAdapter(propertyAdapterName);
                        }
                    }
                }
            }
        }

        private void ActivateDynamicBehaviour(ICoreObject hardwareObject)
        {
            m_FilterNotificationId = SubscribeNotification(hardwareObject);
        }

        private void DeactivateDynamicBehaviour(ICoreObject hardwareObject)
        {
            UnsubscribeNotfications(m_FilterNotificationId);
        }

        private IHwcnNotification SubscribeNotification(ICoreObject hardwareObject)
        {
            // Attribute changes on the hardware object are routed to NotificationHandler; the
            // null-conditional call yields null when the facade is not loaded as HwcnBasicsFacade.
            return (GeneralUtilities.GetWorkingContext(hardwareObject).DlcManager.Load(typeof(HwcnBasicsFacade).FullName) as HwcnBasicsFacade)?.SubscribeHwcnNotification(Siemens.Automation.ObjectFrame.Notification.NotificationType.ModelChangedCore, Siemens.Automation.ObjectFrame.Notification.ModelChangeTypes.Attribute, hardwareObject, NotificationHandler);
        }

        private void UnsubscribeNotfications(IHwcnNotification notificationId)
        {
            if (notificationId != null)
                notificationId.Unsubscribe();
        }

        private void NotificationHandler(Siemens.Automation.ObjectFrame.Notification.NotificationType notificationType, IObjectChangesHwcn objectChanges)
        {
            // Only core model changes are handled, and only a change to one of the four flag
            // attributes triggers a full reload; any other attribute change is ignored.
            if (notificationType != Siemens.Automation.ObjectFrame.Notification.NotificationType.ModelChangedCore)
                return;
            var affectedAttributes = objectChanges.GetChangedAttributes();

            if (IsFilterChanged(affectedAttributes))
            {
                LoadAddressProperties();
            }
        }

        private bool IsFilterChanged(IEnumerable<IAttributeChangeHwcn> affectedAttributes)
        {
			return affectedAttributes.Any(affectedAttribute => affectedAttribute.AttributeName.Equals(m_FilterInputAttributeName) || affectedAttribute.AttributeName.Equals(m_FilterOutPutAttributeName) ||
                    affectedAttribute.AttributeName.Equals(m_FilterAddressGapAttributeName)||affectedAttribute.AttributeName.Equals(m_SlotStatusAttributeName));
        }

        private Selection GetFilteredSelection(ICoreObject affectedModule)
        {
            // The result is the sum of the enum values of each flag that is set, and with none set
            // it stays Selection.None. The slot flag is read separately because it controls the
            // Slot column, not which rows are shown.
            Selection filteredSelection = Selection.None;
            bool filterInputSelection;
            CoreAttributeAccess.GetAttribute(affectedModule, m_FilterInputAttributeName, typeof(Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData).FullName, out filterInputSelection);
            if (filterInputSelection)
                filteredSelection = filteredSelection + (int) Selection.InputOnly;
            bool filterOutputSeletion;
            CoreAttributeAccess.GetAttribute(affectedModule, m_FilterOutPutAttributeName, typeof(Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData).FullName, out filterOutputSeletion);
            if (filterOutputSeletion)
                filteredSelection = filteredSelection + (int) Selection.OutputOnly;
            bool filterAddressGapsSelection;
            CoreAttributeAccess.GetAttribute(affectedModule, m_FilterAddressGapAttributeName , typeof(Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData).FullName, out filterAddressGapsSelection);
            if (filterAddressGapsSelection)
                filteredSelection = filteredSelection + (int)Selection.AddressGaps;
            return filteredSelection;
        }
        private bool GetSlotStatus(ICoreObject affectedModule)
        {
            bool slotStatusSelection;
            CoreAttributeAccess.GetAttribute(affectedModule, m_SlotStatusAttributeName, typeof(Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData).FullName, out slotStatusSelection);
            return slotStatusSelection;
        }

    }
}
