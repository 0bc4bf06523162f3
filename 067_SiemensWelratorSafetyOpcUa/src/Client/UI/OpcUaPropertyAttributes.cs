/*
 * Builds static layout tables for a property view. Each known SAPI or SPI property name maps to
 * three control descriptions, always in the order label, value control, status icon. Each public
 * Get_ method calls GetControlInfos with the property id, a ReadOnly default state, a text box or
 * combo box, a failsafe-icon flag and a delegate that attaches a tooltip and, for two properties,
 * a unit text. SapiControlInfos and SpiControlInfos run every Get_ method once when the type is
 * initialized. The SPI attribute list matches SpiControlInfos key for key, while the SAPI list
 * names only the IDB name of the six SAPI layouts.
 */
using System.Collections.Generic;
using System.Drawing;
using OpcUa.Itf.Interfaces.UI;
using Siemens.Automation.Basics;
using Siemens.Automation.UI.Abstraction;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.Safety.OpcUa.Base.UI;
using PropertyViewControl = Siemens.Automation.UI.Controls.PropertyViewControl;

namespace Siemens.Welrator.Safety.OpcUa.Client.UI
{
	/// <summary>
	/// This class provides a convenient way to add additional attributes and control info
	/// to SAPI and SPI parameters.
	/// </summary>
	public static class OpcUaPropertyAttributes
	{
	    /// <summary>
	    /// This list defines which attributes should be displayed as a SAPI parameter.
	    /// </summary>
		public static readonly List<string> SafetySapiAttributeField = new List<string>()
	    {
	        ConsumerIdbName
        };

	    /// <summary>
	    /// This list defines which attributes should be displayed as a SPI parameter. 
	    /// </summary>
	    public static readonly List<string> SafetySpiAttributeField = new List<string>()
	    {
	        ProviderIdConfigured,
	        BaseIdConfigured,
	        ConsumerIdConfigured,
	        ProviderLevel,
	        StructureSignature,
	        StructureSignatureVersion,
	        StructureIdentifier,
	        ConsumerTimeOut,
	        OperatorAckNecessary,
	        ErrorIntervalLimit,
	        ClientImplemented,
	        PubSubImplemented
	    };

		/// <summary>
		/// This dictionary defines how to generate the labels, controls and failsafe icons
		/// that are displayed for the known SAPI properties.
		/// </summary>
		public static readonly Dictionary<string, IList<IControlInfo>> SapiControlInfos = new Dictionary<string, IList<IControlInfo>>
        {
            {ConsumerIdbName, Get_ConsumerIdbName()},
            {SafetyData, Get_SafetyData()},
            {NonSafetyData, Get_NonSafetyData()},
            {ConsumerInputSignals, Get_ConsumerInputSignals()},
            {ConsumerOutputSignals, Get_ConsumerOutputSignals()},
            {SafetyBaseID, Get_SafetyBaseID()}
        };

		/// <summary>
		/// This dictionary defines how to generate the labels, controls and failsafe icons
		/// that are displayed for the known SPI properties.
		/// </summary>
		public static readonly Dictionary<string, IList<IControlInfo>> SpiControlInfos = new Dictionary<string, IList<IControlInfo>>
        {
            {ProviderIdConfigured, Get_ProviderIdConfigured()},
		    {BaseIdConfigured, Get_BaseIdConfigured()},
            {ConsumerIdConfigured, Get_ConsumerIdConfigured()},
            {ProviderLevel, Get_ProviderLevel()},
            {StructureSignature, Get_StructureSignature()},
            {StructureSignatureVersion, Get_StructureSignatureVersion()},
            {StructureIdentifier, Get_StructureIdentifier()},
            {ConsumerTimeOut, Get_ConsumerTimeOut()},
            {OperatorAckNecessary, Get_OperatorAckNecessary()},
            {ErrorIntervalLimit, Get_ErrorIntervalLimit()},
            {ClientImplemented, Get_ClientImplemented() },
            {PubSubImplemented, Get_PubSubImplemented() }
        };

