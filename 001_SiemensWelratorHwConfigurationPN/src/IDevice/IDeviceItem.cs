/*
 * Represents one transfer-area row of an IDevice address-mapping table and supplies a property
 * adapter for each table column. Each row holds up to three adapter-data objects (length, local
 * start address, remote start address), each binding a cell to an address container or, failing
 * that, to the local virtual submodule's range attributes. Cell setters write into the underlying
 * attributes, then revalidate every cell of the row and, for type, direction and name changes, ask
 * the controller to rebuild the tree node. Undo-time attribute and object-change events reload or
 * revalidate these adapters. Dispose detaches all event subscriptions the row and its adapter data
 * created.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Welrator.HwConfiguration.BusinessLogic;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.UploadProxy;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.IsochronMode.Grid;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNVirtualDevice;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using ObjectChangedEventArgs = Siemens.Welrator.HwConfiguration.Basics.Basics.ObjectChangedEventArgs;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping;
using IoType = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.IoType;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{
	/// <summary>
	/// Callers pass an item to GetPropertyAdapter once per column; several column adapters are
	/// cached in fields so later direction changes and revalidation reach the same instances the
	/// table shows.
	/// </summary>
	[CLSCompliant(false)]
	internal sealed class IDeviceItem : IAddressMapItem, IDisposable, IEnvironmentalReadOnlyStatePropagator
	{
		#region fields
		/// <summary>
		/// Start-address cell data for the local address container; null when the row was built
		/// without a local interface.
		/// </summary>
		private IDeviceItemAdapterData m_LocalAddressData;
		/// <summary>
		/// Start-address cell data for the remote address container; preferred over the local data
		/// wherever both exist (see AvailablePreferredAddressData).
		/// </summary>
		private IDeviceItemAdapterData m_RemoteAddressData;
		/// <summary>
		/// Length cell data; always created, bound to the local container, else the remote one,
		/// else the local virtual submodule's range attributes.
		/// </summary>
		private IDeviceItemAdapterData m_LengthData;
		/// <summary>
		/// Owning table controller; used for config lookups, possible type elements, row index and
		/// tree-node rebuilding, and set to null on Dispose.
		/// </summary>
		private IDeviceAddressMapController m_IDeviceAddressMapController;
		private IAddressMapItemUtils m_AddressMapItemUtils;
		private PnIDeviceModel m_IDeviceModel;
		private IConfigObject m_LocalVirtualSubmodule;
		/// <summary>
		/// Unit suffixes appended to the length cell's display text by
		/// IDeviceItemAdapterData.GetHandler.
		/// </summary>
		private static readonly MultiLanguageString m_MStringBytes = new MultiLanguageString("Heading_AddressMapping_Byte", typeof(PNFunctions));
		private static readonly MultiLanguageString m_MStringWords = new MultiLanguageString("Heading_AddressMapping_Word", typeof(PNFunctions));
		/// <summary>
		/// Optional callback asked first for every column; a non-null adapter it returns bypasses
		/// the built-in column switch.
		/// </summary>
		private GetCustomPropertyAdapterCallback m_GetCustomPropertyAdapterCallback;
		/// <summary>
		/// Last adapter returned by the custom callback, kept so ReValidateAllThinPropertyAdapters
		/// can revalidate it if it is a ThinPropertyAdapter.
		/// </summary>
		private IPropertyAdapter m_CustomPropertyAdapter;
		/// <summary>
		/// Type description of the row, resolved from the AMCommunicationType attribute in the
		/// constructor and replaced after a successful user type change.
		/// </summary>
		private CommunicationClientData m_CommunicationClientData;
		/// <summary>
		/// Cached adapter for the type column, created lazily once and unsubscribed in Dispose.
		/// </summary>
		private IPropertyAdapter m_TypeAdapter;
		/// <summary>
		/// Direction cell adapter; replaced on every request for the arrow column and required by
		/// ChangeCommunicationDirection.
		/// </summary>
		private PropertyAdapterBase m_DirectionAdapter;
		/// <summary>
		/// Set once in the constructor from the shared-device info of the local submodule; gates
		/// the partner column and the shared wrapper on the external address column.
		/// </summary>
		private readonly bool m_DeviceItemCanBeShared;

		#endregion fields

		#region properties

		/// <summary>
		/// Set from outside; when true, GetPropertyAdapter wraps cells read-only and
		/// ChangeCommunicationDirection does nothing.
		/// </summary>
		public bool IsEnvironmentalReadOnly { get; set; }

		/// <summary>
		/// True for the subslot and shared-subslot models; used for position numbers and passed to
		/// naming and type-change helpers.
		/// </summary>
		private bool UseSubslot
		{
			get { return m_IDeviceModel == PnIDeviceModel.SubslotModel || m_IDeviceModel == PnIDeviceModel.SharedSubslotModel; }
		}

		private bool HasRemoteAddressData
		{
			get { return m_RemoteAddressData != null; }
		}

		/// <summary>
		/// Submodule the direction and type cells bind to: the addressee of the preferred address
		/// data when any exists, otherwise the local virtual submodule.
		/// </summary>
		private IConfigObject VirtualSubmoduleToBind
		{
			get
			{
				if (IsAddressDataAvailable)
				{
					return AvailablePreferredAddressData.IDeviceItemAddressInterface.GetAddresseeConfigObject(true);
				}
				return m_LocalVirtualSubmodule;
			}
		}

		/// <summary>
		/// False only when the row has neither a local nor a remote address container, i.e. it is
		/// backed solely by the local submodule's range attributes.
		/// </summary>
		private bool IsAddressDataAvailable
		{
			get
			{
				if (m_RemoteAddressData == null && m_LocalAddressData == null)
				{
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Remote data wins over local data; null when neither exists, so callers check
		/// IsAddressDataAvailable or null first.
		/// </summary>
		private IDeviceItemAdapterData AvailablePreferredAddressData
		{
			get { return m_RemoteAddressData ?? m_LocalAddressData; }
		}

		#endregion properties

		#region inner classes

		/// <summary>
		/// Parses the edited length text into a byte count for the length cell, so users may type a
		/// value in either unit shown by GetHandler.
		/// </summary>
		private class TransferAreaLengthConverter : System.ComponentModel.Int16Converter
		{
			private readonly IAddressMapItemUtils m_AddressMapItemUtils;

			#region constructors ...

			/// <summary>
			/// Requires the utility object used to parse number and unit from the edited text; a
			/// null argument throws at once.
			/// </summary>
			public TransferAreaLengthConverter(IAddressMapItemUtils addressMapUtils)
			{
				if (addressMapUtils == null)
				{
					throw new ArgumentNullException("addressMapUtils");
				}

				m_AddressMapItemUtils = addressMapUtils;
			}
			#endregion constructors ...

			/// <summary>
			/// A null value yields -1, which PropertyValidateValue and SetHandler treat as invalid
			/// or empty.
			/// </summary>
			public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
			{
				if (value == null) return -1;

				// Number and unit are read separately from the same input; negative numbers skip
				// the unit scaling and pass through unchanged.
				short result = m_AddressMapItemUtils.GetFirstNumberFromString(value);
				int unit = m_AddressMapItemUtils.GetUnitFromString(value);
				// Unit 1 doubles the number, e.g. 4 becomes 8, mirroring GetHandler, which halves
				// the stored value when word units apply.
				if (result >= 0 && unit == 1)
				{
					//use bytes
					result = (short)(result * 2);
				}
				return result;
			}
		}
		#endregion inner classes

		/// <summary>
		/// Represents an IDevice item. This item either has two address data objects for direct connections (local and remote address)
		/// or contains one address data for a connection via relations.
		/// </summary>
		private class IDeviceItemAdapterData : IDisposable
		{
			/// <summary>
			/// Shared parser for address strings and numbers, handed in by the owning row.
			/// </summary>
			private readonly IAddressMapItemUtils m_AddressMapItemUtils;

			#region IDeviceItemAdapterData

			internal ThinPropertyAdapter IDeviceItemThinPropertyAdapter
			{
				get { return m_ThinPropertyAdapter; }
			}

			internal IPropertyAdapter IDeviceItemXddPropertyAdapter
			{
				get { return m_XddPropertyAdapter; }
			}

			internal AddressMappingUtilityAddressAttribute IDeviceItemAddressAttribute
			{
				get { return m_AddressAttribute; }
			}

			internal IPropertyContainer IDeviceItemAddressInterface
			{
				get { return m_addressInterface; }
			}

			internal IDeviceItem IDeviceItemContainer
			{
				get { return m_Container; }
			}

			internal IConfigBase VirtualSubmodule
			{
				get { return m_VirtualSubmodule; }
			}

		    /// <summary>
		    /// Adapter the table cell actually binds to; its get, set and validate calls are routed
		    /// to this object's handlers and ultimately to the XDD adapter.
		    /// </summary>
		    private ThinPropertyAdapter m_ThinPropertyAdapter;
			/// <summary>
			/// Adapter on the underlying attribute that holds the real value; replaced when
			/// ReloadPropertyAdapterOnAddressChange rebinds the cell.
			/// </summary>
			private IPropertyAdapter m_XddPropertyAdapter;
			private readonly AddressMappingUtilityAddressAttribute m_AddressAttribute;
			/// <summary>
			/// Not readonly because ReloadPropertyAdapterOnAddressChange swaps in a newly found
			/// address container.
			/// </summary>
			private IPropertyContainer m_addressInterface;
			private readonly IDeviceItem m_Container;
			/// <summary>
			/// Interface config object of the controller, used to pick word or byte units and to
			/// fire the address-changed command.
			/// </summary>
			private readonly IConfigBase m_PNInterface;
			private readonly IConfigBase m_VirtualSubmodule;

			#endregion IDeviceItemAdapterData

			/// <summary>
			/// With an address container the cell is bound to that container's attribute; without
			/// one, only the length case is wired, to the local submodule's In- or
			/// Out-AddressRangeUI; a start-address cell without a container gets no adapters at
			/// all.
			/// </summary>
			internal IDeviceItemAdapterData(IDeviceItem container, AddressMappingUtilityAddressAttribute addressAttribute, IPropertyContainer addressInterface, IAddressMapItemUtils addressMapItemUtils, IConfigBase pNInterface, IConfigBase localVirtualSubmodule)
			{
				m_AddressMapItemUtils = addressMapItemUtils;
				m_Container = container;
				m_addressInterface = addressInterface;
				m_AddressAttribute = addressAttribute;
				m_PNInterface = pNInterface;

				//when we have no address interface, we have a PROFINET-interface. Therefore we cannot use GetAddresseeConfigObject.
				m_VirtualSubmodule = addressInterface != null ? (IConfigBase)addressInterface.GetAddresseeConfigObject(true) : localVirtualSubmodule.ConfigObject;

                if (addressInterface != null)
                {
                    // The thin adapter copies type, read-only flag and converter from the XDD
                    // adapter so the cell behaves like the underlying attribute while values pass
                    // through this object's handlers.
                    m_ThinPropertyAdapter = new ThinPropertyAdapter(this, m_VirtualSubmodule.ConfigObject.CoreObject);
                    m_XddPropertyAdapter = IDeviceUtility.GetXddPropertyAdapter(m_AddressAttribute, addressInterface);
                    m_ThinPropertyAdapter.SetHandler = SetHandler;
                    m_ThinPropertyAdapter.GetHandler = GetHandler;
                    m_ThinPropertyAdapter.PropertyValidationValidateValue = PropertyValidateValue;
                    m_ThinPropertyAdapter.PropertyType = m_XddPropertyAdapter.PropertyType;
                    m_ThinPropertyAdapter.ReadOnly = m_XddPropertyAdapter.ReadOnly;
                    // Length cells use the word-to-byte converter instead of the attribute's own
                    // converter so word input is stored as bytes.
                    if (addressAttribute == AddressMappingUtilityAddressAttribute.LengthAttribute)
                    {
                        m_ThinPropertyAdapter.TypeConverter = new TransferAreaLengthConverter(m_AddressMapItemUtils);
                    }
                    else
                    {
                        m_ThinPropertyAdapter.TypeConverter = m_XddPropertyAdapter.TypeConverter;
                    }
                    if (m_addressInterface != null)
                    {
                        //data changes like the channel type can alter the address size in bytes. Therefore the length adapter needs to be updated
                        m_VirtualSubmodule.Events.RegisterAttributeChanged("IoTypeStorage", OnIOTypeChanged);

                        //React on StartAddress or Length attribute change
                        m_addressInterface.ObjectChanged += AddressInterface_ObjectChanged;
                    }
                }
                else if (localVirtualSubmodule != null){
                    //case with only length -> a path in a structure which is not expanded
                    if (addressAttribute == AddressMappingUtilityAddressAttribute.LengthAttribute)
                    {
                        m_ThinPropertyAdapter = new ThinPropertyAdapter(this, localVirtualSubmodule.ConfigObject.CoreObject);
                        if (m_ThinPropertyAdapter != null)
                        {
                            // The stored IO type selects which range attribute carries the length:
                            // 1 (also the default when the attribute cannot be read) means
                            // InAddressRangeUI, anything else OutAddressRangeUI.
                            int ioTypeStorage = localVirtualSubmodule.AttributeAccess.GetAnyAttribute("PnVirtualSubmoduleGuiForwardIoTypeStorage", new AttributeAccessCode(), 1);

                            m_XddPropertyAdapter = MDDUtility.GetXddPropertyAdapter((IConfigBase)localVirtualSubmodule, ioTypeStorage == 1 ? "InAddressRangeUI" : "OutAddressRangeUI");
                            m_ThinPropertyAdapter.SetHandler = SetHandler;
                            m_ThinPropertyAdapter.GetHandler = GetHandler;
                            m_ThinPropertyAdapter.PropertyValidationValidateValue = PropertyValidateValue;
                            m_ThinPropertyAdapter.PropertyType = m_XddPropertyAdapter.PropertyType;
                            m_ThinPropertyAdapter.TypeConverter = new TransferAreaLengthConverter(m_AddressMapItemUtils);
                            m_ThinPropertyAdapter.ReadOnly = m_XddPropertyAdapter.ReadOnly;
                            // Unlike the container case, this branch also copies the Enable state
                            // of the range attribute.
                            m_ThinPropertyAdapter.Enable = m_XddPropertyAdapter.Enable;
                        }
                    }
                }
			}

			/// <summary>
			/// Start-address cells show the formatted address string from the container; length
			/// cells show the stored length with a unit; any other attribute returns null.
			/// </summary>
			private object GetHandler(PropertyAdapterBase info)
			{
				switch (m_AddressAttribute)
				{
					case AddressMappingUtilityAddressAttribute.StartAddressAttribute:
					{
						return m_AddressMapItemUtils.GetAddressFormattedString(m_addressInterface, m_VirtualSubmodule.HwcnBasicsFacade.WorkingContext);

					}
					case AddressMappingUtilityAddressAttribute.LengthAttribute:
					{
                        //we do not know the interface up front. is it controller or device
					    bool useWords = IDeviceUtility.CheckWordUnitShouldUse(m_PNInterface.CoreObject, m_VirtualSubmodule);
					    if (useWords)
					    {
					        return string.Format("{0} {1}", Convert.ToInt32(m_XddPropertyAdapter.PropertyValue) / 2, IDeviceItem.m_MStringWords);
					    }
					    return string.Format("{0} {1}", m_XddPropertyAdapter.PropertyValue, IDeviceItem.m_MStringBytes);
					}
				}
				return null;
			}

			/// <summary>
			/// A null value stores -1; a short is stored directly; any other value, such as text
			/// with a unit, is reduced to a number by GetFirstNumberFromString before being written
			/// as a string to the attribute.
			/// </summary>
			private void SetHandler(PropertyAdapterBase adapter, object value)
			{
				short shortValue = -1;
				if (value != null)
				{
					if (value.GetType() == typeof(short))
					{
						shortValue = Convert.ToInt16(value);
					}
					else
					{
						shortValue = m_AddressMapItemUtils.GetFirstNumberFromString(value);
					}
				}
				m_XddPropertyAdapter.PropertyValue = shortValue.ToString();
				// For every communication type other than 1 the address change is forwarded so the
				// address-changed command can react to the new value.
				if (IDeviceItemContainer.CommunicationClientData.Type != 1)
				{
					//communication which uses addresses has changed. we have to inform AMAddressChanged command
					IDeviceUtility.FireAMAddressChangedCommand(IDeviceItemContainer.CommunicationClientData,
						m_PNInterface, m_addressInterface);
				}
				// Revalidation covers all cells of the row because start address, length and
				// direction constrain one another.
				m_Container.ReValidateAllThinPropertyAdapters();
			}

			/// <summary>
			/// Rejects null and anything resolving to a negative number with an invalid-address
			/// error; e.g. "12" parses directly to 12, while an empty string keeps -1 and is
			/// rejected.
			/// </summary>
			private bool PropertyValidateValue(object inputValue, System.ComponentModel.ITypeDescriptorContext typeContext, System.Globalization.CultureInfo cultureInfo, Automation.Basics.DataBinding.IErrorInfo errorInfo)
			{
				if (inputValue == null)
				{
					return false;
				}
				short value = -1;
				var strValue = inputValue.ToString();
				// Only non-numeric text falls back to GetFirstNumberFromString; plain numbers are
				// taken as parsed.
				if (!string.IsNullOrEmpty(strValue) && !short.TryParse(strValue, out value))
				{
					value = m_AddressMapItemUtils.GetFirstNumberFromString(strValue);
				}

				if (value < 0)
				{
					errorInfo.ErrorState = ErrorState.Raw_Errors;
					errorInfo.ErrorDescription = new MultiLanguageString("Msg_ValidationError_InvalidAddressValue", typeof(PNFunctions)).ToString();
					return false;
				}

				// Final validation is delegated to the attribute's own validator; when the XDD
				// adapter is missing or offers no such service the value counts as invalid.
				IPropertyValidateValue adapter = null;
				if (m_XddPropertyAdapter != null)
				{
					adapter = m_XddPropertyAdapter.GetService(typeof(IPropertyValidateValue)) as IPropertyValidateValue;
				}
				return adapter != null && adapter.ValidateValue(value.ToString(), null, System.Globalization.CultureInfo.CurrentCulture, errorInfo);
			}

			/// <summary>
			/// Event handler for changes in the IDeviceItemAdapterData address interface
			/// </summary>
			private void AddressInterface_ObjectChanged(object sender, EventArgs eventArgs)
			{
				// Undo restores StartAddress or Length directly on the container without passing
				// through SetHandler, so the row's cells are revalidated here instead.
				ObjectChangedEventArgs args = eventArgs as ObjectChangedEventArgs;
				if (args == null) return;

				//only undo changes are affected
				if (!args.CreatedDuringUndo) return;

				if (m_Container == null) return;
				if (args.Attribute == "StartAddress" || args.Attribute == "Length")
				{
					m_Container.ReValidateAllThinPropertyAdapters();
				}
			}

			/// <summary>
			/// Only undo-driven IO type changes are handled here; for direct edits
			/// ChangeCommunicationDirection reloads the length data itself.
			/// </summary>
			private void OnIOTypeChanged(object sender, ConfigObjectEventArgs args)
			{
				if (args.CreatedDuringUndo)
				{
					ReloadPropertyAdapterOnAddressChange();
				}
			}
			
			#region IDisposable Members

			/// <summary>
			/// Must run before the row is discarded; otherwise the container and submodule keep
			/// calling into this object through the registered handlers.
			/// </summary>
			public void Dispose()
			{
				if (m_addressInterface != null)
				{
					m_addressInterface.ObjectChanged -= AddressInterface_ObjectChanged;
				}
				if (m_VirtualSubmodule != null)
				{
					m_VirtualSubmodule.Events.UnregisterAttributeChanged("IoTypeStorage", OnIOTypeChanged);
				}
				m_XddPropertyAdapter = null;
				m_ThinPropertyAdapter = null;
			}

			#endregion

			/// <summary>
			/// Does nothing unless both adapters exist. Rebinds to the first checked address of the
			/// virtual submodule when one exists; otherwise binds the length to the In- or
			/// Out-AddressRangeUI attribute chosen by the stored IO type, then refreshes the cell.
			/// </summary>
			internal void ReloadPropertyAdapterOnAddressChange()
			{
				if (m_ThinPropertyAdapter != null && m_XddPropertyAdapter != null)
				{
					IPropertyContainer addressContainer = m_VirtualSubmodule.CoreObject.GetAllAddressesChecked().FirstOrDefault();
					IPropertyAdapter newXddPropertyAdapter = null;
					if (addressContainer != null)
					{
						// The object-change subscription moves to the new container only when an
						// old one was subscribed, so there is never more than one subscription per
						// object.
						if (m_addressInterface != null)
						{
							m_addressInterface.ObjectChanged -= AddressInterface_ObjectChanged;
							addressContainer.ObjectChanged += AddressInterface_ObjectChanged;
						}
						m_addressInterface = addressContainer;
						m_ThinPropertyAdapter.CoreObject = m_VirtualSubmodule.ConfigObject.CoreObject;
						newXddPropertyAdapter = IDeviceUtility.GetXddPropertyAdapter(m_AddressAttribute, addressContainer);
						m_XddPropertyAdapter = newXddPropertyAdapter;
					}
					else
					{
						//special case with only length, because a path in an unexpanded struct is shown
						string ioTypeStorageAttributeName = m_VirtualSubmodule.AttributeAccess.GetAnyAttribute("PnVirtualSubmoduleGuiForwardIoTypeStorage", new AttributeAccessCode(), 1) == 1 ? "InAddressRangeUI" : "OutAddressRangeUI";
						newXddPropertyAdapter = MDDUtility.GetXddPropertyAdapter(m_VirtualSubmodule, ioTypeStorageAttributeName);
						m_XddPropertyAdapter = newXddPropertyAdapter;
					}
					// The length cell keeps its word-to-byte converter; other cells take the
					// converter of the underlying attribute.
					if (m_AddressAttribute != AddressMappingUtilityAddressAttribute.LengthAttribute)
					{
						m_ThinPropertyAdapter.TypeConverter = m_XddPropertyAdapter.TypeConverter;
					}
					m_ThinPropertyAdapter.Refresh(PropertyChangedReason.All, true);
				}
			}
		}

		#region constructors

		/// <summary>
		/// The local virtual submodule must be non-null because its core object is read
		/// unconditionally for the shared-device check. The utility and controller fields are
		/// assigned first since the adapter-data objects below take them as arguments.
		/// </summary>
		public IDeviceItem(GetCustomPropertyAdapterCallback getCustomPropertyAdapterCallback, IPropertyContainer localAddressInterface, IPropertyContainer remoteAddressInterface, IDeviceAddressMapController iAddressMapController, PnIDeviceModel IDeviceModel, IConfigBase localVirtualSubmodule)
		{
			// Length comes from the local container when present, else from the remote one; with
			// neither, the length data falls back to the local submodule's range attributes.
			IPropertyContainer lengthAddressInterface = localAddressInterface ?? remoteAddressInterface;
			m_AddressMapItemUtils = new AddressMapItemUtils(iAddressMapController.IDeviceReference);
			m_IDeviceAddressMapController = iAddressMapController;
			m_LengthData = new IDeviceItemAdapterData(this, AddressMappingUtilityAddressAttribute.LengthAttribute, lengthAddressInterface, m_AddressMapItemUtils, m_IDeviceAddressMapController.ConfigObject, localVirtualSubmodule);
			if (localAddressInterface != null)
			{
				// Start-address data objects are passed no local submodule because they are only
				// created with a container.
				m_LocalAddressData = new IDeviceItemAdapterData(this, AddressMappingUtilityAddressAttribute.StartAddressAttribute, localAddressInterface, m_AddressMapItemUtils, m_IDeviceAddressMapController.ConfigObject, null);
			}
			if (remoteAddressInterface != null)
			{
				m_RemoteAddressData = new IDeviceItemAdapterData(this, AddressMappingUtilityAddressAttribute.StartAddressAttribute, remoteAddressInterface, m_AddressMapItemUtils, m_IDeviceAddressMapController.ConfigObject, null);
			}
			m_LocalVirtualSubmodule = (IConfigObject)localVirtualSubmodule;
			m_DeviceItemCanBeShared = IntegratedSharedIAndIoDeviceService.GetSharedDeviceInfo(localVirtualSubmodule.ConfigObject.CoreObject).IsIntegratedSharedIDeviceCapable;
			m_GetCustomPropertyAdapterCallback = getCustomPropertyAdapterCallback;
			// The communication type is read from the local submodule when a local container
			// exists, from the remote addressee when only a remote container exists, otherwise
			// again from the local submodule; the attribute default is 0.
			if (localAddressInterface != null)
			{
				int communicationType = localVirtualSubmodule.AttributeAccess.GetAnyAttribute("AMCommunicationType", new AttributeAccessCode(), 0);
				m_CommunicationClientData = AddressMappingUtility.GetCommunicationClientData(m_IDeviceAddressMapController.AddressMapController.PossibleTypeElements, communicationType);
				m_LocalVirtualSubmodule = (IConfigObject)localVirtualSubmodule;
			}
			else if (remoteAddressInterface != null)
			{
				int communicationType = remoteAddressInterface.GetAddresseeConfigObject(true).AttributeAccess.GetAnyAttribute("AMCommunicationType", new AttributeAccessCode(), 0);
				m_CommunicationClientData = AddressMappingUtility.GetCommunicationClientData(m_IDeviceAddressMapController.AddressMapController.PossibleTypeElements, communicationType);
			}
			else
			{
				int communicationType = m_LocalVirtualSubmodule.AttributeAccess.GetAnyAttribute("AMCommunicationType", new AttributeAccessCode(), 0);
				m_CommunicationClientData = AddressMappingUtility.GetCommunicationClientData(m_IDeviceAddressMapController.AddressMapController.PossibleTypeElements, communicationType);
			}
			m_IDeviceModel = IDeviceModel;
		}

		#endregion constructors

		/// <summary>
		/// A new controller is built on each call; the column adapter is not cached.
		/// </summary>
		private IPropertyAdapter GetPropertyAdapterForIsochronMode(IConfigBase virtualSubmodule)
		{
			IsochronModeController isochronModeController = new IsochronModeController(virtualSubmodule);
			return isochronModeController.PropertyAdapter;
		}

		private IPropertyAdapter GetPropertyAdapterForSharedAccessForRemotePartner(IConfigBase virtualSubmodule)
		{
			SharedAccessForRemotePartnerController sharedController = new SharedAccessForRemotePartnerController(virtualSubmodule);
			return sharedController.PropertyAdapter;
		}

		/// <summary>
		/// Built once and cached; if no submodule can be bound, an empty adapter is returned
		/// uncached so the next call tries again.
		/// </summary>
		private IPropertyAdapter GetPropertyAdapterForType()
		{
			if (m_TypeAdapter == null)
			{
				if (VirtualSubmoduleToBind == null) //one device item consistency issue
				{
					return GetEmptyAdapter();
				}

				//TypeElements need not contains user visible types only device signature needed type!
				List<string> possibleTypeElements = AddressMappingUtility.GetListOfPossibleTypeElements(m_IDeviceAddressMapController.AddressMapController.PossibleTypeElements);

				//set the AMAllowTypeChange attribute allways to readonly, because type change should only possible, if the comboboxentries were changed. The comboboxentries should only changed, if the interface changes ( e.g. CIM-Exchange).
				bool allowTypeChange = VirtualSubmoduleToBind.AttributeAccess.GetAnyAttribute("AMAllowTypeChange", new AttributeAccessCode(), false);
				// Type change stays read-only unless the submodule allows it and the current type
				// is user projectable.
				if (allowTypeChange && !CommunicationClientData.UserProjectable) allowTypeChange = false;

				string actualType = CommunicationClientData.TypeName.ToString();

				//we could have no xdd for this type. e.g. for a default slot with no submodule inserted in IDeviceXDD
				if (!CommunicationClientData.UserProjectable)
				{
					// Bug 620514, we have changed the IDevice signature class. The mapping of the new ID58HU1063 Slot iS Empty Extension to D Input extension doesn't work.
					// See also this bug in combination comment from 21.10.2013, and ExtensionSignatureClass.Xml
					// In VirtualSubmoduleAttributes.Xml is the attribute AMCommunicationType changed from ID to 65 ( es empty ) to 67 ( Output )
					possibleTypeElements.Add(actualType);
				}

				m_TypeAdapter = m_AddressMapItemUtils.CreateTypePropertyAdapter("Type", typeof (string), allowTypeChange, actualType, possibleTypeElements);
				m_TypeAdapter.PropertyChanged += TypeAdapterValueChanged;
			}

			return m_TypeAdapter;
		}

		/// <summary>
		/// Event handler for combobox changes in the Type editable combo
		/// </summary>
		private void TypeAdapterValueChanged(object sender, PropertyAdapterUpdateEventArgs args)
		{
			// Ignores read-only adapters and any change not made by the user, so refreshes and
			// programmatic updates never trigger a type change.
			IPropertyAdapter adpt = sender as IPropertyAdapter;

			if (adpt == null || adpt.ReadOnly) return;

			if (args.PropertyChangedReason == PropertyChangedReason.User)
			{
				// Changed by user
				CommunicationClientData data = AddressMappingUtility.GetCommunicationClientData(m_IDeviceAddressMapController.AddressMapController.PossibleTypeElements, (adpt.PropertyValue).ToString());

				// The new type is only adopted, and the tree node rebuilt, when changing the
				// submodule's type succeeds; otherwise the stored client data stays as it was.
				if (IDeviceUtility.ChangeTypeOfVirtualSubmodule(m_CommunicationClientData,
                    data,
                    //Warning: IDeviceReference is a proxy if the device is unused and a real device object if the device is used!
                    IDeviceUtility.GetIAcfIDevice(m_IDeviceAddressMapController.IDeviceReference),
				        UseSubslot,
				        GetIntPositionNumber(),
                        //Parameter not mandatory
				        m_LocalVirtualSubmodule.ConfigObject.HwcnBasicsFacade))
				{
					m_CommunicationClientData = data;
					m_IDeviceAddressMapController.RecreateTreeNode(this, TransferAreaName, true);
				}
			}
		}

        /// <summary>
        /// Supplies undo descriptions for edits of the name, address, direction and length cells,
        /// keyed by the property names set in CreatePropertyAdapter; a null command or unknown name
        /// yields "default" texts.
        /// </summary>
        private void IDeviceItemDescriptionProvider(IPropertyAdapter propertyAdapter, ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            if (command == null)
            {
                simpleDescription = "default";
                detailedDescription = "default";
                tooltipText = "default";
                return;
            }

            switch (propertyAdapter.PropertyName)
            {
                case "Name":
                {
                    simpleDescription = new MultiLanguageString("Undo_Rename", typeof(PNFunctions), new MultiLanguageString("Heading_TransferArea", typeof(PnVirtualDeviceDialogController)).ToString(),
                                                                                            command.Arguments["Value"]);
                    detailedDescription = "ReturnDetailedDescription";
                    tooltipText = "ReturnTooltipText";
                    return;
                }
                // FirstAddress is the name given to the external (remote) start-address cell,
                // hence the remote-address heading.
                case "FirstAddress":
                {
                    simpleDescription = new MultiLanguageString("Undo_Modify", typeof(PNFunctions), //"Modify '{0}' from '{1}' in device '{2}'",
                                      new MultiLanguageString("Heading_RemoteAddress", typeof (PnVirtualDeviceDialogController)).ToString(),
                                      Common.Utility.GetResourceString("Undo_IDeviceTransferArea"),
                                      Siemens.Welrator.HwConfiguration.Basics.Utilities.AttributeUtilities.GetName(this.m_LocalVirtualSubmodule));
                    detailedDescription = "ReturnDetailedDescription";
                    tooltipText = "ReturnTooltipText";
                    return;
                }
                // SecondAddress is the name given to the internal (local) start-address cell,
                // hence the local-address heading.
                case "SecondAddress":
                {
                    simpleDescription = new MultiLanguageString("Undo_Modify", typeof(PNFunctions), //"Modify '{0}' from '{1}' in device '{2}'",
                                      new MultiLanguageString("Heading_LocalAddress", typeof(PnVirtualDeviceDialogController)).ToString(),
                                      Common.Utility.GetResourceString("Undo_IDeviceTransferArea"),
                                      Siemens.Welrator.HwConfiguration.Basics.Utilities.AttributeUtilities.GetName(this.m_LocalVirtualSubmodule));
                    detailedDescription = "ReturnDetailedDescription";
                    tooltipText = "ReturnTooltipText";
                    return;
                }
                case "IoType":
                {
                    simpleDescription = new MultiLanguageString("Undo_Modify", typeof(PNFunctions), //"Modify '{0}' from '{1}' in device '{2}'", 
                                      new MultiLanguageString("Heading_DataDirection", typeof(PnVirtualDeviceDialogController)).ToString(),
                                      Common.Utility.GetResourceString("Undo_IDeviceTransferArea"),
                                      Siemens.Welrator.HwConfiguration.Basics.Utilities.AttributeUtilities.GetName(this.m_LocalVirtualSubmodule));
                    detailedDescription = "ReturnDetailedDescription";
                    tooltipText = "ReturnTooltipText";
                    return;
                }
                case "Length":
                {
                    simpleDescription = new MultiLanguageString("Undo_Modify", typeof(PNFunctions), //"Modify '{0}' from '{1}' in device '{2}'", 
                                      new MultiLanguageString("Heading_AddressLength", typeof(PnVirtualDeviceDialogController)).ToString(),
                                      Common.Utility.GetResourceString("Undo_IDeviceTransferArea"),
                                      Siemens.Welrator.HwConfiguration.Basics.Utilities.AttributeUtilities.GetName(this.m_LocalVirtualSubmodule));
                    detailedDescription = "ReturnDetailedDescription";
                    tooltipText = "ReturnTooltipText";
                    return;
                }
                default:
                {
                    simpleDescription = "default";
                    detailedDescription = "default";
                    tooltipText = "default";
                    return;
                }
            }
        }

		/// <summary>
		/// With address containers the IO type is written on the bound submodule; without them it
		/// is written to the forward IO type of the local submodule and the length is carried
		/// across.
		/// </summary>
		private void SetHandlerIOType(PropertyAdapterBase adapter, object propertyValue)
		{
			IoType ioType = AddressMappingUtility.GetIoTypeFromArrowDirection((AddressMapColumnSetup.ArrowDirection)propertyValue, HasRemoteAddressData);
			if (IsAddressDataAvailable)
			{
				VirtualSubmoduleToBind.AttributeAccess.SetAnyAttribute("IoType", Convert.ToInt32(ioType));
				return;
			}

			AttributeAccessCode accessCode = m_LocalVirtualSubmodule.AttributeAccess.SetAnyAttribute("PnVirtualSubmoduleGuiForwardIoType", Convert.ToInt32(ioType));
			// On success the length moves from the old direction's range attribute to the new one,
			// e.g. switching to Input copies OutAddressRangeUI (0 if unreadable) into
			// InAddressRangeUI; the old attribute is left unchanged.
			if (accessCode.IsOkay)
			{
				//the length moves from the previous direction to the new one
				int length = m_LocalVirtualSubmodule.AttributeAccess.GetAnyAttribute(ioType == IoType.Input ? "OutAddressRangeUI" : "InAddressRangeUI", accessCode, 0);
				m_LocalVirtualSubmodule.AttributeAccess.SetAnyAttribute(ioType == IoType.Input ? "InAddressRangeUI" : "OutAddressRangeUI", length);
			}
		}

		/// <summary>
		/// The remote container's IO type is used as is; the local container's or the submodule's
		/// forward IO type goes through InvertIOType. Only Output gives the left arrow; Input,
		/// InputOutput and the default give right.
		/// </summary>
		private object GetArrowDirection(PropertyAdapterBase adapter)
		{
			AddressMapColumnSetup.ArrowDirection direction = AddressMapColumnSetup.ArrowDirection.Right;
			IoType ioType = default(IoType);
			if (m_RemoteAddressData != null)
			{
				ioType = m_RemoteAddressData.IDeviceItemAddressInterface.GetIoType();
			}
			else if (m_LocalAddressData != null)
			{
				ioType = IDeviceUtility.InvertIOType(m_LocalAddressData.IDeviceItemAddressInterface.GetIoType());
			}
			else if (m_LocalVirtualSubmodule != null)
			{
				ioType = IDeviceUtility.InvertIOType((IoType)m_LocalVirtualSubmodule.AttributeAccess.GetAnyAttribute<int>("PnVirtualSubmoduleGuiForwardIoType", new AttributeAccessCode(), 0));
			}

			if (ioType == IoType.Output)
			{
				direction = AddressMapColumnSetup.ArrowDirection.Left;
			}
			return direction;
		}

		/// <summary>
		/// Order matters: the shared-device wrapper goes on first and the read-only wrapper
		/// outermost, so environmental read-only applies to the shared-wrapped cell as well.
		/// </summary>
		public IPropertyAdapter GetPropertyAdapter(AddressMapColumnSetup.ColumnIds columnId)
		{
			IPropertyAdapter adapter = CreatePropertyAdapter(columnId);
			adapter = ExtendForSharedIDeviceDisabledStateIfSupported(columnId, adapter);
			return PropagateEnvironmentalReadOnlyState(adapter);
		}

		/// <summary>
		/// Wraps the adapter read-only only when the row is environmentally read-only, the cell is
		/// not a single-choice combo and it is not already a read-only wrapper.
		/// </summary>
		private IPropertyAdapter PropagateEnvironmentalReadOnlyState(IPropertyAdapter adapter)
		{
			IPropertyAdapter toReturn = adapter;

            if (!IsComboboxWithOneItem(adapter) &&        //Don't make comboboxes with one item read only!
                IsEnvironmentalReadOnly &&               //IDevice item is environmental read only
			    !(adapter is IBLPropertyAdapterReadOnlyWrapper)) //avoiding multiple wrapping by multiple get calls
			{
				toReturn = new BLPropertyAdapterReadOnlyWrapper(adapter);
			}
			return toReturn;
		}

	    /// <summary>
	    /// Single-choice combos are detected through the converter's standard values; adapters
	    /// without a converter, or whose converter returns null, do not count.
	    /// </summary>
	    private bool IsComboboxWithOneItem(IPropertyAdapter adapter)
	    {
            if (adapter.TypeConverter == null) return false;
            var standardValues = adapter.TypeConverter.GetStandardValues();
	        return standardValues != null && standardValues.Count == 1;
	    }

	    /// <summary>
	    /// The custom callback gets first refusal with the local and remote containers; only when
	    /// it returns null does the column switch below supply the standard adapter.
	    /// </summary>
	    private IPropertyAdapter CreatePropertyAdapter(AddressMapColumnSetup.ColumnIds columnId)
		{
			if (m_GetCustomPropertyAdapterCallback != null)
			{
				IPropertyAdapter adapter = m_GetCustomPropertyAdapterCallback(columnId,
					m_LocalAddressData != null ? m_LocalAddressData.IDeviceItemAddressInterface : null,
					m_RemoteAddressData != null ? m_RemoteAddressData.IDeviceItemAddressInterface : null);

				if (adapter != null)
				{
					return m_CustomPropertyAdapter = adapter;
				}
			}

			switch (columnId)
			{
				case AddressMapColumnSetup.ColumnIds.Name:
					// The name cell is created anew on each call and observes the Name attribute
					// so it refreshes when the name changes elsewhere.
					ThinPropertyAdapter thinPropertyAdapter = new ThinPropertyAdapter(this, m_LocalVirtualSubmodule.ConfigObject.CoreObject);
					thinPropertyAdapter.Enable = true;
					thinPropertyAdapter.PropertyName = "Name";
					thinPropertyAdapter.PropertyType = typeof(string);
					thinPropertyAdapter.SetHandler = SetHandlerTransferAreaName;
					thinPropertyAdapter.GetHandler = GetHandlerTransferAreaName;
					thinPropertyAdapter.DescriptionProvider = IDeviceItemDescriptionProvider;
					thinPropertyAdapter.AttributesToObserve = new string[] { "Name" };

					if (m_IDeviceAddressMapController != null)
					{
						//AMCommunicationType and name is read only?
						if (AddressMappingUtility.IsAMCommunicationReadOnly(m_IDeviceAddressMapController.ConfigObject) || AddressMappingUtility.IsReadonlyAttribute("Name", m_LengthData.VirtualSubmodule.ConfigObject,
						                                                                                                                                    m_IDeviceAddressMapController.ConfigObject, m_CommunicationClientData))
						{
							thinPropertyAdapter.ReadOnly = true;
						}
					}

					return thinPropertyAdapter;
				case AddressMapColumnSetup.ColumnIds.InterfaceType:
					return GetPropertyAdapterForType();
				case AddressMapColumnSetup.ColumnIds.ArrowDirection:
					return GetPropertyAdapterForCommunicationDirection();
				case AddressMapColumnSetup.ColumnIds.ExternalStartAddress:
					// The external column shows the remote start address; rows without a remote
					// container get an empty cell.
					if (m_RemoteAddressData != null)
					{
						thinPropertyAdapter = m_RemoteAddressData.IDeviceItemThinPropertyAdapter;
						thinPropertyAdapter.PropertyName = "FirstAddress";
						thinPropertyAdapter.DescriptionProvider = IDeviceItemDescriptionProvider;
						// The cached adapter is shared across calls, so once it has been made
						// read-only the flag is not re-evaluated here.
						if (!thinPropertyAdapter.ReadOnly)
						{
							thinPropertyAdapter.ReadOnly = EvaluateAddressPropertyAdapterReadOnlyFlag(m_RemoteAddressData != null ? m_RemoteAddressData.IDeviceItemXddPropertyAdapter : null);
						}
                        return thinPropertyAdapter;
					}
					return GetEmptyAdapter();
				case AddressMapColumnSetup.ColumnIds.InternalStartAddress:
					// The internal column shows the local start address; rows without a local
					// container get an empty cell.
					if (m_LocalAddressData != null)
					{
						thinPropertyAdapter = m_LocalAddressData.IDeviceItemThinPropertyAdapter;
						thinPropertyAdapter.PropertyName = "SecondAddress";
						thinPropertyAdapter.DescriptionProvider = IDeviceItemDescriptionProvider;
						if (!thinPropertyAdapter.ReadOnly)
						{
							thinPropertyAdapter.ReadOnly = EvaluateAddressPropertyAdapterReadOnlyFlag(m_LocalAddressData != null ? m_LocalAddressData.IDeviceItemXddPropertyAdapter : null);
						}
                        return thinPropertyAdapter;
					}
					return GetEmptyAdapter();
				case AddressMapColumnSetup.ColumnIds.TransferAreaLength:
					//this code should be identical to the code from IDeviceItemSubmoduleWrapper
					if (IDeviceUtility.BelongsToProxyDevice(m_LocalVirtualSubmodule) &&
						IDeviceUtility.IsAssignedOutsideProject(m_LocalVirtualSubmodule))
					{
						return GetEmptyAdapter();
					}
					return GetPropertyAdapterForLength();
				case AddressMapColumnSetup.ColumnIds.Comment:
				case AddressMapColumnSetup.ColumnIds.IntUse:
					return GetEmptyAdapter();
				case AddressMapColumnSetup.ColumnIds.IsochronMode:
					return GetPropertyAdapterForIsochronMode(m_LocalVirtualSubmodule.ConfigObject);
			    case AddressMapColumnSetup.ColumnIds.SharedRelatedPartner:
			        return GetPartnerAdapter();
			    default:
					return GetEmptyAdapter();
			}
		}

        /// <summary>
        /// Rows that cannot be shared get an empty partner cell; others get a fresh shared-access
        /// adapter for the local submodule.
        /// </summary>
        private IPropertyAdapter GetPartnerAdapter()
		{
            if (!m_DeviceItemCanBeShared)
            {
                IPropertyAdapter propertyAdapter = GetEmptyAdapter();
                return propertyAdapter;
            }
            return GetPropertyAdapterForSharedAccessForRemotePartner(m_LocalVirtualSubmodule.ConfigObject);
		}

		/// <summary>
		/// Only the external start-address column of a shareable row is wrapped, coupling it to the
		/// partner adapter; all other columns pass through unchanged.
		/// </summary>
		private IPropertyAdapter ExtendForSharedIDeviceDisabledStateIfSupported(AddressMapColumnSetup.ColumnIds columnId, IPropertyAdapter adapter)
		{
			if (!m_DeviceItemCanBeShared)
			{
				return adapter;
			}
		    if (columnId == AddressMapColumnSetup.ColumnIds.ExternalStartAddress)
		    {
                //The wrapper is also used for the inverted address items
                return new SharedIDeviceDisabledPropertyAdapterWrapper(adapter, GetPartnerAdapter(), true);
            }
            return adapter;
		}

		/// <summary>
		/// Requires the direction adapter to exist, i.e. the arrow column must have been requested
		/// first. The arrow is inverted, the length data is rebound to its new range, every cell is
		/// revalidated and the tree node is rebuilt.
		/// </summary>
		public void ChangeCommunicationDirection()
		{
			if (IsEnvironmentalReadOnly)
			{
				return;
			}

			AddressMapColumnSetup.ArrowDirection newDirection = AddressMappingUtility.InvertArrowDirection((AddressMapColumnSetup.ArrowDirection)m_DirectionAdapter.PropertyValue);
			m_DirectionAdapter.PropertyValue = newDirection;
			if (m_LengthData != null)
			{
				m_LengthData.ReloadPropertyAdapterOnAddressChange();
			}
			ReValidateAllThinPropertyAdapters();
			m_IDeviceAddressMapController.RecreateTreeNode(this, TransferAreaName, true);
		}

		/// <summary>
		/// Empty when the row has no local submodule, which includes after Dispose.
		/// </summary>
		public string TransferAreaName
		{
			get
			{
				if (m_LocalVirtualSubmodule == null)
				{
					return string.Empty;
				}
				return m_LocalVirtualSubmodule.AttributeAccess.GetAnyAttribute("Name", new AttributeAccessCode(), string.Empty);
			}
		}

		public CommunicationClientData CommunicationClientData
		{
			get { return m_CommunicationClientData; }
		}

		public bool IsRemoved { get; set; }

		public string ColumnSlotNumber
		{
			get { return GetIntPositionNumber().ToString(); }
		}

		/// <summary>
		/// Sort key: with address containers it is derived from the preferred container's position;
		/// otherwise it equals the shown slot number.
		/// </summary>
		public int UniqueSlotNumber
		{
			get
			{
				if (m_LocalAddressData != null || m_RemoteAddressData != null)
				{
					return IDeviceUtility.GetPositionNumberOfAddressPC(AvailablePreferredAddressData.IDeviceItemAddressInterface, UseSubslot);
				}
				return GetIntPositionNumber();
			}
		}

		/// <summary>
		/// Only a row whose submodule is InputOutput cannot change direction; the submodule is the
		/// preferred container's addressee or, without containers, the local submodule.
		/// </summary>
		public bool SupportsCommunicationDirectionChange
		{
			get
			{
				IConfigBase virtualSubmodule = null;
				if (m_RemoteAddressData == null && m_LocalAddressData == null)
				{
					virtualSubmodule = m_LocalVirtualSubmodule.ConfigObject;
				}
				else
				{
					virtualSubmodule = (IConfigBase)AvailablePreferredAddressData.IDeviceItemAddressInterface.GetAddresseeConfigObject(true);
				}

				if (IDeviceUtility.GetIoType(virtualSubmodule) == IoType.InputOutput)
				{
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Checks whether the opposite IO type still has free address space for this row's length;
		/// Input and Output swap, other types are checked unchanged. Rows without address
		/// containers always pass.
		/// </summary>
		public bool CanRegisterInvertedAddress(ref string errorMsg)
		{
			if (m_LocalAddressData != null || m_RemoteAddressData != null)
			{
				IConfigBase virtualSubmodule = (IConfigBase)AvailablePreferredAddressData.IDeviceItemAddressInterface.GetAddresseeConfigObject(true);
				IoType invertedIoType = IDeviceUtility.GetIoType(virtualSubmodule);
				if (invertedIoType == IoType.Input)
				{
					invertedIoType = IoType.Output;
				}
				else if (invertedIoType == IoType.Output)
				{
					invertedIoType = IoType.Input;
				}

				IMethodData methodData = virtualSubmodule.ConfigObject.HwcnBasicsFacade.CreateMethodData();
				methodData.Name = "LogicalAddressesCheckFreeRange";
				methodData.Arguments["IoType"] = invertedIoType;
				// The range check works in bits, e.g. a 4-byte area asks for 32 free bits.
				methodData.Arguments["BitLength"] = IDeviceUtility.GetByteLength(virtualSubmodule) * 8;
				// Only a successful call that reports no free range fails the check; if the call
				// itself fails, the row is accepted.
				if (virtualSubmodule.BaseActions.CallMethod(methodData) && !(bool)methodData.ReturnValue)
				{
					// The message shows the submodule name, the inverted type and the length text
					// as currently displayed by the length cell.
					errorMsg = new MultiLanguageString("Msg_ValidationErrorAddressRangeCrowded", typeof(PNFunctions),
						Siemens.Welrator.HwConfiguration.Basics.Utilities.AttributeUtilities.GetName(virtualSubmodule),
						invertedIoType.ToString(),
						m_LengthData.IDeviceItemThinPropertyAdapter.PropertyValue.ToString()).ToString();
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Disposes each adapter-data object so their container and submodule subscriptions end,
		/// and detaches the type adapter handler; the row must not be used afterwards.
		/// </summary>
		public void Dispose()
		{
			m_AddressMapItemUtils = null;
			if (m_IDeviceAddressMapController != null)
			{
				m_IDeviceAddressMapController = null;
			}
			m_LocalVirtualSubmodule = null;
			if (m_LocalAddressData != null)
			{
				m_LocalAddressData.Dispose();
				m_LocalAddressData = null;
			}
			if (m_RemoteAddressData != null)
			{
				m_RemoteAddressData.Dispose();
				m_RemoteAddressData = null;
			}
			if (m_LengthData != null)
			{
				m_LengthData.Dispose();
				m_LengthData = null;
			}
			if (m_TypeAdapter != null)
			{
				m_TypeAdapter.PropertyChanged -= TypeAdapterValueChanged;
				m_TypeAdapter = null;
			}
			m_DirectionAdapter = null;
			m_CustomPropertyAdapter = null;
		}

		/// <summary>
		/// An address cell is read-only when the controller's communication is read-only or the
		/// underlying attribute adapter is read-only.
		/// </summary>
		private bool EvaluateAddressPropertyAdapterReadOnlyFlag(IPropertyAdapter address)
		{
			return (m_IDeviceAddressMapController != null && AddressMappingUtility.IsAMCommunicationReadOnly(m_IDeviceAddressMapController.ConfigObject))
				|| (address != null && address.ReadOnly);
		}

		/// <summary>
		/// A new direction adapter is created on each request and replaces the cached one, bound to
		/// the parent of the bound submodule; ChangeCommunicationDirection always uses the latest.
		/// </summary>
		private IPropertyAdapter GetPropertyAdapterForCommunicationDirection()
		{
			m_DirectionAdapter = new ArrowPropertyAdapter(VirtualSubmoduleToBind.LinkAccess.ParentObject.CoreObject)
			{
				GetHandler = GetArrowDirection,
				SetHandler = SetHandlerIOType
			};
			return m_DirectionAdapter;
		}

		/// <summary>
		/// Returns the shared length adapter; with address containers its read-only flag is
		/// recomputed on every call from the In- or Out-AddressRangeUI attribute.
		/// </summary>
		private IPropertyAdapter GetPropertyAdapterForLength()
		{
			ThinPropertyAdapter thinPropertyAdapter = m_LengthData.IDeviceItemThinPropertyAdapter;
			thinPropertyAdapter.DescriptionProvider = IDeviceItemDescriptionProvider;
			if (m_LocalAddressData != null || m_RemoteAddressData != null)
			{
				thinPropertyAdapter.PropertyName = "Length";

				string lengthReadOnlyAttributeName;

				// Here the local container is preferred over the remote one, unlike
				// AvailablePreferredAddressData.
				if ((m_LocalAddressData ?? m_RemoteAddressData).IDeviceItemAddressInterface.GetIoType() == IoType.Input)
				{
					lengthReadOnlyAttributeName = "InAddressRangeUI";
				}
				else
				{
					lengthReadOnlyAttributeName = "OutAddressRangeUI";
				}

				IConfigBase confObjectForLength = null;
				if (m_IDeviceAddressMapController != null)
				{
					confObjectForLength = m_IDeviceAddressMapController.ConfigObject;
				}
				// Bug 607634:
				// The evaluation will now be based on the remaining attributes 
				// instead of the interface concerned, because during the conversion
				// the secondary interface is not (yet) available.
				thinPropertyAdapter.ReadOnly = AddressMappingUtility.IsReadonlyAttribute(lengthReadOnlyAttributeName, m_LengthData.VirtualSubmodule.ConfigObject,
					confObjectForLength, m_CommunicationClientData);
			}

		    // Lengths of items whose device interface submodule is a system HMI are always
		    // read-only, overriding the result above.
		    var sub = Siemens.Welrator.HwConfiguration.Basics.Utilities.Subtype.IsSystemHMI(Siemens.Welrator.HwConfiguration.PNFunctions.Common.PnNavigationUtility.GetDeviceInterfaceSubmoduleOfVirtualDeviceItem(m_LocalVirtualSubmodule.ConfigObject));
			if (sub)
			{
				thinPropertyAdapter.ReadOnly = true;
			}

			return thinPropertyAdapter;
		}

		/// <summary>
		/// Reads the name through the adapter's owner, so it returns an empty string when the owner
		/// is not a row.
		/// </summary>
		private object GetHandlerTransferAreaName(IPropertyAdapter adapter)
		{
			if (adapter == null) throw new ArgumentNullException("adapter");

			IDeviceItem item = adapter.PropertyOwner != null ? adapter.PropertyOwner as IDeviceItem : null;
			if (item != null)
			{
				return item.TransferAreaName;
			}
			else
			{
				return String.Empty;
			}
		}

		/// <summary>
		/// A null value is ignored; the row is revalidated and its tree node rebuilt only when the
		/// name was actually set.
		/// </summary>
		private void SetHandlerTransferAreaName(PropertyAdapterBase adapter, object propertyValue)
		{
			if (adapter == null) throw new ArgumentNullException("adapter");

			if (propertyValue == null) { return; }

			//Hardware core name
			if (IDeviceUtility.SetTransferAreaName(m_LocalVirtualSubmodule, propertyValue, UseSubslot))
			{
				adapter.ReValidate();
				if (m_IDeviceAddressMapController != null)
				{
					m_IDeviceAddressMapController.RecreateTreeNode(this, TransferAreaName, false);
				}
			}
		}

        /// <summary>
        /// With a submodule, from the local field or the preferred container's addressee, the
        /// position comes from the virtual submodule position. Otherwise the row's table index is
        /// offset: in a subslot model index 3 gives 1003, otherwise 4.
        /// </summary>
        private int GetIntPositionNumber()
        {
            //using a submodule or a structure item?
            IConfigObject virtualSubmodule = m_LocalVirtualSubmodule;     //submodule
            if (virtualSubmodule == null)
            {
                virtualSubmodule = AvailablePreferredAddressData?.IDeviceItemAddressInterface?.GetAddresseeConfigObject(true);
            }
            
            if (virtualSubmodule != null)
            {
                //column "Slot number", here the two return values are equal: the interface submodule number
                //"UniqueSlotNumber" is also slot number used for sorting, here the returned numers are shifted. Internal interface with addresses
                //is sorted directly behind the interface and before the next interface.
                return VirtualObjectsUtility.GetVirtualSubmodulePosition(m_LocalVirtualSubmodule, m_IDeviceModel);
            }
            //a projected point from a Structure, here is the nextDeviceItem-Position!
            int deviceItemOffset = UseSubslot ? 1000 : 1;
            return deviceItemOffset + m_IDeviceAddressMapController.AddressMapController.IndexOfIAddressMapItem(this);
        }

        /// <summary>
        /// Revalidates every cell adapter the row has handed out or cached: length, both start
        /// addresses, direction and a thin custom adapter.
        /// </summary>
        private void ReValidateAllThinPropertyAdapters()
        {
            if (m_LengthData != null)
            {
                m_LengthData.IDeviceItemThinPropertyAdapter.ReValidate();
            }
            if (m_RemoteAddressData != null)
            {
                m_RemoteAddressData.IDeviceItemThinPropertyAdapter.ReValidate();
            }
            if (m_LocalAddressData != null)
            {
                m_LocalAddressData.IDeviceItemThinPropertyAdapter.ReValidate();
            }
            if (m_DirectionAdapter != null)
            {
                m_DirectionAdapter.ReValidate();
            }
            var propertyAdapter = m_CustomPropertyAdapter as ThinPropertyAdapter;
            propertyAdapter?.ReValidate();
        }

		/// <summary>
		/// A fresh placeholder adapter with no owner, used for columns that do not apply to this
		/// row.
		/// </summary>
		private static ThinPropertyAdapter GetEmptyAdapter()
		{
			return new ThinPropertyAdapter(null);
		}
	}
}
