using System;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Adapter for the start of a time-of-day organisation block, read from its single time-of-day event:
    /// TimeOfDayStartDate (the date) and TimeOfDayTimeOfDay (hour and minute) can be set, the block stores them
    /// (see PlusCodeBlock); TimeOfDayLocalTime and TimeOfDaySystemTime show the start as local and as system (UTC)
    /// time and are read-only. A block without exactly one time-of-day event shows empty text.
    /// </summary>
    internal sealed class PropertyAdapterTimeOfDaySettings : PropertyAdapterCommonBase, IPropertyAdapterExtend
    {
        private readonly ICoreObject m_CoreObject;
        private readonly string m_AttributeName;
        private readonly Type m_PropertyType;
        private readonly bool m_ReadOnly;
        private string m_AccessPrefix;

        public PropertyAdapterTimeOfDaySettings(ICoreObject coreObject, string attributeName, Type propertyType, bool readOnly)
        {
            m_CoreObject = coreObject;
            m_AttributeName = attributeName;
            m_PropertyType = propertyType;
            m_ReadOnly = readOnly;
            m_AccessPrefix = "PlcLanguages.BlockLogic.PlusCodeBlock";
        }

        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;

        private IIECPLObject IECPLObject => IecplUtilities.GetIECPLObject(m_CoreObject);

        private IWorkingContext WorkingContext => m_CoreObject.GetWorkingContext();

        /// <summary>
        /// The event data of the block's time-of-day event; null unless the block has exactly one.
        /// </summary>
        private ITimeOfDayEventData EventData
        {
            get
            {
                var eventManager = InternalUtilities.GetLanguageService<IOBEventManager>(IECPLObject);
                ICoreObject[] events = eventManager?.GetEvents(m_CoreObject, TimeOfDayEventData.FullName);
                return events?.Length == 1 ? events[0].GetAttributeSet<ITimeOfDayEventData>() : null;
            }
        }

        /// <summary>
        /// The start of the OB (date, hour and minute) as the event stores it; DateTime.MinValue without event data.
        /// </summary>
        public DateTime DateTimeSettings
        {
            get
            {
                ITimeOfDayEventData eventData = EventData;
                if (eventData == null)
                {
                    return DateTime.MinValue;
                }
                OBStarttime start = eventData.Start;
                return new DateTime(start.Year, start.Month, start.Day, start.Hour, start.Minute, 0,
                    eventData.LocalTime ? DateTimeKind.Local : DateTimeKind.Utc);
            }
        }

        public object PropertyValue
        {
            get
            {
                if (EventData == null)
                {
                    return string.Empty;
                }
                DateTime start = DateTimeSettings;
                switch (m_AttributeName)
                {
                    case "TimeOfDayStartDate":
                        return start.ToShortDateString();
                    case "TimeOfDayTimeOfDay":
                        return start.ToShortTimeString();
                    case "TimeOfDayLocalTime":
                        return (start.Kind == DateTimeKind.Local ? start : start.ToLocalTime()).ToString("g", CultureInfo.CurrentCulture);
                    case "TimeOfDaySystemTime":
                        return (start.Kind == DateTimeKind.Utc ? start : start.ToUniversalTime()).ToString("g", CultureInfo.CurrentCulture);
                    default:
                        return string.Empty;
                }
            }
            set
            {
                ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<ICommandProcessor>(WorkingContext).ExecuteSetPropertyCommand(this, value);
            }
        }

        public void SetValueWithoutCommand(object value)
        {
            ((IPropertyDirectAccess)IECPLObject).SetValueWithoutCommand(m_AttributeName, value);
        }

        public string PropertyName => m_AttributeName;

        public object PropertyOwner => m_CoreObject;

        public Type PropertyType => m_PropertyType;

        /// <summary>
        /// Only the start date and the time of day can be set, and only offline on a block whose properties may change.
        /// </summary>
        public bool ReadOnly => m_ReadOnly
            || (m_AttributeName != "TimeOfDayStartDate" && m_AttributeName != "TimeOfDayTimeOfDay")
            || m_CoreObject.Context.IsReadOnly
            || !((IBlockBase)(IBlock)IECPLObject).ArePropertiesModifyable;

        public TypeConverter TypeConverter => TypeDescriptor.GetConverter(m_PropertyType);

        public object TypeEditor => null;

        public bool Browsable => true;

        public bool Enable => !IECPLObject.IsKnowHowProtected && !IECPLObject.IsSystem && !m_ReadOnly;

        public object GetService(Type serviceType)
        {
            return serviceType == typeof(IPropertyAdapter) || serviceType == typeof(IPropertyAdapterExtend) ? this : null;
        }

        public MultiLanguageString Caption => new MultiLanguageString("");

        public string AccessPrefix
        {
            get { return m_AccessPrefix; }
            set { m_AccessPrefix = value; }
        }

        public void FirePropertyChangedEvent(PropertyAdapterUpdateEventArgs eventArgs = null)
        {
            PropertyChanged?.Invoke(this, eventArgs ?? PropertyAdapterCommon.VisualizationChangedUpdateArgs);
        }

        public bool IsAccessValid(string accessPrefix)
        {
            return true;
        }

        public bool ValidateOnCompile(IFeedbackContext feedbackContext, out IMessageCell messageCell)
        {
            messageCell = null;
            return true;
        }
    }
}