		// SetIO
		internal const string ConsumerIdbName = "ConsumerIdbName";
		/// <summary>
		/// These values are the keys of SapiControlInfos, and each is also the id from which the
		/// label, control, tag and icon names are built.
		/// </summary>
		internal const string SafetyData = "SafetyData";
		internal const string NonSafetyData = "NonSafetyData";
		internal const string ConsumerInputSignals = "ConsumerInputSignals";
		internal const string ConsumerOutputSignals = "ConsumerOutputSignals";
		internal const string SafetyBaseID = "SafetyBaseID";
	    /// <summary>
	    /// The string values differ from the field names, and generated names use the value: for
	    /// ProviderIdConfigured the value control is named "control_SafetyProviderIDConfigured".
	    /// </summary>
	    internal const string ProviderIdConfigured = "SafetyProviderIDConfigured";
	    internal const string BaseIdConfigured = "SafetyBaseIDConfigured";
	    internal const string ConsumerIdConfigured = "SafetyConsumerIDConfigured";

		// Provider level is transferred according to the subscribed provider 
		// (to be lowered or raised according to the coupling size selected by the provider)
		internal const string ProviderLevel = "SafetyProviderLevel";
		internal const string StructureSignature = "SafetyStructureSignature";
        internal const string StructureSignatureVersion = "SafetyStructureSignatureVersion";
		internal const string StructureIdentifier = "SafetyStructureIdentifier";
		
		// Provider parameters
		internal const string ConsumerTimeOut = "SafetyConsumerTimeout";
		/// <summary>
		/// ConsumerTimeOut and ErrorIntervalLimit are the only properties whose delegate also sets
		/// a unit text, µs and min.
		/// </summary>
		internal const string OperatorAckNecessary = "SafetyOperatorAckNecessary";
		internal const string ErrorIntervalLimit = "SafetyErrorIntervalLimit";
	    internal const string ClientImplemented = "SafetyClientImplemented";
	    internal const string PubSubImplemented = "SafetyPubSubImplemented";

		/// <summary>
		/// Text box without failsafe icon; the tooltip title is the property id and its body is the
		/// matching UiResources description.
		/// </summary>
		public static IList<IControlInfo> Get_ConsumerIdbName()
		{
            return GetControlInfos(ConsumerIdbName, DefaultVisualizationState.ReadOnly, PropertyViewControl.ControlType.TextBox, false, control =>
		    {
		        // The lambda becomes the value control's DelegateToRetrieveInformation and
		        // receives that control, so the tooltip is bound to the value control rather than
		        // to the label or the icon.
		        EnableToolTip(control, CreateToolTip(
		            ConsumerIdbName,
                    UiResources.S7FOPC_ClientInterface_ConsumerIdbName_Description));
            });
		}

		/// <summary>
		/// Text box that shows the failsafe icon.
		/// </summary>
		public static IList<IControlInfo> Get_SafetyData()
		{
            return GetControlInfos(SafetyData, DefaultVisualizationState.ReadOnly, PropertyViewControl.ControlType.TextBox, true, control =>
		    {
		        EnableToolTip(control, CreateToolTip(
		            SafetyData,
                    UiResources.S7FOPC_ClientInterface_SafetyDataMapping_Description));
            });
		}

		/// <summary>
		/// Same layout as the IDB name: text box, no failsafe icon.
		/// </summary>
		public static IList<IControlInfo> Get_NonSafetyData()
		{
			return GetControlInfos(NonSafetyData, DefaultVisualizationState.ReadOnly, PropertyViewControl.ControlType.TextBox, false, control =>
            {
                EnableToolTip(control, CreateToolTip(
                    NonSafetyData,
                    UiResources.S7FOPC_ClientInterface_NonSafetyDataMapping_Description));
            });
		}

		/// <summary>
		/// Text box with failsafe icon, the same layout as SafetyData and the output signals.
		/// </summary>
		public static IList<IControlInfo> Get_ConsumerInputSignals()
		{
			return GetControlInfos(ConsumerInputSignals, DefaultVisualizationState.ReadOnly, PropertyViewControl.ControlType.TextBox, true, control =>
            {
                EnableToolTip(control, CreateToolTip(
                    ConsumerInputSignals,
                    UiResources.S7FOPC_ClientInterface_InputSignalsMapping_Description));
            });
		}

