using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.ObjectFrame.Utilities;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.OOP;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Fingerprints.Invalidation;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.Invalidation
{
	#region Interpretation: general fingerprint
	/// <summary>
	/// T318319: is responsible for invalidation of the general fingerprints in interpretation (BRIVOBEX and so far.)
	///	This class listens to different notifications regarding attribute changes and removal of the given
	/// general fingerprinted objects.
	/// This are implementation blocks FC/FB/OB/DB, declaration blocks TypeFB and TypeDB and methods that
	///	belong to a class.
	///	For the class itself there is a special invalidation service since the class is not a general fingerprinted object
	/// itself and only the internal attributes are important to decide to invalidate descendants general
	///	fingerprintcontainer or not.
	/// </summary>
	internal sealed class GeneralFingerprintInvalidator : IFingerprintInvalidator
	{
		#region Public Methods

		/// <summary>
		/// Properties whose change clears the general fingerprint; this must match the properties
		/// added in CreateCompleteDescriptor, or changes are either not delivered or not acted on.
		/// </summary>
		private readonly IPropertyDescription[] m_ObservedAttributes; private readonly IIecplObjectNotificationService m_IecplNotificationService;  // pl/interface service which is also used by the controls!
		private readonly FingerprintId m_FingerprintToInvalidate = FingerprintId.General;
		/// <summary>
		/// Subscriptions are added on each startup and closed on shutdown; the list is cleared
		/// after closing, so closed entries do not stay in it.
		/// </summary>
		private readonly List<ISubscription> m_ObjectSubscribtions = new List<ISubscription>();

		/// <summary>
		/// Creates a invalidator which reacts on changes of the observed block attributes. 
		/// </summary>
		/// <param name="iecplObjectNotificationService">the notification service used to subscribe to the model changes.</param>
		internal GeneralFingerprintInvalidator(IIecplObjectNotificationService iecplObjectNotificationService)
		{
			m_IecplNotificationService = iecplObjectNotificationService ?? throw new ArgumentNullException("iecplObjectNotificationService", "The parameter must not be NULL!");
			m_ObservedAttributes = new IPropertyDescription[] {
				IecplProperty.Name,
				IecplProperty.LoadRelevantModified,
				IecplProperty.Language,
				IecplProperty.Address,
				IecplProperty.AutoNumber,
				IecplProperty.OnlySymbolicAccess
			};
		}
		#endregion

		#region IFingerprintInvalidator Members
		void IFingerprintInvalidator.Startup()
		{
			this.InitializeFromNotificationService();
		}
		void IFingerprintInvalidator.Shutdown()
		{
			this.Unsubscribe();
		}

		/// <summary>
		/// Closes existing subscriptions before subscribing again, so a repeated startup does not
		/// leave two live subscriptions.
		/// </summary>
		private void InitializeFromNotificationService()
		{
			this.Unsubscribe();
			if (m_IecplNotificationService != null)
			{
				INotificationDescriptor modelChangedDescriptor = this.CreateCompleteDescriptor(NotificationType.LocalModelChanged);
				m_ObjectSubscribtions.Add(m_IecplNotificationService.Subscribe(modelChangedDescriptor, GeneralFingerprintInvalidator.TypeIDsToSubscribeTo, OnObjectChanged));
			}
		}

		/// <summary>
		/// A new array is built on every access; adding a block type here is enough to watch it.
		/// </summary>
		private static TypeId[] TypeIDsToSubscribeTo => new TypeId[] {
			CodeBlockData.TypeId,
			DataBlockData.TypeId,
			UserTypeData.TypeId,
			SystemDatatypeData.TypeId,
			FunctionBlockTemplateData.TypeId,
			GeneralBlockSourceData.TypeId,
			ClassData.TypeId,
			MethodData.TypeId
		};

		private void Unsubscribe()
		{
			foreach (ISubscription subscription in m_ObjectSubscribtions)
			{
				subscription.Close();
			}
			m_ObjectSubscribtions.Clear();
		}

		/// <summary>
		/// Objects with no core object or no fingerprint container are skipped without error.
		/// </summary>
		private void OnObjectChanged(IObjectChanges<IIECPLObject> obj)
		{
			foreach (IObjectChange<IIECPLObject> objectChange in obj.GetObjectChanges())
			{
				IIECPLObject changedObject = objectChange.ChangedObject;

				if (this.IsRelevantAttributeChange(obj.GetChangedProperties(changedObject)))
				{
					IFingerprintContainer? fpContainer = changedObject.CoreObject?.GetService<IFingerprintContainer>();
					fpContainer?.InvalidateFingerprint(m_FingerprintToInvalidate);
				}
			}
		}

		/// <summary>
		/// Compares by property id, so any one observed property among the changes is enough; an
		/// empty change list yields false.
		/// </summary>
		private bool IsRelevantAttributeChange(IEnumerable<IObjectPropertyChange<IIECPLObject>> allAttributeChanges)
		{
			foreach (IObjectPropertyChange<IIECPLObject> objectPropertyChange in allAttributeChanges)
			{
				int attributeID = objectPropertyChange.ChangedProperty.PropertyId;
				if (m_ObservedAttributes.Any(attr => attr.PropertyId == attributeID))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The descriptor asks for the same six properties as the observed list so that their
		/// changes reach OnObjectChanged.
		/// </summary>
		private INotificationDescriptor CreateCompleteDescriptor(NotificationType type)
		{
			INotificationDescriptor descriptor = m_IecplNotificationService.Create(type)
									  .AddProperty(IecplProperty.Name)
									  .AddProperty(IecplProperty.LoadRelevantModified)
									  .AddProperty(IecplProperty.Language)
									  .AddProperty(IecplProperty.Address)
									  .AddProperty(IecplProperty.AutoNumber)
									  .AddProperty(IecplProperty.OnlySymbolicAccess);

			return descriptor;
		}
		#endregion
	}
	#endregion

	#region Interpretation: general fingerprint
	/// <summary>
	/// T318319: see comment of class GeneralFingerprintInvalidator.
	/// </summary>
	internal class GeneralFingerprintInvalidatorFactory : AbstractDlc, IFingerprintInvalidatorFactory
	{
		/// <summary>
		/// The service is looked up once from the working context on first use and then shared by
		/// all invalidators this factory creates.
		/// </summary>
		private IIecplObjectNotificationService? m_IecplObjectNotificationService;
		// pl/interface service which is also used by the controls!
		private IIecplObjectNotificationService IecplObjectNotificationService => m_IecplObjectNotificationService ?? (m_IecplObjectNotificationService = WorkingContextExtensionFacade.Instance.GetCommonService<IIecplObjectNotificationService>(WorkingContext));

		/// <summary>
		/// The core context is only checked for null; the invalidator itself depends on the shared
		/// notification service.
		/// </summary>
		IFingerprintInvalidator IFingerprintInvalidatorFactory.CreateInvalidator(ICoreContext coreContext)
		{
			if (coreContext == null)
			{
				throw new ArgumentNullException(nameof(coreContext));
			}
			return new GeneralFingerprintInvalidator(this.IecplObjectNotificationService);
		}
	}
	#endregion
}
