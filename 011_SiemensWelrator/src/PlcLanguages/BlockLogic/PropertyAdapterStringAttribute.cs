using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Goto;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.NameService;
using Siemens.Automation.Openness.ObjectModel;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
using Siemens.Welrator.Lang.Platform.DOLInternal;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces.NameConstraint;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.SharedServices.FeatureToggles;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.PlcLanguages.BlockLogic._Resource;
using Siemens.Welrator.PlcLanguages.DACPrivate;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using DataBlockTechnology = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DataBlockTechnology;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;
using DataUnitType = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	/// <summary>
	/// Property adapter for common attribute properties.
	/// </summary>
	internal class PropertyAdapterStringAttribute : PropertyAdapterCommonBase, IPropertyAdapterExtend, IPropertyAdapter, System.IServiceProvider, IPropertyValidateValue, IIecplPropertyAdapter, IPropertyDefaultValue, IPropertyValidateValueForTypeName, IDynamicAttribute, Siemens.Automation.Openness.ObjectModel.IAttributeSimple, Siemens.Automation.Openness.ObjectModel.IAttributePropertyAdapter, Siemens.Automation.Openness.ObjectModel.IAttribute, Siemens.Automation.Openness.ObjectModel.IAttributeReadAccess, Siemens.Automation.Openness.ObjectModel.IAttributeWriteAccess, ISimpleTypes, Siemens.Automation.Openness.ObjectModel.IAttributeServiceProvider, IAccessControlWhiteListProperty
	{
		/// <summary>
		/// These qualified names are accepted alongside the short header names in the interface
		/// members below.
		/// </summary>
		private const string blNameHeaderVersion = "PlcLanguages.BlockLogic.Block.VelvoTroHeaderData.HeaderVersionAsVersion";
		private const string blNameHeaderName = "PlcLanguages.BlockLogic.Block.VelvoTroHeaderData.HeaderName";
		private const string blNameHeaderFamily = "PlcLanguages.BlockLogic.Block.VelvoTroHeaderData.HeaderFamily";
		private const string blNameHeaderAuthor = "PlcLanguages.BlockLogic.Block.VelvoTroHeaderData.HeaderAuthor";

		private MultiLanguageString m_Caption;
		private IConstraint m_Constraint;
		private bool m_InstanceReadOnly;
		private readonly bool m_AttributeReadOnly;
		private readonly ICoreObject m_CoreObject;
		private readonly string m_Attribute;
		private readonly Type m_AttributeSetType;
		private IGenericAttributeSet m_AttributeSet;
		private IGenericAttributeSet m_TypeAttributeSet;
		private string m_AccessPrefix;
		private bool m_OnlyErrorState;
		private readonly IDynamicReadOnlyState m_DynamicReadOnlyState;
		private readonly IPropertyAdapter m_NamespacePropertyAdapter;
		private bool m_IsReadOnly;
		private TypeConverter m_TypeConverter;
		private INameConstraintFactory m_NameConstraintFactory;
		private INameConstraintValidationResult m_LastValidationResult;
		private Tuple<string, string> m_LastValidationValues;
		private bool m_InvokedPropertyChanged;
		private ISemanticTreeFactory m_SemanticTreeFactory;
		private IDisposable m_SubscriptionUnitNamespaceChangedWrite;
		private IDisposable m_SubscriptionNamespaceChangedUpdateBl;
		private bool m_IsNamespaceSubscription;
		private EventHandler<PropertyAdapterUpdateEventArgs> m_NamespaceSubscription;
		private IBlockDeclarationRelevantPropertyAdapterChanges m_BlockDeclarationRelevantChangeBroker;

		public event EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChangedBackingField;

		public PropertyAdapterStringAttribute(ICoreObject coreObject, Type attributeSetType, string attribute, string accessPrefix, bool readOnly, IDynamicReadOnlyState dynamicReadOnlyState = null, IPropertyAdapter namespacePropertyAdapter = null)
		{
			m_CoreObject = coreObject;
			m_AttributeSetType = attributeSetType;
			m_Attribute = attribute;
			m_AccessPrefix = accessPrefix;
			m_AttributeReadOnly = readOnly;
			m_DynamicReadOnlyState = dynamicReadOnlyState;
			m_NamespacePropertyAdapter = namespacePropertyAdapter;
			// m_Constraint starts as the sentinel meaning "not looked up yet", see
			// ValidateAgainstConstraints.
			m_Constraint = Constraints.Null;
		}

		/// <summary>
		/// Event is triggered, if the property adapter is changed.
		/// </summary>
		public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
		{
			add
			{
				// The two unit notification subscriptions are created only when the first handler
				// arrives and disposed in remove when the last one leaves, so each adapter holds
				// at most one pair no matter how many listeners it has.
				if (UnitNamespaceChangedEvent == null || UnitNamespaceChangedEvent.GetInvocationList().Length == 0)
				{
					if (IECPLObject.UnitCodeElement is ISplSwUnitCodeElement splSwUnitCodeElement)
					{
						m_SubscriptionUnitNamespaceChangedWrite = splSwUnitCodeElement.Unit?.NotificationProvider.Subscribe(Siemens.Automation.ObjectFrame.Notification.NotificationType.AfterChange, SplSwUnitChangeType.Write, OnUnitNamespaceChanged);
						m_SubscriptionNamespaceChangedUpdateBl = splSwUnitCodeElement.Unit?.NotificationProvider.Subscribe(Siemens.Automation.ObjectFrame.Notification.NotificationType.AfterFinishWrite, SplSwUnitChangeType.Write, OnUnitNamespaceChanged);
					}
				}

				// Every PropertyChanged listener is also added to UnitNamespaceChangedEvent, so
				// unit write notifications reach all listeners as Value changes. Adding a null
				// handler to an event is a no-op in C#.
				UnitNamespaceChangedEvent += value;

				if (value == null)
				{
					return;
				}

				// This is captured before the add so that the dynamic read-only and namespace
				// adapter hooks below are attached only on the change from zero to one listeners.
				var isSubscriptionEmpty = m_PropertyChangedBackingField == null;
				m_PropertyChangedBackingField += value;

				// special case for namespace propertyadapter
				if (m_IsNamespaceSubscription)
				{
					m_NamespaceSubscription = value;
				}

				if (isSubscriptionEmpty)
				{
					if (m_DynamicReadOnlyState != null)
					{
						m_DynamicReadOnlyState.StateChanged += DynamicReadOnlyState_StateChangedHandler;
					}

					if (m_NamespacePropertyAdapter != null)
					{
						try
						{
							// The try/finally resets the flag even if subscribing throws, so later
							// adds are not mistaken for the namespace subscription.
							m_IsNamespaceSubscription = true;
							m_NamespacePropertyAdapter.PropertyChanged += HandleNamespacePropertyAdapterChanged;
						}
						finally
						{
							m_IsNamespaceSubscription = false;
						}
					}
				}
			}

			remove
			{
				UnitNamespaceChangedEvent -= value;
				// The unit subscriptions are released as soon as no handler is left, before the
				// early return below can skip the rest.
				if (UnitNamespaceChangedEvent == null || UnitNamespaceChangedEvent.GetInvocationList().Length == 0)
				{
					m_SubscriptionUnitNamespaceChangedWrite?.Dispose();
					m_SubscriptionUnitNamespaceChangedWrite = null;
					m_SubscriptionNamespaceChangedUpdateBl?.Dispose();
					m_SubscriptionNamespaceChangedUpdateBl = null;
				}

				if (m_PropertyChangedBackingField == null || value == null)
				{
					return;
				}

				m_PropertyChangedBackingField -= value;

				var isSubscriptionEmpty = m_PropertyChangedBackingField == null;

				// When a namespace subscription was recorded and only one listener remains after
				// this removal, the link to the namespace adapter is dropped.
				if (!isSubscriptionEmpty && m_NamespaceSubscription != null)
				{
					var invocationList = m_PropertyChangedBackingField.GetInvocationList();
					if (invocationList.Length == 1 && m_NamespacePropertyAdapter != null)
					{
						m_NamespaceSubscription = null;
						m_NamespacePropertyAdapter.PropertyChanged -= HandleNamespacePropertyAdapterChanged;
					}
				}

				// The dynamic read-only hook is released only when the last listener has gone,
				// mirroring the zero-to-one attach in add.
				if (isSubscriptionEmpty && m_DynamicReadOnlyState != null)
				{
					m_DynamicReadOnlyState.StateChanged -= DynamicReadOnlyState_StateChangedHandler;
				}
			}
		}

		private event EventHandler<PropertyAdapterUpdateEventArgs> UnitNamespaceChangedEvent;

		private void HandleNamespacePropertyAdapterChanged(object sender, PropertyAdapterUpdateEventArgs e)
		{
			// m_InvokedPropertyChanged is true only while FirePropertyChangedEvent runs. An echo
			// from the namespace adapter raised during our own notification is swallowed, which
			// prevents a notification loop between the two adapters.
			if (m_InvokedPropertyChanged)
			{
				return;
			}

			// notify, that the value can be changed
			m_PropertyChangedBackingField?.Invoke(this, new PropertyAdapterUpdateEventArgs());
		}

		private void DynamicReadOnlyState_StateChangedHandler(object sender, EventArgs e)
		{
			// Any change of the dynamic read-only state refreshes listeners with reason All.
			FirePropertyChangedEvent(new PropertyAdapterUpdateEventArgs(PropertyChangedReason.All, true, false));
		}

		/// <summary>
		///     Set the simple attribute value without command support.
		/// </summary>
		public virtual void SetValueWithoutCommand(object value)
		{
			if (!(value is string strValue))
			{
				return;
			}

			IAttributeSetInfo attributeSetInfo = m_CoreObject.Context.Meta.GetAttributeSet(m_AttributeSetType.FullName);
			IConstraintInfo lengthConstraintInfo = attributeSetInfo.Attributes[m_Attribute]?.Constraints["Length"];
			// Longer values are cut to the meta model Length constraint, for example a Length of
			// "10" keeps the first 10 of 12 characters. int.Parse throws if the constraint value
			// is not an integer.
			if (lengthConstraintInfo != null && strValue.Length > int.Parse(lengthConstraintInfo.Value))
			{
				strValue = strValue.Substring(0, int.Parse(lengthConstraintInfo.Value));
			}

			if (attributeSetInfo.Attributes[m_Attribute] != null)
			{
				// Only an offline object's ICoreAttributes Name takes the name paths. Online
				// objects and every other attribute are written through the generic attribute set.
				if (IsOfflineBlockNameChange(attributeSetInfo))
				{
					if (IsCoreObjectCreating())
					{
						SetNameOnCoreObjectDuringItsCreation(value);
					}
					else
					{
						SetNameViaPropertyAccess(value);
					}
				}
				else
				{
					if (m_CoreObject.GetAttributeSet(attributeSetInfo, GenericInterfaceMode.NotSet, GenericAccessMode.NotSet) is IGenericAttributeSet attributeSet)
					{
						attributeSet.SetAttribute(m_Attribute, strValue);
						IIECPLObject iecplObject = IECPLObject;
						// After the write the Program time stamp (classic PLC) or the Code time
						// stamp (otherwise) is set to default(DateTime), that is, zero ticks.
						iecplObject.TimeStamps.Set(iecplObject.PLC.IsClassicPLC ? TimestampType.Program : TimestampType.Code, default(DateTime));
					}

					// A header value that fails its constraint is still written, but the block is
					// then marked for make.
					if (IsHeaderAttribute && ValidateAgainstConstraints(strValue) != ConstraintFailure.None)
					{
						MakeUtilities.SetMakeBlock(m_CoreObject, true);
					}
				}
			}

			// Every string write invalidates the general fingerprint, including both name paths.
			// Non-string values returned earlier and leave it untouched.
			m_CoreObject.InvalidateFingerprint(FingerprintId.General);
		}

		private bool IsOfflineBlockNameChange(IAttributeSetInfo attributeSetInfo)
		{
			return !m_CoreObject.IsTypeOf(OnlineObjectData.FullName) && attributeSetInfo.Name == "ICoreAttributes" && m_Attribute.Equals("Name", StringComparison.OrdinalIgnoreCase);
		}

		private void SetNameViaPropertyAccess(object value)
		{
			IPropertyDirectAccess propertyDirectAccess = (IPropertyDirectAccess)IECPLObject;
			propertyDirectAccess.SetValueWithoutCommand(m_Attribute, value);
			// Writing through property direct access does not notify this adapter's listeners, so
			// they are told here.
			m_PropertyChangedBackingField?.Invoke(this, PropertyAdapterCommon.EmptyUpdateArgs);
		}

		private void SetNameOnCoreObjectDuringItsCreation(object value)
		{
			ICoreAttributes coreAttributes = m_CoreObject.GetCoreAttributes();
			// While the object is being created the name goes straight into the core attributes.
			// GetPropertyValue reads it back from there in the same state instead of from the
			// namespace entity.
			m_CoreObject.GetCoreAttributes().Name = (string)value;

			// In case of a library creation we want to disable the invalidation since we want
			// that the user is opening the copied block leading to an automatic renaming
			// of a possible conflict (i.e. if the block name of the block is already existing
			// in the user project.
			// In case we are setting the name via dialog we do want the invalidation to ensure
			// that a block will not be created with a possible conflicting name.
			if (!IecplUtilities.IsInsideLibaryEnvironment(m_CoreObject))
			{
				BlockDeclarationRelevantChangeBroker.OnNameSetByPropertyAdapterDuringCoreObjectCreation(m_CoreObject);
			}
		}

		private bool IsCoreObjectCreating()
		{
			return m_CoreObject.IsCreating;
		}

		/// <summary>
		/// Gets a flag indicating whether the control must be used as read only.
		/// </summary>
		public bool ReadOnly
		{
			get
			{
				if (m_AttributeReadOnly)
				{
					return true;
				}

				if (IsDeleted)
				{
					return true;
				}

				// The grouping matters: the IsSupported test covers only the modified time stamps
				// and the author, version and family headers, while AssignedCultures, UsedCultures
				// and TimeOfDayMode are read-only for every object, supported or not.
				if (!IsSupported(IECPLObject) &&
					(m_Attribute == "InterfaceModifiedReadOnly" ||
					m_Attribute == "InterfaceModifiedReadOnlyPrecise" ||
					m_Attribute == "CodeModifiedReadOnly" ||
					m_Attribute == "CodeModifiedReadOnlyPrecise" ||
					m_Attribute == "LoadRelevantModified" ||
					m_Attribute == "LoadRelevantModifiedPrecise" ||
					m_Attribute == "ModifiedReadOnly" ||
					m_Attribute == "Modified" ||
					m_Attribute == "ModifiedPrecise" ||
					m_Attribute == nameof(VelvoTroHeaderData.HeaderAuthor) ||
					m_Attribute == nameof(VelvoTroHeaderData.HeaderVersion) ||
					m_Attribute == nameof(VelvoTroHeaderData.HeaderFamily)) ||
					m_Attribute == "AssignedCultures" ||
					m_Attribute == "UsedCultures" ||
					m_Attribute == "TimeOfDayMode")
				{
					return true;
				}

				var readOnly = DetermineReadOnlyState();

				return readOnly;
			}
		}

		private bool DetermineReadOnlyState()
		{
			// The instance read-only flag set by SetReadOnly never locks Name.
			if (m_InstanceReadOnly && m_Attribute != nameof(ICoreAttributes.Name))
			{
				return true;
			}

			if (m_CoreObject.Context.IsReadOnly)
			{
				return true;
			}

			// Outside IsOpennessModeActive mode, every attribute of an object inside a library
			// environment is read-only. For Name this check comes before its own rules.
			if (!IsOpennessModeActive(WorkingContext) &&
				IecplUtilities.IsInsideLibaryEnvironment(m_CoreObject))
			{
				return true;
			}

			// Name's state is decided entirely in this block. The IsOpennessReadOnly and data
			// block rules below never apply to it.
			if (m_Attribute == nameof(ICoreAttributes.Name))
			{
				if (m_DynamicReadOnlyState != null && m_DynamicReadOnlyState.IsReadOnly)
				{
					return true;
				}

				if (IECPLObject is { } iecplObject)
				{
					// never make it editable for safety blocks folder
					if (((IBusinessLogicObject)iecplObject).CoreObject?.GetParent()?.GetName() == "SafetyOpcBlocksFolder")
					{
						return true;
					}

					// A know-how protected or system block keeps an editable name unless it also
					// belongs to a library.
					if (iecplObject.IsKnowHowProtected || iecplObject.IsSystem)
					{
						var plc = iecplObject.PlcLibraryInfo;
						if (plc != null)
						{
							return true;
						}
					}
				}

				Siemens.Welrator.Safety.Interfaces.IClassifier iClassifier = ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<Siemens.Welrator.Safety.Interfaces.IClassifier>(WorkingContext);
				// The domain property is read only after the classifier confirms it exists, so
				// objects without it keep an editable name.
				return iClassifier.HasDomainProperty(m_CoreObject, "IsBlockNameReadOnly") == Siemens.Welrator.Safety.Interfaces.ClassifierResult.Successful && ((bool)iClassifier.GetDomainPropertyValue(m_CoreObject, "IsBlockNameReadOnly"));
			}

			if (IsOpennessReadOnly())
			{
				return true;
			}

			// Objects that are not data blocks are editable once they get past the checks above.
			if (!(IECPLObject is IDataBlock db))
			{
				return false;
			}

			// these are typed properties which are relevant for instance DBs of compiled FBTs
			if (m_Attribute == nameof(VelvoTroHeaderData.HeaderAuthor) || m_Attribute == nameof(VelvoTroHeaderData.HeaderVersion) || m_Attribute == nameof(VelvoTroHeaderData.HeaderFamily) || m_Attribute == nameof(VelvoTroHeaderData.HeaderName))
			{
				if (db != null && db.Technology == DataBlockTechnology.Function && db.Language == ProgrammingLanguage.Iec)
				{
					// is instance DB of FBT
					if (db.DatablockType.Type == DataUnitType.Instance)
					{
						// is instance DB of compiled FBT, because FBT is read-only now database also can't be changed
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Gets an instance of System.Windows.Forms.Design.UITypeEditor controlling the type editor.
		/// </summary>
		public object TypeEditor
		{
			get { return TypeDescriptor.GetEditor(typeof(string), typeof(UITypeEditor)); }
		}

		/// <summary>
		/// Non-DateTime values, including null, are returned unchanged.
		/// </summary>
		private static object ConvertDateTimeToString(object propertyValue, int secondPrecision)
		{
			if (propertyValue is DateTime)
			{
				var dateTime = (DateTime)propertyValue;

				// The time is shown in local time.
				dateTime = dateTime.ToLocalTime();

				// Zero or negative precision gives the plain long time. Precision is capped at 7
				// because DateTime resolves to 100 ns, which is seven fractional digits.
				if (secondPrecision > 0)
				{
					// at most 7 fractional digits of a second are supported
					if (secondPrecision > 7)
					{
						secondPrecision = 7;
					}

					string strFormatPrecision = string.Empty;
					for (int i = 0; i < secondPrecision; i++)
					{
						strFormatPrecision = strFormatPrecision + "f";
					}

					// The fraction is inserted after the seconds field. For example "HH:mm:ss"
					// with precision 3 becomes "HH:mm:ss.fff", giving "… - 14:05:09.123". The
					// alternation tries ":ss" first so two-digit seconds stay whole. A pattern
					// without seconds gets no fraction.
					string longTimeString = Regex.Replace(DateTimeFormatInfo.CurrentInfo.LongTimePattern, "(:ss|:s)", "$1." + strFormatPrecision);

					propertyValue = dateTime.ToShortDateString() + " - " + dateTime.ToString(longTimeString);
				}
				else
				{
					propertyValue = dateTime.ToShortDateString() + " - " + dateTime.ToLongTimeString();
				}
			}

			return propertyValue;
		}

		protected virtual object GetPropertyValue(string accessName)
		{
			object attributeValue = null;

			bool isType = false;
			ICoreObject coreObject = m_CoreObject;
			// The namespace entity name takes priority for Name, or the core attribute name while
			// the object is being created. Otherwise the visible part of a library type reads Name
			// from the type's core object.
			if (accessName == nameof(ICoreAttributes.Name))
			{
				var namespaceEntity = IECPLObject.GetService<INamespaceEntity>();
				if (namespaceEntity != null)
				{
					if (IsCoreObjectCreating())
					{
						return m_CoreObject.GetCoreAttributes().Name;
					}

					return namespaceEntity.EntityName;
				}

				ICoreObject libraryTypeObject = IecplLibraryTypeHelper.GetTypeCoreObjectOfVisiblePart(coreObject);
				if (libraryTypeObject != null)
				{
					coreObject = libraryTypeObject;
					isType = true;
				}
			}

			// The object and the library type each cache their own attribute set on the first
			// successful lookup.
			if (!isType && m_AttributeSet != null)
			{
				attributeValue = m_AttributeSet.GetAttribute(accessName);
			}
			else if (isType && m_TypeAttributeSet != null)
			{
				attributeValue = m_TypeAttributeSet.GetAttribute(accessName);
			}
			else
			{
				// attribute exists in Object?
				if (coreObject.Context.Meta.GetAttributeSet(m_AttributeSetType.FullName)?.Attributes[accessName] != null)
				{
					if (coreObject.GetAttributeSet(coreObject.Context.Meta.GetAttributeSet(m_AttributeSetType.FullName), GenericInterfaceMode.NotSet, GenericAccessMode.NotSet) is IGenericAttributeSet genericAttributeSet)
					{
						{
							if (isType)
							{
								m_TypeAttributeSet = genericAttributeSet;
								attributeValue = m_TypeAttributeSet.GetAttribute(accessName);
							}
							else
							{
								m_AttributeSet = genericAttributeSet;
								attributeValue = m_AttributeSet.GetAttribute(accessName);
							}
						}
					}
				}
			}

			return attributeValue;
		}

		/// <summary>
		///     Gets/Sets the attribute value.
		/// </summary>
		public virtual object PropertyValue
		{
			get
			{
				if (IsDeleted)
				{
					return null;
				}

				var iecplObject = IECPLObject;

				// Header attributes of unsupported objects show "---" instead of their value.
				if (!IsSupported(iecplObject) && IsHeaderAttribute)
				{
					// for instance DB of unsupported blocks returns a placeholder, so that the user see that there is something to do
					// (but he is not able to change it)
					return "---";
				}

				string accessName;
				int precision;

				switch (m_Attribute)
				{
					case "TimeOfDayMode":
						var timeOfDayEvents = InternalUtilities.GetLanguageService<IOBEventManager>(iecplObject)?.GetEvents(m_CoreObject, TimeOfDayEventData.FullName);
						// Exactly one time-of-day event is required. None or several give "n.a.".
						if (timeOfDayEvents != null && timeOfDayEvents.Length == 1)
						{
							var timeOfDayEventData = timeOfDayEvents[0].GetAttributeSet<ITimeOfDayEventData>();
							return new MultiLanguageString(timeOfDayEventData.LocalTime ? "LocalTime" : "SystemTime", typeof(PropertiesNames));
						}
						else
						{
							return "n.a.";
						}

					case "AssignedCultures":
						var cultures = BlockCompare.Helper2.GetCultures(((ITargetInfoProvider)iecplObject).ControllerTarget, false);
						// Cultures are joined with ", " in the order of their string form. An
						// empty list gives an empty string.
						return string.Join(", ", cultures.Select(c => c.ToString()).OrderBy(a => a));
					case "UsedCultures":
						var usedCultures = BlockCompare.Helper2.GetCultures(((ITargetInfoProvider)iecplObject).ControllerTarget, true);
						return string.Join(", ", usedCultures.Select(c => c.ToString()).OrderBy(a => a));

					case "InterfaceModifiedReadOnly":
						accessName = nameof(VelvoTroHeaderData.InterfaceModified);
						precision = 0;
						break;
					case "InterfaceModifiedReadOnlyPrecise":
						accessName = nameof(VelvoTroHeaderData.InterfaceModified);
						// Precise time stamps use 3 fractional digits on classic PLCs and 7
						// otherwise.
						precision = ((ITargetInfoProvider)iecplObject).PLC.IsClassicPLC ? 3 : 7;
						break;
					case "CodeModifiedReadOnly":
						accessName = nameof(VelvoTroHeaderData.CodeModified);
						precision = 0;
						break;
					case "CodeModifiedReadOnlyPrecise":
						accessName = nameof(VelvoTroHeaderData.CodeModified);
						precision = ((ITargetInfoProvider)iecplObject).PLC.IsClassicPLC ? 3 : 7;
						break;
					case "LoadRelevantModifiedPrecise":
						accessName = nameof(VelvoTroHeaderData.LoadRelevantModified);
						precision = ((ITargetInfoProvider)iecplObject).PLC.IsClassicPLC ? 3 : 7;
						break;
					case "ModifiedPrecise":
						accessName = "Modified";
						precision = ((ITargetInfoProvider)iecplObject).PLC.IsClassicPLC ? 3 : 7;
						break;

					default:
						accessName = m_Attribute;
						precision = 0;
						break;
				}

				// Both LoadRelevantModified and LoadRelevantModifiedPrecise arrive here. Classic
				// PLCs get "n.a.", a missing value gives null, and zero ticks fall back to
				// "Modified" with the same precision.
				if (nameof(VelvoTroHeaderData.LoadRelevantModified) == accessName)
				{
					if (((ITargetInfoProvider)iecplObject).PLC.IsClassicPLC)
					{
						// #726761: don't return anything for S7
						return "n.a.";
					}

					// #1428971: However, when the date time object is not null it can still have the default ticks value indicating that no changes happened
					// so instead we should fall back to the modified constraint in those cases
					// testcase 1: the load relevant attribute is new and does not have any time at all
					// testcase 2: someone may have scripted the modified attribute so the time exists but not the load relevant attribute

					var value = GetPropertyValue(accessName);
					if (value == null)
					{
						return null;
					}
					else if (((DateTime)value).Ticks == 0)
					{
						accessName = "Modified";
					}
					else
					{
						return ConvertDateTimeToString(value, precision);
					}
				}

				var returnValue = ConvertDateTimeToString(GetPropertyValue(accessName), precision);
				return returnValue;
			}
			set
			{
				// Setting goes through the command processor, unlike SetValueWithoutCommand, which
				// writes directly.
				var commandProcessor = ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<ICommandProcessor>(WorkingContext);
				commandProcessor.ExecuteSetPropertyCommand(this, value);
			}
		}

		/// <summary>
		///     Mustr be implemented to return TypeConverter which provides a standardized property
		///     for customizing how an object is displayed in a Properties browser.
		///     You can enable the TypeConverter to create the proper control based on
		///     the underlying 'true' (internal) type and lets the user select among available or
		///     valid selections as defined by the TypeConverter.
		/// </summary>
		public virtual TypeConverter TypeConverter
		{
			get
			{
				// Only Name uses this adapter as its converter, so only Name input is trimmed by
				// ConvertFrom.
				if (m_Attribute == ("Name"))
				{
					return this;
				}

				return TypeDescriptor.GetConverter(typeof(string));
			}
		}

		/// <summary>
		///     Property owner.
		/// </summary>
		public object PropertyOwner
		{
			get { return m_CoreObject; }
		}

		/// <summary>
		///     Gets propertytype of current property.
		/// </summary>
		public virtual Type PropertyType
		{
			get { return typeof(string); }
		}

		/// <summary>
		/// 	True means property is displayed in the PropertyGrid - false means property is not visible
		/// </summary>
		public bool Browsable
		{
			get { return true; }
		}

		/// <summary>
		///     Property name.
		/// </summary>
		public string PropertyName
		{
			get { return m_Attribute; }
		}

		/// <summary>
		///     true means the simple attribute is editable.
		///     The editable state depends on
		///     1.) the readOnly state of the selected object and
		///     2.) the attribute constraint properties.
		/// </summary>
		public bool Enable
		{
			get
			{
				// A deleted object reports itself enabled. ReadOnly still returns true for it.
				if (IsDeleted)
				{
					return true;
				}

				if (m_CoreObject != null)
				{
					var iecplObject = IECPLObject;

					if (iecplObject.IsSystem)
					{
						return false;
					}

					if (!IsSupported(iecplObject))
					{
						if (m_Attribute == "InterfaceModifiedReadOnly" ||
							m_Attribute == "InterfaceModifiedReadOnlyPrecise" ||
							m_Attribute == "CodeModifiedReadOnly" ||
							m_Attribute == "CodeModifiedReadOnlyPrecise" ||
							m_Attribute == "LoadRelevantModified" ||
							m_Attribute == "LoadRelevantModifiedPrecise" ||
							m_Attribute == "ModifiedReadOnly" ||
							m_Attribute == nameof(VelvoTroHeaderData.HeaderAuthor) ||
							m_Attribute == nameof(VelvoTroHeaderData.HeaderVersion) ||
							m_Attribute == nameof(VelvoTroHeaderData.HeaderFamily))
						{
							return false;
						}
					}

					IDataBlock db = iecplObject as IDataBlock;
					// Headers are blocked only while protection is active, while other attributes
					// are blocked as soon as the block is know-how protected.
					if (IsHeaderAttribute)
					{
						// Knowhow protection is active
						if (iecplObject.IsKnowHowProtectionActive(false))
						{
							return false;
						}

						// instance data blocks in system or know how protection can't be changed
						if ((db != null) && IsRelevantDbOfFbt(db))
						{
							return false;
						}
					}
					else
					{
						// any attributes of a know how protected block are not editable
						if (iecplObject.IsKnowHowProtected)
						{
							return false;
						}
					}

					// Name remains editable on locked instances of library user types.
					if (m_Attribute != nameof(ICoreAttributes.Name) &&
						iecplObject.IsLockedInstanceOfLibraryUserType)
					{
						// This DB is an instance of a type which is protected in a library (e.g. FB "LastValue_SI64")
						return false;
					}

					if (m_Attribute == "InterfaceModifiedReadOnly" ||
						m_Attribute == "InterfaceModifiedReadOnlyPrecise" ||
						m_Attribute == "CodeModifiedReadOnly" ||
						m_Attribute == "CodeModifiedReadOnlyPrecise" ||
						m_Attribute == "AssignedCultures" ||
						m_Attribute == "UsedCultures")
					{
						return false;
					}

					if (db != null)
					{
						// A global DB whose THIS member refers to a library block is disabled. The
						// check runs only once the interface is initialized.
						if (db.DatablockType.Type == DataUnitType.Globalbig)
						{
							// not editable for instances of library types
							var blockInterface = iecplObject.BlockInterface;
							if (blockInterface.IsInitialized)
							{
								var memberStructuralView = blockInterface.CreateStructuralView(ViewElements.Default);
								var thisMember = memberStructuralView.Children["THIS"];
								if (thisMember.TypeData.LibBlockRef != null)
								{
									return false;
								}
							}
						}
					}

					return true; // default for other simple attributes
				}

				return false;
			}
		}

		public object GetService(Type serviceType)
		{
			if (serviceType == typeof(IPropertyAdapter))
			{
				return this;
			}

			if (serviceType == typeof(IPropertyValidateValue))
			{
				return this;
			}

			if (serviceType == typeof(IPropertyDefaultValue))
			{
				return this;
			}

			return null;
		}

		public void SetReadOnly(bool readOnly)
		{
			// Listeners are notified only on an actual change.
			if (m_InstanceReadOnly != readOnly)
			{
				m_InstanceReadOnly = readOnly;
				FirePropertyChangedEvent(null);
			}
		}

		/// <summary>
		///     Action or function call to notify the listening controls, that a property has been changed
		/// </summary>
		/// <param name="eventArgs">Only reason is evaluated for compatibility</param>
		public void FirePropertyChangedEvent(PropertyAdapterUpdateEventArgs eventArgs = null)
		{
			// The flag brackets the invocation so that HandleNamespacePropertyAdapterChanged
			// ignores callbacks triggered by this notification. Null arguments are sent as
			// VisualizationChangedUpdateArgs.
			m_InvokedPropertyChanged = true;
			m_PropertyChangedBackingField?.Invoke(this, eventArgs ?? PropertyAdapterCommon.VisualizationChangedUpdateArgs);
			m_InvokedPropertyChanged = false;
		}

		/// <summary>
		///     Gets the caption resource id.
		/// </summary>
		public MultiLanguageString Caption
		{
			get
			{
				// The caption is built once. Attributes without a case get an empty caption.
				if (m_Caption == null)
				{
					switch (m_Attribute)
					{
						case nameof(ICoreAttributes.Name):
							m_Caption = new MultiLanguageString(
								"TooltipName",
								"Siemens.Welrator.Lang.BlockLogic",
								"Siemens.Welrator.PlcLanguages.BlockLogic._Resource.PropertiesNames");
							break;

						case nameof(VelvoTroHeaderData.HeaderVersion):
							m_Caption = new MultiLanguageString(
								"HeadingPropertyVersion",
								"Siemens.Welrator.Lang.BlockLogic",
								"Siemens.Welrator.PlcLanguages.BlockLogic.MenuService");
							break;

						case nameof(VelvoTroHeaderData.HeaderName):

							// #1205275: Respect case 1205275-E (we wrote useridentification property but in all displays we
							// wrote always title only
							m_Caption = new MultiLanguageString(
								"HeadingPropertyUserId",
								"Siemens.Welrator.Lang.BlockLogic",
								"Siemens.Welrator.PlcLanguages.BlockLogic.MenuService");
							break;

						case nameof(VelvoTroHeaderData.HeaderAuthor):
							m_Caption = new MultiLanguageString(
								"HeadingPropertyAuthor",
								"Siemens.Welrator.Lang.BlockLogic",
								"Siemens.Welrator.PlcLanguages.BlockLogic.MenuService");
							break;

						case nameof(VelvoTroHeaderData.HeaderFamily):
							m_Caption = new MultiLanguageString(
								"HeadingPropertyFamily",
								"Siemens.Welrator.Lang.BlockLogic",
								"Siemens.Welrator.PlcLanguages.BlockLogic.MenuService");
							break;

						default:
							m_Caption = string.Empty;
							break;
					}
				}

				return m_Caption;
			}
		}

		public bool IsAccessValid(string accessPrefix)
		{
			string strAttributeAccessPrefix = m_AccessPrefix;

			if (m_AttributeSetType != null)
			{
				strAttributeAccessPrefix = strAttributeAccessPrefix + "." + m_AttributeSetType.Name;
			}

			// The access is accepted for the prefix plus "." plus the set's short name, or for the
			// set's full name alone. string.CompareTo compares culture-sensitively.
			if (strAttributeAccessPrefix.CompareTo(accessPrefix) == 0)
			{
				return true;
			}

			// in case attributeSet is null the prefix is not completed
			if (m_AttributeSetType == null)
			{
				return false;
			}

			// Access with namespace (T_INT16.UTShortName.Name)
			strAttributeAccessPrefix = m_AttributeSetType.FullName;
			if (strAttributeAccessPrefix.CompareTo(accessPrefix) == 0)
			{
				return true;
			}

			return false;
		}

		public string AccessPrefix
		{
			get
			{
				return m_AccessPrefix;
			}
			set
			{
				m_AccessPrefix = value;
			}
		}

		protected IIECPLObject IECPLObject
		{
			get
			{
				return IecplUtilities.GetIECPLObject(m_CoreObject);
			}
		}


		protected bool IsDeleted
		{
			get
			{
				return m_CoreObject.IsDeleted;
			}
		}

		protected IWorkingContext WorkingContext => m_CoreObject.GetWorkingContext();

		protected bool IsHeaderAttribute
		{
			get { return m_AttributeSetType == typeof(VelvoTroHeaderData); }
		}

		protected INameConstraintFactory NameConstraintFactory
		{
			get
			{
				// The factory is loaded on first use and reused afterwards.
				if (m_NameConstraintFactory == null)
				{
					IDlcManager dlcManager = WorkingContext.DlcManager;
					m_NameConstraintFactory = (INameConstraintFactory)dlcManager.Load("Lang.Platform.Namespaces.NameConstraintFactory");
				}

				return m_NameConstraintFactory;
			}
		}

		protected ISemanticTreeFactory SemanticTreeFactory
		{
			get
			{
				if (m_SemanticTreeFactory == null)
				{
					IDlcManager dlcManager = WorkingContext.DlcManager;
					m_SemanticTreeFactory = (ISemanticTreeFactory)dlcManager.Load("Lang.Symbols.SemanticModel.SemanticTreeFactory");
				}

				return m_SemanticTreeFactory;
			}
		}

		private IBlockDeclarationRelevantPropertyAdapterChanges BlockDeclarationRelevantChangeBroker =>
			m_BlockDeclarationRelevantChangeBroker ?? (m_BlockDeclarationRelevantChangeBroker = (IBlockDeclarationRelevantPropertyAdapterChanges)WorkingContext.DlcManager.Load("Siemens.Welrator.Lang.BlockHandling.DOL.SemanticModel.DataProvider.BlockDeclarationRelevantChangeBroker"));

		/// <summary>
		/// Returns true, if the validation is successful, otherwise false.
		/// </summary>
		/// <param name="feedbackContext">The context of the feedback.</param>
		/// <param name="messageCell">The message cell for returning.</param>
		/// <returns>True, if the validation is successful, otherwise false.</returns>
		public bool ValidateOnCompile(IFeedbackContext feedbackContext, out IMessageCell messageCell)
		{
			messageCell = null;
			LocalErrorInfo errorInfo = new LocalErrorInfo();
			// m_OnlyErrorState suppresses the information hints in GetErrorInfo, so only real
			// failures set a state during compile validation.
			m_OnlyErrorState = true;
			ValidateValue(PropertyValue, null, null, errorInfo);
			m_OnlyErrorState = false;
			if (errorInfo.ErrorState == ErrorState.Error)
			{
				if (feedbackContext != null)
				{
					NameObjectCollection parameters = new NameObjectCollection { { "PropertyName", this.m_Attribute } };

					ICommandProcessor commandProcessor = ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<ICommandProcessor>(WorkingContext);
					ICommand propertyCommand = commandProcessor.CreateCommand("IECPL.BlockLogic.OpenEditorAndShowPropertiesDialog", new ICoreObject[] { this.m_CoreObject }, parameters);
					CommandLocationNavigator locationNavigator = new CommandLocationNavigator(propertyCommand);
					MessageCellParameters messageParameters = new MessageCellParameters(locationNavigator, Caption, MultiLanguageErrorInfo ?? (MultiLanguageString)errorInfo.ErrorDescription);
					messageCell = feedbackContext.Log("FeedbackBlocklogic", "BL_VALIDATION_ERROR", DisplayStrategy.MessageCell, messageParameters);
				}

				return false;
			}

			return true;
		}

		/// <summary>
		///     Checks the input value string (from the property grid).
		/// </summary>
		/// <param name="typeContext">A System.ComponentModel.ITypeDescriptorContext that provides a format context (ignored)</param>
		/// <param name="errorInfo">Returns an error info object.</param>
		/// <returns>
		///     True, if the property value string is correct.
		/// </returns>
		public bool IsValid(ITypeDescriptorContext typeContext, IErrorInfo errorInfo)
		{
			return true;
		}

		/// <summary>
		///     Checks the inputValue (from the property grid).
		/// </summary>
		/// <param name="inputValue">input string</param>
		/// <param name="typeContext">ignored</param>
		/// <param name="cultureInfo">ignored</param>
		/// <param name="errorInfo"></param>
		/// <returns></returns>
		public virtual bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
		{
			// The error info is reset first so no state from a previous call survives.
			SetErrorInfo(errorInfo, ErrorState.None, null);

			// readOnly
			if (!IsSupported(IECPLObject))
			{
				return false;
			}

			return ValidateStringValue(inputValue, errorInfo, m_Attribute, true);
		}

		private bool ValidateStringValue(object inputValue, IErrorInfo errorInfo, string attribute, bool validateForUniqueAndAmbiguousValue)
		{
			// for String validation we check the inputValue for pure string properties
			if (inputValue is string inputValueAsString)
			{
				ConstraintFailure failure = ValidateAgainstConstraints(inputValueAsString);
				GetErrorInfo(failure, errorInfo);

				if (attribute == nameof(ICoreAttributes.Name))
				{
					if (failure != ConstraintFailure.None)
					{
						return false;
					}

					// For Name, a constraint failure stops before the namespace and uniqueness
					// checks.
					return ValidateBlockName(inputValueAsString, errorInfo, validateForUniqueAndAmbiguousValue);
				}

				// For attributes other than Name and HeaderVersion, a constraint failure is
				// reported only through errorInfo, and the result depends on the 255-character
				// fallback.
				if (attribute == nameof(VelvoTroHeaderData.HeaderVersion))
				{
					if (failure != ConstraintFailure.None)
					{
						return false;
					}
				}
				else
				{
					if (m_Constraint == null)
					{
						// The fallback limit applies only when no meta constraint exists. For
						// example, 256 characters are rejected.
						if (inputValueAsString.Length > 255)
						{
							SetErrorInfo(errorInfo, "BL_INVALID_ATTRIBUTE_LENGTH");
							return false;
						}
					}
				}
			}

			return true;
		}

		public bool ValidateValueForTypeName(object inputValue, IErrorInfo errorInfo)
		{
			// Type names skip the uniqueness check.
			return ValidateStringValue(inputValue, errorInfo, nameof(ICoreAttributes.Name), false);
		}

		/// <summary>
		/// Gets a value indicating whether the property has the default value.
		/// </summary>
		public virtual bool IsDefaultValue
		{
			get
			{
				bool returnValue = false;
				if (IsHeaderAttribute)
				{
					// The header defaults are "0.1" for HeaderVersion and empty for the other
					// headers. Non-header attributes are never reported as default.
					returnValue = m_Attribute == "HeaderVersion" ? PropertyValue.ToString() == "0.1" : string.IsNullOrEmpty(PropertyValue.ToString());
				}

				return returnValue;
			}
		}

		/// <summary>
		/// Returns whether this converter can convert an object of the given type to the type of this converter, using the specified context.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
		/// <param name="sourceType">A Type that represents the type you want to convert from.</param>
		/// <returns>true if this converter can perform the conversion; otherwise, false.</returns>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
			{
				return true;
			}

			return base.CanConvertFrom(context, sourceType);
		}

		/// <summary>
		/// Converts the given value to the type of this converter.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
		/// <param name="culture">The CultureInfo to use as the current culture.</param>
		/// <param name="value">The Object to convert.</param>
		/// <returns>An Object that represents the converted value.</returns>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value == null)
			{
				throw new ArgumentNullException(nameof(value));
			}

			// trim whitespace before and after
			return value.ToString().Trim();
		}

		private bool IsRelevantDbOfFbt(IDataBlock db)
		{
			// Datablocktype is INSTANCE
			if (db.DatablockType.Type == DataUnitType.Instance)
			{
				if ((db.Technology == DataBlockTechnology.FunctionLegacy)	// Instance db of FBT in History              < V7.0.1 or IN S7
					|| ((db.Technology == DataBlockTechnology.Function)	// Instance db of FBT in Portal/S7-1200         > OR EQUAL V7.0.1
						&& (db.Language == ProgrammingLanguage.Iec)))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Validates the block name.
		/// </summary>
		/// <param name="strBlockName">The input value.</param>
		/// <param name="errorInfo"></param>
		/// <param name="validateForUniqueValue"></param>
		/// <returns></returns>
		private bool ValidateBlockName(string strBlockName, IErrorInfo errorInfo, bool validateForUniqueValue)
		{
			// is there characters before/after the string?
			strBlockName = strBlockName.Trim();

			// empty block name are not allowed
			if (String.IsNullOrEmpty(strBlockName))
			{
				SetErrorInfo(errorInfo, "BL_INVALID_BLOCKNAME");
				return false;
			}

			// length check
			int maxBlockNameLength = 125;
			if (maxBlockNameLength < strBlockName.Length)
			{
				SetErrorInfo(errorInfo, "BL_NAME_TOO_LONG", maxBlockNameLength);
				return false;
			}

			var namespaceEntity = IECPLObject.GetService<INamespaceEntity>();
			if (namespaceEntity != null)
			{
				// #849729: as long as no previous modification is available, trying to set the same name is not a problem because the
				// previous name exists obviously in the namespace, but this is not a conflict.
				if (IsCoreObjectCreating())
				{
					// During creation namespace must not even be filled correctly
					return true;
				}

				// don't allow to enter a name into an online UDT instance because it is always changed to the original name
				if (IECPLObject is IOnlineBlock)
				{
					return false;
				}

				// Most usual validation call will be with same parameters; so the results are cached
				INameConstraintValidationResult validationResult;
				// The cached result is reused only when the entered name equals the current entity
				// name and both the namespace and the name match the last validation. Any other
				// input is validated again.
				if (namespaceEntity.EntityName == strBlockName &&
					namespaceEntity.Namespace == m_LastValidationValues?.Item1 &&
					namespaceEntity.EntityName == m_LastValidationValues?.Item2 &&
					m_LastValidationResult != null)
				{
					validationResult = m_LastValidationResult;
				}
				else
				{
					var validator = NameConstraintFactory.CreateValidatorInstance();

					var uniquenessValidator = validateForUniqueValue ? IECPLObject.GetService<IUniquenessValidator>() : null;
					validationResult = validator.ValidateEntityNameInNamespace(strBlockName, namespaceEntity.Namespace, uniquenessValidator);

					if (validationResult.Failure == NameConstraintFailure.None)
					{
						// #1369379: use only semantic tree if no other errors are detected yet therefore the if query
						if (FeatureNamespaces.ShowAmbiguityInUi)
						{
							validationResult = validator.ValidateFullyQualifiedNameForAmbiguity(namespaceEntity.Namespace, strBlockName, this.SemanticTreeFactory.CreateSemanticTree((ISwTarget)GetSplSwTarget(), false));
						}
					}

					// The cache records the namespace and name actually validated.
					m_LastValidationResult = validationResult;
					m_LastValidationValues = new Tuple<string, string>(namespaceEntity.Namespace, strBlockName);
				}

				SetErrorInfo(errorInfo, ErrorConverter.ToErrorState(validationResult.ErrorEnum), validationResult.ErrorDescription);
				// Warnings accept the name, and only errors reject it.
				return validationResult.Failure == NameConstraintFailure.None || (errorInfo.ErrorState == ErrorState.Warning);
			}

			// check for invalid characters (name could not be already be existent in the namespace here)
			if (!ValidateAgainstInvalidCharacters(strBlockName, errorInfo))
			{
				return false;
			}

			//uniqueness checks
			if (validateForUniqueValue)
			{
				var objectInfo = m_CoreObject.Context.Meta.GetObjectType(CodeBlockData.TypeId);
				var attributeSetInfo = objectInfo?.AttributeSets[typeof(ICoreAttributes).FullName];
				var attributeInfo = attributeSetInfo?.Attributes["Name"];
				if (attributeInfo == null)
				{
					// we are called by generic property proxy. this can happen for projects
					return true;
				}

				INameService nameService = ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<INameService>(WorkingContext);
				if (nameService.IsUniqueValue(m_CoreObject, attributeInfo, strBlockName,
					   true, TRefBehaviour.TRefIgnor).Return == ReturnCode.NotUnique)
				{
					SetErrorInfo(errorInfo, "BL_OBJECT_ALREADY_EXIST");
					return false;
				}
			}

			return true;
		}

		private bool ValidateAgainstInvalidCharacters(string inputValue, IErrorInfo errorInfo)
		{
			bool ret = true;

			// check for chars not allowed
			if (Siemens.Automation.Basics.DataBinding.Utilities.ContainsInvalidChars(inputValue, out MultiLanguageString invalidChars))
			{
				if (errorInfo != null && invalidChars != null)
				{
					SetErrorInfo(errorInfo, ErrorState.Error, invalidChars.ToString(CultureInfo.CurrentUICulture));
					ret = false;
				}
			}

			return ret;
		}

		/// <summary>
		/// Validates the value of the property against the constraints defined in the Meta Model.
		/// </summary>
		/// <param name="inputValue">the inputValue</param>
		/// <returns>The failure of the constraint test.</returns>
		private ConstraintFailure ValidateAgainstConstraints(string inputValue)
		{
			// Constraints.Null is the sentinel for "not looked up yet". The lookup result is
			// cached even when it is null, so a missing constraint is looked up only once, and
			// null afterwards means "no constraint" and yields None.
			if (m_Constraint == Constraints.Null)
			{
				m_Constraint = Constraints.TryGetConstraint(IECPLObject, m_Attribute);
			}

			if (m_Constraint != null)
			{
				// works on string or int32
				return m_Constraint.Validate(inputValue);
			}

			return ConstraintFailure.None;
		}

		private void GetErrorInfo(ConstraintFailure failure, IErrorInfo errorInfo)
		{
			// Each call starts from state None. With m_OnlyErrorState set and no failure, no hint
			// is produced.
			SetErrorInfo(errorInfo, ErrorState.None, null);

			if (failure == ConstraintFailure.None && m_OnlyErrorState)
			{
				return;
			}

			// #741157: if the translation exists only depending on the constraints the user want to see the constraint length
			int lengthConstraintValue = Constraints.GetLengthConstraint(m_Constraint);

			switch (m_Attribute)
			{
				case nameof(VelvoTroHeaderData.HeaderVersion):
					if (failure == ConstraintFailure.None)
					{
						// Hints are shown only while the value is editable.
						if (!ReadOnly)
						{
							// PLUS PLCs get their own hint and error texts.
							string resourceValue = IECPLObject.PLC.IsPlusPLC ? "textBoxVersionTT_Plus" : "textBoxVersionTT";
							SetInformation(errorInfo, resourceValue);
						}
						break;
					}

					string id = IECPLObject.PLC.IsPlusPLC ? "BL_INVALID_VERSION_STRING_PLUS" : "BL_INVALID_VERSION_STRING";
					SetErrorInfo(errorInfo, id);
					break;

				case nameof(VelvoTroHeaderData.HeaderFamily):
					if (failure == ConstraintFailure.None)
					{
						if (!ReadOnly)
						{
							SetInformation(errorInfo, "textBoxFamilyTT", lengthConstraintValue);
						}

						break;
					}

					if (failure == ConstraintFailure.InvalidChars)
					{
						SetErrorInfo(errorInfo, "BL_INVALID_CHARACTERS_IN_STRING_OF_FAMILY");
						break;
					}

					HandleMessageHeader(failure, errorInfo, lengthConstraintValue);
					break;

				case nameof(VelvoTroHeaderData.HeaderAuthor):
					if (failure != ConstraintFailure.None)
					{
						HandleMessageHeader(failure, errorInfo, lengthConstraintValue);
						break;
					}

					if (!ReadOnly)
					{
						SetInformation(errorInfo, "textBoxAuthorTT", lengthConstraintValue);
					}

					break;

				case nameof(VelvoTroHeaderData.HeaderName):
					if (failure != ConstraintFailure.None)
					{
						HandleMessageHeader(failure, errorInfo, lengthConstraintValue);
						break;
					}

					if (!ReadOnly)
					{
						SetInformation(errorInfo, "textBoxIdentificationTT", lengthConstraintValue);
					}

					break;

				case "HeaderError":
					HandleMessageHeader(failure, errorInfo, lengthConstraintValue);
					break;

				case "Title":	/*BUSL-50221*/
					if (failure != ConstraintFailure.None)
					{
						SetErrorInfo(errorInfo, "BL_INVALID_CHARACTERS_LIMIT", lengthConstraintValue);
						break;
					}

					if (!ReadOnly)
					{
						SetInformation(errorInfo, "textBoxTitleTT");
					}

					break;

				case "Comment":	/*BUSL-50221*/
					if (failure != ConstraintFailure.None)
					{
						SetErrorInfo(errorInfo, "BL_STRING_TOO_LONG");
						break;
					}

					if (!ReadOnly)
					{
						SetInformation(errorInfo, "textBoxCommentTT");
					}

					break;

				case nameof(ICoreAttributes.Name):
					if (failure != ConstraintFailure.None)
					{
						SetErrorInfo(errorInfo, "BL_INVALID_CHARACTERS_IN_STRING");
					}

					break;

			}
		}

		private void HandleMessageHeader(ConstraintFailure failure, IErrorInfo errorInfo, int lengthConstraintValue)
		{
			if (failure == ConstraintFailure.TooLarge)
			{
				SetErrorInfo(errorInfo, "BL_INVALID_CHARACTERS_LIMIT", lengthConstraintValue);
			}
			else
			{
				SetErrorInfo(errorInfo, "BL_INVALID_CHARACTERS_IN_STRING");
			}
		}

		private void SetInformation(IErrorInfo errorInfo, string menuResourceId, int lengthConstraintValue)
		{
			SetErrorInfo(errorInfo, ErrorState.Information, string.Format(PropertyAdapterCommon.GetMenuString(menuResourceId), lengthConstraintValue));
		}

		private void SetInformation(IErrorInfo errorInfo, string menuResourceId)
		{
			SetErrorInfo(errorInfo, ErrorState.Information, PropertyAdapterCommon.GetMenuString(menuResourceId));
		}

		private bool IsOpennessReadOnly()
		{
			// This only applies when IsOpennessModeActive is true and the attribute is a header.
			// Non-global DBs are locked when system or know-how protected, and global DBs when
			// their THIS type comes from a library.
			if (IsOpennessModeActive(WorkingContext))
			{
				if (IsHeaderAttribute)
				{
					if (IECPLObject is IDataBlock datablock)
					{
						if (datablock.DatablockType.Type != DataUnitType.Globalbig)
						{
							// know how protection
							// system block protection
							return datablock.IsSystem || datablock.IsKnowHowProtected;
						}
						else
						{
							var blockInterface = datablock.BlockInterface.CreateStructuralView(ViewElements.Default);
							var thisMember = blockInterface.Children["THIS"];
							IIECPLObject blockLogic = thisMember.TypeData.GetExternalBlockLogic();
							if (blockLogic?.PlcLibraryInfo != null)
							{
								return true;
							}
						}
					}

					// From the engineering version given by ProjectVersionConstants.V21_00 on, the
					// library environment and a false Enable also lock headers. Enable does not
					// consult ReadOnly, so this creates no cycle.
					if (EngineeringVersion.GetCurrentVersion().Version >= ProjectVersionConstants.V21_00)
					{
						if (IecplUtilities.IsInsideLibaryEnvironment(m_CoreObject))
						{
							return true;
						}

						if (!this.Enable)
						{
							return true;
						}
					}
				}
			}

			return false;
		}

		private ISplSwTarget GetSplSwTarget()
		{
			var controllerTarget = IECPLObject.ControllerTarget;
			var breaker = (ICoreToDomainObjectSupport)controllerTarget.GetWorkingContext().DlcManager.Load("Siemens.Welrator.Lang.SwTarget.Legacy.CoreToSplDomainObjectSupport");
			ISplSwTarget domainObject = (ISplSwTarget)breaker.TryGetDomainObject(
					typeof(ISplSwTarget),
					controllerTarget);
			return domainObject;
		}
		#region IAttribute
		string Siemens.Automation.Openness.ObjectModel.IAttribute.Name
		{
			get
			{
				// Attributes not listed here report an empty name.
				var name = string.Empty;
				switch (m_Attribute)
				{
					case nameof(ICoreAttributes.Name):
					case "Siemens.Automation.ObjectFrame.ICoreAttributes.Name":
						name = nameof(ICoreAttributes.Name);
						break;

					case blNameHeaderVersion:
					case nameof(VelvoTroHeaderData.HeaderVersion):
						name = nameof(VelvoTroHeaderData.HeaderVersion);
						break;

					case blNameHeaderName:
					case nameof(VelvoTroHeaderData.HeaderName):
						name = nameof(VelvoTroHeaderData.HeaderName);
						break;

					case blNameHeaderFamily:
					case nameof(VelvoTroHeaderData.HeaderFamily):
						name = nameof(VelvoTroHeaderData.HeaderFamily);
						break;

					case blNameHeaderAuthor:
					case nameof(VelvoTroHeaderData.HeaderAuthor):
						name = nameof(VelvoTroHeaderData.HeaderAuthor);
						break;
				}

				return name;
			}
		}
		#endregion

		#region IAttributeReadAccess

		IPublicationProvider Siemens.Automation.Openness.ObjectModel.IAttributeReadAccess.ReadPublicationProvider => PublicationProvider.PublishedDataExchange;
		#endregion

		#region IDynamicAttribute

		public virtual string DynamicAttributeNameWithPrefix => m_Attribute;

		#endregion

		#region IAttributePropertyAdapter

		string Siemens.Automation.Openness.ObjectModel.IAttributePropertyAdapter.PropertyAdapterName => DynamicAttributeNameWithPrefix;

		#endregion

		#region IAttributeWriteAccess

		/// <summary>
		/// Only the header attributes, in short or qualified form, are writable through system data
		/// exchange. All others have no write provider.
		/// </summary>
		IPublicationProvider Siemens.Automation.Openness.ObjectModel.IAttributeWriteAccess.WritePublicationProvider => m_Attribute switch
		{
			nameof(VelvoTroHeaderData.HeaderVersion) => PublicationProvider.SystemDataExchange,
			blNameHeaderVersion => PublicationProvider.SystemDataExchange,
			nameof(VelvoTroHeaderData.HeaderName) => PublicationProvider.SystemDataExchange,
			blNameHeaderName => PublicationProvider.SystemDataExchange,
			nameof(VelvoTroHeaderData.HeaderFamily) => PublicationProvider.SystemDataExchange,
			nameof(VelvoTroHeaderData.HeaderAuthor) => PublicationProvider.SystemDataExchange,
			blNameHeaderFamily => PublicationProvider.SystemDataExchange,
			blNameHeaderAuthor => PublicationProvider.SystemDataExchange,
			_ => PublicationProvider.None,
		};
		#endregion

		#region IDynamicAttribute

		/// <summary>
		/// Gets a value indicating whether the provided attribute name would be used for
		/// a dynamic attribute.
		/// </summary>
		/// <param name="attributeName">
		/// The name of the potential dynamic attribute.
		/// </param>
		/// <returns>
		/// A flag indicating whether the provided attribute name is used for a dynamic attribute.
		/// </returns>
		bool IDynamicAttribute.IsDynamicAttribute(string attributeName)
		{
			// Only the qualified header names count as dynamic attributes, not the short ones.
			if (attributeName == blNameHeaderVersion ||
				attributeName == blNameHeaderName ||
				attributeName == blNameHeaderFamily ||
				attributeName == blNameHeaderAuthor)
			{
				return true;
			}

			return false;
		}
		#endregion

		#region ISimpleTypes
		IEnumerable<Type> ISimpleTypes.SimpleTypes
		{
			get
			{
				return new Type[] { m_AttributeSetType };
			}
		}
		#endregion

		#region IAttributeServiceProvider
		T Siemens.Automation.Openness.ObjectModel.IAttributeServiceProvider.GetService<T>()
		{
			// Only interfaces this class implements can be served. Anything else throws.
			if (this is not T retval)
			{
				throw new NotSupportedException($"Service '{typeof(T)}' not supported.");
			}

			return retval;
		}
		#endregion

		public void SetTypeConverter(TypeConverter typeConverter)
		{
			m_TypeConverter = typeConverter;
		}

		public void UpdateReadOnlyState(bool value)
		{
			// Listeners are notified only on an actual change, with a control state update.
			if (m_IsReadOnly != value)
			{
				m_IsReadOnly = value;
				var propertyAdapterUpdateEventArgs = new PropertyAdapterUpdateEventArgs() { UpdateControlState = true };
				FirePropertyChangedEvent(propertyAdapterUpdateEventArgs);
			}
		}

		private void OnUnitNamespaceChanged(SplSwUnitEventArgs e)
		{
			// Unit write notifications reach listeners as Value changes.
			UnitNamespaceChangedEvent?.Invoke(this, new PropertyAdapterUpdateEventArgs(PropertyChangedReason.Value, true, false));
		}
	}
}