		/// <summary>
		/// Text box with failsafe icon.
		/// </summary>
		public static IList<IControlInfo> Get_ConsumerOutputSignals()
		{
			return GetControlInfos(ConsumerOutputSignals, DefaultVisualizationState.ReadOnly, PropertyViewControl.ControlType.TextBox, true, control =>
            {
                EnableToolTip(control, CreateToolTip(
                    ConsumerOutputSignals,
                    UiResources.S7FOPC_ClientInterface_OutputSignalsMapping_Description));
            });
		}

		/// <summary>
		/// Text box with failsafe icon; its key "SafetyBaseID" is separate from the SPI key
		/// "SafetyBaseIDConfigured" that BaseIdConfiguredAdapter uses.
		/// </summary>
		public static IList<IControlInfo> Get_SafetyBaseID()
		{
            return GetControlInfos(SafetyBaseID, DefaultVisualizationState.ReadOnly, PropertyViewControl.ControlType.TextBox, true, control =>
            {
                EnableToolTip(control, CreateToolTip(
                    SafetyBaseID,
                    UiResources.S7FOPC_ClientInterface_BaseIdMapping_Description));
            });
		}

        /// <summary>
        /// First SPI layout: text box with failsafe icon.
        /// </summary>
        public static IList<IControlInfo> Get_ProviderIdConfigured()
        {
            return GetControlInfos(ProviderIdConfigured, DefaultVisualizationState.ReadOnly, PropertyViewControl.ControlType.TextBox, true, 
                control =>
                {
                    EnableToolTip(control, CreateToolTip(
                        ProviderIdConfigured, 
                        UiResources.S7FOPC_ClientInterface_ProviderIDConfigured_Description));
                });
        }

        /// <summary>
        /// Text box with failsafe icon; BaseIdConfiguredAdapter uses this same key as its property
        /// name.
        /// </summary>
        public static IList<IControlInfo> Get_BaseIdConfigured()
        {
            return GetControlInfos(BaseIdConfigured, DefaultVisualizationState.ReadOnly, PropertyViewControl.ControlType.TextBox, true, 
                control =>
                {
                    EnableToolTip(control, CreateToolTip(
                        BaseIdConfigured, 
                        UiResources.S7FOPC_ClientInterface_BaseIDConfigured_Description));
                });
        }

        /// <summary>
        /// Text box without failsafe icon, unlike the provider and base id layouts.
        /// </summary>
        public static IList<IControlInfo> Get_ConsumerIdConfigured()
        {
            return GetControlInfos(ConsumerIdConfigured, DefaultVisualizationState.ReadOnly, PropertyViewControl.ControlType.TextBox, false, 
                control =>
                {
                    EnableToolTip(control, CreateToolTip(
                        ConsumerIdConfigured, 
                        UiResources.S7FOPC_ClientInterface_ConsumerIDConfigured_Description));
                });
        }

        /// <summary>
        /// Text box with failsafe icon.
        /// </summary>
        public static IList<IControlInfo> Get_ProviderLevel()
        {
            return GetControlInfos(ProviderLevel, DefaultVisualizationState.ReadOnly, PropertyViewControl.ControlType.TextBox, true, 
                control =>
                {
                    EnableToolTip(control, CreateToolTip(
                        ProviderLevel, 
                        UiResources.S7FOPC_ClientInterface_ProviderLevel_Description));
                });
        }

        /// <summary>
        /// The three structure properties share one layout: text box with failsafe icon.
        /// </summary>
        public static IList<IControlInfo> Get_StructureSignature()
        {
            return GetControlInfos(StructureSignature, DefaultVisualizationState.ReadOnly, PropertyViewControl.ControlType.TextBox, true,
                control =>
                {
                    EnableToolTip(control, CreateToolTip(
                        StructureSignature,
                        UiResources.S7FOPC_ClientInterface_StructureSignature_Description));
                });
        }

        public static IList<IControlInfo> Get_StructureSignatureVersion()
        {
            return GetControlInfos(StructureSignatureVersion, DefaultVisualizationState.ReadOnly, PropertyViewControl.ControlType.TextBox, true,
                control =>
                {
                    EnableToolTip(control, CreateToolTip(
                        StructureSignatureVersion,
                        UiResources.S7FOPC_ClientInterface_StructureSignatureVersion_Description));
                });
        }

