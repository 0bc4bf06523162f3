using System;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Openness.State;
using Siemens.Welrator.Common.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.PropertyAdapters.Line;
using Siemens.Welrator.PlcLanguages.VatService.Openness.Exceptions;
using Siemens.Welrator.PlcLanguages.VatService.Openness.Interfaces;
using Siemens.Welrator.PlcLanguages.VatService.Openness.PropertyAdapters.OpnsTypeConverter;

namespace Siemens.Welrator.PlcLanguages.VatService.Openness.PropertyAdapters
{
    /// <summary>
    /// Exposes the monitor trigger of an entry; it behaves like the modify trigger with the same
    /// converter.
    /// </summary>
    internal class WatchTable_MonitorTriggerPropertyAdapter : OpnsPropertyAdapterBase
    {
        /// <summary>
        /// The default value of the MonitorTrigger attribute.
        /// </summary>
        private const PlcWatchAndForceTablePreDefinedTrigger c_DefaultValue = PlcWatchAndForceTablePreDefinedTrigger.OnOperatorClick;


        /// <summary>
        /// Initializes a new instance of the <see cref="WatchTable_MonitorTriggerPropertyAdapter"/> class, Append New Line.
        /// </summary>
        /// <param name="coreObject">
        /// WatchTable in Model which want to change using openness.<br />
        /// When the coreObect is <c>null</c> throws a <see cref="ArgumentNullException"/>.
        /// </param>
        /// <param name="triggerPropertyAdapter">
        /// Gets the Interface from BL, that changes the Attribut <c>MonitorTrigger</c>. <br />
        /// When the PropertyAdapter is null throws a <see cref="ArgumentNullException"/>.
        /// </param>
        /// <param name="engineeringState">
        /// Gets the Interface that gives information about ImportMode and ExportMode and
        /// The Interface use in ReadOnly.<br />
        /// When the engineeringState is <c>null</c> throws a <see cref="ArgumentNullException"/>
        /// </param>
        public WatchTable_MonitorTriggerPropertyAdapter(ICoreObject coreObject, IPropertyAdapter triggerPropertyAdapter, IEngineeringStateOpns engineeringState)
            : base(coreObject, triggerPropertyAdapter, engineeringState)
        {
            if (coreObject == null)
            {
                throw new System.ArgumentNullException("coreObject");
            }

            if (triggerPropertyAdapter == null)
            {
                throw new System.ArgumentNullException("triggerPropertyAdapter");
            }

            if (null == engineeringState)
            {
                throw new System.ArgumentNullException("engineeringState");
            }

            m_PropFullName = "Siemens.Simatic.PlcLanguages.VatService.Openness.WatchTableEntry.MonitorTrigger";
            m_Name = "MonitorTrigger";
            m_OurTypeConverter = new TriggerTypeConverter();
        }

        /// <summary>
        /// Gets whether property value is default property value.
        /// </summary>
        /// <value>
        /// <c>True</c> if is default value, otherwise <c>false</c>.
        /// </value>
        public override bool IsDefaultValue
        {
            get
            {
                // Compared directly with OnOperatorClick instead of c_DefaultValue; both hold the
                // same value.
                return PlcWatchAndForceTablePreDefinedTrigger.OnOperatorClick == (PlcWatchAndForceTablePreDefinedTrigger)this.PropertyValue;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this property is read only in the property view of TIA.<br/>
        /// In Opns, this value will be calculated dynamically by checking the Block and the Name property of this line. 
        /// </summary>
        /// <value><c>true</c> if read only; otherwise, <c>false</c>.</value>
        public override bool ReadOnly
        {
            get
            {
                bool readOnly = m_BlPropertyAdapter.ReadOnly;

                // Only import mode overrides the wrapped read-only flag.
                if (m_EngineeringState.GetEngineeringState(WorkingContext).ImportMode)
                {
                    readOnly = false;
                }

                return readOnly;
            }
        }

        /// <summary>
        /// Gets or sets the value, which was passed by the client. This Value save in the Block.
        /// </summary>
        /// <value>The value of the property.</value>
        public override object PropertyValue
        {
            get
            {
                // An empty stored trigger reads as the enum's zero value.
                PlcWatchAndForceTablePreDefinedTrigger trigger = default(PlcWatchAndForceTablePreDefinedTrigger);

                string tmpString = m_OurTypeConverter.ConvertToOpennessName(m_BlPropertyAdapter.PropertyValue.ToString());

                // if member was not set Member name is empty string.
                if (string.IsNullOrEmpty(tmpString))
                {
                    return trigger;
                }

                // Any converted name outside the enum is reported to the user.
                if (!Enum.TryParse<PlcWatchAndForceTablePreDefinedTrigger>(tmpString, out trigger))
                {
                    throw new UserException("FeedbackOpenness", "Opns_WrongValueForEnum", tmpString, m_Name);
                }

                return trigger;
            }
            set
            {
                base.PropertyValue = value;
            }
        }

        /// <summary>
        /// Gets the type of the property.
        /// </summary>
        /// <value>The type of the property.</value> 
        public override Type PropertyType
        {
            get
            {
                return typeof(PlcWatchAndForceTablePreDefinedTrigger);
            }
        }

        /// <summary>
        /// Gets the type converter for the property.
        /// </summary>
        /// <value>The type converter.</value>
        public override TypeConverter TypeConverter
        {
            get
            {
                return TypeDescriptor.GetConverter(typeof(PlcWatchAndForceTablePreDefinedTrigger));
            }
        }

        /// <summary>
        /// Sets property value without command.
        /// </summary>
        /// <param name="value">Property value.</param>
        public override void SetValueWithoutCommand(object value)
        {
            // The converted name is forwarded; the base checks read-only and raises the change
            // event.
            String tmpValue = m_OurTypeConverter.ConvertFromOpennessName(value.ToString());

            base.SetValueWithoutCommand(tmpValue);

        }

        public override bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            this.ValidateValueForOpns(inputValue);

            // Business-logic validation receives the converted name, not the Openness value.
            string tmpValue = m_OurTypeConverter.ConvertFromOpennessName(inputValue.ToString());

            return ((IPropertyValidateValue)(Businesslogic.PropertyAdapters.Line.IVarLinePropertyAdapter)m_BlPropertyAdapter).ValidateValue(tmpValue, typeContext, cultureInfo, errorInfo);
        }
    }
}
