/*
 * Builds the row layout of a property view that shows OPC UA interface settings as label,
 * read-only text box and failsafe-icon controls. Property keys are split into two ordered groups,
 * and each public method turns one group into a list of control units, one row per key. Most rows
 * are built once at type initialization and cached in a dictionary, so every call returns the same
 * control-info lists. The BaseIdConfigured row is rebuilt on each call, because its extra button
 * takes a caller-supplied click handler and an enabled state. Tooltips and the failsafe image are
 * applied through delegates that receive the created control.
 */
using OpcUa.Itf.Interfaces.UI;
using Siemens.Automation.UI.Abstraction;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.PropertyViewControl;
using Siemens.Welrator.Safety.OpcUa.Base.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Siemens.Welrator.Safety.OpcUa.Server.UI
{
    public static class OpcUaPropertyAttributes
    {
        /// <summary>
        /// Each key is used as the dictionary key, as the label text, and as the suffix of control
        /// names such as "label_", "control_" and "ico_".
        /// </summary>
        public const string ProviderIdbName = "ProviderIdbName";
        public const string SafetyData = "SafetyData";
        public const string NonSafetyData = "NonSafetyData";
        public const string InputSignals = "InputSignals";
        public const string OutputSignals = "OutputSignals";
        public const string SafetyBaseID = "SafetyBaseID";
        public const string SafetyProviderID = "SafetyProviderID";
        /// <summary>
        /// Not in either group list: it only names the generate button and titles its tooltip
        /// within the BaseIdConfigured row.
        /// </summary>
        public const string GenerateBaseId = "GenerateSafetyBaseIDConfigured";
        public const string ProviderIdConfigured = "SafetyProviderIDConfigured";
        public const string BaseIdConfigured = "SafetyBaseIDConfigured";
        public const string ProviderLevel = "SafetyProviderLevel";
        public const string StructureSignature = "SafetyStructureSignature";
        public const string StructureSignatureVersion = "SafetyStructureSignatureVersion";
        public const string StructureIdentifier = "SafetyStructureIdentifier";
        public const string ProviderDelay = "SafetyProviderDelay";
        public const string ServerImplemented = "SafetyServerImplemented";
        public const string PubSubImplemented = "SafetyPubSubImplemented";

        /// <summary>
        /// The list order is the row order produced by GetSapiControlUnits. Every entry must have a
        /// key in StaticControlInfos, or the lookup there throws KeyNotFoundException.
        /// </summary>
        private static readonly List<string> SapiNames = new List<string>()
        {
            ProviderIdbName,
            SafetyData,
            NonSafetyData,
            InputSignals,
            OutputSignals,
            SafetyProviderID,
            SafetyBaseID,
        };

        /// <summary>
        /// BaseIdConfigured has no cached entry; GetSpiControlInfos builds it separately. Every
        /// other name here must exist in StaticControlInfos.
        /// </summary>
        private static readonly List<string> SpiNames = new List<string>()
        {
            ProviderIdConfigured,
            BaseIdConfigured,
            ProviderLevel,
            StructureSignature,
            StructureSignatureVersion,
            StructureIdentifier,
            ProviderDelay,
            ServerImplemented,
            PubSubImplemented,
        };

        /// <summary>
        /// Filled once when the class is initialized, so the returned IControlInfo lists are shared
        /// by all callers. All rows start Disabled. The failsafe image is set for SafetyData,
        /// InputSignals, SafetyProviderID, SafetyBaseID, ProviderIdConfigured, ProviderLevel and
        /// the three Structure entries. It is not set for the rest.
        /// </summary>
        private static readonly Dictionary<string, IList<IControlInfo>> StaticControlInfos = new Dictionary<string, IList<IControlInfo>>()
        {
            { ProviderIdbName, Get_ProviderIdbName() },
            { SafetyData, Get_SafetyData() },
            { NonSafetyData, Get_NonSafetyData() },
            { InputSignals, Get_InputSignals() },
            { OutputSignals, Get_OutputSignals() },
            { SafetyProviderID, Get_SafetyProviderID() },
            { SafetyBaseID, Get_SafetyBaseID() },
            { ProviderDelay, Get_ProviderDelay() },
            { ProviderIdConfigured, Get_ProviderIdConfigured() },
            { ProviderLevel, Get_ProviderLevel() },
            { PubSubImplemented, Get_PubSubImplemented() },
            { ServerImplemented, Get_ServerImplemented() },
            { StructureIdentifier, Get_StructureIdentifier() },
            { StructureSignature, Get_StructureSignature() },
            { StructureSignatureVersion, Get_StructureSignatureVersion() },
        };

        /// <summary>
        /// Builds a new list on each access, with the 7 SAPI names followed by the 9 SPI names, 16
        /// in all. It does not include GenerateBaseId.
        /// </summary>
        public static List<string> AllNames => SapiNames.Concat(SpiNames).ToList();

        /// <summary>
        /// Produces one control unit per SAPI name, in list order, from the cached control infos.
        /// </summary>
        public static IList<IControlUnit> GetSapiControlUnits()
        {
            var result = new List<IControlUnit>();

            foreach (var name in SapiNames)
            {
                result.Add(new ControlUnit(true, StaticControlInfos[name]));
            }

            return result;
        }

        /// <summary>
        /// The handler and the selection flag only affect the BaseIdConfigured row. All other SPI
        /// rows come from the cache unchanged.
        /// </summary>
        public static IList<IControlUnit> GetSpiControlUnits(EventHandler generateBaseIdCallback, bool isProviderSelected)
        {
            var result = new List<IControlUnit>();

            foreach (var name in SpiNames)
            {
                // Routes each name either to the per-call BaseIdConfigured builder or to the
                // cached entry.
                var info = GetSpiControlInfos(name, generateBaseIdCallback, isProviderSelected);
                result.Add(new ControlUnit(true, info));
            }

            return result;
        }

        private static IList<IControlInfo> GetSpiControlInfos(string adapterName, EventHandler generateBaseIdCallback, bool isProviderSelected)
        {
            if (adapterName == BaseIdConfigured)
            {
                return Get_BaseIdConfigured(generateBaseIdCallback, isProviderSelected);
            }

            return StaticControlInfos[adapterName];
        }

        private static IList<IControlInfo> Get_ProviderIdbName() => GetControlInfos(ProviderIdbName, DefaultVisualizationState.Disabled,
            false, delegate (Control control)
            {
                EnableToolTip(control, CreateToolTip(ProviderIdbName, UiResources.S7FOPC_ServerInterface_ProviderIdbName_Description));
            });

        private static IList<IControlInfo> Get_SafetyData() => GetControlInfos(SafetyData, DefaultVisualizationState.Disabled, true,
            delegate (Control control)
            {
                EnableToolTip(control, CreateToolTip(SafetyData, UiResources.S7FOPC_ServerInterface_SafetyDataMapping_Description));
            });

        private static IList<IControlInfo> Get_NonSafetyData() => GetControlInfos(NonSafetyData, DefaultVisualizationState.Disabled,
            false, delegate (Control control)
            {
                EnableToolTip(control, CreateToolTip(NonSafetyData, UiResources.S7FOPC_ServerInterface_NonSafetyDataMapping_Description));
            });

        private static IList<IControlInfo> Get_InputSignals() => GetControlInfos(InputSignals, DefaultVisualizationState.Disabled, true,
            delegate (Control control)
            {
                EnableToolTip(control, CreateToolTip(InputSignals, UiResources.S7FOPC_ServerInterface_InputSignalsMapping_Description));
            });

        private static IList<IControlInfo> Get_OutputSignals() => GetControlInfos(OutputSignals, DefaultVisualizationState.Disabled,
            false, delegate (Control control)
            {
                EnableToolTip(control, CreateToolTip(OutputSignals, UiResources.S7FOPC_ServerInterface_OutputSignalsMapping_Description));
            });

        private static IList<IControlInfo> Get_SafetyBaseID() => GetControlInfos(SafetyBaseID, DefaultVisualizationState.Disabled,
            true, delegate (Control control)
            {
                EnableToolTip(control, CreateToolTip(SafetyBaseID, UiResources.S7FOPC_ServerInterface_BaseIdMapping_Description));
            });

        private static IList<IControlInfo> Get_SafetyProviderID() => GetControlInfos(SafetyProviderID, DefaultVisualizationState.Disabled,
            true, delegate (Control control)
            {
                EnableToolTip(control, CreateToolTip(SafetyProviderID, UiResources.S7FOPC_ServerInterface_ProviderIdMapping_Description));
            });

        /// <summary>
        /// Built fresh on each call so that the button delegate captures this call's callback and
        /// selection flag. The row has four controls, one more than a standard row.
        /// </summary>
        private static IList<IControlInfo> Get_BaseIdConfigured(EventHandler callback, bool isProviderSelected)
        {
            var idTextBox = BaseIdConfigured;
            var idButton = GenerateBaseId;
            var enabledIcon = true;

            ControlInfoProvider toolTipBaseId = delegate (Control control)
            {
                EnableToolTip(control, CreateToolTip(BaseIdConfigured, UiResources.S7FOPC_ServerInterface_SafetyBaseIDConfigured_Description));
            };

            ControlInfoProvider toolTipButton = delegate (Control control)
            {
                // The handler is removed before it is added, so running the delegate again on the
                // same control leaves at most one subscription. Removing a handler that is not
                // attached does nothing.
                control.Click -= callback;

                if (isProviderSelected)
                {
                    control.Click += callback;
                }

                // This overrides the Disabled default on the button. When no provider is selected,
                // the handler has been detached above and the button stays greyed out.
                control.Enabled = isProviderSelected;

                EnableToolTip(control, CreateToolTip(GenerateBaseId, UiResources.S7FOPC_ServerInterface_GenerateSafetyBaseId_Description));
            };

            // The text box is 40 wide instead of the usual 60, which leaves room for the 20-wide
            // button: 40 + 20 = 60. The text box keeps the same "control_" name and "ro_" tag
            // pattern as standard rows. The icon always gets the failsafe image because
            // enabledIcon is true.
            var result = new List<IControlInfo>
            {
                CreateLabelInfo(idTextBox),
                new ControlInfo(ControlType.TextBox, "control_" + idTextBox, new ControlInfoParameters()
                {
                    RowSpan = 1,
                    FixedWidth = false,
                    ControlWidth = 40,
                    Tag = "ro_" + idTextBox,
                    DefaultVisualizationState = DefaultVisualizationState.Disabled,
                    DelegateToRetrieveInformation = toolTipBaseId,
                }),
                new ControlInfo(ControlType.Button, "control_" + idButton, new ControlInfoParameters()
                {
                    RowSpan = 1,
                    FixedWidth = false,
                    ControlWidth = 20,
                    MultiLanguageText = string.Format("{0}", new Automation.Basics.MultiLanguageString(UiResources.S7FOPC_Generate)),
                    DefaultVisualizationState = DefaultVisualizationState.Disabled,
                    DelegateToRetrieveInformation = toolTipButton,
                }),
                CreateIconInfo(idTextBox, enabledIcon),
            };

            return result;
        }

        private static IList<IControlInfo> Get_ProviderDelay() => GetControlInfos(ProviderDelay, DefaultVisualizationState.Disabled, false, delegate (Control control)
        {
            EnableToolTip(control, CreateToolTip(ProviderDelay, UiResources.S7FOPC_ServerInterface_SafetyProviderDelay_Description));
        });

        private static IList<IControlInfo> Get_ProviderIdConfigured() => GetControlInfos(ProviderIdConfigured, DefaultVisualizationState.Disabled, true, delegate (Control control)
        {
            EnableToolTip(control, CreateToolTip(ProviderIdConfigured, UiResources.S7FOPC_ServerInterface_SafetyProviderIDConfigured_Description));
        });

        private static IList<IControlInfo> Get_ProviderLevel() => GetControlInfos(ProviderLevel, DefaultVisualizationState.Disabled, true, delegate (Control control)
        {
            EnableToolTip(control, CreateToolTip(ProviderLevel, UiResources.S7FOPC_ServerInterface_SafetyProviderLevel_Description));
        });

        private static IList<IControlInfo> Get_PubSubImplemented() => GetControlInfos(PubSubImplemented, DefaultVisualizationState.Disabled, false, delegate (Control control)
        {
            EnableToolTip(control, CreateToolTip(PubSubImplemented, UiResources.S7FOPC_ServerInterface_SafetyPubSubImplemented_Description));
        });

        private static IList<IControlInfo> Get_ServerImplemented() => GetControlInfos(ServerImplemented, DefaultVisualizationState.Disabled, false, delegate (Control control)
        {
            EnableToolTip(control, CreateToolTip(ServerImplemented, UiResources.S7FOPC_ServerInterface_SafetyServerImplemented_Description));
        });

        private static IList<IControlInfo> Get_StructureIdentifier() => GetControlInfos(StructureIdentifier, DefaultVisualizationState.Disabled, true, delegate (Control control)
        {
            EnableToolTip(control, CreateToolTip(StructureIdentifier, UiResources.S7FOPC_ServerInterface_SafetyStructureIdentifier_Description));
        });

        private static IList<IControlInfo> Get_StructureSignature() => GetControlInfos(StructureSignature, DefaultVisualizationState.Disabled, true, delegate (Control control)
        {
            EnableToolTip(control, CreateToolTip(StructureSignature, UiResources.S7FOPC_ServerInterface_SafetyStructureSignature_Description));
        });

        private static IList<IControlInfo> Get_StructureSignatureVersion() => GetControlInfos(StructureSignatureVersion, DefaultVisualizationState.Disabled,
            true, delegate (Control control)
        {
            EnableToolTip(control, CreateToolTip(StructureSignatureVersion, UiResources.S7FOPC_ServerInterface_SafetyStructureSignatureVersion_Description));
        });

        /// <summary>
        /// Builds a standard row of three controls in display order: label, then text box, then
        /// icon. If no retrieveInfo is given, the text box gets a null delegate and so no tooltip.
        /// </summary>
        private static IList<IControlInfo> GetControlInfos(
            string id,
            DefaultVisualizationState defaultVisualizationState,
            bool hasFailsafeIcon,
            ControlInfoProvider retrieveInfo = null) =>

            new List<IControlInfo>
            {
                CreateLabelInfo(id),
                CreateTextBoxInfo(id, defaultVisualizationState, retrieveInfo),
                CreateIconInfo(id, hasFailsafeIcon),
            };

        /// <summary>
        /// The label text is the key wrapped in a MultiLanguageString and formatted with a trailing
        /// colon. The label is 40 wide and not fixed-width.
        /// </summary>
        private static IControlInfo CreateLabelInfo(string id) =>
            new ControlInfo(ControlType.Label, "label_" + id, new ControlInfoParameters()
            {
                RowSpan = 1,
                FixedWidth = false,
                ControlWidth = 40,
                MultiLanguageText = string.Format("{0}:", new Automation.Basics.MultiLanguageString(id))
            });

        /// <summary>
        /// Control name and tag both come from the key. For ProviderDelay they are
        /// "control_SafetyProviderDelay" and "ro_SafetyProviderDelay".
        /// </summary>
        private static IControlInfo CreateTextBoxInfo(string id, DefaultVisualizationState defaultVisualizationState, ControlInfoProvider retrieveInfo = null) =>
            new ControlInfo(ControlType.TextBox, "control_" + id, new ControlInfoParameters()
            {
                RowSpan = 1,
                FixedWidth = false,
                ControlWidth = 60,
                Tag = "ro_" + id,
                DefaultVisualizationState = defaultVisualizationState,
                DelegateToRetrieveInformation = retrieveInfo,
            });

        /// <summary>
        /// An icon control is created for every row. hasFailsafeIcon only decides, inside the
        /// delegate, whether an image is placed on it. The icon has a fixed width of 3 so it does
        /// not stretch with the row.
        /// </summary>
        private static ControlInfo CreateIconInfo(string id, bool hasFailsafeIcon) =>
            new ControlInfo(ControlType.FailsafeIcon, "ico_" + id, new ControlInfoParameters()
            {
                RowSpan = 1,
                FixedWidth = true,
                ControlWidth = 3,
                DelegateToRetrieveInformation = delegate (Control c)
                {
                    ApplyFailsafeIcon(c, hasFailsafeIcon);
                },
            });

        /// <summary>
        /// The control is cast to StatusIconControl to reach Image and TabStop. When
        /// hasFailsafeIcon is false, no image is assigned.
        /// </summary>
        private static void ApplyFailsafeIcon(Control control, bool hasFailsafeIcon)
        {
            var iconControl = control as StatusIconControl;

            if (hasFailsafeIcon)
            {
                iconControl.Image = UiResources.ICO_PE_OPC_UA_Failsafe.ToBitmap();
            }

            // Takes the icon out of the keyboard tab order whether or not it shows an image.
            iconControl.TabStop = false;
        }

        /// <summary>
        /// The key string becomes the first ToolTipInfo argument and the resource text becomes the
        /// multilingual second argument.
        /// </summary>
        private static ToolTipInfo CreateToolTip(string first, string second) => new ToolTipInfo(first, new Automation.Basics.MultiLanguageString(second));

        /// <summary>
        /// Every tooltip in this class goes through here, so all of them share the same position
        /// and width.
        /// </summary>
        private static void EnableToolTip(Control control, ToolTipInfo toolTip)
        {
            // Draws the tooltip to the left of the cursor, 300 wide, and only then attaches it to
            // the control, so the settings are in place before it is shown.
            toolTip.ToolTipDrawPosition = ToolTipCursorRelativePosition.Left;
            toolTip.ToolTipWidth = 300;
            toolTip.SetToolTip(control);
        }
    }
}