        public static IList<IControlInfo> Get_StructureIdentifier()
        {
            return GetControlInfos(StructureIdentifier, DefaultVisualizationState.ReadOnly, PropertyViewControl.ControlType.TextBox, true,
                control =>
                {
                    EnableToolTip(control, CreateToolTip(
                        StructureIdentifier,
                        UiResources.S7FOPC_ClientInterface_StructureIdentifier_Description));
                });
        }

        /// <summary>
        /// Text box with failsafe icon; the delegate adds the unit after the tooltip.
        /// </summary>
        public static IList<IControlInfo> Get_ConsumerTimeOut()
        {
            return GetControlInfos(ConsumerTimeOut, DefaultVisualizationState.ReadOnly, PropertyViewControl.ControlType.TextBox, true,
                control =>
                {
                    EnableToolTip(control, CreateToolTip(
                        ConsumerTimeOut,
                        UiResources.S7FOPC_ClientInterface_ConsumerTimeOut_Description));
                    // EnableTextBoxUnit acts only when the control is a TextBox, which fits the
                    // TextBox type chosen for this property.
                    EnableTextBoxUnit(control, "µs");
                });
        }

        /// <summary>
        /// One of the two combo-box layouts, with failsafe icon.
        /// </summary>
        public static IList<IControlInfo> Get_OperatorAckNecessary()
        {
            return GetControlInfos(OperatorAckNecessary, DefaultVisualizationState.ReadOnly, PropertyViewControl.ControlType.ComboBox, true,
                control =>
                {
                    EnableToolTip(control, CreateToolTip(
                        OperatorAckNecessary,
                        UiResources.S7FOPC_ClientInterface_OperatorAckNecessary_Description));
                });
        }

        /// <summary>
        /// Combo box with failsafe icon; the unit goes through EnableComboBoxUnit because each unit
        /// helper does nothing when its cast to its own control type fails.
        /// </summary>
        public static IList<IControlInfo> Get_ErrorIntervalLimit()
        {
            return GetControlInfos(ErrorIntervalLimit, DefaultVisualizationState.ReadOnly, PropertyViewControl.ControlType.ComboBox, true,
                control =>
                {
                    EnableToolTip(control, CreateToolTip(
                        ErrorIntervalLimit,
                        UiResources.S7FOPC_ClientInterface_ErrorIntervalLimit_Description));
                    EnableComboBoxUnit(control, "min");
                });
        }

        /// <summary>
        /// Text box without failsafe icon; ClientImplementedAdapter uses this same key as its
        /// property name.
        /// </summary>
        public static IList<IControlInfo> Get_ClientImplemented()
        {
            return GetControlInfos(ClientImplemented, DefaultVisualizationState.ReadOnly, PropertyViewControl.ControlType.TextBox, false, 
                control =>
                {
                    EnableToolTip(control, CreateToolTip(
                        ClientImplemented, 
                        UiResources.S7FOPC_ClientInterface_ClientImplemented_Description));
                });
        }

        /// <summary>
        /// Text box without failsafe icon, the same layout as ClientImplemented.
        /// </summary>
        public static IList<IControlInfo> Get_PubSubImplemented()
        {
            return GetControlInfos(PubSubImplemented, DefaultVisualizationState.ReadOnly, PropertyViewControl.ControlType.TextBox, false, 
                control =>
                {
                    EnableToolTip(control, CreateToolTip(
                        PubSubImplemented, 
                        UiResources.S7FOPC_ClientInterface_PubSubImplemented_Description));
                });
        }

        /// <summary>
        /// The first argument is passed as it is, and the second is wrapped in a
        /// MultiLanguageString; every caller passes the property id first and a resource
        /// description second.
        /// </summary>
        private static ToolTipInfo CreateToolTip(string first, string second)
        {
            return new ToolTipInfo(first, new MultiLanguageString(second));
	    }

