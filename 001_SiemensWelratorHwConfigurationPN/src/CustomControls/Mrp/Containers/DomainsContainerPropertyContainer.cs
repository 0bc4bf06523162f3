using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Notification;
using Siemens.Welrator.HwConfiguration.BusinessLogic.ModelAccess;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Container;
using Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Mrp.Adapters;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.Basics.CommonInterface;
using Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect._Interface;
using System;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect.Container;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect.Container._Interface;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Mrp.Containers
{
    /// <summary>
    /// A <see cref="IHwcnCommonCommandPropertyContainer"/> type to render row in Domains grid.
    /// </summary>
    internal class DomainsContainerPropertyContainer : PnIoCommonCommandBaseContainer
    {
        #region private fields
        /// <summary>
        /// Initialized core object instance
        /// </summary>
        private readonly ICoreObject s_Domain;
        /// <summary>
        /// Shared with every adapter in this row so that all of them act on the same domain through
        /// the same command target.
        /// </summary>
        private readonly ISubnetCommandTargetBLAspect s_SubnetCommandTargetBLAspect;
        private readonly ISubnetBLAspectContainer s_SubnetBLAspectContainer;

        #endregion


        #region propties

        /// <summary>
        /// True for the trailing "add new" row, which has no domain object behind it.
        /// </summary>
        internal bool IsDummy { get; private set; }
        /// <summary>
        /// Null when the owner is not a DomainsContainerTopLevelPropertyContainer, and the column
        /// labels are then passed as null.
        /// </summary>
        internal DomainsContainerTopLevelPropertyContainer Owner { get; private set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">
        /// The top level control on which the sub control or a sub property of another control is displayed.
        /// </param>
        /// <param name="domain">The MRP_Domain</param>
        /// <param name="isDummy"> Defines the new added empty row</param>

        public DomainsContainerPropertyContainer(IHwcnCommonCommandPropertyContainer owner, ISubnetBLAspectContainer subnetBLAspectContainer, ISubnetCommandTargetBLAspect subnetCommandTargetBLAspect, string nameValue, ICoreObject domain, bool isDummy)

            : base(domain)
        {
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }

            // Name of the domain cannot be null
            if (string.IsNullOrEmpty(nameValue))
            {
                // An empty name is rejected as well, because even the dummy row needs visible
                // text.
                throw new ArgumentNullException("nameValue");
            }

            // If the processing is for creating a new Domain container then core object can be null 
            if (!isDummy && domain == null)
            {
                // Only the dummy row may have a null domain; a real row without a domain is
                // rejected.
                throw new ArgumentNullException("domain");
            }

            Owner = owner as DomainsContainerTopLevelPropertyContainer;
            s_Domain = domain;
            IsDummy = isDummy;
            s_SubnetCommandTargetBLAspect = subnetCommandTargetBLAspect;
            s_SubnetBLAspectContainer = subnetBLAspectContainer;

            AddStyle(HwcnCommonCommandStyles.BottomMarginReductionOnH);

            // Renders the Name of the MRP Domain
            AddNamePropertyAdapter(nameValue);

            // The dummy row shows only its name cell, so it offers no default or delete action for
            // a domain that does not exist yet.
            if (!isDummy)
            {
                AddIsDefaultPropertyAdapter();

                AddDeleteDomainPropertyAdapter();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds the is default property adapter.
        /// </summary>
        private void AddIsDefaultPropertyAdapter()
        {
            MrpIsDefaultPropertyAdapter isDefaultPropertyAdapter = new MrpIsDefaultPropertyAdapter(s_SubnetCommandTargetBLAspect, s_SubnetBLAspectContainer, this, "PnIsDefaultDomain", s_Domain);

            // Each adapter follows the same order: set its internal state, add the label, add the
            // callbacks, subscribe to changes, and then register it.
            isDefaultPropertyAdapter.InitializeInternalObjectState();

            // the label as title is defined in the owned Dialog Domain grid table which implement IHwcnCommonCommandPropertyContainer. So create the object in Domain Grid Container and passed that object down here.
            // Initialize the label name (title) for the column
            isDefaultPropertyAdapter.AddLabel(this.Owner?.IsDefaultDomain);

            isDefaultPropertyAdapter.AddActivateDynamicBehaviourCallback(ActivateDynamicBehaviourAdapter);

            isDefaultPropertyAdapter.AddDeactivateDynamicBehaviourCallback(DeactivateDynamicBehaviourAdapter);

            isDefaultPropertyAdapter.InitializeObjectChangeSubscription();

            this.AddPropertyAdapter(isDefaultPropertyAdapter);
        }

        /// <summary>
        /// Adds the delete domain property adapter.
        /// </summary>
        private void AddDeleteDomainPropertyAdapter()
        {
            MrpDeleteDomainPropertyAdapter deletePropertyAdapter = new MrpDeleteDomainPropertyAdapter(s_SubnetCommandTargetBLAspect, s_SubnetBLAspectContainer, this, "PnDeleteDomain", s_Domain);

            deletePropertyAdapter.InitializeInternalObjectState();

            // Label name for the Delete button column will be loaded from the container
            deletePropertyAdapter.AddLabel(Owner?.DeleteDomain);

            deletePropertyAdapter.AddActivateDynamicBehaviourCallback(ActivateDynamicBehaviourAdapter);

            deletePropertyAdapter.AddDeactivateDynamicBehaviourCallback(DeactivateDynamicBehaviourAdapter);

            deletePropertyAdapter.InitializeObjectChangeSubscription();

            this.AddPropertyAdapter(deletePropertyAdapter);
        }

        /// <summary>
        /// Adds the name property adapter.
        /// </summary>
        /// <param name="name">The name.</param>
        private void AddNamePropertyAdapter(string name)
        {
            MrpDomainNamePropertyAdapter nameAdapter = new MrpDomainNamePropertyAdapter(s_SubnetCommandTargetBLAspect, s_SubnetBLAspectContainer, this, "Name", s_Domain, name);

            //The initialize internal object state needs to be called before any value got set.
            nameAdapter.InitializeInternalObjectState();

            // Initialize the label name (title) for the column
            nameAdapter.AddLabel(Owner?.DomainNameHead);

            nameAdapter.AddActivateDynamicBehaviourCallback(ActivateDynamicBehaviourAdapter);

            nameAdapter.AddDeactivateDynamicBehaviourCallback(DeactivateDynamicBehaviourAdapter);

            nameAdapter.InitializeObjectChangeSubscription();

            this.AddPropertyAdapter(nameAdapter);
        }

        /// <summary>
        /// Notification handler for object change notifications
        /// </summary>
        /// <param name="notificationType">Type of the notification.</param>
        /// <param name="objectChanges">Object change notification.</param>
        protected override void NotificationHandler(NotificationType notificationType, IObjectChangesHwcn objectChanges)
        {
            // Only Name and PnIsDefaultDomain changes are forwarded, and each goes only to the
            // adapter type that shows that attribute.
            if (notificationType == NotificationType.ObjectChanged)
            {
                foreach (IAttributeChangeHwcn attributeChanged in objectChanges.GetChangedAttributes())
                {
                    switch (attributeChanged.AttributeName)
                    {
                        case "Name":
                            SendNotificationToAdapters<MrpDomainNamePropertyAdapter>(objectChanges);
                            break;

                        case "PnIsDefaultDomain":
                            SendNotificationToAdapters<MrpIsDefaultPropertyAdapter>(objectChanges);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Calls the notify to specific adapter
        /// </summary>
        /// <typeparam name="T">Type of the Property Adapter to find and notify</typeparam>
        /// <param name="objectChanges">The object changes.</param>
        private void SendNotificationToAdapters<T>(IObjectChangesHwcn objectChanges) where T : HwcnCommonCommandPropertyAdapterBase
        {
            ICoreObject coreObject = objectChanges.GetCoreObject();

            // Changes to core objects that have no registered adapters are ignored.
            if (PropertyAdapterToNotify.ContainsKey(coreObject))
            {
                foreach (var adapter in PropertyAdapterToNotify[coreObject].Item2)
                {
                    if (adapter is T)
                    {
                        // The type test already rules out null here, so the null-conditional call
                        // has no effect.
                        adapter?.NotifyPropertyChange();
                    }
                }
            }
        }

        #endregion
    }
}
