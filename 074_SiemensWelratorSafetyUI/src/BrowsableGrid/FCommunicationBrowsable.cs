using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.UI.BrowsableGrid.Support;
using Siemens.Welrator.Safety.UI.Clipboard;
using Siemens.Welrator.Safety.UI.PropertyAdapter;
using Siemens.Welrator.Safety.UI.PropertyAdapter.Factory;

namespace Siemens.Welrator.Safety.UI.BrowsableGrid
{
	/// <summary>
	/// Row of the F-communications grid for one <see cref="IFCommunication"/>: one property adapter per column
	/// (name, UDT, direction, timeout, UUID as persisted adapters; the send and receive strings depend on the name
	/// and the direction), made by the communication adapter factory.
	/// </summary>
	internal class FCommunicationBrowsable :
		IFCommunicationBrowsable,
		IServiceProvider,
		IBrowsableTypeInfo,
		IDisposable
	{
		private const string TypeNameConstant = "FCommunicationBrowsable";
		private readonly IFCommunicationSelectionProvider m_SelectionProvider;
		private readonly Dictionary<string, CommunicationAdapterBase> m_Adapters;

		public FCommunicationBrowsable(
			INotificationService notificationService,
			IFCommunicationSelectionProvider selectionProvider,
			IFCommunication fCommunication,
			ICommunicationPropertyAdapterFactory propertyAdapterFactory,
			FCommunicationBrowsingSupport browsingSupport)
		{
			m_SelectionProvider = selectionProvider ?? throw new ArgumentNullException(nameof(selectionProvider));
			FCommunication = fCommunication ?? throw new ArgumentNullException(nameof(fCommunication));
			BrowsingSupport = browsingSupport ?? throw new ArgumentNullException(nameof(browsingSupport));
			if (propertyAdapterFactory == null)
			{
				throw new ArgumentNullException(nameof(propertyAdapterFactory));
			}

			var name = propertyAdapterFactory.CreateFailsafePlcCommmunicationPersistenceAdapter<CommunicationNameAdapter>(notificationService, fCommunication);
			var direction = propertyAdapterFactory.CreateFailsafePlcCommmunicationPersistenceAdapter<CommunicationDirectionAdapter>(notificationService, fCommunication);
			m_Adapters = new Dictionary<string, CommunicationAdapterBase>
			{
				[CommunicationAdapterNames.CommunicationNamePropertyAdapter] = name,
				[CommunicationAdapterNames.CommunicationUdtSelectionPropertyAdapter] = propertyAdapterFactory.CreateFailsafePlcCommmunicationPersistenceAdapter<CommunicationFUdtAdapter>(notificationService, fCommunication),
				[CommunicationAdapterNames.CommunicationDirectionPropertyAdapter] = direction,
				[CommunicationAdapterNames.CommunicationTimeoutPropertyAdapter] = propertyAdapterFactory.CreateFailsafePlcCommmunicationPersistenceAdapter<CommunicationTimeoutAdapter>(notificationService, fCommunication),
				[CommunicationAdapterNames.CommunicationUuidPropertyAdapter] = propertyAdapterFactory.CreateFailsafePlcCommmunicationPersistenceAdapter<CommunicationGuidAdapter>(notificationService, fCommunication),
				[CommunicationAdapterNames.CommunicationSendStringPropertyAdapter] = propertyAdapterFactory.CreateDependencyAdapter(browsingSupport.FCpu, name, direction, Direction.Send),
				[CommunicationAdapterNames.CommunicationRcvStringPropertyAdapter] = propertyAdapterFactory.CreateDependencyAdapter(browsingSupport.FCpu, name, direction, Direction.Receive)
			};

			foreach (var adapter in m_Adapters.Values)
			{
				adapter.PropertyChanged += AdapterPropertyChanged;
			}
		}

		public FCommunicationBrowsingSupport BrowsingSupport { get; }

		public IFCommunication FCommunication { get; }

		/// <summary>
		/// New cells in column order on each call.
		/// </summary>
		public IEnumerable<IFCommunicationCell> Cells => FCommunicationColumnSupport.OrderedProperties.Select(t => (IFCommunicationCell)new FCommunicationCell(this, t));

		public bool IsCompleteRowSelected => m_SelectionProvider.IsCompleteRowSelected(this);

		public bool IsCellSelected(IFCommunicationCell cell)
		{
			return m_SelectionProvider.IsCellSelected(cell);
		}

		public bool IsLink => false;

		/// <summary>
		/// A row whose communication was deleted counts as deleted until the browsing support removes it.
		/// </summary>
		public bool IsDeleted => !FCommunication.IsValid;

		public bool SupportsMultiRelationQuery => false;

		public IBrowsableTypeInfo GetBrowsableType()
		{
			return this;
		}

		public IBrowsableCollection GetRelatedObjects(
			string[] relationNames,
			IBrowsingFilter filter,
			IBrowsingSorter sorter,
			string[] preloadAttributes,
			BrowsableCollectionBehavior collectionBehavior)
		{
			return null;
		}

		public string TypeName => TypeNameConstant;

		public IBrowsableTypeInfo[] GetBaseTypes()
		{
			return null;
		}

		public string GetNameOfNameAttribute()
		{
			return CommunicationAdapterNames.CommunicationNamePropertyAdapter;
		}

		public MultiLanguageString GetLocalizedTypeName(bool plural)
		{
			return (MultiLanguageString)TypeNameConstant;
		}

		public MultiLanguageString GetLocalizedAttributeName(string attributeName)
		{
			return (MultiLanguageString)attributeName;
		}

		public ImageResource GetIcon()
		{
			return null;
		}

		/// <summary>
		/// Raised when any column's adapter reports a change.
		/// </summary>
		public event EventHandler ObjectChanged;

		public IList<string> Properties => FCommunicationColumnSupport.OrderedProperties.ToList();

		/// <summary>
		/// The adapter of the column, or null for a column the row does not have.
		/// </summary>
		public IPropertyAdapter this[string name] => name != null && m_Adapters.TryGetValue(name, out var adapter) ? adapter : null;

		/// <summary>
		/// Returns a new clipboard source on each request, as the empty row does.
		/// </summary>
		public object GetService(Type serviceType)
		{
			if (serviceType == typeof(IPropertyContainer) || serviceType == typeof(IBrowsable) || serviceType == typeof(IFCommunicationBrowsable))
				return this;
			if (serviceType == typeof(IClipboardSource))
				return new SAEClipboardSource();
			return null;
		}

		/// <summary>
		/// Disposes the adapters created in the constructor, which this row owns.
		/// </summary>
		public void Dispose()
		{
			foreach (var adapter in m_Adapters.Values)
			{
				adapter.PropertyChanged -= AdapterPropertyChanged;
				adapter.Dispose();
			}
			m_Adapters.Clear();
		}

		private void AdapterPropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
		{
			ObjectChanged?.Invoke(this, EventArgs.Empty);
		}
	}
}
