/*
 * Exposes the execution mode of a block's time-of-day event as an editable property, both for the
 * property grid and for data exchange. The constructor finds the block's time-of-day event through
 * the event manager and builds nine localized choices, and each choice's position is the execution
 * index stored in the event data. Reading goes through PropertyValue, which returns either the
 * choice at the stored index or, when openness mode is active for the prefixed name, an
 * OBExecution value. Writing maps the edited value back to an index and sends it through the
 * command processor. The same mode check switches PropertyType, TypeConverter and SimpleTypes
 * between the two representations.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Resources;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.Openness.ObjectModel;
using Siemens.Automation.Openness.ObjectModel.DataExchange;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;


namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	/// <summary>
	/// The adapter serves as its own type converter, validator, default-value provider and
	/// attribute service, and hands itself out through both GetService methods.
	/// </summary>
	internal sealed class PropertyAdapterTimeOfDayExecution : PropertyAdapterCommonBase, IPropertyAdapterExtend, IAttributeServiceProvider
	{
		private readonly bool m_ReadOnly;
		private bool m_AttributeReadOnly;
		private readonly ICoreObject m_CoreObject;
		private readonly string m_AttributeName;
		/// <summary>
		/// Holds the nine execution choices; it is filled once in the constructor and is never
		/// replaced.
		/// </summary>
		private readonly StandardValuesCollection m_ValueCollection;
		/// <summary>
		/// Prefix joined with the attribute name to form DynamicAttributeNameWithPrefix; it can be
		/// reassigned through AccessPrefix, which changes every prefixed-name comparison below.
		/// </summary>
		private string m_AccessPrefix;
		/// <summary>
		/// Stays null unless the block has exactly one time-of-day event.
		/// </summary>
		private readonly ITimeOfDayEventData m_EventData;
		private TypeConverter m_TypeConverter;

		/// <summary>
		/// Resolved from the core object on every access rather than cached.
		/// </summary>
		private IIECPLObject IECPLObject
		{
			get { return IecplUtilities.GetIECPLObject(m_CoreObject); }
		}

		private IWorkingContext WorkingContext
		{
			get { return m_CoreObject.GetWorkingContext(); }
		}

		public ITimeOfDayEventData EventData
		{
			get { return m_EventData; }
		}

		private string AttributeName
		{
			get { return m_AttributeName; }
		}


		public PropertyAdapterTimeOfDayExecution(
			ICoreObject coreObject, string attributeName, bool readOnly)
		{
			m_CoreObject = coreObject;
			m_AttributeName = attributeName;
			m_ReadOnly = readOnly;
			m_AttributeReadOnly = readOnly;
			m_AccessPrefix = "PlcLanguages.BlockLogic.Block";
			// make sure that all datas are available
			IOBEventManager lEventManager = InternalUtilities.GetLanguageService<IOBEventManager>(IECPLObject);
			if (lEventManager != null)
			{
				// With no events or with several, m_EventData is left null, so PropertyValue
				// returns null and IsDefaultValue is false.
				ICoreObject[] lEventsCollection = lEventManager.GetEvents(m_CoreObject, TimeOfDayEventData.FullName);
				if (lEventsCollection != null &&
					lEventsCollection.Length == 1)
				{
					m_EventData = lEventsCollection[0].GetAttributeSet<ITimeOfDayEventData>();
				}
			}
			// The order here is the index order: ExecutionNone is 0 and ExecutionEndOfMon is 8.
			// Reordering the entries would change which mode each stored number shows and which
			// number a write stores.
			MultiLanguageString[] valueStrings =
			{
				new MultiLanguageString
				(
					"ExecutionNone",
					"Siemens.Simatic.Lang.BlockLogic",
					"Siemens.Simatic.PlcLanguages.BlockLogic.MenuService"
				),
				new MultiLanguageString
				(
					"ExecutionOnce",
					"Siemens.Simatic.Lang.BlockLogic",
					"Siemens.Simatic.PlcLanguages.BlockLogic.MenuService"
				),
				new MultiLanguageString
				(
					"ExecutionEveryMin",
					"Siemens.Simatic.Lang.BlockLogic",
					"Siemens.Simatic.PlcLanguages.BlockLogic.MenuService"
				),
				new MultiLanguageString
				(
					"ExecutionHourly",
					"Siemens.Simatic.Lang.BlockLogic",
					"Siemens.Simatic.PlcLanguages.BlockLogic.MenuService"
				),
				new MultiLanguageString
				(
					"ExecutionDaily",
					"Siemens.Simatic.Lang.BlockLogic",
					"Siemens.Simatic.PlcLanguages.BlockLogic.MenuService"
				),
				new MultiLanguageString
				(
					"ExecutionWeekly",
					"Siemens.Simatic.Lang.BlockLogic",
					"Siemens.Simatic.PlcLanguages.BlockLogic.MenuService"
				),
				new MultiLanguageString
				(
					"ExecutionMonthly",
					"Siemens.Simatic.Lang.BlockLogic",
					"Siemens.Simatic.PlcLanguages.BlockLogic.MenuService"
				),
				new MultiLanguageString
				(
					"ExecutionYearly",
					"Siemens.Simatic.Lang.BlockLogic",
					"Siemens.Simatic.PlcLanguages.BlockLogic.MenuService"
				),
				new MultiLanguageString
				(
					"ExecutionEndOfMon",
					"Siemens.Simatic.Lang.BlockLogic",
					"Siemens.Simatic.PlcLanguages.BlockLogic.MenuService"
				)
			};
			m_ValueCollection = new StandardValuesCollection(valueStrings);
		}


		#region IPropertyAdapter

		public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;

		public void SetValueWithoutCommand(object value)
		{
			// directly the object must be asked cause the OpnsProxy must handle the value
			((IPropertyDirectAccess)IECPLObject).SetValueWithoutCommand(m_AttributeName, value);
		}

		public bool ReadOnly
		{
			get
			{
				// In openness mode none of the context or block checks below apply.
				if (OpnsStaticHelper.IsOpennessModeActive(WorkingContext))
				{
					// only read-only in export/import case and when not changeable via openness
					return OpnsStaticHelper.OBSpecAttributes(DynamicAttributeNameWithPrefix) &&
						   OpnsStaticHelper.IsOpennessExportOrImportMode(WorkingContext);
				}
				// The constructor flag or a block whose properties cannot be modified makes the
				// property read-only outright.
				bool isReadOnly = m_ReadOnly || !((IBlockBase)IECPLObject).ArePropertiesModifyable;
				if (!isReadOnly)
				{
					ICoreObject lObj = m_CoreObject;
					// When the adapter and the block would allow editing, a read-only context or
					// an exclusive-access or concurrent environment still forces read-only.
					if (lObj.Context.IsReadOnly)
					{
						return true;
					}
					if (lObj.Context.EnvironmentType == EnvironmentType.ExclusiveAccess ||
						lObj.Context.EnvironmentType == EnvironmentType.Concurrent)
					{
						return true;
					}
				}
				return isReadOnly;
			}
		}

		public object TypeEditor
		{
			get { return TypeDescriptor.GetEditor(typeof(MultiLanguageString), typeof(UITypeEditor)); }
		}

		public object PropertyValue
		{
			get
			{
				if (m_EventData == null)
				{
					return null;
				}
				// For example, a stored Execution of 4 yields the ExecutionDaily entry outside
				// openness mode and the OBExecution with numeric value 4 inside it.
				int iExecution = m_EventData.Execution;
				if (IsExecutionOpns())
				{
					OBExecution retExecution = 0;
					// The index is parsed from its numeric string; if parsing fails, retExecution
					// is left at its default of 0.
					Enum.TryParse(iExecution.ToString(), out retExecution);
					return retExecution;
				}
				// The index is used directly into the collection, so it must lie between 0 and 8
				// here.
				return m_ValueCollection[iExecution];
			}

			set
			{
				// The editor hands back one of the entries of m_ValueCollection, or an OBExecution
				// under openness, and the position found is the stored execution index. A value not in
				// the list leaves iIndex equal to the count, nine, and that out-of-range index is
				// still sent to the command.
				int iIndex = 0;
				foreach (Object item in m_ValueCollection)
				{
					if (object.Equals(item, value) ||
						(value is OBExecution && (int)(OBExecution)value == iIndex))
					{
						break;
					}
					++iIndex;
				}
				((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance)
					.GetCommonService<ICommandProcessor>(WorkingContext)
					.ExecuteSetPropertyCommand(this, iIndex, null);
			}
		}

		/// <summary>
		/// Outside openness mode the adapter itself converts values, offering m_ValueCollection as
		/// its standard values.
		/// </summary>
		public TypeConverter TypeConverter
		{
			get
			{
				if (IsExecutionOpns())
				{
					return TypeDescriptor.GetConverter(typeof(OBExecution));
				}
				return this;
			}
		}

		public object PropertyOwner
		{
			get { return m_CoreObject; }
		}

		public Type PropertyType
		{
			get
			{
				if (IsExecutionOpns())
				{
					return typeof(OBExecution);
				}
				return typeof(MultiLanguageString);
			}
		}

		public bool Browsable
		{
			get { return true; }
		}

		public string PropertyName
		{
			get { return m_AttributeName; }
		}

		/// <summary>
		/// Know-how protection, system blocks and locked library-type instances disable the
		/// property. Apart from those cases only the constructor flag counts, not the context
		/// checks that ReadOnly makes.
		/// </summary>
		public bool Enable
		{
			get
			{
				if (IECPLObject.IsKnowHowProtected ||
					IECPLObject.IsSystem)
				{
					return false;
				}
				if (IECPLObject.IsLockedInstanceOfLibraryUserType)
				{
					return false;
				}
				return !m_ReadOnly;
			}
		}

		#endregion


		#region IServiceProvider

		/// <summary>
		/// Only these three interfaces are answered; every other type gets null.
		/// </summary>
		public object GetService(Type serviceType)
		{
			if (serviceType == typeof(IPropertyAdapter) ||
				serviceType == typeof(IPropertyValidateValue) ||
				serviceType == typeof(IPropertyDefaultValue))
			{
				return this;
			}
			return null;
		}

		#endregion


		#region IPropertyDefaultValue

		public bool IsDefaultValue
		{
			get
			{
				bool isDefaultValue = false;
				// The default check only applies under the short attribute name. Under openness
				// PropertyValue is an OBExecution; outside openness it is a MultiLanguageString.
				if (PropertyName == "TimeOfDayExecution")
				{
					object lValue = PropertyValue;
					// The non-openness branch compares references, which works because
					// PropertyValue returns the collection's own entry for index 0.
					isDefaultValue = lValue is OBExecution
						? (OBExecution)lValue == OBExecution.None
						: lValue != null && lValue == m_ValueCollection[0];
				}
				return isDefaultValue;
			}
		}

		#endregion


		#region ValidateValueInterface
		/// <summary>
		/// Always accepts the value. Its only job is to look for the start-date adapter and refresh
		/// it when the start day is 29 or later.
		/// </summary>
		public bool ValidateValue(Object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo,
								  IErrorInfo errorInfo)
		{
			// if the day of month has a special value i.e. > 28 then it can have changed
			// during this property handling the value for TimeOfDayStartDate
			// so refresh the UI part to get actual data. 
			// Important: BEFORE set-Command is executed because IEC-part can be changed from it (when it is a child property of a structure)
			PropertyAdapterTimeOfDaySettings pa =
				m_CoreObject.TryGetPropertyAdapter("PlcLanguages.BlockLogic.PlusCodeBlock.TimeOfDayStartDate") as PropertyAdapterTimeOfDaySettings;
			if (pa.DateTimeSettings.Day >= 29) // this is the start value
			{
				pa.FirePropertyChangedEvent();
			}
			return true;
		}
		#endregion ValidateValueInterface

		#region IPropertyAdapterExtend Members

		/// <summary>
		/// With no subscribers nothing happens; when no arguments are given, the shared
		/// visualization-changed arguments are sent.
		/// </summary>
		public void FirePropertyChangedEvent(PropertyAdapterUpdateEventArgs eventArgs = null)
		{
			if (PropertyChanged == null)
			{
				return;
			}
			PropertyChanged(this, eventArgs ?? PropertyAdapterCommon.VisualizationChangedUpdateArgs);
		}

		#endregion

		#region ISupportSoftwareProductContext Members

		public MultiLanguageString Caption
		{
			//common symbolic object only!
			get { return new MultiLanguageString(String.Empty); }
		}


		#endregion


		#region ISupportSoftwareProductContext Members

		public bool IsAccessValid(string accessPrefix)
		{
			//is always available on every block
			return true;
		}

		public string AccessPrefix
		{
			get { return m_AccessPrefix; }
			set { m_AccessPrefix = value; }
		}


		#endregion



		#region IAttributeValidation

		public bool ValidateOnCompile(IFeedbackContext feedbackContext, out IMessageCell messageCell)
		{
			messageCell = null;
			return true;
		}

		#endregion



		#region IDynamicAttribute Members

		/// <summary>
		/// Only the fully prefixed execution name counts as dynamic, and only when the current
		/// engineering version is at least ProjectVersionConstants.V15_00 and the block is a plus
		/// PLC block of subtype "OB.TimeOfDay".
		/// </summary>
		public bool IsDynamicAttribute(string attributeName)
		{
			if ((EngineeringVersion.GetCurrentVersion().CompareTo(ProjectVersionConstants.V15_00) >= 0))
			{
				IIECPLObject lIEC = IECPLObject;
				switch (attributeName)
				{
					case "PlcLanguages.BlockLogic.Block.TimeOfDayExecution":
						return lIEC.PLC.IsPlusPLC && lIEC.Subtype == "OB.TimeOfDay";
				}
			}
			return false;
		}

		#endregion


		public void SetTypeConverter(TypeConverter typeConverter)
		{
			m_TypeConverter = typeConverter;
		}


		/// <summary>
		/// Succeeds only for interfaces this class implements; any other T throws
		/// NotSupportedException naming the requested type.
		/// </summary>
		T IAttributeServiceProvider.GetService<T>()
		{
			T impl = this as T;
			if (impl == null)
			{
				throw new NotSupportedException(String.Format("Service '{0}' not supported.", typeof(T)));
			}
			return impl;
		}


		#region IAttribute Members

		/// <summary>
		/// For example, the default prefix with attribute name "TimeOfDayExecution" gives
		/// "PlcLanguages.BlockLogic.Block.TimeOfDayExecution". If the adapter was built with that
		/// full name, the prefix would be added a second time.
		/// </summary>
		public string DynamicAttributeNameWithPrefix
		{
			get { return m_AccessPrefix + '.' + AttributeName; }
		}

		public string PropertyAdapterName
		{
			get { return DynamicAttributeNameWithPrefix; }
		}

		/// <summary>
		/// Both the short name and the fully prefixed name map to the exchange name "Execution";
		/// any other attribute name gives an empty string.
		/// </summary>
		public string Name
		{
			get
			{
				string name = String.Empty;
				switch (AttributeName)
				{
					case "PlcLanguages.BlockLogic.Block.TimeOfDayExecution":
					case "TimeOfDayExecution":
						name = "Execution";
						break;
				}
				return name;
			}
		}

		public IPublicationProvider ReadPublicationProvider
		{
			// Reading is published the same way whatever the attribute name, unlike writing below.
			get { return PublicationProvider.PublishedDataExchange; }
		}

		public IPublicationProvider WritePublicationProvider
		{
			get
			{
				switch (AttributeName)
				{
					case "PlcLanguages.BlockLogic.Block.TimeOfDayExecution":
					case "TimeOfDayExecution":
						// not only "DataExchange" but also "SystemDataExchange", so
						// the first (default) export won't do a publish command which could result in issues
						// because the block is not loaded at this time
						// (especially for the SIO - PlcLib cooperation for the SimpleCommonLibrary on export)
						return PublicationProvider.SystemDataExchange;
				}
				return PublicationProvider.None;
			}
		}

		#endregion


		#region helper methods

		/// <summary>
		/// True only in openness mode and only when the prefixed name equals the full execution
		/// name, which with the default prefix means the adapter was created with the short name.
		/// </summary>
		private bool IsExecutionOpns()
		{
			if (OpnsStaticHelper.IsOpennessModeActive(WorkingContext))
			{
				string prefixedMame = DynamicAttributeNameWithPrefix;
				switch (prefixedMame)
				{
					case "PlcLanguages.BlockLogic.Block.TimeOfDayExecution":
						return true;
				}
			}
			return false;
		}

		#endregion

		#region IAttributePropertyAdapter Members

		public IEnumerable<Type> SimpleTypes
		{
			// Follows PropertyType, so under openness it reports OBExecution and otherwise
			// MultiLanguageString.
			get { return new Type[1] { PropertyType }; }
		}

		/// <summary>
		/// Access is taken from the registered adapter in the block's property container, not from
		/// this instance. A missing container or an unknown attribute name yields ReadAndSet, while
		/// a registered name with no adapter behind it throws BlockLogicException.
		/// </summary>
		public DataExchangeAttributeAccess Access
		{
			get
			{
				string propertyAdapterName = GetPropertyAdapterName(m_AttributeName);
				bool isReadOnly = false;
				IPropertyContainer pc = ((IServiceProvider)IECPLObject).GetService(typeof(IPropertyContainer)) as IPropertyContainer;
				if (pc != null && propertyAdapterName != null)
				{
					IPropertyAdapter pa = pc[propertyAdapterName];
					if (pa == null)
					{
						throw new BlockLogicException("Error getting PropertyAdapter '" + propertyAdapterName +
													   "' from CoreObject of Type '" + IECPLObject.GetType() + "'!");
					}
					isReadOnly = pa.ReadOnly;
				}

				return isReadOnly ? DataExchangeAttributeAccess.Read : DataExchangeAttributeAccess.ReadAndSet;
			}
		}

		/// <summary>
		/// Both accepted spellings map to the full registered adapter name; any other name gives
		/// null.
		/// </summary>
		private static string GetPropertyAdapterName(string name)
		{
			String propertyAdapterName = null;
			switch (name)
			{
				case "PlcLanguages.BlockLogic.Block.TimeOfDayExecution":
				case "TimeOfDayExecution":
					propertyAdapterName = "PlcLanguages.BlockLogic.Block.TimeOfDayExecution";
					break;
			}
			return propertyAdapterName;
		}

		#endregion

		#region StandardValuesCollection

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			// The constructor always fills nine entries, so this returns true whenever the
			// collection exists.
			return (m_ValueCollection != null) && (m_ValueCollection.Count > 0) ? true : false;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return m_ValueCollection;
		}

		#endregion
	}
}
