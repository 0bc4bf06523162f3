/*
 * Provides the task group name property of an OB on a PLC that is a plus PLC and not a classic
 * PLC, and acts as its own type converter. Three task groups (default, user core 1 and user core
 * 2) are keyed by their TaskGroupMapper numbers, and their localized captions form the standard
 * values offered for selection. Reads take the name from the OB's event data through
 * IOBEventManager. Normal writes run as a set-property command, while SetValueWithoutCommand
 * writes straight through IPropertyDirectAccess. ValidateValue accepts only names that map to one
 * of the three numbers, and ValidateOnCompile reuses it to log a feedback message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.Blocks.DOL.OB;
using Siemens.Welrator.Lang.IPI;
using Siemens.Welrator.Lang.Loader.AsomWriter.DAC;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.OOC;
using Siemens.Welrator.PlcLanguages.BlockLogic._Resource;
using Siemens.Welrator.PlcLanguages.BlockLogic.Extension.Common;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	internal class PropertyAdapterMulticore : PropertyAdapterCommonBase, IPropertyAdapterExtend, IIecplPropertyAdapter
	{
		private readonly string m_AttributeName;
		private bool m_ReadOnly;
		private readonly ICoreObject m_CoreObject;
		private readonly StandardValuesCollection m_ValueCollection;
		private string m_AccessPrefix;
		private MultiLanguageString m_Caption;
		/// <summary>
		/// Maps each task group number to its caption; it is filled once in the constructor and
		/// also feeds m_ValueCollection.
		/// </summary>
		private readonly Dictionary<uint, MultiLanguageString> m_TaskGroups;

		/// <summary>
		/// Looked up on every access, and a null result makes Enable false.
		/// </summary>
		protected Lang.SwTarget.IOBTypeInternal OBType
		{
			get
			{
				return OBEventUtil.GetOBType(IECPLObject);
			}
		}

		private ICoreObject CoreObject => m_CoreObject;

		/// <summary>
		/// Resolved from the core object on every call, so no IECPLObject is cached.
		/// </summary>
		private IIECPLObject IECPLObject => IecplUtilities.GetIECPLObject(m_CoreObject);

		private IWorkingContext WorkingContext => CoreExtensions.GetWorkingContext(CoreObject);

		protected bool IsOpennessModeActive()
		{
			return IsOpennessModeActive(this.WorkingContext);
		}

		public PropertyAdapterMulticore(ICoreObject coreObject, string attributeName, bool readOnly)
		{
			m_CoreObject = coreObject;
			m_AttributeName = attributeName;
			m_ReadOnly = readOnly;
			m_AccessPrefix = "PlcLanguages.BlockLogic.Block";
			// Keys come from TaskGroupMapper.GetNumber. If two groups mapped to the same number,
			// the collection initializer would throw ArgumentException.
			m_TaskGroups = new Dictionary<uint, MultiLanguageString>
			{
				{
					TaskGroupMapper.GetNumber(TaskGroupMapper.Default),
					new MultiLanguageString("TaskGroupNameDefault", "Siemens.Simatic.Lang.BlockLogic", "Siemens.Simatic.PlcLanguages.BlockLogic.MenuService")
				},
				{
					TaskGroupMapper.GetNumber(TaskGroupMapper.UserCore1),
					new MultiLanguageString("TaskGroupName1", "Siemens.Simatic.Lang.BlockLogic", "Siemens.Simatic.PlcLanguages.BlockLogic.MenuService")
				},
				{
					TaskGroupMapper.GetNumber(TaskGroupMapper.UserCore2),
					new MultiLanguageString("TaskGroupName2", "Siemens.Simatic.Lang.BlockLogic", "Siemens.Simatic.PlcLanguages.BlockLogic.MenuService")
				}
			};
			// The standard values are the captions, so a selection arrives as a
			// MultiLanguageString that ConvertFrom turns back into a group name.
			m_ValueCollection = new StandardValuesCollection(m_TaskGroups.Values);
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
			return null;
		}

		public object PropertyValue
		{
			get
			{
				object propertyValue = null;
				IOrganizationBlockEventDataAttributes eventDataFromOB = GetEventDataFromOB<IOrganizationBlockEventDataAttributes>(this.IECPLObject as IPlusCodeBlock);
				if (eventDataFromOB != null)
				{
					// Without event data, Openness mode reads as -1 and the UI reads as the
					// placeholder "---".
					propertyValue = eventDataFromOB.TaskGroupName;
				}
				else if (IsOpennessModeActive())
				{
					propertyValue = -1;
				}
				else
				{
					propertyValue = "---";
				}
				return propertyValue;
			}
			set
			{
				// Routed through the command processor with this core object as the target, unlike
				// SetValueWithoutCommand, which bypasses it.
				ICommandProcessor commandProcessor = ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<ICommandProcessor>(WorkingContext);
				CommandProcessorExtension.ExecuteSetPropertyCommand(commandProcessor, this, value, new ICoreObject[]
				{
					m_CoreObject
				});
			}
		}

		public TypeConverter TypeConverter
		{
			get
			{
				// The converter overrides further down in this class serve as the property's type
				// converter.
				return this;
			}
		}

		public object TypeEditor => TypeDescriptor.GetEditor(typeof(MultiLanguageString), typeof(UITypeEditor));

		public bool ReadOnly
		{
			get
			{
				// The non-short-circuit | always evaluates ArePropertiesModifyable, and the cast
				// throws if the object is not an IBlock. A writable result is still forced to
				// read-only for a read-only context, an online object or a library environment.
				bool readOnly = m_ReadOnly | !((IBlock)IECPLObject).ArePropertiesModifyable;
				if (!readOnly)
				{
					if (CoreObject.Context.IsReadOnly || IEPCLExtensions.IsOnlineObject(CoreObject))
					{
						return true;
					}
					if (IecplUtilities.IsInsideLibaryEnvironment(CoreObject))
					{
						return true;
					}
				}
				return readOnly;
			}
		}

		public bool Browsable => true;

		public bool Enable
		{
			get
			{
				// Enabled only on a plus, non-classic PLC with a known OB type, and then only
				// while the property is not read-only.
				if (IECPLObject.PLC.IsPlusPLC && !IECPLObject.PLC.IsClassicPLC && OBType != null)
				{
					return !ReadOnly;
				}
				return false;
			}
		}

		public string PropertyName => m_AttributeName;

		public object PropertyOwner => CoreObject;

		public Type PropertyType
		{
			get
			{
				return typeof(MultiLanguageString);
			}
		}

		public void SetValueWithoutCommand(object value)
		{
			IIECPLObject iECPLObject = IECPLObject;
			IPropertyDirectAccess propertyDirectAccess = (IPropertyDirectAccess)iECPLObject;
			// The cast throws when the object lacks IPropertyDirectAccess; the null-conditional
			// call only skips a null object.
			propertyDirectAccess?.SetValueWithoutCommand(m_AttributeName, value);
		}

		public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;

		public MultiLanguageString Caption
		{
			get
			{
				// Created once on first access, with a localized caption only for "TaskGroupName"
				// and an empty one for any other attribute.
				if (m_Caption == null)
				{
					if (m_AttributeName == "TaskGroupName")
					{
						m_Caption = new MultiLanguageString("TaskGroupName", typeof(PropertiesNames));
					}
					else
					{
						m_Caption = new MultiLanguageString(string.Empty);
					}
				}
				return m_Caption;
			}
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

		public void FirePropertyChangedEvent(PropertyAdapterUpdateEventArgs eventArgs = null)
		{
			// Without arguments, listeners receive the shared visualization-changed update args.
			this.PropertyChanged?.Invoke(this, eventArgs ?? PropertyAdapterCommon.VisualizationChangedUpdateArgs);
		}

		public bool IsAccessValid(string accessPrefix)
		{
			// Every access prefix is accepted.
			return true;
		}

		public bool ValidateOnCompile(IFeedbackContext feedbackContext, out IMessageCell messageCell)
		{
			messageCell = null;
			LocalErrorInfo localErrorInfo = new LocalErrorInfo();
			// Validates the current value with no type context or culture. A message is logged
			// only when a feedback context is given, but an error returns false either way; the
			// base MultiLanguageErrorInfo takes precedence over the local description.
			ValidateValue(PropertyValue, null, null, localErrorInfo);
			if (localErrorInfo.ErrorState == ErrorState.Error)
			{
				if (feedbackContext != null)
				{
					MessageCellParameters messageCellParameters = new MessageCellParameters(null, Caption, base.MultiLanguageErrorInfo ?? (MultiLanguageString)localErrorInfo.ErrorDescription);
					messageCell = feedbackContext.Log("FeedbackBlocklogic", "BL_VALIDATION_ERROR", DisplayStrategy.Immediate, messageCellParameters);
				}
				return false;
			}
			return true;
		}

		public bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
		{
			// Resetting to OK first keeps an earlier error from lingering. Other attributes, or an
			// OB without event data, are always valid.
			SetErrorInfo(errorInfo, ErrorState.OK, null);
			if (m_AttributeName != "TaskGroupName")
			{
				return true;
			}
			IOrganizationBlockEventDataAttributes eventDataFromOB = GetEventDataFromOB<IOrganizationBlockEventDataAttributes>(this.IECPLObject as IPlusCodeBlock);
			if (eventDataFromOB == null)
			{
				return true;
			}
			// Fails when the given group name, or the stored one if none is given as a string,
			// maps to a number outside the three known groups.
			string taskGroupName = (inputValue as string) ?? eventDataFromOB.TaskGroupName;
			if (m_TaskGroups.Keys.ToList().Contains(TaskGroupMapper.GetNumber(taskGroupName)))
			{
				return true;
			}
			// The error message carries the block name and the rejected group name.
			SetErrorInfo(errorInfo, "BL_ERROR_TASKGROUPNAME_NOT_SUPPORTED", IECPLObject.Name, taskGroupName);
			return false;
		}

		public void SetReadOnly(bool readOnly)
		{
			// The change event fires only when the flag actually changes.
			if (m_ReadOnly != readOnly)
			{
				m_ReadOnly = readOnly;
				this.PropertyChanged?.Invoke(this, PropertyAdapterCommon.VisualizationChangedUpdateArgs);
			}
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			// True whenever the collection holds entries, as the one built from the three groups
			// in the constructor does.
			if (m_ValueCollection == null || m_ValueCollection.Count == 0)
			{
				return false;
			}
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return m_ValueCollection;
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			bool result = false;
			if (destinationType == typeof(MultiLanguageString))
			{
				result = true;
			}
			else if (destinationType == typeof(string))
			{
				result = true;
			}
			return result;
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			bool result = false;
			if (sourceType == typeof(MultiLanguageString))
			{
				result = true;
			}
			else if (sourceType == typeof(string))
			{
				result = true;
			}
			return result;
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// The value is cast to string, so a non-string input throws InvalidCastException. The
			// result defaults to the uint group number, which is returned unchanged for
			// destination types other than the two handled.
			uint taskGroup = TaskGroupMapper.GetNumber((string)value);
			object result = taskGroup;
			if (destinationType == typeof(MultiLanguageString))
			{
				if (taskGroup == TaskGroupMapper.GetNumber(TaskGroupMapper.UserCore1))
				{
					result = m_TaskGroups[TaskGroupMapper.GetNumber(TaskGroupMapper.UserCore1)];
				}
				else if (taskGroup == TaskGroupMapper.GetNumber(TaskGroupMapper.UserCore2))
				{
					result = m_TaskGroups[TaskGroupMapper.GetNumber(TaskGroupMapper.UserCore2)];
				}
				else
				{
					// Any number other than user core 1 or 2 is shown with the default group's
					// caption.
					result = m_TaskGroups[TaskGroupMapper.GetNumber(TaskGroupMapper.Default)];
				}
			}
			else if (destinationType == typeof(string))
			{
				// For strings the result is the group number as decimal text, not the group name.
				result = taskGroup.ToString();
			}
			return result;
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			object result = value;
			if (value is MultiLanguageString multilanguageString)
			{
				// Captions are compared by their text in the given culture, or in the invariant
				// culture when none is given. Any caption not matching user core 1 or 2 maps to
				// the default group name.
				CultureInfo culture2 = culture ?? CultureInfo.InvariantCulture;
				string text = multilanguageString.ToString(culture2);
				if (m_TaskGroups[TaskGroupMapper.GetNumber(TaskGroupMapper.UserCore1)].ToString(culture2) == text)
				{
					result = TaskGroupMapper.UserCore1;
					return result;
				}
				if (m_TaskGroups[TaskGroupMapper.GetNumber(TaskGroupMapper.UserCore2)].ToString(culture2) == text)
				{
					result = TaskGroupMapper.UserCore2;
					return result;
				}
				result = TaskGroupMapper.Default;
			}
			else if (value is string)
			{
				// Strings pass through as text, and any other value is returned unchanged.
				result = value.ToString();
			}
			return result;
		}

		private static TEventData GetEventDataFromOB<TEventData>(IPlusCodeBlock codeBlock, string fullEventName = null) where TEventData : class, IAttributeSet
		{
			// Returns null when the object is not an IPlusCodeBlock or has no event manager. The
			// event name defaults to null, and both callers in this class omit it.
			IOBEventManager iobeventManager = (codeBlock != null) ? InternalUtilities.GetLanguageService<IOBEventManager>(codeBlock) : null;
			if (iobeventManager == null)
			{
				return default(TEventData);
			}
			return iobeventManager.GetEventData<TEventData>(codeBlock, fullEventName);
		}
	}
}