		/// <summary>
		/// Returns a new list of exactly three entries in label, control, icon order, all built
		/// from the same id. For example, id "SafetyConsumerTimeout" gives
		/// "label_SafetyConsumerTimeout", "control_SafetyConsumerTimeout" and
		/// "ico_SafetyConsumerTimeout". Only the value control receives retrieveInfo, and a null
		/// retrieveInfo leaves it without a delegate. The icon gets its own delegate built from
		/// hasFailsafeIcon.
		/// </summary>
		public static IList<IControlInfo> GetControlInfos(
            string id, 
            DefaultVisualizationState defaultVisualizationState, 
            PropertyViewControl.ControlType controlType, 
            bool hasFailsafeIcon, 
            PropertyViewControl.ControlInfoProvider retrieveInfo = null)
        {
			return new List<IControlInfo> {
                (IControlInfo)CreateLabelInfo(id),
                (IControlInfo)CreateControlInfo(id, defaultVisualizationState, controlType, retrieveInfo),
                (IControlInfo)CreateIconInfo(id, hasFailsafeIcon)
            };
		}

	    private static ControlInfo CreateLabelInfo(string id)
		{
			// The label takes 40 width units and is not fixed-width; its text is the id, wrapped
			// in a MultiLanguageString and formatted with a trailing colon.
			var parameters = new PropertyViewControl.ControlInfoParameters
			{
				RowSpan = 1,
				FixedWidth = false,
				ControlWidth = 40,
				MultiLanguageText = string.Format("{0}:", new MultiLanguageString(id))
			};
			return new ControlInfo(PropertyViewControl.ControlType.Label, $"label_{id}", parameters);
		}

		private static ControlInfo CreateControlInfo(string id, DefaultVisualizationState defaultVisualizationState, PropertyViewControl.ControlType controlType, PropertyViewControl.ControlInfoProvider retrieveInfo = null)
		{
			// The value control takes 60 width units next to the label's 40. Its Tag is the id
			// with the "ro_" prefix, and the given state and delegate are passed through
			// unchanged.
			var parameters = new PropertyViewControl.ControlInfoParameters
			{
				RowSpan = 1,
				FixedWidth = false,
				ControlWidth = 60,
				Tag = $"ro_{id}",
				DefaultVisualizationState = defaultVisualizationState,
				DelegateToRetrieveInformation = retrieveInfo
			};
			return new ControlInfo(controlType, $"control_{id}", parameters);
		}

		private static ControlInfo CreateIconInfo(string id, bool hasFailsafeIcon)
		{
			// The icon column has a fixed width of 3. Its delegate captures hasFailsafeIcon, so
			// each icon chooses its image from the flag given when the layout was built.
			var parameters = new PropertyViewControl.ControlInfoParameters
			{
				RowSpan = 1,
				FixedWidth = true,
				ControlWidth = 3,
				DelegateToRetrieveInformation = control => ApplyFailsafeIcon(control, hasFailsafeIcon)
			};
			return new ControlInfo(PropertyViewControl.ControlType.StatusIcon, $"ico_{id}", parameters);
		}

		// Helper methods
		private static void ApplyFailsafeIcon(System.Windows.Forms.Control control, bool hasFailsafeIcon)
		{
			var statusIconControl = control as StatusIconControl;
			// Without the flag no image is assigned, so the control keeps whatever image it
			// already had.
			if (hasFailsafeIcon)
			{
				statusIconControl.Image = UiResources.ICO_PE_OPC_UA_Failsafe.ToBitmap();
			}
			// The tab stop is cleared whether or not the image was set, so keyboard focus skips
			// the icon.
			statusIconControl.TabStop = false;
		}
        private static void EnableTextBoxUnit(System.Windows.Forms.Control control, string unitText)
        {
            var textBox = control as TextBox;
            // A control of any other type is left unchanged, so the unit appears only on text
            // boxes.
            if (textBox != null)
            {
                textBox.UnitText = unitText;
                textBox.ShowUnitText = true;
            }
        }

        private static void EnableComboBoxUnit(System.Windows.Forms.Control control, string unitText)
        {
            var comboBox = control as ComboBox;
            // As with text boxes, a control of another type is left unchanged.
            if (comboBox != null)
            {
                comboBox.UnitText = unitText;
                comboBox.ShowUnitText = true;
            }
        }
        
        private static void EnableToolTip(System.Windows.Forms.Control control, ToolTipInfo toolTip)
        {
            // The position and the width of 300 are set on the tooltip before it is attached to
            // the control.
            toolTip.ToolTipDrawPosition = ToolTipCursorRelativePosition.RightBottom;
            toolTip.ToolTipWidth = 300;
            toolTip.SetToolTip(control);
		}

	}
}
