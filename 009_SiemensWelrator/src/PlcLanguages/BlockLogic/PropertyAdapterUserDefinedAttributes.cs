/*
 * Wraps one user-defined attribute of a block so the property grid and data exchange can read and
 * write it. Values are read from and written to the IUserAttributeService of the block's language
 * object, under a key formed by adding an "S7_" prefix to the attribute name.
 * EnableVariableReadback is stored as a string but exposed as a bool, and for it this adapter acts
 * as its own TypeConverter with yes/no conversion. Setting PropertyValue goes through the command
 * processor and then raises PropertyChanged, while SetValueWithoutCommand writes straight to the
 * service and invalidates the general fingerprint. Whether the property is read-only depends on
 * two flags, the core object, library locking and what the service reports.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Meta;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Messaging;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.PlcLanguages.Common;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Interfaces.DOL;
using Siemens.Welrator.Lang.Block.Compiler.Utilities.ExtensionMethods;

using TargetBlocktype = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass;
using Siemens.Automation.Openness.ObjectModel;
using Siemens.Automation.Openness.ObjectModel.DataExchange;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	/// <summary>
	/// This is an adapter for property grid, which wraps an attribute
	/// of a block of IECPL language.
	/// </summary>
	internal class PropertyAdapterUserDefinedAttributes : PropertyAdapterCommonBase, IPropertyAdapterExtend, IPropertyAdapter, IServiceProvider,
		IIecplPropertyAdapter, IPropertyValidateValue, IDynamicAttribute, IAttributeSimple, IAttributePropertyAdapter, IAttribute,
		IAttributeReadAccess, IAttributeWriteAccess, ISimpleTypes, IAttributeServiceProvider, IPropertyDefaultValue,
		IAttributeDataExchangeService, IAttributeService, IDataExchangeTypeConverter
	{
		#region private fields
		/// <summary>
		/// Mutable read-only flag that SetReadOnly changes; it starts equal to the constructor
		/// argument.
		/// </summary>
		private bool m_ReadOnly;
		/// <summary>
		/// Fixed copy of the constructor flag; when true, SetReadOnly does nothing and ReadOnly
		/// always reports true.
		/// </summary>
		private readonly bool m_AttributeReadOnly;
		private readonly ICoreObject m_CoreObject;
		private readonly string m_AccessPrefix;
		private readonly string m_AttributeName;
		private readonly Type m_Type;
		/// <summary>
		/// Set through IDynamicAttribute.SetTypeConverter and returned only through
		/// IDataExchangeTypeConverter; the grid-facing TypeConverter property does not use it.
		/// </summary>
		private TypeConverter m_TypeConverter;
		#endregion

		#region IECPL_Object class
		/// <summary>
		/// Looked up again from the core object on every access rather than cached.
		/// </summary>
		private IIECPLObject IECPLObject
		 {
		   get => IecplUtilities.GetIECPLObject(m_CoreObject);
		 }

		 private IWorkingContext WorkingContext
		 {
		   get => m_CoreObject.GetWorkingContext();
		 }
		#endregion

		#region Constructor
		public PropertyAdapterUserDefinedAttributes(
			ICoreObject coreObject,
			string attributeName,
			Type type, bool readOnly)
		{
			m_CoreObject = coreObject;
			m_AttributeName = attributeName;
			m_ReadOnly = readOnly;
			m_AttributeReadOnly = readOnly;
			m_AccessPrefix = "PlcLanguages.BlockLogic.Block";
			m_Type = type;

			// For example, attributeName "EnableVariableReadback" gives the key
			// "PlcLanguages.BlockInterfaceService.ClientAttributes.S7_EnableVariableReadback",
			// which is the one key the bool handling below compares against.
			m_UDAName = "PlcLanguages.BlockInterfaceService.ClientAttributes.S7_" + attributeName;
		}
		#endregion

		#region IPropertyAdapter Members
		public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;
    #endregion

    #region InternalFunctions

    /// <summary>
    /// Writes directly to the attribute service without a command and raises no PropertyChanged; it
    /// does nothing when the service cannot be obtained.
    /// </summary>
    public void SetValueWithoutCommand(object value)
    {
      if(UDAService != null)
      {
		    // A bool for the readback attribute is stored as "True" or "False" via bool.ToString,
		    // which is the form PropertyValue later parses back.
		    if(m_UDAName.Equals("PlcLanguages.BlockInterfaceService.ClientAttributes.S7_EnableVariableReadback") && value is bool bValue)
		    {
			    UDAService.SetAttributeValue(m_UDAName,bValue.ToString());
			    m_CoreObject.InvalidateFingerprint(FingerprintId.General);

			    return;
		    }

		    // Any value that is neither a string nor a bool for the readback key is ignored, and
		    // no fingerprint is invalidated.
		    if(value is string setvalue)
		    {
			    UDAService.SetAttributeValue(m_UDAName,setvalue);
			    // The general fingerprint is invalidated after each stored change so that state
			    // derived from the block is recomputed.
			    m_CoreObject.InvalidateFingerprint(FingerprintId.General);
		    }
      }
    }
    #endregion

    #region IPropertyAdapter Properties

    public bool ReadOnly
		{
			get
			{
				// The cheap flag checks come first, so the attribute service is only consulted
				// when neither flag nor the core object forces read-only.
				if(m_AttributeReadOnly || m_ReadOnly || IECPLObject.CoreObject.IsReadOnly)
				{
					return true;
				}
				if(IECPLObject.IsLockedInstanceOfLibraryUserType)
				{
					return true;
				}
				var udaService = UDAService;
				// Also read-only when the service is missing, does not support this key, or
				// reports the attribute as derived.
				return udaService == null || !udaService.IsAttributeSupported(m_UDAName) || udaService.IsAttributeDerived(m_UDAName);
			}
		}

		public TypeConverter TypeConverter
		{
			get
			{
				// The readback attribute gets this adapter as its converter so ConvertTo and
				// ConvertFrom below can apply yes/no text; every other attribute uses the standard
				// converter for m_Type.
				if(m_UDAName.Equals("PlcLanguages.BlockInterfaceService.ClientAttributes.S7_EnableVariableReadback"))
				{
					return this;
				}

				return TypeDescriptor.GetConverter(m_Type);
			}
		}

		public object TypeEditor
		{
			get
			{
				return TypeDescriptor.GetEditor(m_Type, typeof(UITypeEditor));
			}
		}

		public object PropertyValue
		{
			get
			{
				if(UDAService != null)
				{
					var val = UDAService.GetAttributeValue(m_UDAName);

					if(m_UDAName.Equals("PlcLanguages.BlockInterfaceService.ClientAttributes.S7_EnableVariableReadback"))
					{
						// A null stored value for the readback attribute falls through to return
						// null; otherwise bool.Parse accepts only "true" or "false", ignoring case
						// and surrounding whitespace, and throws on anything else.
						if(val != null)
            {
              return bool.Parse(val);
            }
					}
					else
					{
						return val;
					}
				}

				return null;
			}

			set
         {
				// The command processor performs the actual set; afterwards listeners get an
				// AttributeValueChanged update.
				WorkingContext.GetCommonService<ICommandProcessor>().ExecuteSetPropertyCommand(this, value);

				var args = new PropertyAdapterUpdateEventArgs(PropertyChangedReason.AttributeValueChanged, true, false);
				FirePropertyChangedEvent(args);
			}
		}


		private IUserAttributeService UDAService
		{
			get
			{
				// Lazily cached; a null result is not kept, so the lookup is repeated on later
				// accesses until the service is found.
				return m_UDAService ?? (m_UDAService = (IUserAttributeService)IECPLObject.GetLanguageService(typeof(IUserAttributeService)));
			}
		}

		public object PropertyOwner
		{
			get { return m_CoreObject; }
		}

		public Type PropertyType
		{
			get { return m_Type; }
		}

		public bool Browsable
		{
			get { return true; }
		}

		public string PropertyName
		{
			get { return m_AttributeName; }
		}
		#endregion

		#region ICaption properties

		public MultiLanguageString Caption
		{
			get { return new MultiLanguageString(""); }
		}
		#endregion

		#region Additional IPropertyAdapter Properties

		public bool Enable
		{
			// Disabled only for know-how protected blocks whose current protection state is not
			// unlocked; the cast requires the object to implement IBlockInternal.
			get
			{
				// Deactivate for KH-blocks
				if(IECPLObject.IsKnowHowProtected
				   && !((IBlockInternal)IECPLObject).CurrentProtectionState.IsUnlocked)
				{
					return false;
				}

				return true;
			}
		}

		#endregion

		#region Additional IPropertyAdapter Methods

		/// <summary>
		/// Does nothing when the constructor made the attribute read-only or when the flag would
		/// not change; otherwise it updates the flag and signals a visualization change.
		/// </summary>
		public void SetReadOnly(bool readOnly)
		{
			if(m_AttributeReadOnly)
			{
				return;
			}

			if(m_ReadOnly != readOnly)
			{
				m_ReadOnly = readOnly;

				PropertyChanged?.Invoke(this, PropertyAdapterCommon.VisualizationChangedUpdateArgs);
			}
		}

		/// <summary>
		/// When no arguments are given, the shared visualization-changed arguments are sent.
		/// </summary>
		public void FirePropertyChangedEvent(PropertyAdapterUpdateEventArgs eventArgs = null)
		{
			if(PropertyChanged == null)
			{
				return;
			}

			PropertyChanged(this, eventArgs ?? PropertyAdapterCommon.VisualizationChangedUpdateArgs);
		}
		#endregion

		#region IAccessModePropertyAdapter Members

		/// <summary>
		/// Validates the prefix of the textual information.
		/// </summary>
		/// <param name="accessPrefix">The prefix of the access path from the call context to the myself or the direct access path.</param>
		/// <returns>True, if no error occurs.</returns>
		public bool IsAccessValid(string accessPrefix) => true;

		/// <summary>
		/// Returns the prefix of the textual information.
		/// </summary>
		/// <value>Any textual information e.g. a PropertyName, PropertyType, PropertyValue</value>
		public string AccessPrefix
		{
			get
			{
				return m_AccessPrefix;
			}

			set
			{
				if(value == null)
				{
					throw new ArgumentNullException("value");
				}
				var helperString = value.ToString();
			}
		}

		#endregion

		#region IValidateOnCompile Members

		/// <summary>
		/// Validates the visible content which oft does not need code generation.
		/// </summary>
		/// <param name="feedbackContext">An interface for messages.</param>
		/// <param name="messageCell">A message describing the error found.</param>
		/// <returns>True, if successful.</returns>
		public bool ValidateOnCompile(IFeedbackContext feedbackContext, out IMessageCell messageCell)
		{
			// Reports no message and always succeeds.
			messageCell = null;
			return true;
		}

		#endregion

		#region IPropertyValidateValue Members
		public bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
		{
			return true;
		}
		#endregion

		#region IServiceProvider implementation
		/// <summary>
		/// Returns this adapter for the three listed interfaces and null for any other service
		/// type.
		/// </summary>
		public object GetService(Type serviceType)
		{
			if(serviceType == typeof(IPropertyAdapter))
			{
				return this;
			}
			else if(serviceType == typeof(IPropertyValidateValue))
			{
				return this;
			}
			else if(serviceType == typeof(IPropertyDefaultValue))
			{
				return this;
			}
			else
			{
				return null;
			}
		}
		#endregion


		#region IAttributePropertyAdapter

		/// <summary>
		/// Exactly one simple type, the one given to the constructor.
		/// </summary>
		IEnumerable<Type> ISimpleTypes.SimpleTypes => new[] {PropertyType};

		string IAttributePropertyAdapter.PropertyAdapterName => DynamicAttributeNameWithPrefix;

		#endregion

		#region IAttribute
		/// <summary>
		/// Maps both the prefixed and the bare form of the two known attribute names to their
		/// public names; any other name yields an empty string.
		/// </summary>
		string IAttribute.Name => m_AttributeName switch 
		{ 
			"PlcLanguages.BlockLogic.Block.EnableVariableReadback" or "EnableVariableReadback" => "UDAEnableTagReadback" ,
			"PlcLanguages.BlockLogic.Block.BlockAppearance" or "BlockAppearance" =>"UDABlockProperties"
			,_ => string.Empty,};

		#endregion

		#region IAttributeReadAccess 

		IPublicationProvider IAttributeReadAccess.ReadPublicationProvider => PublicationProvider.PublishedDataExchange;

		#endregion


		#region IAttributeWriteAccess

		/// <summary>
		/// Only the two known attributes, in either name form, can be written through system data
		/// exchange; all others get no write provider.
		/// </summary>
		IPublicationProvider IAttributeWriteAccess.WritePublicationProvider
		{
			get
			{
				switch(m_AttributeName)
				{
					case "PlcLanguages.BlockLogic.Block.EnableVariableReadback":
					case "EnableVariableReadback":
					case "PlcLanguages.BlockLogic.Block.BlockAppearance":
					case "BlockAppearance":
						return PublicationProvider.SystemDataExchange;	
				}
				return PublicationProvider.None;
			}
		}

		#endregion

		#region Dynamic Attributes


		/// <summary>
		/// Only the prefixed names count here. A data block qualifies only if it is a variable
		/// table; any other block qualifies only as an OB or FB, so an FC returns false.
		/// </summary>
		bool IDynamicAttribute.IsDynamicAttribute(string attributeName)
		{
			bool isSupported = false;
			if(attributeName == "PlcLanguages.BlockLogic.Block.EnableVariableReadback" ||
			   attributeName == "PlcLanguages.BlockLogic.Block.BlockAppearance")
			{
				 if(IECPLObject is IDataBlock db)
				 {
				     isSupported = db.DatablockType.Type == DatablockType.VariableTable;
				 }
				 else
				 {
				     isSupported = (IECPLObject.Blocktype == TargetBlocktype.OB ||
				                   IECPLObject.Blocktype == TargetBlocktype.FB);
				 }				
			}

			return isSupported;
		}

		void IDynamicAttribute.SetTypeConverter(TypeConverter typeConverter)
		{
			m_TypeConverter = typeConverter;
		}

		public string DynamicAttributeNameWithPrefix => $"{m_AccessPrefix}.{m_AttributeName}";

		#endregion

		#region IAttributeServiceProvider implementation
		/// <summary>
		/// Hands out this adapter cast to T, and throws NotSupportedException when the adapter does
		/// not implement T.
		/// </summary>
		T IAttributeServiceProvider.GetService<T>()
		{
			if(this is not T ret)
			{
				throw new NotSupportedException($"Service '{typeof(T)}' not supported.");
			}

			return ret;
		}

		#endregion

		#region IAttributeDataExchangeService

		/// <summary>
		/// The known attributes are ReadWrite only on variable-table data blocks; in every other
		/// case the access is ReadOnly, including on OBs and FBs that IsDynamicAttribute accepts.
		/// </summary>
		DataExchangeAttributeAccess IAttributeDataExchangeService.Access
		{
			get
			{
				switch(m_AttributeName)
				{
					case "PlcLanguages.BlockLogic.Block.EnableVariableReadback":
					case "EnableVariableReadback":
					case "PlcLanguages.BlockLogic.Block.BlockAppearance":
					case "BlockAppearance":
						if(IECPLObject is IDataBlock db)
						{
							if(db.DatablockType.Type == DatablockType.VariableTable)
							{
								return DataExchangeAttributeAccess.ReadWrite;
							}
						}
						return DataExchangeAttributeAccess.ReadOnly;
				}
				return DataExchangeAttributeAccess.ReadOnly;
			}
		}

		#endregion

		#region IAttributeTypeConverter

		TypeConverter IDataExchangeTypeConverter.TypeConverter => m_TypeConverter;

		#endregion

		#region Object overrides
		/// <summary>
		/// Converts the value of an attribute to a string, using the specified culture and context information.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that provides context information about the converter.</param>
		/// <param name="culture">CultureInfo, which is associated with the attribute.</param>
		/// <param name="value">The attribute to convert to a string.</param>
		/// <param name="destinationType">The type you want to convert the attribute to.</param>
		/// <returns>The converted attribute on success, otherwise null.</returns>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// The helper receives base.ConvertTo as its fallback for values it does not handle
			// itself.
			return PropertyAdapterHelper.ConvertBoolYesNo(context, culture, value, destinationType, base.ConvertTo);
		}

		/// <summary>
		/// Determines if this node can be converted from a specified type.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that provides context information about the converter.</param>
		/// <param name="sourceType">The type you want to convert the node from.</param>
		/// <returns>true when the conversion can be performed, otherwise false.</returns>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			// String input is always accepted so that yes/no text typed in the grid can reach
			// ConvertFrom.
			if(sourceType == typeof(string))
			{
				return true;
			}
			return base.CanConvertFrom(context, sourceType);
		}

		/// <summary>
		/// Converts the given value to the property type.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that provides context information about the converter.</param>
		/// <param name="culture">CultureInfo, which is associated with the attribute.</param>
		/// <param name="value">The value to convert.</param>
		/// <returns>The converted value.</returns>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// Only the bare name gets yes/no parsing; when the helper returns null, the value goes
			// to the base converter instead.
			if(m_AttributeName == "EnableVariableReadback")
			{
				var convResult = PropertyAdapterHelper.ConvertBoolYesNo(value, m_Type);
				if(convResult != null)
				{
					return convResult;
				}
			}

			return base.ConvertFrom(context, culture, value);
		}
		#endregion
		
		private readonly string m_UDAName;

		/// <summary>
		/// Filled on first successful lookup by the UDAService property.
		/// </summary>
		private IUserAttributeService m_UDAService;

		#region IDefaultValue Members
		/// <summary>
		/// BlockAppearance counts as default when its value is null or empty. Readback counts as
		/// default when it is false or null, so a stored "True" is not default. Any other attribute
		/// never counts as default.
		/// </summary>
		public bool IsDefaultValue => m_AttributeName switch
		  {
				"BlockAppearance" => string.IsNullOrEmpty(PropertyValue?.ToString()),
				"EnableVariableReadback" => !(PropertyValue as bool? ?? false),
				_ => false,
			};
		#endregion
	}
}
