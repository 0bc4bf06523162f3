using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Rse.Interfaces.Logic;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.Rse.Logic.DataBinding.TypeConverters;
using Siemens.Welrator.RSE.Interfaces.Logic.BusinessLogic.Serializer;

namespace Siemens.Welrator.Rse.Logic.DataBinding.Adapters
{
    /// <summary>
    /// Abstract base class for all property adapters regarding messages as property underlying.
    /// </summary>
    public abstract class MessageTypePropertyAdapterBase : PropertyAdapterBase
    {
        #region Fields

        /// <summary>
        /// Backingfield for property AlarmTemplateStore
        /// </summary>
        private IAlarmDataTemplate m_AlarmTemplate;

        /// <summary>
        /// Backingfield for property SettingsProxy
        /// </summary>
        private IRseSettingsProxy m_SettingsProxy;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets the DataTemplate underlying the current message to display (either alarm text or alarm event).
        /// </summary>
        protected IAlarmDataTemplate AlarmTemplateStore
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return this.m_AlarmTemplate;
            }
        }

        /// <summary>
        /// Gets the settings proxy object as data basis.
        /// </summary>
        protected IRseSettingsProxy SettingsProxy
        {
            get
            {
                return this.m_SettingsProxy;
            }
        }

        #endregion

        #region c'tor

        /// <summary>
        /// Creates a new base instance of the message type as attribute to display in the UI. Each adapter offers one
        /// attributes which value is based on messages.
        /// </summary>
        /// <param name="alarmTemplate">The template element to get the data from</param>
        /// <param name="settingsProxy">The settings proxy object encapsulating the underlying CPU</param>
        /// <param name="container">IPropertyContainer (Usually the <see cref="SettingsCareTaker"/>).</param>
        /// <param name="serviceProvider">IService provider to create RseMessageAlarmStore.</param>
        internal MessageTypePropertyAdapterBase(IAlarmDataTemplate alarmTemplate, IRseSettingsProxy settingsProxy, IPropertyContainer container, IServiceProvider serviceProvider)
            : base(container, serviceProvider)
        {
            // Neither argument is checked; Enable and the event registrations dereference them.
            this.m_AlarmTemplate = alarmTemplate;
            this.m_SettingsProxy = settingsProxy;
        }
        #endregion c'tor

        /// <summary>
        /// Enables/Disables RSE Settings when Send HMI messages is diabled
        /// </summary>
        public override bool Enable
        {
            get
            {
                // All message adapters become disabled when SendHMIMessages is turned off.
                return base.Enable && this.SettingsProxy.SendHMIMessages;
            }
        }

        /// <summary>
        /// Validate the given value and set the error description into errorInfo.
        /// </summary>
        /// <param name="inputValue">The value that shall be validated</param>
        /// <param name="errorInfo">Contains the errorstates and description if an error occured</param>
        public override bool ValidateValue(object inputValue, IErrorInfo errorInfo)
        {
            // Accepts all input; derived adapters override this where conversion must be checked.
            return true;
        }
        #region registrations

        /// <summary>
        /// Registers the events to update the state of the current property "Enable".
        /// </summary>
        protected override void RegisterEvents()
        {
            // Base registrations run first, then the HMI switch and the template handlers are
            // added.
            base.RegisterEvents();

            // register for switch "SendHMIMessages", which control all message adapters behind
            base.RegisterEventsOnVisualitation(PropertyAdapterBase.SettingsProxyHandler.SendHMIMessagesChanged, this.SettingsProxy);

            // register events on underlying messages
            base.RegisterEventOnValueChangedHandler(this.AlarmTemplateStore);
        }

        /// <summary>
        /// Register events on external message source, i.e. the MessageEntries within the AlarmTemplateStore.
        /// </summary>
        internal protected void RegisterEvents2()
        {
            // Kept apart from RegisterEvents so the caller decides when the message entries of the
            // template are observed.
            base.RegisterEventsAlarmTemplateStore(this.AlarmTemplateStore);
        }

        /// <summary>
        /// Deregisters the events that have been part of the RSE setup.
        /// </summary>
        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();

            // Removal must mirror RegisterEvents.
            base.UnregisterEventsOnVisualitation(PropertyAdapterBase.SettingsProxyHandler.SendHMIMessagesChanged, this.SettingsProxy);
            base.UnregisterEventOnValueChangedHandler(this.AlarmTemplateStore);
        }

        /// <summary>
        /// Deregister events from the message source i.e. the AlarmTemplateStore.
        /// </summary>
        protected void UnregisterEventsAlarmTemplateStore()
        {
            // Counterpart to RegisterEvents2; not called by UnregisterEvents.
            base.UnregisterEventsAlarmTemplateStore(this.AlarmTemplateStore);
        }
        #endregion

        /// <summary>
        /// Converts a string which is formated "defective" for use within the gui controls.
        /// </summary>
        /// <remarks>carriage returns are removed, line feeds are replaced by blanks and placeholders get their GUI names.</remarks>
        protected static string ConvertFaultCategroyTextToGuiString(string text, IList<PlaceholderBase> placeholders)
        {
            if (text == null)
            {
                // Null passes through unchanged; the reverse conversion throws instead.
                return text;
            }

            // remove already attached carriage returns from XML parser
            text = text.Replace("\r", "");

            // replace LF by whitespace
            text = text.Replace("\n", " ");

            // Replace all placeholders with valid names.
            if (placeholders == null)
            {
                // Line breaks are already converted even when no placeholders are given.
                return text;
            }

            foreach (PlaceholderBase placeholder in placeholders)
            {
                // Placeholders are replaced in list order, so a name that contains another
                // placeholder's internal name can be changed twice.
                text = text.Replace(placeholder.GetInternalName(), placeholder.GetGuiName());
            }
            
            return text;
        }

        /// <summary>
        /// Converts a string from the gui controls in order to be able to save it.
        /// The GUI names of the placeholders are replaced by their internal names.
        /// </summary>
        protected static string ConvertGuiStringToToFaultCategroyText(string text, IList<PlaceholderBase> placeholders)
        {
            if (text == null)
            {
                // Unlike the forward conversion, null text is rejected.
                throw new ArgumentNullException("text");
            }

            // save the message
            string saveValue = string.Empty;

            try
            {
                // Replace all placeholders with the internally used code.
                if (placeholders == null)
                {
                    // Without placeholders the text is returned unchanged.
                    return text;
                }

                string ultimateAlarmString = text;
                foreach (PlaceholderBase placeholder in placeholders)
                {
                    // Inverse of the forward mapping: GUI names go back to internal names.
                    ultimateAlarmString = ultimateAlarmString.Replace(placeholder.GetGuiName(), placeholder.GetInternalName());
                }

                // saveValue is still empty here, so this branch always takes the converted text as
                // it is.
                if (string.IsNullOrEmpty(saveValue))
                {
                    saveValue = ultimateAlarmString;
                }
                else
                {
                    saveValue = saveValue + "\n" + ultimateAlarmString;
                }
            }
            catch (XmlException e)
            {
                // reset the message
                saveValue = string.Empty;
                // Either exception clears the result, so the caller receives an empty string and
                // an assertion is raised.
                RseHelper.Assert(false, e.ToString());
            }
            catch (InvalidOperationException e)
            {
                // reset the message
                saveValue = string.Empty;
                RseHelper.Assert(false, e.ToString());
            }

            // Line breaks removed by the forward conversion are not restored.
            return saveValue;
        }
    }
}
