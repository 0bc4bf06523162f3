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
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.PropertyAdapters.Line;
using Siemens.Welrator.PlcLanguages.VatService.Openness.Exceptions;
using Siemens.Welrator.PlcLanguages.VatService.Openness.Interfaces;
using Siemens.Welrator.PlcLanguages.VatService.Openness.PropertyAdapters.OpnsTypeConverter;


namespace Siemens.Welrator.PlcLanguages.VatService.Openness.PropertyAdapters
{
    /// <summary>
    /// Exposes the display format of an entry as an enum, translating between Openness names and
    /// business-logic strings.
    /// </summary>
    internal class WatchTable_FormatPropertyAdapter : OpnsPropertyAdapterBase
    {
        /// <summary>
        /// The default value of the Format attribute.
        /// </summary>
        private const PlcWatchAndForceTableDisplayFormat c_DefaultValue = PlcWatchAndForceTableDisplayFormat.Default;


        /// <summary>
        /// Initializes a new instance of the <see cref="WatchTable_FormatPropertyAdapter"/> class, Append New Line.
        /// </summary>
        /// <param name="coreObject">
        /// WatchTable in Model which want to change using openness.<br />
        /// When the coreObect is <c>null</c> throws a <see cref="ArgumentNullException"/>.
        /// </param>
        /// <param name="formatPropertyAdapter">
        /// Gets the Interface from BL, that changes the Attribut <c>DisplayFormat</c>. <br />
        /// When the PropertyAdapter is null throws a <see cref="ArgumentNullException"/>.
        /// </param>
        /// <param name="engineeringState">
        /// Gets the Interface that gives information about ImportMode and ExportMode and
        /// The Interface use in ReadOnly.<br />
        /// When the engineeringState is <c>null</c> throws a <see cref="ArgumentNullException"/>
        /// </param>
        public WatchTable_FormatPropertyAdapter(ICoreObject coreObject, IPropertyAdapter formatPropertyAdapter, IEngineeringStateOpns engineeringState)
            : base(coreObject, formatPropertyAdapter, engineeringState)
        {
            if (coreObject == null)
            {
                throw new System.ArgumentNullException("coreObject");
            }

            if (formatPropertyAdapter == null)
            {
                throw new System.ArgumentNullException("formatPropertyAdapter");
            }

            if (engineeringState == null)
            {
                throw new System.ArgumentNullException("engineeringState");
            }
            m_PropFullName = "Siemens.Simatic.PlcLanguages.VatService.Openness.WatchTableEntry.DisplayFormat";
            m_Name = "DisplayFormat";
            // Setting the converter turns on name conversion in the base PropertyValue.
            m_OurTypeConverter = new DisplayFormatTypeConverter();

        }

        /// <summary>
        /// Gets whether property value is default property value.
        /// </summary>
        /// <value>
        /// <c>True</c> if is default value, otherwise <c>false</c>.
        /// </value>
        public override bool IsDefaultValue
        {
            // The getter always returns the enum type, so this cast succeeds whenever reading
            // succeeds.
            get { return ((PlcWatchAndForceTableDisplayFormat)PropertyValue) == c_DefaultValue; }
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

                // Only import mode overrides the wrapped flag; export mode leaves it as it is.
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
                // An empty stored format maps to the default display format.
                PlcWatchAndForceTableDisplayFormat format = c_DefaultValue; /// If the value is empty, the Default design should be uesed..

                string tmpString = m_OurTypeConverter.ConvertToOpennessName(m_BlPropertyAdapter.PropertyValue.ToString());

                // if member was not set Member name is empty string.
                if (string.IsNullOrEmpty(tmpString))
                {
                    return format;
                }

                // Any converted name that is not a member of the enum is reported to the user
                // instead of being returned.
                if (!Enum.TryParse<PlcWatchAndForceTableDisplayFormat>(tmpString, out format))
                {
                    throw new UserException("FeedbackOpenness", "Opns_WrongValueForEnum", tmpString, m_Name);
                }

                return format;
            }
            set
            {
                // The base setter converts the value to the business-logic name before storing it.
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
                return typeof(PlcWatchAndForceTableDisplayFormat);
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
                return TypeDescriptor.GetConverter(typeof(PlcWatchAndForceTableDisplayFormat));
            }
        }

        /// <summary>
        /// Sets property value without command.
        /// </summary>
        /// <param name="value">Property value.</param>
        public override void SetValueWithoutCommand(object value)
        {
            // A line whose address has no debug data address makes the block inconsistent, so
            // setting the format is refused.
            if (((FormatPropertyAdapter)m_BlPropertyAdapter).Line.Address.DebugDataAddress == null)
            {
                string blockName = CoreObject.GetCoreAttributes().Name;
                throw new UserException("FeedbackOpenness", "Opns_Fbk_InconsistentBlock", PropertyName, blockName);
            }

            // Converted here, so the base method forwards the business-logic name.
            String tmpValue = m_OurTypeConverter.ConvertFromOpennessName(value.ToString());

            base.SetValueWithoutCommand(tmpValue);

        }

        public override bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // Validation runs on the Openness value; the business-logic check receives the
            // converted name.
            ValidateValueForOpns(inputValue);

            string tmpValue = m_OurTypeConverter.ConvertFromOpennessName(inputValue.ToString());

            return ((IPropertyValidateValue)(Businesslogic.PropertyAdapters.Line.IVarLinePropertyAdapter)m_BlPropertyAdapter).ValidateValue(tmpValue, typeContext, cultureInfo, errorInfo);
        }
    }
}
