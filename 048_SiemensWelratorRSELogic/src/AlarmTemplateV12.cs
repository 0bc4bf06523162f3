using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.AlarmServices.Interfaces.AlarmClasses;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.RSE.Interfaces.Logic.BusinessLogic.Serializer;
using Siemens.Welrator.Rse.Logic.DataBinding.Containers;
using Siemens.Welrator.Rse.Logic.Services;
using System;
using System.Globalization;

namespace Siemens.Welrator.Rse.Logic
{
    /// <summary>
    /// Container for an alarm definition within the PLC, independent of data source.
    /// Implements the IAlarmTextTemplate interface to provide the properties for the message class concept.
    /// </summary>
    public class AlarmTemplateV12 : AlarmTemplate
    {
        /// <summary>
        /// Tracks disposal for this level only. The base class keeps its own flag, so each level
        /// records disposal separately.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmTemplateV12"/> class.
        /// </summary>
        /// <param name="alarmDefaults">Alarm text resource placeholders with optional default values.</param>
        /// <param name="plcCoreObject">PLC core ObjectFrame object.</param>
        /// <param name="serviceProvider">Service provider.</param>
        /// <param name="settingsProxy">The settings proxy.</param>
        public AlarmTemplateV12(IAlarmDataTemplateDefaults alarmDefaults, ICoreObject plcCoreObject, IServiceProvider serviceProvider, IRseSettingsProxy settingsProxy) : base(alarmDefaults, plcCoreObject, serviceProvider, settingsProxy)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmTemplateV12"/> class.
        /// </summary>
        /// <param name="alarmDefaults">Alarm text resource placeholders with optional default values.</param>
        /// <param name="plcCoreObject">PLC core ObjectFrame object.</param>
        /// <param name="serviceProvider">Service provider.</param>
        public AlarmTemplateV12(IAlarmDataTemplateDefaults alarmDefaults, ICoreObject plcCoreObject, IServiceProvider serviceProvider) : base(alarmDefaults, plcCoreObject, serviceProvider)
        {
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~AlarmTemplateV12()
        {
            // call Dispose(false)
            Dispose(false);
        }

        #region IAlarmTextTemplate implementation

        /// <summary>
        /// Gets or sets the alarm class of the message.
        /// </summary>
        public override IAlarmClass AlarmClass
        {
            // Resolved on every read rather than stored, so the result follows the current
            // Acknowledgement default and the alarm classes the project holds at that moment. It
            // is null when the core object is missing or deleted, or when no class matches.
            get
            {
                // If the PlcCoreObject belongs to a HR redundant CPU only one alarm class is shown in the CPU
                // property page depending on to which CPU within a HRS redundant system the PraxisObjectHeader
                // belongs to. In a standalone CPU scenario the alarm class depends on acknowledgement. Get the
                // right alarm class depending on acknowledgement. 
                IAlarmClass alarmClass = null;
                // A deleted core object yields null here instead of a lookup in its project data.
                if (null != PlcCoreObject && !PlcCoreObject.IsDeleted)
                {
                    // Since the setter stores nothing, this is the only source of the class: the
                    // first class whose acknowledgement flag equals the template's Acknowledgement
                    // default.
                    alarmClass = GetSystemAlarmClass(Acknowledgement);
                }
                return alarmClass;
            }

            // This is no full blown property in V12 and V13. This call exists only for compatibility reasons but
            // sets only a transient value
            set
            {
                // do nothing
            }
        }

        /// <summary>
        /// Gets or sets the priority of the alarm.
        /// </summary>
        public override int Priority
        {
            // Priority, acknowledgement group, display class, acknowledgement and report all read
            // from Defaults. Assigning a new Defaults object on the base class therefore changes
            // them, while assignments to these properties are discarded.
            get { return Defaults.priority; }
            set { /* Not full property */ }
        }

        /// <summary>
        /// Gets or sets the department the alarm shall be routed to.
        /// </summary>
        public override int AcknowledgementGroup
        {
            get { return Defaults.AcknowledgementGroup; }
            set{ /* Not full property */ }
        }

        /// <summary>
        /// Gets or sets the display class of the alarm.
        /// </summary>
        public override int DisplayClass
        {
            get { return Defaults.displayClass; }
            set { /* Not full property */ }
        }

        /// <summary>
        /// Gets or sets if the alarm requires acknowledgement before goes away.
        /// </summary>
        public override bool Acknowledgement
        {
            // Acknowledgement also selects the alarm class in AlarmClass, so changing this default
            // changes which class is returned.
            get { return Defaults.acknowledgement; }
            set { /* Not full property */ }
        }

        /// <summary>
        /// Gets or sets whether messages with this message type should be reported or not.
        /// </summary>
        public override bool Report
        {
            //Only for V1.2/V1.3
            get
            {
                // The V1.2/V1.3 alarm text templates have no method -> only message template
                return Defaults.report;
            }

            set
            {
                //This is no full blown property in V12 and V13. This call exists only for compatibility reasons but
                // sets only a transient value
            }
        }

        /// <summary>
        /// Gets the alarm text for the desired language.
        /// <para>The texts are be tranformed before returning it here by replacing the placeholders. 
        /// So this function can be used for showing the transformed text in an ALARM_S instance only.</para>
        /// </summary>
        /// <param name="language">The language.</param>
        /// <returns>The transformed text.</returns>
        public override string GetText(CultureInfo language)
        {
            // The resource key is ResourceId followed by the suffix. For example, an id "Foo"
            // reads the entry "Foo_Text". A missing entry returns the bare id after an assertion.
            return GetDefaultText(this.ResourceId, "_Text", language);
        }

        /// <summary>
        /// Gets the alarm info text for the desired language.
        /// <para>The texts are be tranformed before returning it here by replacing the placeholders. 
        /// So this function can be used for showing the transformed text in an ALARM_S instance only.</para>
        /// </summary>
        /// <param name="language">The language.</param>
        /// <returns>The transformed text.</returns>
        public override string GetInfoText(CultureInfo language)
        {
            // Same lookup with the "_InfoText" suffix, so each id needs both entries to avoid the
            // fallback.
            return GetDefaultText(this.ResourceId, "_InfoText", language);
        }

        /// <summary>
        /// Gets the additional text <see cref="AdditionalText1"/> for the desired language.
        /// Creates <see cref="IAlarmDataTemplateDefaults.AdditionalTextPlaceholderList"/> by an indexed placeholder.
        /// The depending templates must be defined for each initial language at first with name+'<paramref name="language"/>'+"AddText1_Text".
        /// Placeholders must be defined too. If the needed language's template doesn't exist, default content is used to show warning texts.
        /// </summary>
        /// <param name="language">The language of the wanted resource.</param>
        /// <returns>Alarm additonal text with indexed placeholders replaced by Defaults.</returns>
        public override string GetAdditionalText1(CultureInfo language)
        {
            // V12 and V13 don'T use additionalText1. Just return the string to prevent a crash during upload
            string additionalText = string.Empty;

            // If the PlcCoreObject belongs to a HR redundant CPU only "StationName" plceholder is used. In a standalone
            // CPU scenario the CPU name is used. Get the right placeholder depending on HR situation.
            if (IsCpuWithinHRSystem())
            {
                // With an empty category id the resource key is just "StationName". Its
                // placeholders are replaced like those in any other template text.
                additionalText = GetDefaultText(string.Empty, "StationName", language);
            }
            else
            {
                // Standalone controllers use the "CpuName" resource instead. This branch returns
                // directly, so the final return is only reached from the redundant branch.
                return GetDefaultText(string.Empty, "CpuName", language);
            }

            return additionalText;
        }

        /// <summary>
        /// Sets the alarm message text for a specific language
        /// </summary>
        /// <param name="text">alarm message text</param>
        /// <param name="language">language of text</param>
        public override void SetText(string text, CultureInfo language)
        {
            //Not supported in v12,V13
        }

        /// <summary>
        /// Sets the alarm info text only for the given language.
        /// </summary>
        /// <param name="infoText">The info text of the alarm.</param>
        /// <param name="language">The language."</param>
        public override void SetInfoText(string infoText, CultureInfo language)
        {
            //Not supported in v12,V13
        }

        /// <summary>
        /// Remove all language specific texts. After calling of this method,
        /// the text properties TextElement and InfoTextElement contain just the constant default texts
        /// defined in the Resources file.
        /// </summary>
        public override void ResetTexts()
        {
            //Not supported in v12,V13
        }
        #endregion

        /// <summary>
        /// Activate the events.
        /// </summary>
        public override void EnableEvents()
        {
            //Not supported in v12,V13
        }

        /// <summary>
        /// Gets the resource id to look up the texts in the resource file.
        /// </summary>
        protected override string ResourceId { get { return Defaults.id; } }

        /// <summary>
        /// Frees unused ressources.
        /// </summary>
        /// <param name="disposing">True, if called manually. False, if called by GC.</param>
        protected override void Dispose(bool disposing)
        {
            // The finally block makes the base cleanup run even if this level throws.
            try
            {
                if (!this.disposed)
                {
                }
                // Set on every call, so repeated calls have no further effect at this level.
                this.disposed = true;
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Event, which will be fired if the AlarmTextTemplateStore changed.
        /// </summary>
        public override event EventHandler<EventArgs> AlarmTextTemplateStoreChanged;

        /// <summary>
        /// Fires the AlarmTextTemplateStoreChanged event if the sender's PLC core object is still available.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void FireAlarmTextTemplateStoreChangedEvent(object sender, EventArgs args)
        {
            // With no subscribers nothing happens, and the sender is not inspected.
            if (null != AlarmTextTemplateStoreChanged)
            {
                AlarmTemplate alarmTextTemplateV1 = sender as AlarmTemplate;
                // Events whose sender is not an AlarmTemplate, or whose core object is missing or
                // deleted, are dropped without notice.
                if (alarmTextTemplateV1 != null && null != alarmTextTemplateV1.PlcCoreObject && !alarmTextTemplateV1.PlcCoreObject.IsDeleted)
                {
                    AlarmTextTemplateStoreChanged(sender, args);
                }
            }
        }

        /// <summary>
        /// Determines whether the PlcSystemCoreObject has a linked HR CPU or is a HR CPU.
        /// </summary>
        /// <returns>True if the PlcSystemCoreObject has a linked HR CPU or is a HR CPU.</returns>
        private bool IsCpuWithinHRSystem()
        {
            bool result = false;

            // The direct partner link is checked first. The leading-partner link is only consulted
            // when the direct link is absent.
            ICoreObject redundantPartner = PlcCoreObject?.GetLinkedObject(DeviceItemBaseData.RedundantPartner);
            if (null == redundantPartner)
            {
                redundantPartner = PlcCoreObject?.GetLinkedObject(DeviceItemBaseData.LeadingRedundantPartner);
            }

            // A link that points back to this same core object does not count as a redundant
            // system, so such an object keeps the standalone "CpuName" text.
            if (null != redundantPartner && redundantPartner != PlcCoreObject)
            {
                result = true;
            }

            return result;
        }
    }
}
