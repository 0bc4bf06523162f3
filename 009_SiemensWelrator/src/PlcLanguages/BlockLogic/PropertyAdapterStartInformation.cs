/*
 * Presents an OB's interface kind as a selectable MultiLanguageString property, with the adapter
 * acting as its own TypeConverter. The constructor looks up the OB type for the block's subtype.
 * It builds a map from interface type name to display name and a drop-down list of those display
 * names. When the OB type lists no interface types, the current interface kind alone is used.
 * Reading converts the current kind through the map, writing passes the chosen text to the command
 * processor, and ConvertFrom maps a chosen display name back to its type name. Read-only state
 * combines a fixed flag, a runtime flag, the block's modifiability and its context.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal class PropertyAdapterStartInformation : PropertyAdapterCommonBase, IPropertyAdapterExtend, IPropertyAdapter, IServiceProvider, IPropertyValidateValue, IIecplPropertyAdapter
    {
        /// <summary>
        /// Runtime read-only flag. SetReadOnly can change it unless m_AttributeReadOnly is set.
        /// </summary>
        private bool m_ReadOnly;

        /// <summary>
        /// Fixed at construction. When true, SetReadOnly has no effect.
        /// </summary>
        private readonly bool m_AttributeReadOnly;

        private readonly IIECPLObject m_IECPLObject;

        private readonly string m_AttributeName;

        /// <summary>
        /// Drop-down values: the display names, in the order of the OB type's interface types.
        /// </summary>
        private readonly StandardValuesCollection m_ValueCollection;

        /// <summary>
        /// Interface type name mapped to display name. PropertyValue and CanConvertTo use it
        /// forward, and ConvertFrom uses it in reverse.
        /// </summary>
        private readonly IDictionary<string, MultiLanguageString> m_StartInfoRelations;

        private string m_AccessPrefix;

        private IIECPLObject IECPLObject
        {
            get
            {
                return m_IECPLObject;
            }
        }

        private IWorkingContext WorkingContext
        {
            get
            {
                return m_IECPLObject.DlcLocater().WorkingContext;
            }
        }

        private IPlusOBData OBInfoData
        {
            get
            {
                // The cast chain requires the IECPL object to implement these interfaces;
                // otherwise it throws InvalidCastException.
                return ((IOnlinePlusCodeBlock)(IPlusCodeBlockInternal)IECPLObject).OBData;
            }
        }

        private string OBInterfaceType
        {
            get
            {
                IPlusOBData oBInfoData = OBInfoData;
                if (oBInfoData == null)
                {
                    // Without OB data the kind is null, and PropertyValue and the conversions then
                    // work on a null kind.
                    return null;
                }

                return OBUtil.AsString(oBInfoData.OBInterfaceKind);
            }
        }

        public PropertyAdapterStartInformation(ICoreObject coreObject, string attributeName, bool readOnly)
        {
            m_IECPLObject = IecplUtilities.GetIECPLObject(coreObject);
            m_AttributeName = attributeName;
            m_ReadOnly = readOnly;
            m_AttributeReadOnly = readOnly;
            m_AccessPrefix = "PlcLanguages.BlockLogic.Block";
            string subtype = m_IECPLObject.Subtype;
            // Only the text after the first dot is used as the OB type key. For example, "X.Y"
            // becomes "Y"; a subtype without a dot is used whole.
            if (subtype.Contains("."))
            {
                subtype = subtype.Substring(subtype.IndexOf('.') + 1);
            }

            IOBType iOBType = m_IECPLObject.PLC.MDD.OBTypes[subtype];
            m_StartInfoRelations = new PEDictionary<string, MultiLanguageString>();
            List<OBInterfaceType> oBInterfaceTypes = iOBType.OBInterfaceTypes;
            MultiLanguageString[] displayNames;
            // When the OB type lists interface types, each one becomes a map entry and a drop-down
            // value, sharing the same display name instance.
            if ((oBInterfaceTypes.Count >= 1))
            {
                int index = 0;
                displayNames = new MultiLanguageString[oBInterfaceTypes.Count];
                foreach (OBInterfaceType item in oBInterfaceTypes)
                {
                    displayNames[index] = item.displayname;
                    m_StartInfoRelations.Add(item.typename, item.displayname);
                    index++;
                }
            }
            else
            {
                // Otherwise there is a single entry that uses the block's current interface kind
                // as both the key and the display text.
                string oBInterfaceType = OBInterfaceType;
                displayNames = new MultiLanguageString[1];
                m_StartInfoRelations.Add(oBInterfaceType, new MultiLanguageString(oBInterfaceType));
                displayNames[0] = new MultiLanguageString(oBInterfaceType);
            }

            m_ValueCollection = new StandardValuesCollection(displayNames);
        }

        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;

        public void SetValueWithoutCommand(object value)
        {
            ((IPropertyDirectAccess)(object)IECPLObject).SetValueWithoutCommand(m_AttributeName, value);
        }

        public bool ReadOnly
        {
            get
            {
                // The non-short-circuit OR always evaluates ArePropertiesModifyable.
                bool isReadOnly = m_ReadOnly | !((IBlockBase)(IBlock)(object)IECPLObject).ArePropertiesModifyable;
                if (!isReadOnly)
                {
                    ICoreContext context = ((IBusinessLogicObject)IECPLObject).CoreObject.Context;
                    // Checked only when the flags would allow writing. A read-only context, or a
                    // PlcUA or PlcS5Compatible environment, forces read-only.
                    if (context.IsReadOnly)
                    {
                        return true;
                    }

                    if (context.EnvironmentType == EnvironmentType.PlcUA || context.EnvironmentType == EnvironmentType.PlcS5Compatible)
                    {
                        return true;
                    }
                }

                return isReadOnly;
            }
        }

        public object TypeEditor
        {
            get
            {
                return TypeDescriptor.GetEditor(typeof(MultiLanguageString), typeof(UITypeEditor));
            }
        }

        public object PropertyValue
        {
            get
            {
                MultiLanguageString multiLanguageString;
                string oBInterfaceType = OBInterfaceType;
                // The base TypeConverter overloads call the overrides below. So when the current
                // kind is in the map, its display name is returned, and any other kind "K" is
                // returned as new MultiLanguageString("K").
                if (CanConvertTo(typeof(string)))
                {
                    multiLanguageString = (MultiLanguageString)ConvertTo(oBInterfaceType, typeof(MultiLanguageString));
                }
                else
                {
                    multiLanguageString = new MultiLanguageString(oBInterfaceType);
                }

                return multiLanguageString;
            }
            set
            {
                // Null throws, while text that is null or empty is silently ignored without
                // running a command.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                // The value's ToString text is what gets written, not the MultiLanguageString
                // itself.
                string text = value.ToString();
                if (!string.IsNullOrEmpty(text))
                {
                    ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<ICommandProcessor>(WorkingContext).ExecuteSetPropertyCommand(this, text, null);
                }
            }
        }

        public TypeConverter TypeConverter
        {
            get
            {
                // The adapter is its own converter, so the overrides below supply the standard
                // values and conversions.
                return this;
            }
        }

        public object PropertyOwner
        {
            get
            {
                return ((IBusinessLogicObject)IECPLObject).CoreObject;
            }
        }

        public Type PropertyType
        {
            get
            {
                return typeof(MultiLanguageString);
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
                return m_AttributeName;
            }
        }

        public bool Enable
        {
            get
            {
                // Disabled for know-how protected, system and locked library instances. Otherwise
                // only the runtime flag counts, not the context checks used by ReadOnly.
                if (IECPLObject.IsKnowHowProtected || IECPLObject.IsSystem)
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

        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(IPropertyAdapter))
            {
                return this;
            }

            // Both IPropertyAdapter and IPropertyValidateValue are served by this same instance;
            // any other type yields null.
            if (serviceType == typeof(IPropertyValidateValue))
            {
                return this;
            }

            return null;
        }

        public bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // Every input value is accepted.
            return true;
        }

        public void SetReadOnly(bool readOnly)
        {
            if (m_AttributeReadOnly)
            {
                return;
            }

            // Only an actual change raises the visualization-changed notification.
            if (m_ReadOnly != readOnly)
            {
                m_ReadOnly = readOnly;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, PropertyAdapterCommon.VisualizationChangedUpdateArgs);
                }
            }
        }

        public void FirePropertyChangedEvent(PropertyAdapterUpdateEventArgs eventArgs = null)
        {
            if (this.PropertyChanged == null)
            {
                return;
            }

            // Null arguments are replaced with VisualizationChangedUpdateArgs.
            this.PropertyChanged(this, eventArgs ?? PropertyAdapterCommon.VisualizationChangedUpdateArgs);
        }

        public MultiLanguageString Caption
        {
            get
            {
                return new MultiLanguageString("");
            }
        }

        public bool IsAccessValid(string accessPrefix)
        {
            return true;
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

        public bool ValidateOnCompile(IFeedbackContext feedbackContext, out IMessageCell messageCell)
        {
            messageCell = null;
            return true;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // The constructor always creates at least one value, so this returns false only if the
            // collection is missing or empty.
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

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Claims every source type, but ConvertFrom maps only MultiLanguageString values and
            // returns an empty string for the rest.
            return true;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // The result ignores destinationType and depends only on whether the current interface
            // kind has a map entry.
            MultiLanguageString multiLanguageString;
            string oBInterfaceType = OBInterfaceType;
            m_StartInfoRelations.TryGetValue(oBInterfaceType, out multiLanguageString);
            if (multiLanguageString == null)
            {
                return false;
            }

            return true;
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string empty = string.Empty;
            MultiLanguageString multiLanguage = value as MultiLanguageString;
            // The reverse lookup runs only when the map has at least two entries. With a single
            // entry, or a value that is not a MultiLanguageString, the result is string.Empty.
            if (multiLanguage != null && m_StartInfoRelations.Count >= 2)
            {
                // Pairs the n-th value with the n-th key, which requires Keys and Values to
                // enumerate in matching order.
                List<string> typeNames = new List<string>();
                foreach (string key in m_StartInfoRelations.Keys)
                {
                    typeNames.Add(key);
                }

                int index = 0;
                foreach (MultiLanguageString value2 in m_StartInfoRelations.Values)
                {
                    // The match is by reference, so only the instances stored in the map, such as
                    // those offered by GetStandardValues, find a type name. An equal but separate
                    // instance yields string.Empty.
                    if (ReferenceEquals(multiLanguage, value2))
                    {
                        empty = typeNames[index];
                        break;
                    }

                    index++;
                }
            }

            return empty;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            MultiLanguageString result;
            // An exact MultiLanguageString is returned as is. Anything else is looked up by its
            // ToString text, giving null when that text is not a key. destinationType is not
            // consulted.
            if (value.GetType() == typeof(MultiLanguageString))
            {
                result = (MultiLanguageString)value;
            }
            else
            {
                m_StartInfoRelations.TryGetValue(value.ToString(), out result);
            }

            return result;
        }
    }
}
