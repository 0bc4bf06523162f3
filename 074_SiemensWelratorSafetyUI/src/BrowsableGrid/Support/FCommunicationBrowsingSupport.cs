/*
 * Keeps the grid's collection of F-communication rows in step with the communications of the
 * F-CPU. The constructor subscribes to create and delete notifications for F-communications and
 * fills the collection. It adds one empty placeholder row unless UMAC read-only mode is active,
 * then exposes the collection to the grid through a read-only wrapper. Each later notification,
 * while the F-CPU is valid, invalidates the default sorter's source order and runs the same sync:
 * remove rows of invalid communications, add rows for new ones, report telemetry, and reapply the
 * current sorter. Dispose ends the subscription and releases the read-only state provider.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Browsing.Wrappers;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Automation.FrameApplication.BrowsableGridSupport.ViewData;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.UI.BrowsableGrid.Sorter;
using Siemens.Welrator.Safety.Telemetry;
using Siemens.Welrator.Safety.Telemetry.Dto;
using FCommunication = global::Siemens.Welrator.Safety.Model.FCommunication;

namespace Siemens.Welrator.Safety.UI.BrowsableGrid.Support
{
	/// <summary>
	/// Delivers BrowsableGrid specific functionalities.
	/// </summary>
	internal class FCommunicationBrowsingSupport : BrowsableCollection, IBrowsingSupport
	{
		private readonly DefaultFCommunicationSorter m_DefaultFCommunicationSorter;
		private NotificationId? m_DeleteCreateEventFCommunication;
		private IBrowsableProvider m_BrowsableProvider;
        private readonly IFCommunicationSelectionProvider m_FCommunicationSelectionProvider;
        private readonly IAccessControlTelemetry m_AccessControlTelemetry;
		private readonly FCommunicationReadOnlyStateProvider m_ReadOnlyProvider;

	    public ISafetyView SafetyView { get; }
        public IFCpu FCpu => this.SafetyView.FCpu.ValueOrThrow<IFCpu>();

        public FCommunicationBrowsingSupport(
			ISafetyView safetyView,
			DefaultFCommunicationSorter defaultFCommunicationSorter,
			IFCommunicationSelectionProvider fCommunicationSelectionProvider,
			IAccessControlTelemetry accessControlTelemetry)
		{
			if (safetyView == null)
			{
				throw new ArgumentNullException(nameof (safetyView));
			}
			if (defaultFCommunicationSorter == null)
			{
				throw new ArgumentNullException(nameof (defaultFCommunicationSorter));
			}
			if (fCommunicationSelectionProvider == null)
			{
				throw new ArgumentNullException(nameof (fCommunicationSelectionProvider));
			}
			this.SafetyView = safetyView;
			m_DefaultFCommunicationSorter = defaultFCommunicationSorter;
			m_FCommunicationSelectionProvider = fCommunicationSelectionProvider;
			m_AccessControlTelemetry = accessControlTelemetry;
            this.RegisterFCommunicationEvents();
            this.UpdateFCommunicationBrowsables();
            // The empty row is added only here, once, after the first sync. Syncs leave it alone
            // because it is not an IFCommunicationBrowsable, so OfType filters it out.
            if (!this.SafetyView.SafetyUmacUI.IsUmacReadOnlyActive)
				base.Add(this.CreateEmptyRowBrowsable());
            // The state provider is created in both modes, but only the non-UMAC wrapper uses it;
            // Dispose releases it either way.
            m_ReadOnlyProvider = new FCommunicationReadOnlyStateProvider(this.SafetyView.FastCommissioningModeChangedNotificator, this.SafetyView.FailsafeOnlineService);
			this.RootObjects = this.SafetyView.SafetyUmacUI.IsUmacReadOnlyActive ? ReadOnlyBrowsableCollectionWrapperFactory.CreateAlwaysReadOnly(this) : ReadOnlyBrowsableCollectionWrapperFactory.CreateReadOnlyStateProviderBased(this, m_ReadOnlyProvider);
		}

		/// <summary>
		/// Applies the sorter to the collection now and stores it on the provider, so later syncs
		/// reapply the same sorter through ApplySorter.
		/// </summary>
		public void SetSorter(IBrowsingSorter sorter)
		{
			base.ApplySorter(sorter);
            this.BrowsableProvider.Sorter = sorter;
		}

		/// <summary>
		/// Filters are accepted but have no effect.
		/// </summary>
		public void SetFilter(IBrowsingFilter filter)
		{
		}

		public IBrowsableCollection RootObjects { get; }

		public ViewDataStructure ViewDataStructure
		{
			get
			{
				return ViewDataStructure.Standard;
			}
		}

		public IBrowsableProvider BrowsableProvider
		{
			get
			{
				// Created on first access and reused afterwards; SetSorter and ApplySorter both go
				// through it for the sorter.
				return this.m_BrowsableProvider ?? (this.m_BrowsableProvider = new StandardBrowsableProvider((IBrowsableProviderInfo) this.SafetyView.GenericBrowser, BrowsableCollectionBehavior.UseRelationLookup));
			}
		}

		private IBrowsable CreateEmptyRowBrowsable()
		{
			return (IBrowsable) new FCommunicationEmptyRowBrowsable(this);
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			// Unsubscribing and disposing the read-only provider happen only on an explicit
			// dispose, after the base class has been disposed.
			if (!disposing)
				return;
            this.UnregisterFCommunicationEvents();
			m_ReadOnlyProvider.Dispose();
		}

		private void UpdateFCommunicationBrowsables()
		{
			this.SuspendEvents();
			this.RemoveBrowsablesOfDeletedCommunications();
			this.CreateBrowsablesForAddedCommunications();
			this.ResumeEvents();
            this.ApplySorter();
        }

        private void ApplySorter()
        {
            base.ApplySorter(this.BrowsableProvider.Sorter);
        }

        private void CreateBrowsablesForAddedCommunications()
		{
			// Both sets use the communications' own equality, so a communication gets a new row
			// only if no existing row refers to it.
			HashSet<IFCommunication> fcommunications = new HashSet<IFCommunication>(this.FCpu.FCommunications);
			HashSet<IFCommunication> source = new HashSet<IFCommunication>((IEnumerable<IFCommunication>) Enumerable.Select<IFCommunicationBrowsable, IFCommunication>(Enumerable.OfType<IFCommunicationBrowsable>((IEnumerable) this), (Func<IFCommunicationBrowsable, IFCommunication>) (t => t.FCommunication)));
            // Telemetry is reported for every communication of the F-CPU on each sync, for those
            // that already had a row as well as for new ones.
            foreach (IFCommunication fCommunication in fcommunications)
            {
                if (!source.Contains(fCommunication))
                {
                    IFCommunication fcom = fCommunication;
                    base.Add(new FCommunicationBrowsable(this.SafetyView.NotificationService,
                        m_FCommunicationSelectionProvider, fcom, this.SafetyView.PropertyAdapterFactory, this));
                }
                // A link without a UDT reports a length of 0, and the direction flag is true only
                // for a receiving link (the consumer that takes its data from the provider).
                m_AccessControlTelemetry.FlexibleFLinkParametersChanged(new PlcInformation(fCommunication.FCpu.TypeInformation.TargetFamily), new FlexibleFLinkInformation(fCommunication.CommunicationGuid, fCommunication.FCpu.OrderNumber, fCommunication.Direction == Direction.Receive, fCommunication.Timeout,fCommunication.HasUdt ? (int)global::Siemens.Welrator.Safety.Runtime.Communication.FlexibleF_Link.F_Cover.TypeInterfaceExtensions.GetUdtByteLength(fCommunication.Udt.TypeInterface) : 0));
            }
        }

		private void RemoveBrowsablesOfDeletedCommunications()
		{
			// The matching rows are copied to a list first, so the collection is not changed while
			// its own enumeration is running.
			foreach (IFCommunicationBrowsable communicationBrowsable in Enumerable.ToList<IFCommunicationBrowsable>(Enumerable.Where<IFCommunicationBrowsable>(Enumerable.OfType<IFCommunicationBrowsable>((IEnumerable) this), (Func<IFCommunicationBrowsable, bool>) (t => !t.FCommunication.IsValid))))
				base.Remove((IBrowsable) communicationBrowsable);
		}

		private void RegisterFCommunicationEvents()
		{
            m_DeleteCreateEventFCommunication = new NotificationId?(SafetyView.NotificationService.SubscribeNotification(NotificationType.ObjectChanged, ModelChangeTypes.Create | ModelChangeTypes.Delete, FCommunication.TypeId, UpdateFCommunicationGridForCreateOrDeleteEvent));
		}

		private void UnregisterFCommunicationEvents()
		{
		    // Returns early when not subscribed and clears the id after unsubscribing, so repeated
		    // calls do nothing.
		    if (!m_DeleteCreateEventFCommunication.HasValue) return;
		     SafetyView.NotificationService.UnsubscribeNotification(m_DeleteCreateEventFCommunication.Value);
		    m_DeleteCreateEventFCommunication = null;
		}

		private void UpdateFCommunicationGridForCreateOrDeleteEvent(
			NotificationType type,
			ModelChangeTypes changeTypes,
			IModelChanges changes)
		{
			// Notifications that arrive after the F-CPU has become invalid are ignored, and the
			// rows stay as they are.
			if (!this.FCpu.IsValid)
				return;
            // The source order is invalidated before the sync, which ends by reapplying the
            // sorter.
            this.m_DefaultFCommunicationSorter.InvalidateSourceOrder();
            this.UpdateFCommunicationBrowsables();
        }
	}
}
