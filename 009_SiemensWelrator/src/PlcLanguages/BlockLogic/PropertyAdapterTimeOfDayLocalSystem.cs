/*
 * Exposes whether a time-of-day organization block runs on local system time or on UTC, both as an
 * editable property and as a dynamic attribute for Openness data exchange. The constructor reads
 * the block's single time-of-day event data from the OB event manager. Reads derive a mode from
 * its LocalTime flag, while writes reduce the mode to a bool and pass it to the command processor.
 * When Openness mode is active and the attribute path is
 * PlcLanguages.BlockLogic.Block.TimeOfDayLocalSystem, value, property type and converter switch
 * from int to OBTimeMode. Data-exchange access is taken from the adapter registered in the
 * object's property container under that path.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Automation.Openness.ObjectModel;
using Siemens.Automation.Openness.ObjectModel.DataExchange;

using Siemens.Welrator.Lang;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.BlockHandling;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.OB;
using Siemens.Welrator.PlcLanguages.Build;
using Siemens.Welrator.PlcLanguages.OOC;
using Siemens.Welrator.PlcLanguages.Public.Online;
using Siemens.Welrator.PlcLanguages.Public.TargetInfo;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using System.ComponentModel;
using System.Linq;
using Siemens.Automation.Metadata;
using Siemens.Welrator.Lang.Model;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{

    internal sealed class PropertyAdapterTimeOfDayLocalSystem : PropertyAdapterCommonBase, IPropertyAdapterExtend, IPropertyValidateValue, IPropertyDefaultValue, IDynamicAttribute, IAttributeServiceProvider
    {
        /// <summary>
        /// When true, makes the property read-only outside Openness mode and disables editing
        /// through Enable.
        /// </summary>
        private readonly bool m_ReadOnly;
        private readonly bool m_AttributeReadOnly;
        private readonly ICoreObject m_CoreObject;
        private readonly String m_AttributeName;
        /// <summary>
        /// Initialized to PlcLanguages.BlockLogic.Block and prepended to the attribute name in
        /// DynamicAttributeNameWithPrefix.
        /// </summary>
        private string m_AccessPrefix;
        /// <summary>
        /// Stays null unless exactly one time-of-day event exists; reads then treat the block as
        /// running on local system time.
        /// </summary>
        private readonly ITimeOfDayEventData m_EventData;
        private TypeConverter m_typeConverter;

        private IIECPLObject IECPLObject => IecplUtilities.GetIECPLObject(m_CoreObject);

        private IWorkingContext WorkingContext => m_CoreObject.GetWorkingContext();

        public PropertyAdapterTimeOfDayLocalSystem(ICoreObject coreObject, string attributeName, bool readOnly)
        {
            m_CoreObject = coreObject;
            m_AttributeName = attributeName;
            m_AttributeReadOnly = readOnly;
            m_ReadOnly = readOnly;
            m_AccessPrefix = "PlcLanguages.BlockLogic.Block";

            // Without the event manager, or with zero or several matching events, no event data is
            // kept.
            var eventManger = InternalUtilities.GetLanguageService<IOBEventManager>(IECPLObject);
            if (eventManger != null)
            {
                var events = eventManger.GetEvents(m_CoreObject, TimeOfDayEventData.FullName);
                if (events?.Length == 1)
                {
                    m_EventData = events[0].GetAttributeSet<ITimeOfDayEventData>();
                }
            }
        }

        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;

        public void SetValueWithoutCommand(object value)
        {
            ((IPropertyDirectAccess)IECPLObject).SetValueWithoutCommand(m_AttributeName, value);
        }

        public bool ReadOnly
        {
            get
            {
                // In Openness mode only the OB-specific attribute during export or import is
                // read-only; the constructor flag and context are not consulted there.
                if (OpnsStaticHelper.IsOpennessModeActive(WorkingContext))
                {
                    return OpnsStaticHelper.OBSpecAttributes(DynamicAttributeNameWithPrefix) && OpnsStaticHelper.IsOpennessExportOrImportMode(WorkingContext);
                }
                else
                {
                    // Outside Openness the property is read-only if the flag is set or the block
                    // reports its properties as not modifiable; otherwise a read-only context or a
                    // version or import/export environment still forces true.
                    bool isReadOnly = m_ReadOnly
                        |  !((IBlockBase)(IBlock)(IECPLObject)).ArePropertiesModifyable;

                    if (!isReadOnly)
                    {
                        if (m_CoreObject.Context.IsReadOnly)
                        {
                            return true;
                        }

                        if (m_CoreObject.Context.EnvironmentType == EnvironmentType.Version ||
                        m_CoreObject.Context.EnvironmentType == EnvironmentType.ImportExport)
                        {
                            return true;
                        }
                    }

                    return isReadOnly;
                }
            }
        }

        /// <summary>
        /// The editor is looked up for MultiLanguageString regardless of PropertyType.
        /// </summary>
        public object TypeEditor => TypeDescriptor.GetEditor(typeof(MultiLanguageString), typeof(UITypeEditor));

        public object PropertyValue
        {
            get
            {
                // No event data, or LocalTime set, gives LocalSystemTime, otherwise UTC; the value
                // is that enum member's integer.
                var state = m_EventData == null || m_EventData.LocalTime ? (int)TimeOfDayMode.LocalSystemTime : (int)TimeOfDayMode.UTC;

                if (IsTimeModeOpns() && DynamicAttributeNameWithPrefix == "PlcLanguages.BlockLogic.Block.TimeOfDayLocalSystem")
                {
                    OBTimeMode obtimeMode = OBTimeMode.LocalSystemtime;
                    // Enum.TryParse accepts numeric text, so the OBTimeMode returned carries the
                    // same integer as state.
                    Enum.TryParse(state.ToString(), out obtimeMode);
                    return obtimeMode;
                }
                return state;
            }
            // Only a bool reaches the command: true when the value, converted with
            // Convert.ToUInt16, equals LocalSystemTime's number, false for any other number.
            set
            {
                //true if synchronous to local system time
                var localtime = Convert.ToUInt16(value) == (UInt16)TimeOfDayMode.LocalSystemTime;
                var commandProcessor = WorkingContext.GetCommonService<ICommandProcessor>();
                commandProcessor.ExecuteSetPropertyCommand(this, localtime);
            }
        }

        /// <summary>
        /// Chosen by the same IsTimeModeOpns test as PropertyType, so converter, type and value
        /// stay consistent.
        /// </summary>
        public TypeConverter TypeConverter => IsTimeModeOpns() ? TypeDescriptor.GetConverter(typeof(OBTimeMode)) : TypeDescriptor.GetConverter(PropertyType);

        public object PropertyOwner => m_CoreObject;

        public Type PropertyType => IsTimeModeOpns() ? typeof(OBTimeMode) : typeof(int);

        private bool IsTimeModeOpns()
        {
            if (OpnsStaticHelper.IsOpennessModeActive(WorkingContext) && DynamicAttributeNameWithPrefix == "PlcLanguages.BlockLogic.Block.TimeOfDayLocalSystem")
            {
                return true;
            }
            return false;
        }

        public bool Browsable => true;

        public string PropertyName => m_AttributeName;

        /// <summary>
        /// Disabled for know-how-protected, system or locked library-instance blocks; otherwise
        /// editable unless the constructor flag was true.
        /// </summary>
        public bool Enable => !IECPLObject.IsKnowHowProtected && !IECPLObject.IsSystem && !IECPLObject.IsLockedInstanceOfLibraryUserType ? !m_ReadOnly : false;

        public object GetService(Type serviceType)
        {
            // The adapter answers for the three interfaces it implements; any other type gives
            // null.
            if (serviceType == typeof(IPropertyAdapter) ||
                serviceType == typeof(IPropertyValidateValue) ||
                serviceType == typeof(IPropertyDefaultValue))
            {
                return this;
            }

            return null;
        }

        public bool IsDefaultValue
        {
            get
            {
                var defaultValue = false;

                // Only the property named TimeOfDayLocalSystem can be default, namely when its
                // value is the local-system-time mode; any other name reports false.
                if (this.PropertyName == "TimeOfDayLocalSystem")
                {
                    defaultValue = (OBTimeMode)this.PropertyValue == OBTimeMode.LocalSystemtime;
                }

                return defaultValue;
            }
        }

        public bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // Every input is accepted and errorInfo is left untouched.
            return true;
        }

        public void FirePropertyChangedEvent(PropertyAdapterUpdateEventArgs eventArgs = null)
        {
            if (this.PropertyChanged == null)
            {
                return;
            }

            // Null arguments are replaced by the shared visualization-changed arguments.
            var args = eventArgs ?? PropertyAdapterCommon.VisualizationChangedUpdateArgs;
            this.PropertyChanged(this, args);
        }

        public MultiLanguageString Caption => new MultiLanguageString("");

        public bool IsAccessValid(string accessPrefix)
        {
            // Any prefix is accepted, whatever AccessPrefix holds.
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

        /// <summary>
        /// Example: with the constructor prefix and attribute name TimeOfDayLocalSystem this is
        /// PlcLanguages.BlockLogic.Block.TimeOfDayLocalSystem, the one path the Openness checks
        /// look for; setting AccessPrefix changes it.
        /// </summary>
        public string DynamicAttributeNameWithPrefix => m_AccessPrefix + '.' + m_AttributeName;

        public string PropertyAdapterName => DynamicAttributeNameWithPrefix;

        public string Name
        {
            get
            {
                string name = string.Empty;

                // The public name TimeMode is reported only for that full path; otherwise the name
                // is empty.
                if (DynamicAttributeNameWithPrefix == "PlcLanguages.BlockLogic.Block.TimeOfDayLocalSystem")
                {
                    name = "TimeMode";
                }
                return name;
            }
        }

        public IPublicationProvider ReadPublicationProvider => PublicationProvider.PublishedDataExchange;

        public IPublicationProvider WritePublicationProvider
        {
            get
            {
                // Writes go through system data exchange only for the supported attribute, while
                // reads are always published.
                if (GetPropertyAdapterName(this.m_AttributeName) == "PlcLanguages.BlockLogic.Block.TimeOfDayLocalSystem")
                {
                    return PublicationProvider.SystemDataExchange;
                }
                return PublicationProvider.None;
            }
        }

        /// <summary>
        /// Follows PropertyType, so the simple type is OBTimeMode only in Openness mode for the
        /// full path, otherwise int.
        /// </summary>
        public IEnumerable<Type> SimpleTypes => new Type[] { this.PropertyType };

        public bool IsDynamicAttribute(string attributeName)
        {
            // Dynamic only from engineering version V15_00 on, for the full path or the public
            // name TimeMode, and only on an OB.TimeOfDay block of a PLC reporting IsPlusPLC.
            if (EngineeringVersion.GetCurrentVersion().CompareTo(ProjectVersionConstants.V15_00) >= 0)
            {
                if (attributeName == "PlcLanguages.BlockLogic.Block.TimeOfDayLocalSystem"
                    || attributeName == "TimeMode" /*Property-Name of PAD*/)
                {
                    if (this.IECPLObject.Subtype == "OB.TimeOfDay" &&
                        IECPLObject.PLC.IsPlusPLC)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public void SetTypeConverter(TypeConverter typeConverter)
        {
            this.m_typeConverter = typeConverter;
        }

        T IAttributeServiceProvider.GetService<T>()
        {
            // Succeeds only for types this class implements; any other T throws
            // NotSupportedException.
            T service = this as T;
            if (service == null)
            {
                throw new NotSupportedException(string.Format("Service '{0}' not supported.", typeof(T)));
            }
            return service;
        }

        public DataExchangeAttributeAccess Access
        {
            get
            {
                var propertyAdapterName = PropertyAdapterTimeOfDayLocalSystem.GetPropertyAdapterName(m_AttributeName);
                var isReadonly = false;

                // Without a property container, or with an unsupported attribute name, access
                // stays ReadWrite.
                var pc = ((IServiceProvider)this.IECPLObject).GetService(typeof(IPropertyContainer)) as IPropertyContainer;
                if (pc != null && propertyAdapterName != null)
                {
                    // The adapter registered under the full path decides; a missing one is an
                    // error rather than a fallback.
                    IPropertyAdapter pad = pc[propertyAdapterName];
                    if (pad == null)
                    {
                        throw new BlockLogicException(
                            "Error getting PropertyAdapter '"
                            + propertyAdapterName
                            + "' from CoreObject of Type '"
                            + IECPLObject.GetType()
                            + "'!");
                    }

                    isReadonly = pad.ReadOnly;
                }

                return isReadonly ? DataExchangeAttributeAccess.ReadOnly : DataExchangeAttributeAccess.ReadWrite;
            }
        }

        private static string GetPropertyAdapterName(string name)
        {
            // Accepts the short or the full name and returns the full path; any other name gives
            // null.
            string propertyAdapterName = null;
            // Supported properties
            if ((name == "PlcLanguages.BlockLogic.Block.TimeOfDayLocalSystem")
                    || name == "TimeOfDayLocalSystem")
            {
                propertyAdapterName = "PlcLanguages.BlockLogic.Block.TimeOfDayLocalSystem";
            }

            return propertyAdapterName;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return null;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Every conversion is claimed possible; ConvertTo hands the value back unchanged.
            return true;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return true;
        }
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            return value;
        }
        /// <summary>
        /// Null input throws; text equal to AssignSerialNumber.CurrentRTCTime maps to UTC and any
        /// other text to LocalSystemTime, both as int.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {

            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }
            else if (value.ToString() == AssignSerialNumber.CurrentRTCTime.ToString())
            {
                return (int)TimeOfDayMode.UTC;
            }
            else
            { return (int)TimeOfDayMode.LocalSystemTime; }
        }
    }

}
