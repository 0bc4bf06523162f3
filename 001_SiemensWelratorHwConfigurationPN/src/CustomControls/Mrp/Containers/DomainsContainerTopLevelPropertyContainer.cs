/*
 * Builds the MRP domains grid for a subnet: one row container for each domain of the chosen domain
 * type, then one dummy row where a new domain name can be entered. The constructor creates the
 * column headings and the shared subnet aspect container, and then LoadProperties fills the rows.
 * Each row reads its column labels back through this container's heading properties. A
 * notification subscription watches for children added to or removed from the subnet. When a
 * change reports a link change, the grid is rebuilt by disposing and removing every row and
 * loading again, and Dispose clears the rows the same way.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Notification;
using Siemens.Welrator.HwConfiguration.BusinessLogic.BLServices;
using Siemens.Welrator.HwConfiguration.BusinessLogic.ConfigObjFacade;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.BusinessLogic.ModelAccess;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect.SubnetCommandTargetBLService._Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Mrp.Adapters;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect.Container;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect.Container._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Mrp.Containers
{
    /// <summary>
    /// A <see cref="IHwcnCommonCommandPropertyContainer"/> type to render PN Mrp Domains grid.
    /// </summary>
    internal class DomainsContainerTopLevelPropertyContainer : PnIoCommonCommandBaseContainer
    {
        #region Private consts

        /// <summary>
        /// Prefix for row keys. Domain rows are keyed by their index in the domain list, so the
        /// third domain becomes "Row2".
        /// </summary>
        private const string s_Row = "Row";

        /// <summary>
        /// Display name of the dummy row. The row container rejects a null or empty name, so the
        /// dummy row needs a non-empty text.
        /// </summary>
        private const string s_DummyRowText = "<<Add new MRP Domain>>";

        #endregion

        #region Private fields

        /// <summary>
        /// Created once in the constructor from the subnet's core object. Every row receives it, so
        /// all rows read domain data through the same aspect container.
        /// </summary>
        private readonly ISubnetBLAspectContainer s_SubnetBLAspectContainer;
        /// <summary>
        /// This type will be used while creating a domain in the Domain dialog.
        /// </summary>
        private readonly PnDomainType s_pnDomainType;

        #endregion

        #region public properties

        /// <summary>
        /// Read by each row container through its Owner reference when it labels its name, default
        /// and delete columns.
        /// </summary>
        internal MultiLanguageString DomainNameHead => m_DomainNameHead;

        public MultiLanguageString IsDefaultDomain => m_IsDefaultDomain;

        public MultiLanguageString DeleteDomain => m_DeleteDomain;

        #endregion

        #region private variables for multi lingual

        private readonly MultiLanguageString m_DomainNameHead;
        private readonly MultiLanguageString m_IsDefaultDomain;
        private readonly MultiLanguageString m_DeleteDomain;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="subnet">The current subnet.</param>
        public DomainsContainerTopLevelPropertyContainer(IConfigObject subnet, PnDomainType domainType)
        : base(subnet.ConfigObject.CoreObject)
        {
            if (subnet == null)
            {
                throw new ArgumentNullException("subnet");
            }

            // Headings are looked up by resource key in the PNFunctions resources.
            m_DomainNameHead = new MultiLanguageString("Heading_DomainName", typeof(PNFunctions));

            m_IsDefaultDomain = new MultiLanguageString("Heading_DefaultDomainGrid", typeof(PNFunctions));

            m_DeleteDomain = new MultiLanguageString("Heading_DeleteDomainGrid", typeof(PNFunctions));

            // This must be assigned before LoadProperties runs, because LoadProperties reads the
            // domain list through it.
            s_SubnetBLAspectContainer = new SubnetBLAspectContainer(subnet.ConfigObject.CoreObject);
            s_pnDomainType = domainType;

            AddStyle(HwcnCommonCommandStyles.BottomMarginReductionOnH | HwcnCommonCommandStyles.TopMarginReductionOnH);

            // Fills the rows once at construction; later reloads go through RebuildContainer.
            LoadProperties();

            AddActivateDynamicBehaviourCallback(ActivateDynamicBehaviourContainer);

            AddDeactivateDynamicBehaviourCallback(DeactivateDynamicBehaviourContainer);

            this.ObjectChanged += DomainsContainerTopLevelPropertyContainer_ObjectChanged;
        }

        /// <summary>
        /// Subscribes to object change notifications of the hardware object.
        /// </summary>
        protected override IHwcnNotification SubscribeNotification(ICoreObject hardwareObject)
        {
            // Without a hardware object there is nothing to watch, so null is returned and no
            // subscription is made.
            if (hardwareObject == null)
            {
                return null;
            }

            // Loads the basics facade through the working context's DLC manager. If the loaded
            // object is not a HwcnBasicsFacade, the null-conditional call yields null and no
            // subscription is made. Only ChildAdded and ChildRemoved changes on the subnet are
            // routed to NotificationHandler.
            return (hardwareObject.GetWorkingContext()
                .DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.Basics.HwcnBasicsFacade") as HwcnBasicsFacade)
                ?.SubscribeHwcnNotification(NotificationType.ObjectChanged,
                    ModelChangeTypes.ChildAdded | ModelChangeTypes.ChildRemoved, hardwareObject,
                    NotificationHandler);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Removes all PropertyAdapters of the container
        /// </summary>
        private void RemoveAllAdapter()
        {
            // The names are copied into a list so that the loop walks a snapshot while adapters
            // are being removed.
            IList<string> propertyAdapters = this.PropertyAdapterNames.ToList();
            if (propertyAdapters == null)
            {
                return;
            }
            foreach (string adapter in propertyAdapters)
            {
                // A row's value is disposed only if it implements IDisposable; the adapter is
                // removed either way.
                IDisposable propertyAdapter = ((IPropertyAdapter)this.Get(adapter)).PropertyValue as IDisposable;

                if (propertyAdapter != null)
                {
                    propertyAdapter.Dispose();
                }

                this.RemovePropertyAdapter(adapter);
            }
        }

        private void DomainsContainerTopLevelPropertyContainer_ObjectChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Method to reload all the adapters in the container.
        /// </summary>
        private void RebuildContainer()
        {
            // Removing first matters because LoadProperties reuses the same keys (Row0, Row1, and
            // so on), and the old rows would otherwise still hold them.
            RemoveAllAdapter();
            LoadProperties();
        }

        /// <summary>
        /// To set all the Domains in the container
        /// </summary>
        private void LoadProperties()
        {
            // Each NamedValue carries the domain's display name as Name and the domain config
            // object as Value.
            IList<NamedValue> domainContainerList = s_SubnetBLAspectContainer.GetDomainSubnetBLAspect.GetDomainsFromSubnetAsNamedValueList(s_pnDomainType);

            for (int i = 0; i < domainContainerList.Count; i++)
            {
                // Each row gets its own new SubnetCommandTargetBLAspect for this subnet, plus the
                // shared aspect container. The domain core object is taken from the NamedValue's
                // Value when that value is an IConfigBase.
                DomainsContainerPropertyContainer containerPropertyContainer = new
                    DomainsContainerPropertyContainer(this, s_SubnetBLAspectContainer, new SubnetCommandTargetBLAspect(HardwareObject.GetConfigObject(), new DomainCommandTarget(null), PnDomainType.SetAsMedia), (domainContainerList.ElementAt(i).Name).ToString(),
                    (domainContainerList.ElementAt(i).Value as IConfigBase)?.CoreObject, false);

                this.AddPropertyContainer(containerPropertyContainer, s_Row + i.ToString(), (domainContainerList.ElementAt(i).Value as IConfigBase)?.CoreObject);
            }
            // The dummy row is appended after all domain rows, and it is still added when the
            // domain list is empty.
            CreateEmptyRow();
        }

        /// <summary>
        /// Will create one empty row where new domain name can be added by the user.
        /// </summary>
        public void CreateEmptyRow()
        {
            // The dummy key is the count of existing names plus one. For example, with three
            // domain rows counted, the key is "Row4", which cannot clash with Row0 to Row2.
            int rowCount = this.PropertyAdapterNames.ToList().Count;
            DomainsContainerPropertyContainer containerPropertyContainer = new
                    DomainsContainerPropertyContainer(this, s_SubnetBLAspectContainer, new SubnetCommandTargetBLAspect(HardwareObject.GetConfigObject(), new DomainCommandTarget(null), PnDomainType.SetAsMedia), s_DummyRowText, null, true);

            // No core object is passed because the dummy row has no domain; the row container
            // accepts a null domain only when isDummy is true.
            this.AddPropertyContainer(containerPropertyContainer, s_Row + (rowCount + 1).ToString(), null);
        }

        /// <summary>
        /// Notification handler for object change notifications
        /// </summary>
        /// <param name="notificationType">Type of the notification.</param>
        /// <param name="objectChanges">Object change notification.</param>
        protected override void NotificationHandler(NotificationType notificationType, IObjectChangesHwcn objectChanges)
        {
            // The base handling always runs first. A full rebuild follows only for ObjectChanged
            // notifications that report a link change.
            base.NotificationHandler(notificationType, objectChanges);

            if (notificationType == NotificationType.ObjectChanged && objectChanges.IsLinkChanged)
            {
                RebuildContainer();
            }
        }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing"><c>True</c> if managed resource shall be disposed</param>
        protected override void Dispose(bool disposing)
        {
            // Rows are disposed and removed before the base class runs its own cleanup.
            RemoveAllAdapter();

            base.Dispose(disposing);
        }

        #endregion
    }
}
