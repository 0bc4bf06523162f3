/*
 * Exposes the attributes of one OB (such as PIP, priority, event buffering, time-error threshold
 * and secondary type) as property adapters: each instance serves a single attribute chosen by
 * AttributeName. Reads branch on that name inside PropertyValue, pulling values from the block's
 * OB data, its event data or its OB type ranges. Writes go through the command processor.
 * ReadOnly, Enable and ValidateValue combine the same sources to decide what may be edited.
 * Threshold and ReportEvents adapters also listen to related adapters while they have subscribers,
 * and re-raise their changes so dependent controls refresh.
 */
using BlockAttribute = Siemens.Welrator.PlcLanguages.PLInterface.BlockAttribute;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ComponentInfra;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Openness.ObjectModel;
using Siemens.Automation.Openness.Session;
using Siemens.Welrator.Lang.Blocks.DOL.OB;
using Siemens.Welrator.Lang.Blocks.DOL.Support;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using static Siemens.Welrator.PlcLanguages.StringDefs;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using ICoreObject = Siemens.Automation.ObjectFrame.ICoreObject;
using Siemens.Welrator.Lang.SwTarget;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	internal class PropertyAdapterOBAttributes : PropertyAdapterCommon, IPropertyAdapterExtend, IPropertyAdapter, IServiceProvider, IValidateOnCompile, IIecplPropertyAdapter, IPropertyValidateValue, IPropertyDefaultValue, IAccessControlWhiteListProperty
	{
		/// <summary>
		/// Type reported by PropertyType; TypeConverter resolves its converter from it.
		/// </summary>
		private readonly Type m_Type;
		private bool m_ReadOnly;
		/// <summary>
		/// Static, so the AccessPrefix setter changes the prefix for every instance. Names such as
		/// DynamicAttributeNameWithPrefix and the dependant lookups are built from it.
		/// </summary>
		private static string s_AccessPrefix = "PlcLanguages.BlockLogic.Block";
		/// <summary>
		/// Adapters this one listens to. It stays null until the first subscription to a Threshold
		/// or ReportEvents adapter, and is reset to null when the last subscriber leaves.
		/// </summary>
		private List<IPropertyAdapter> m_DependantAdapter;

		protected IPlusOBData OBData
		{
			get
			{
				// Throws InvalidCastException if the block does not implement
				// IOnlinePlusCodeBlock.
				return ((IOnlinePlusCodeBlock) IECPLObject).OBData;
			}
		}

		protected IOBTypeInternal OBType
		{
			get
			{
				return OBEventUtil.GetOBType(IECPLObject);
			}
		}

		public PropertyAdapterOBAttributes(ICoreObject coreObject, string attributeName, Type type, bool readOnly)
			: base(coreObject, attributeName, readOnly)
		{
			m_Type = type;
		}

		public void FirePropertyChangedEvent(PropertyAdapterUpdateEventArgs eventArgs = null)
		{
			// Copied to a local first, so a concurrent unsubscribe cannot null the field between
			// the check and the call. With no args given, VisualizationChangedUpdateArgs is sent.
			EventHandler<PropertyAdapterUpdateEventArgs> propertyChangedEvent = m_PropertyChangedEvent;
			if (propertyChangedEvent != null)
			{
				propertyChangedEvent(this, eventArgs ?? VisualizationChangedUpdateArgs);
			}
		}

		private MultiLanguageString m_Caption;

		public MultiLanguageString Caption
		{
			get
			{
				// Built on first access and cached. The resource key is "PropertyAttribute"
				// followed by the attribute name.
				return m_Caption ?? (m_Caption = new MultiLanguageString("PropertyAttribute" + AttributeName, "Siemens.Simatic.Lang.BlockLogic", "Siemens.Simatic.PlcLanguages.BlockLogic.MenuService"));
			}
		}

		public bool IsAccessValid(string accessPrefix)
		{
			// Requires an exact, case-sensitive match with the shared static prefix.
			return s_AccessPrefix == accessPrefix;
		}

		public string AccessPrefix
		{
			get
			{
				return s_AccessPrefix;
			}
			set
			{
				s_AccessPrefix = value;
			}
		}

		/// <summary>
		/// Validates the value currently stored, not a new input. On error it logs one
		/// BL_VALIDATION_ERROR message built from the caption and the error text. It returns false
		/// even when no feedback context is given, in which case messageCell stays null.
		/// </summary>
		public bool ValidateOnCompile(IFeedbackContext feedbackContext, out IMessageCell messageCell)
		{
			messageCell = null;
			var localErrorInfo = new LocalErrorInfo();
			ValidateValue(PropertyValue, null, null, localErrorInfo);
			if (localErrorInfo.ErrorState == ErrorState.Error)
			{
				if (feedbackContext != null)
				{
					object[] args = {
                        Caption,
                        MultiLanguageErrorInfo ?? (MultiLanguageString) localErrorInfo.ErrorDescription
                    };
					var messageCellParameters = new MessageCellParameters(null, args);
					messageCell = feedbackContext.Log("FeedbackBlocklogic", "BL_VALIDATION_ERROR", DisplayStrategy.Default, messageCellParameters);
				}
				return false;
			}
			return true;
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// Booleans are rendered as yes/no text. Every other conversion is passed on to the
			// base ConvertTo.
			return PropertyAdapterHelper.ConvertBoolYesNo(context, culture, value, destinationType, base.ConvertTo);
		}

		private EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChangedEvent;

		public override event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
		{
			add
			{
				if (value != null)
				{
					// Delegate equality compares target and method, so subscribing the same
					// handler twice is ignored.
					if (m_PropertyChangedEvent == null || Array.IndexOf(m_PropertyChangedEvent.GetInvocationList(), value) < 0)
					{
						m_PropertyChangedEvent += value;
					}
					// Dependants are wired once, on the first subscription. The list is assigned
					// before the container lookup, so a missing container still leaves a non-null
					// empty list and later subscriptions do not retry.
					if (m_DependantAdapter == null && (AttributeName == "Threshold" || AttributeName == "ReportEvents"))
					{
						m_DependantAdapter = new List<IPropertyAdapter>();
						var propertyContainer = CoreObject.GetService(typeof(IPropertyContainer)) as IPropertyContainer;
						if (propertyContainer != null)
						{
							switch (AttributeName)
							{
							case "Threshold":
							{
								// A Threshold adapter follows TimeError and MaxBufferedEvents,
								// because its Enable state and ValidateValue range depend on those
								// values.
								var propertyAdapter = propertyContainer[s_AccessPrefix + ".TimeError"];
								if (propertyAdapter != null)
								{
									m_DependantAdapter.Add(propertyAdapter);
								}

								propertyAdapter = propertyContainer[s_AccessPrefix + ".MaxBufferedEvents"];
								if (propertyAdapter != null)
								{
									m_DependantAdapter.Add(propertyAdapter);
								}

								break;
							}
							case "ReportEvents":
							{
								var propertyAdapter = propertyContainer["PlcLanguages.BlockLogic.Block.IGeneralBlockSourceData.OnlySymbolicAccess"];
								if (propertyAdapter != null)
								{
									m_DependantAdapter.Add(propertyAdapter);
								}

								break;
							}
							}
							// Each dependant's change is routed through OtherPropertyChanged,
							// which marks the args for a control-state update and re-raises them
							// from this adapter.
							foreach (var propertyAdapter in m_DependantAdapter)
							{
								propertyAdapter.PropertyChanged += OtherPropertyChanged;
							}
						}
					}
				}
			}
			remove
			{
				if (m_PropertyChangedEvent != null)
				{
					m_PropertyChangedEvent -= value;
				}
				// Once the last handler is removed, the delegate field becomes null. The dependant
				// subscriptions are then dropped, so the next add wires them again.
				if ((m_PropertyChangedEvent == null || m_PropertyChangedEvent.GetInvocationList().Length == 0) && m_DependantAdapter != null)
				{
					foreach (var propertyAdapter in m_DependantAdapter)
					{
						propertyAdapter.PropertyChanged -= OtherPropertyChanged;
					}
					m_DependantAdapter.Clear();
					m_DependantAdapter = null;
				}
			}
		}

		/// <summary>
		/// Writes straight through IPropertyDirectAccess, bypassing the command processor that the
		/// PropertyValue setter uses. Nothing happens if the block lacks that interface.
		/// </summary>
		public void SetValueWithoutCommand(object value)
		{
			((IPropertyDirectAccess)IECPLObject)?.SetValueWithoutCommand(AttributeName, value);
		}

		public bool ReadOnly
		{
			get
			{
				// In Openness mode, import/export decides by the attribute's prefixed name.
				// Otherwise only Priority can be read-only, using the same range rules as in the
				// UI.
				if (IsOpennessModeActive())
				{
					if (OpnsStaticHelper.IsOpennessExportOrImportMode(WorkingContext))
					{
						return OpnsStaticHelper.OBSpecAttributes(DynamicAttributeNameWithPrefix);
					}

					return DynamicAttributeNameWithPrefix == "PlcLanguages.BlockLogic.Block.Priority" ? IsPriorityReadonly() : false;
				}
				if (AttributeReadOnly)
				{
					return AttributeReadOnly;
				}
				// Context and environment checks apply only while the instance is writable. A
				// read-only instance falls through to the switch, whose default returns true
				// anyway.
				if (!InstanceReadOnly)
				{
					if (CoreObject.Context.IsReadOnly)
					{
						return true;
					}
					if (CoreObject.Context.EnvironmentType == EnvironmentType.Source || CoreObject.Context.EnvironmentType == EnvironmentType.Display)
					{
						return true;
					}
				}
				switch (AttributeName)
				{
				case "ClassicPriority":
					return true;
				case "Priority":
					return IsPriorityReadonly();
				case "PIP":
				case "AllowedPIP":
					return IsPIPandAllowPIPReadonly();
				case "MaxBufferedEvents":
					return IsMaxBufferedEventsReadOnly();
				default:
					return InstanceReadOnly;
				}
			}
		}

		private bool IsMaxBufferedEventsReadOnly()
		{
			var tmpObType = OBType;
			// Read-only when there is no OB type, no buffer range, or a range holding one value.
			// For example, min 1 and max 1 leaves nothing to choose.
			return tmpObType == null || !tmpObType.HasEventBufferRange || tmpObType.EventBufferRange.minimum == tmpObType.EventBufferRange.maximum;
		}

		private bool IsPriorityReadonly()
		{
			var tmpObType = OBType;
			var ob = IECPLObject as IPlusCodeBlock;
			var tmpOrganizationBlockEventData = GetEventDataFromOB<Siemens.Welrator.Lang.Model.Blocks.IOrganizationBlockEventDataAttributes>(ob, null);
			// A stored priority outside the OB type's range keeps the field editable, so it can be
			// corrected. For example, with range 2..24 and stored value 1 this returns false.
			if ((tmpOrganizationBlockEventData != null) && IsPriorityOutsideValidRange(tmpOrganizationBlockEventData.Priority, tmpObType))
			{
				return false;
			}

			// Also editable when the type has a software priority range with more than one value.
			// Otherwise read-only.
			if (tmpObType != null && tmpObType.HasSwEventPriority && tmpObType.EventPriorityRange.minimum != tmpObType.EventPriorityRange.maximum)
			{
				return false;
			}

			return true;
		}

		private bool IsPIPandAllowPIPReadonly()
		{
			var tmpObType = OBType;
			if (tmpObType == null)
			{
				return true;
			}

			var pipRanges = tmpObType.PipRanges;
			if (pipRanges == null || pipRanges.Count == 0)
			{
				return true;
			}

			// With exactly one range, read-only only if it is a single value equal to the current
			// PIP. Range [0,0] with PIP 0 is read-only; with PIP 3 it stays editable. More than
			// one range is always editable.
			if (pipRanges.Count == 1)
			{
				var pipRange = pipRanges[0];
				return pipRange.minimum == OBData.PIP && pipRange.minimum == pipRange.maximum;
			}

			return false;
		}

		public object TypeEditor
		{
			get
			{
				return null;
			}
		}

		public virtual object PropertyValue
		{
			get
			{
				// The result type depends on the attribute and the situation: a number, a bool, a
				// name string or "---". Callers must accept any of them. An unknown attribute name
				// yields null.
				var tmpObject = IECPLObject;
				object value = null;
				switch (AttributeName)
				{
				case "PIP":
					var plusOBData = OBData;
					// A symbolic name from the target's system constants wins over the number. A
					// PIP of 65535 with no name is shown as "---".
					var pipNameFromSystemConstants = OBEventUtilities.GetPipNameFromSystemConstants(IecplUtilities.GetTargetInfo(CoreObject), plusOBData.PIP);
					if (pipNameFromSystemConstants != null)
					{
						value = pipNameFromSystemConstants;
						break;
					}
					if (65535u != plusOBData.PIP)
					{
						value = plusOBData.PIP;
						break;
					}
					value = "---";
					break;
				case "AllowedPIP":
					// Both missing interfaces and missing sync-cycle event data throw a
					// BlockLogicException rather than returning a placeholder.
					var attributes = OBData as IPlusOBDataInternal;
					if (attributes == null)
					{
						throw new BlockLogicException("OBData must implement IPlusOBDataInternal!");
					}
					var tmpSyncCycleEventData = attributes.OBSyncCycleEventData;
					if (tmpSyncCycleEventData == null)
					{
						throw new BlockLogicException("eventData is null!");
					}
					if (tmpSyncCycleEventData.IsSynchronousCycleOB)
					{
						value = tmpSyncCycleEventData.SynchronousPIP;
						break;
					}
					value = OBData.PIP;
					break;
				case "AllowedPIPName":
					// Starts at 65535, so a synchronous-cycle OB whose allowed-PIP blob yields an
					// empty list ends up as "---". Only the first list entry is shown.
					var pip = 65535u;
					if (OBSubtypes.EqualsSynchronousCycle(tmpObject.Subtype))
					{
						var tmpCoreBlob = (Siemens.Automation.ObjectFrame.CoreBlob)((IExpandoAttributeAccess) IECPLObject).GetExpandoBlockAttribute("SyncCycleObAllowedPIP");
						var pipListFromBinaryBlob = OBEventUtilities.GetPipListFromBinaryBlob(tmpCoreBlob);
						if (pipListFromBinaryBlob.Count > 0)
						{
							pip = pipListFromBinaryBlob[0];
						}
					}
					else
					{
						pip = OBData.PIP;
					}

					var pipName = OBEventUtilities.GetPipNameFromSystemConstants(IecplUtilities.GetTargetInfo(CoreObject), pip);
					if (pipName != null)
					{
						value = pipName;
						break;
					}
					if (65535u != pip)
					{
						value = pip;
						break;
					}
					value = "---";
					break;
				case "ClassicPriority":
					uint classicPriority;
					if (OBEventUtilities.GetClassicPriority(IECPLObject, out classicPriority))
					{
						value = classicPriority;
						break;
					}
					value = "---";
					break;
				case "Priority":
					// When event data is missing, Openness mode gets -1 instead of the "---" shown
					// in the UI. The next three cases follow the same pattern.
					var tmpEventData = GetEventDataFromOB<Siemens.Welrator.Lang.Model.Blocks.IOrganizationBlockEventDataAttributes>(IECPLObject as IPlusCodeBlock);
					if (tmpEventData != null)
					{
						value = tmpEventData.Priority;
						break;
					}
					if (IsOpennessModeActive())
					{
						value = -1;
						break;
					}
					value = "---";
					break;
				case "TaskGroupName":
					tmpEventData = GetEventDataFromOB<Siemens.Welrator.Lang.Model.Blocks.IOrganizationBlockEventDataAttributes>(IECPLObject as IPlusCodeBlock);
					if (tmpEventData != null)
					{
						value = tmpEventData.TaskGroupName;
						break;
					}
					if (IsOpennessModeActive())
					{
						value = -1;
						break;
					}
					value = "---";
					break;
				case "Threshold":
					tmpEventData = GetEventDataFromOB<Siemens.Welrator.Lang.Model.Blocks.IOrganizationBlockEventDataAttributes>(IECPLObject as IPlusCodeBlock);
					if (tmpEventData != null)
					{
						value = tmpEventData.Threshold;
						break;
					}
					if (IsOpennessModeActive())
					{
						value = -1;
						break;
					}
					value = "---";
					break;
				case "MaxBufferedEvents":
					tmpEventData = GetEventDataFromOB<Siemens.Welrator.Lang.Model.Blocks.IOrganizationBlockEventDataAttributes>(IECPLObject as IPlusCodeBlock);
					if (tmpEventData != null)
					{
						value = tmpEventData.MaxBufferedEvents;
						break;
					}
					if (IsOpennessModeActive())
					{
						value = -1;
						break;
					}
					value = "---";
					break;
				case "TimeError":
					tmpEventData = GetEventDataFromOB<Siemens.Welrator.Lang.Model.Blocks.IOrganizationBlockEventDataAttributes>(IECPLObject as IPlusCodeBlock);
					// Derived, not stored: time error counts as enabled exactly when the threshold
					// is non-zero. Missing event data gives false.
					value = tmpEventData != null && tmpEventData.Threshold != 0;
					break;
				case "ReportEvents":
					tmpEventData = GetEventDataFromOB<Siemens.Welrator.Lang.Model.Blocks.IOrganizationBlockEventDataAttributes>(IECPLObject as IPlusCodeBlock);
					// Reported as enabled when the bit with value 8 in EnableInitial is clear.
					// EnableInitial 9 gives 9 & 8 = 8, so false; 1 gives true.
					value = tmpEventData != null && (tmpEventData.EnableInitial & 8) == 0;
					break;
				case "OBInterfaceType":
					value = OBInterfaceTypeOpnsMapper.StringToOBInterfaceType(OBData.OBInterfaceKind);
					break;
				case "SecondaryType":
					if (((ITargetInfoProvider) tmpObject).PLC.IsPlusPLC)
					{
						// For the newer PLC family the subtype loses its "OB." prefix. It is
						// mapped to the export form unless the session holds the system
						// export/import permission. Other PLCs map from the block number, which
						// Convert.ToUInt16 requires to fit in 16 bits.
						value = tmpObject.Subtype.Replace("OB.", string.Empty);
						if (!IsSystemExportImportExe(WorkingContext))
						{
							value = PlusOBSecondaryTypeMapper.ExportPlusOB(value as string);
						}
					}
					else
					{
						value = ClassicOBSecondaryTypeMapper.Map(Convert.ToUInt16(tmpObject.Number));
					}
					break;
				case "TransformationDBNumber":
					var transformationData = GetEventDataFromOB<Siemens.Welrator.Lang.Model.Blocks.ITransformationEventData>(IECPLObject as IPlusCodeBlock);
					// USHORT max marks "no transformation DB". It stays as the number in Openness
					// mode and becomes "---" otherwise.
					if (transformationData != null && IEC.USHORTConstants.C_USHORT_MAX != transformationData.TrafoDBNumber)
					{
						value = transformationData.TrafoDBNumber;
					}
					else if (IsOpennessModeActive())
					{
						value = IEC.USHORTConstants.C_USHORT_MAX;
					}
					else
					{
						value = "---";
					}
					break;
				}

				return value;
			}
			set
			{
				// Goes through the command processor with this block as the only target, instead
				// of writing the attribute directly.
				CommandProcessor.ExecuteSetPropertyCommand(this, value, new List<ICoreObject>
				{
					CoreObject
				});
			}
		}

		public virtual TypeConverter TypeConverter
		{
			get
			{
				return TypeDescriptor.GetConverter(PropertyType);
			}
		}

		public object PropertyOwner
		{
			get
			{
				return CoreObject;
			}
		}

		public virtual Type PropertyType
		{
			get
			{
				return m_Type;
			}
		}

		public bool Browsable
		{
			get
			{
				return true;
			}
		}

		public string PropertyName
		{
			get
			{
				return AttributeName;
			}
		}

		public bool Enable
		{
			get
			{
				var tmpObject = IECPLObject;
				// System blocks and attribute-level read-only disable every attribute. Know-how
				// protection disables all attributes except Priority.
				if (tmpObject.IsSystem || AttributeReadOnly)
				{
					return false;
				}
				if (tmpObject.IsKnowHowProtected && AttributeName != "Priority")
				{
					return false;
				}
				if (AttributeName == "AllowedPIP" || AttributeName == "TimeError")
				{
					return !InstanceReadOnly;
				}
				// Priority and MaxBufferedEvents need event data to be enabled. Threshold also
				// needs a non-zero stored threshold, i.e. time error switched on.
				if (AttributeName == "Priority" || AttributeName == "MaxBufferedEvents" || AttributeName == "Threshold")
				{
					var tmpEventData = GetEventDataFromOB<Siemens.Welrator.Lang.Model.Blocks.IOrganizationBlockEventDataAttributes>(IECPLObject as IPlusCodeBlock);
					if (tmpEventData != null)
					{
						if (AttributeName == "Threshold")
						{
							if (tmpEventData.Threshold != 0)
							{
								return !InstanceReadOnly;
							}
						}
						else
						{
							return !InstanceReadOnly;
						}
					}
				}
				// ReportEvents depends on the block's ReportEvents attribute. Every attribute not
				// handled above is disabled.
				return AttributeName == "ReportEvents" ? ((IBlock) IECPLObject).GetBlockAttribute(BlockAttribute.ReportEvents) && !InstanceReadOnly : false;
			}
		}

		void IIecplPropertyAdapter.SetReadOnly(bool readOnly)
		{
			// The event fires only on an actual change, so repeated calls with the same value stay
			// silent.
			if (m_ReadOnly != readOnly)
			{
				m_ReadOnly = readOnly;
				var propertyChangedEvent = m_PropertyChangedEvent;
				if (propertyChangedEvent != null)
				{
					propertyChangedEvent(this, VisualizationChangedUpdateArgs);
				}
			}
		}

		public object GetService(Type serviceType)
		{
			// Answers only for the three adapter interfaces the property grid queries. Every other
			// service request gets null.
			if (serviceType == typeof (IPropertyAdapter))
			{
				return this;
			}
			if (serviceType == typeof (IPropertyValidateValue))
			{
				return this;
			}
			if (serviceType == typeof (IPropertyDefaultValue))
			{
				return this;
			}
			return null;
		}

		private static bool IsPriorityOutsideValidRange(int value, IOBTypeInternal obType)
		{
			// Applies only when the OB type has a software priority. Both bounds are inclusive, so
			// a value equal to the minimum or maximum is valid.
			return obType != null && obType.HasSwEventPriority && (value < obType.EventPriorityRange.minimum || value > obType.EventPriorityRange.maximum);
		}

		public bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
		{
			// Resets the error state first, so an earlier error does not survive a valid input.
			// Some rejections below return false without setting any error.
			SetErrorInfo(errorInfo, ErrorState.Valid, null);
			if (AttributeName == "Priority" || AttributeName == "MaxBufferedEvents")
			{
				var tmpObType = OBType;
				if (tmpObType == null)
				{
					return false;
				}

				var tmpEventData = GetEventDataFromOB<Siemens.Welrator.Lang.Model.Blocks.IOrganizationBlockEventDataAttributes>(IECPLObject as IPlusCodeBlock);
				if (tmpEventData != null)
				{
					if (AttributeName == "Priority")
					{
						// These branches cast the input to int, so callers must pass an int for
						// Priority, MaxBufferedEvents and Threshold.
						if (IsPriorityOutsideValidRange((int)inputValue, tmpObType))
						{
							SetErrorInfo(errorInfo, "BL_INVALID_VALUE_RANGE", tmpObType.EventPriorityRange.minimum, tmpObType.EventPriorityRange.maximum);
							return false;
						}
					}
					else if (AttributeName == "MaxBufferedEvents" && (tmpObType.HasEventBufferRange && ((int)inputValue < tmpObType.EventBufferRange.minimum || (int)inputValue > tmpObType.EventBufferRange.maximum)))
					{
						SetErrorInfo(errorInfo, "BL_INVALID_VALUE_RANGE", tmpObType.EventBufferRange.minimum, tmpObType.EventBufferRange.maximum);
						return false;
					}
				}
			}
			else if (AttributeName == "Threshold")
			{
				var tmpEventData = GetEventDataFromOB<Siemens.Welrator.Lang.Model.Blocks.IOrganizationBlockEventDataAttributes>(IECPLObject as IPlusCodeBlock);
				if (tmpEventData != null)
				{
					// The stored threshold, not the input, picks the rule. When it is above 0, the
					// input must be within 1..MaxBufferedEvents: with MaxBufferedEvents 5, an
					// input of 6 reports range 1..5. When it is 0, only 0 is accepted.
					if (tmpEventData.Threshold > 0)
					{
						if ((int)inputValue < 1 || (int)inputValue > tmpEventData.MaxBufferedEvents)
						{
							SetErrorInfo(errorInfo, "BL_INVALID_VALUE_RANGE", 1, tmpEventData.MaxBufferedEvents);
							return false;
						}
					}
					else if ((int)inputValue != 0)
					{
						return false;
					}
				}
			}

			return true;
		}

		public bool IsDefaultValue
		{
			get
			{
				bool tmpIsDefaultValue = false;
				// Only these three attributes can be at their default. Every other attribute
				// reports false.
				switch (AttributeName)
				{
				case "OBInterfaceType":
					// This cast assumes PropertyValue returns that type. In UI mode
					// TransformationDBNumber can return "---", which counts as the default value.
					tmpIsDefaultValue = (OBInterfaceTypeOpns)PropertyValue == OBInterfaceTypeOpns.None;
					break;
				case "SecondaryType":
					tmpIsDefaultValue = string.IsNullOrEmpty(PropertyValue.ToString());
					break;
				case "TransformationDBNumber":
					// The "---" string counts as default. Otherwise the value is unboxed as ushort
					// and compared with the USHORT max.
					tmpIsDefaultValue = PropertyValue is string || (ushort)PropertyValue == IEC.USHORTConstants.C_USHORT_MAX;
					break;
				}

				return tmpIsDefaultValue;
			}
		}

		public override string DynamicAttributeNameWithPrefix
		{
			get
			{
				// With the default prefix, attribute Priority becomes
				// "PlcLanguages.BlockLogic.Block.Priority".
				return s_AccessPrefix + '.' + AttributeName;
			}
		}

		public override string GetName()
		{
			// Both the short and the prefixed form of each attribute map to the same external
			// name. Everything else uses the base name.
			switch(AttributeName)
			{
				case "OpnsUIntPip":
				case "PlcLanguages.BlockLogic.Block.OpnsUIntPip":
					return "ProcessImagePartNumber";
				case "Priority":
				case "PlcLanguages.BlockLogic.Block.Priority":
					return "PriorityNumber";
				case "MaxBufferedEvents":
				case "PlcLanguages.BlockLogic.Block.MaxBufferedEvents":
					return "EventsToBeQueued";
				case "ReportEvents":
				case "PlcLanguages.BlockLogic.Block.ReportEvents":
					return "ReportEvents";
				case "TimeError":
				case "PlcLanguages.BlockLogic.Block.TimeError":
					return "EnableTimeError";
				case "Threshold":
				case "PlcLanguages.BlockLogic.Block.Threshold":
					return "EventThresholdForTimeError";
				case "TransformationDBNumber":
				case "PlcLanguages.BlockLogic.Block.TransformationDBNumber":
					return "TransformationDBNumber";
				default:
					return base.GetName();
			}
		}

		public override IPublicationProvider WritePublicationProvider()
		{
			// Priority is the only attribute here written as published data. The other listed
			// attributes use system data exchange.
			switch (AttributeName)
			{
				case "OpnsUIntPip":
				case "PlcLanguages.BlockLogic.Block.OpnsUIntPip":
				case "MaxBufferedEvents":
				case "PlcLanguages.BlockLogic.Block.MaxBufferedEvents":
				case "ReportEvents":
				case "PlcLanguages.BlockLogic.Block.ReportEvents":
				case "TimeError":
				case "Threshold":
				case "PlcLanguages.BlockLogic.Block.TimeError":
				case "PlcLanguages.BlockLogic.Block.Threshold":
				case "TransformationDBNumber":
				case "PlcLanguages.BlockLogic.Block.TransformationDBNumber":
					return PublicationProvider.SystemDataExchange;
				case "Priority":
				case "PlcLanguages.BlockLogic.Block.Priority":
					return PublicationProvider.PublishedDataExchange;
				default:
					return base.WritePublicationProvider();
			}
		}

		public override bool IsDynamicAttribute(string attributeName)
		{
			// Before engineering version 15, and for any non-OB block, no attribute is dynamic.
			if (EngineeringVersion.GetCurrentVersion().CompareTo(new Version(15, 0, 0, 0)) >= 0)
			{
				if (IECPLObject.Blocktype != Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.OB)
				{
					return false;
				}
				var tmpSubtype = IECPLObject.Subtype;
                // Classic PLCs get no OB type, so the PIP, priority and buffer attributes are not
                // dynamic for them. TransformationDBNumber still depends only on the subtype.
                var tmpObType = IECPLObject.PLC.IsClassicPLC ? null : OBType;
                switch (attributeName)
				{
					case "PlcLanguages.BlockLogic.Block.OpnsUIntPip":
						if ((tmpObType != null) && tmpObType.PipSupported)
						{
							return true;
						}
						break;
					case "PlcLanguages.BlockLogic.Block.Priority":
						if ((tmpObType != null) && tmpObType.HasSwEventPriority)
						{
							return true;
						}
						break;
					case "PlcLanguages.BlockLogic.Block.MaxBufferedEvents":
					case "PlcLanguages.BlockLogic.Block.ReportEvents":
					case "PlcLanguages.BlockLogic.Block.TimeError":
					case "PlcLanguages.BlockLogic.Block.Threshold":
						// Buffer-related attributes need both a buffer range and one of five
						// subtypes: cyclic interrupt, Ipo, Servo, synchronous cycle or time of
						// day.
						if ((tmpObType != null) && tmpObType.HasEventBufferRange && (OBSubtypes.EqualsCyclicInterrupt(tmpSubtype) || OBSubtypes.EqualsIpo(tmpSubtype) || OBSubtypes.EqualsServo(tmpSubtype) || OBSubtypes.EqualsSynchronousCycle(tmpSubtype) || OBSubtypes.EqualsTimeOfDay(tmpSubtype)))
						{
							return true;
						}
						break;
					case "PlcLanguages.BlockLogic.Block.TransformationDBNumber":
						return OBSubtypes.EqualsTransformation(tmpSubtype);
					default:
						return base.IsDynamicAttribute(attributeName);
				}
				return false;
			}
			return false;
		}

		private void OtherPropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
		{
			// Marks the args so listeners refresh this control's state, e.g. Threshold's Enable
			// after TimeError changes.
			e.UpdateControlState = true;
			FirePropertyChangedEvent(e);
		}

		private static bool IsSystemExportImportExe(IWorkingContext workingContext)
		{
			if (workingContext == null)
			{
				throw new ArgumentNullException("workingContext");
			}
			// True when the session grants SYSTEM-level access to the export/import component.
			// SecondaryType then keeps the raw subtype.
			SessionPermission sessionAccessPermission = SessionFactory.CreateSessionPermissionInstance(workingContext, true);
			return sessionAccessPermission.GrantAccess(PublicationLevel.SYSTEM, "Siemens.Simatic.Lang.ExportImportPlcDataOpns");
		}

		private static TEventData GetEventDataFromOB<TEventData>(IPlusCodeBlock codeBlock, string fullEventName = null) where TEventData : class, Siemens.Automation.ObjectFrame.IAttributeSet
		{
			// A null block or a missing event manager yields null instead of throwing. A null
			// event name is passed on unchanged.
			var tmpOBEventManager = codeBlock == null ? null : codeBlock.GetLanguageService<IOBEventManager>();
			return tmpOBEventManager == null ? null : tmpOBEventManager.GetEventData<TEventData>(codeBlock, fullEventName);
		}
	}
}
