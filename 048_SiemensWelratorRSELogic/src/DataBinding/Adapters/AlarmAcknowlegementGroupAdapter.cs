using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Rse.Interfaces.Logic;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Logic.DataBinding.TypeConverters;

namespace Siemens.Welrator.Rse.Logic.DataBinding.Adapters
{
    /// <summary>
    /// This adapter is used for the "Acknowledgement group" of the RseMessageAlarmStore and rseSettingsStore.
    /// Here is contained the accumulated value of acknowledge/no ack for AlarmEvents and AlarmTexts
    /// </summary>
    public class AlarmAcknowlegementGroupAdapter : MessageTypePropertyAdapterBase
    {
        #region c'tor

        /// <summary>
        /// Creates a new instance of the AlarmAcknowlegementGroupAdapter
        /// There is one Instance for AlarmText and one For AlarmEvent
        /// </summary>
        /// <param name="alarmTemplate">To access the properties from the Templatestore</param>
        /// <param name="settingsProxy">The settings proxy object encapsulating the underlying CPU</param>
        /// <param name="container">IPropertyContainer (Usually the <see cref="SettingsCareTaker"/>).</param>
        /// <param name="serviceProvider">IService provider to create RseMessageAlarmStore.</param>
        internal AlarmAcknowlegementGroupAdapter(IAlarmDataTemplate alarmTemplate, IRseSettingsProxy settingsProxy, IPropertyContainer container, IServiceProvider serviceProvider)
            : base(alarmTemplate, settingsProxy, container, serviceProvider)
        {
            // nothing to do
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Name of the property.
        /// </summary>
        public override string PropertyName
        {
            get
            {
                // The same name is used by the alarm-text and the alarm-event instance; they
                // differ by template.
                return "AcknowledgementGroup";
            }
        }

        /// <summary>
        /// Called from the base class, is responsible for actually setting the value in the 
        /// alarmDataObject object
        /// </summary>
        /// <param name="value">The value that shall be set</param>
        public override void SetValueWithoutCommand(object value)
        {
            //Set into AlarmTemplate
            this.AlarmTemplateStore.AcknowledgementGroup = (int)value;
        }

        /// <summary>
        /// Called from the base class, is responsible for ToolkitAlarmStore.PropertyValue
        /// </summary>
        /// <returns>The value from the rseSettingsStore element</returns>
        protected override object InternPropertyValue()
        {
            // Returned as an int while PropertyType says string; the converter below maps between
            // the two.
            return this.AlarmTemplateStore.AcknowledgementGroup;
        }
        #endregion

        /// <summary>
        /// Type of the property.
        /// </summary>
        public override Type PropertyType
        {
            get
            {
                // Reported as string so the grid edits through the converter;
                // SetValueWithoutCommand still expects an int, so unconverted input makes the cast
                // throw.
                return typeof(string);
            }
        }

        /// <summary>
        /// TypeConverter from class <see cref="AlarmAcknowledgmentGroupConverter"/>
        /// </summary>
        public override TypeConverter TypeConverter
        {
            get
            {
                // A new converter is created on every read.
                return new AlarmAcknowledgmentGroupConverter();
            }
        }

        /// <summary>
        /// Overrides <see cref="GetUndoDescription"/>
        /// Returns the description of an command, is done on every value change
        /// </summary>

        protected override MultiLanguageString GetUndoDescription()
        {
            return new MultiLanguageString("UndoDesciption_AcknowledgmentGroup", Path.GetFileNameWithoutExtension(typeof(Services.RseBusinessLogic).Assembly.CodeBase),
                                            __res.General.ResourceManager.BaseName);
        }
    }
}
