/*
 * Applies and reflects block editor display settings such as operand representation, tag comments,
 * freeform comments and plain boolean options. A command's Property argument names the setting,
 * and its Value argument carries the new value or the word "switch". Execute normalizes that value
 * through a per-setting handler or a boolean toggle, then writes it into the lazily fetched
 * IDisplaySettings service while layout is suspended. It refreshes the toolbar for comment and
 * representation settings. UpdateCommandUI reads the same settings back to set enabled, checked,
 * radio and icon states, using tag comment icons built on first use from the draw settings
 * service.
 */
using System;
using System.Drawing;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.UI.Dpi;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Settings;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using BlockLogicIBlock = Siemens.Welrator.PlcLanguages.BlockLogic.IBlock;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands
{
    /// <summary>
    /// handle commands for changing the display settings
    /// </summary>
    public class DisplaySettingChange : ICommandTarget
    {
        /// <summary>
        /// command id for this command
        /// </summary>
        public const string CommandID = @"IECPL.BlockEditorFrame.DisplaySettingChange";

        /// <summary>
        /// reference to the block editor logic
        /// </summary>
        private readonly IBlockEditorLogic m_BlockEditorLogicBase;
        
        /// <summary>
        /// reference to the display settings
        /// </summary>
        private IDisplaySettings m_DisplaySettings;

        /// <summary>
        /// Icons to be used for display options
        /// </summary>
        private ImageResource[] m_ShowTagCommentIcons;

        /// <summary>
        /// Resolved from the language service container on first access, cast to the concrete
        /// DisplaySettings class, and reused afterwards. Every read and write in this class goes
        /// through here.
        /// </summary>
        private IDisplaySettings DisplaySettings
        {
            get
            {
                if (m_DisplaySettings == null)
                {
                    m_DisplaySettings = (DisplaySettings)m_BlockEditorLogicBase.LanguageServiceContainer.GetLanguageService(typeof(IDisplaySettings));
                }

                return m_DisplaySettings;
            }
        }

        /// <summary>
        /// constructor
        /// </summary>
        public DisplaySettingChange(IBlockEditorLogic blockEditorLogicBase)
        {
            m_BlockEditorLogicBase = blockEditorLogicBase;
        }

        #region ICommandTarget Members

        /// <summary>
        /// execute the command
        /// </summary>
        public CommandResult Execute(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // Without a Property argument the command is declined with NotResponsible before any
            // setting or layout is touched.
            if (command.Arguments[@"Property"] == null)
            {
                return new CommandResult(CommandReturnCodes.NotResponsible);
            }

            // Both reads are typed: a Property that is not a string becomes null, and a Value of
            // any type is taken as is.
            var property = GetArgument<string>(command, @"Property", null);
            var commandValue = GetArgument<object>(command, @"Value", null);
            
            // Each enum-valued setting is normalized to its enum type. A null from its handler
            // means the value could not be interpreted and ends the command with InvalidParameter
            // before layout is suspended.
            switch (property)
            {
                case @"OperandRepresentation":
                {
                    var settingValue = HandleOperandRepresentationSetting(commandValue);
                    if (settingValue == null)
                    {
                        return new CommandResult(CommandReturnCodes.InvalidParameter);
                    }

                    // OperandRepresentation is stored here right away. It is stored again below
                    // when no network id is given, and it also raises the local-change flag.
                    commandValue = settingValue;
                    DisplaySettings[property] = commandValue;
                    DisplaySettings["IsLocalSettingChanged"] = true;
                    break;
                }
                case @"ShowTagComments":
                {
                    var settingValue = HandleShowTagCommentsSetting(commandValue);
                    if (settingValue == null)
                    {
                        return new CommandResult(CommandReturnCodes.InvalidParameter);
                    }

                    // ShowTagComments only raises the local-change flag here; its value is stored
                    // by the all-networks step below.
                    commandValue = settingValue;
                    DisplaySettings["IsLocalSettingChanged"] = true;
                    break;
                }
                case @"FLGShowTagComments":
                {
                    var settingValue = HandleFLGShowTagCommentsSetting(commandValue);
                    if (settingValue == null)
                    {
                        return new CommandResult(CommandReturnCodes.InvalidParameter);
                    }

                    // FLGShowTagComments raises no local-change flag, and its value is stored only
                    // by the all-networks step.
                    commandValue = settingValue;
                    break;
                }

                default:
                {
                    // For any other property, the string "switch" flips a setting that currently
                    // holds a bool, so a true setting becomes false. Any other value is stored
                    // exactly as passed.
                    if ((commandValue is string)
                        && ((string)commandValue == @"switch")
                        && (DisplaySettings[property] is bool))
                    {
                        // toggle boolean setting
                        var value = (bool)DisplaySettings[property];
                        commandValue = !value;
                    }

                    break;
                }
            }

            // Layout is suspended around the write so the editor lays out once on resume. If a
            // block location service exists, it is activated before the change.
            m_BlockEditorLogicBase.BlockEditorControlBase.OptimizedSuspendLayout();

            var blockLocation = m_BlockEditorLogicBase.LanguageServiceContainer.GetLanguageService<IBlockLocation>();
            if (blockLocation != null)
            {
                blockLocation.Activate();
            }

            bool settingOfAllNetworksChanged = false;
            // A missing or non-int NetID defaults to -1 and the setting is written for all
            // networks. A NetID of 3, for example, skips this write, so only
            // OperandRepresentation, stored earlier, changes in that case.
            int netId = GetArgument<int>(command, @"NetID", -1);
            if (netId < 0)
            {
                DisplaySettings[property] = commandValue;
                settingOfAllNetworksChanged = true;
            }

            // Layout resumes whether or not a value was written.
            m_BlockEditorLogicBase.BlockEditorControlBase.OptimizedResumeLayout(true);

            // Only these five properties affect toolbar buttons, so only they trigger a toolbar
            // refresh.
            if ((property == @"OperandRepresentation") ||
                (property == @"ShowTagComments") ||
                (property == @"FLGShowTagComments") ||
                (property == @"ShowComments") ||
                (property == @"ShowFreeformComments")
            )
            {
                // enable/disable Tag comment button
                m_BlockEditorLogicBase.BlockEditorControlBase.UpdateToolbar();
            }

            if (settingOfAllNetworksChanged)
            {
                // same setting on all networks is done, give information to caller to deal with this state if required.
                return new CommandResult(CommandReturnCodes.NotResponsible);
            }

            // A non-negative NetID ends with InvalidParameter, since no per-network write is done
            // here.
            return new CommandResult(CommandReturnCodes.InvalidParameter);
        }

        /// <summary>
        /// tells if this target is responsible to a given command
        /// </summary>
        public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            if (updateUI == null)
            {
                throw new ArgumentNullException(nameof(updateUI));
            }

            var updated = false;

            // The icons are built on the first update that finds the draw settings service; only
            // the ShowTagComments "switch" entry uses them.
            CreateShowTagCommentIconsDelayed();

            // A command without Property is always shown enabled and unchecked, and is claimed.
            string property = (string)command.Arguments[@"Property"];
            if (property == null)
            {
                updateUI.Enabled = true;
                updateUI.Checked = false;
                return true;
            }

            switch (property)
            {
                case @"OperandRepresentation":
                {
                    // Representation and tag comment entries are disabled for know-how protected
                    // blocks. A "switch" entry shows the icon of the current value. An entry with
                    // a parseable enum name is radio-checked when it equals the current value: for
                    // example, Value "Symbolic" is checked while the setting is unset, since
                    // Symbolic is the default. A null or unparseable Value leaves RadioChecked
                    // unchanged.
                    updateUI.Enabled = !m_BlockEditorLogicBase.IsCurrentBlockKnowHowProtected();
                    updateUI.Checked = false;

                    var currentOperandRepresentation = DisplaySettings.GetSetting(@"OperandRepresentation", OperandRepresentationValues.Symbolic);
                    var commandValue = (string)command.Arguments["Value"];
                    if (commandValue == @"switch")
                    {
                        updateUI.Icon = m_BlockEditorLogicBase.DisplaySettings.GetIconFor(currentOperandRepresentation);
                    }
                    else if (Enum.TryParse(commandValue, out OperandRepresentationValues enumOperandRepresentationValue))
                    {
                        updateUI.RadioChecked = enumOperandRepresentationValue == currentOperandRepresentation;
                    }

                    updated = true;
                    break;
                }

                case @"ShowTagComments":
                {
                    updateUI.Enabled = !m_BlockEditorLogicBase.IsCurrentBlockKnowHowProtected();
                    updateUI.Checked = false;

                    var currentTagCommentSettingValue = DisplaySettings.GetSetting(@"ShowTagComments", ShowTagCommentsValues.None);
                    var commandValue = (string)command.Arguments["Value"];
                    if (commandValue == @"switch")
                    {
                        // The icon array is indexed by the enum's integer value, which matches the
                        // three slots filled in CreateShowTagCommentIconsDelayed; the 16x16
                        // logical size is scaled to device pixels.
                        updateUI.Icon = m_ShowTagCommentIcons[(int)currentTagCommentSettingValue].Icon(DpiAwarenessHelper.LogicalToDeviceSize(new Size(16, 16), 0));
                    }
                    else if (Enum.TryParse(commandValue, out ShowTagCommentsValues enumShowTagCommentsValue))
                    {
                        updateUI.RadioChecked = enumShowTagCommentsValue == currentTagCommentSettingValue;
                    }

                    updated = true;
                    break;
                }

                case @"FLGShowTagComments":
                {
                    // Same scheme as the two cases above; Position is the value assumed while the
                    // setting is unset.
                    updateUI.Enabled = !m_BlockEditorLogicBase.IsCurrentBlockKnowHowProtected();
                    updateUI.Checked = false;

                    var currentTagFLGCommentsLocationValues = DisplaySettings.GetSetting(@"FLGShowTagComments", TagCommentsLocationValues.Position);
                    var commandValue = (string)command.Arguments["Value"];
                    if (commandValue == @"switch")
                    {
                        updateUI.Icon = m_BlockEditorLogicBase.DisplaySettings.GetIconFor(currentTagFLGCommentsLocationValues);
                    }
                    else if (Enum.TryParse(commandValue, out TagCommentsLocationValues enumTagCommentsLocationValues))
                    {
                        updateUI.RadioChecked = enumTagCommentsLocationValues == currentTagFLGCommentsLocationValues;
                    }

                    updated = true;
                    break;
                }

                case @"ShowFreeformComments":
                {
                    // Freeform comments apply only to LAD and FBD blocks, IEC variants included.
                    // For other languages the entry is disabled and unchecked, but still reported
                    // as updated.
                    BlockLogicIBlock block = m_BlockEditorLogicBase.CodeBlock;
                    var language = block.Language;
                    if (language == Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.LAD
                        || language == Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.FBD
                        || language == Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.LAD_IEC
                        || language == Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.FBD_IEC)
                    {
                        updateUI.Enabled = m_BlockEditorLogicBase.DisplaySettingsEnabled;
                        updateUI.Checked = (bool)DisplaySettings[@"ShowFreeformComments"];

                        updated = true;
                    }
                    else
                    {
                        updateUI.Enabled = false;
                        updateUI.Checked = false;

                        updated = true;
                    }

                    break;
                }

                default:
                {
                    // Other properties are treated as boolean check entries. A null setting leaves
                    // the UI untouched and returns false, so the update is not claimed.
                    var setting = DisplaySettings[property];
                    if (setting != null)
                    {
                        updateUI.Enabled = m_BlockEditorLogicBase.DisplaySettingsEnabled;
                        updateUI.Checked = (bool)setting;
                        updated = true;
                    }

                    break;
                }
            }

            return updated;
        }

        /// <summary>
        /// create macro text
        /// </summary>
        public string CreateMacro(ICommand command)
        {
            // No macro text is produced for these commands.
            return null;
        }

        /// <summary>
        /// (undo behavior)
        /// </summary>
        public TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // A command without Property may use an undo context; a command that changes a setting
            // never uses one.
            if (command.Arguments[@"Property"] == null)
            {
                return TargetUndoBehavior.OptionalUseBeginEndUndoContext;
            }

            return TargetUndoBehavior.DontUseBeginEndUndoContext;
        }

        /// <summary>
        /// tells if this target is responsible to a given command
        /// </summary>
        public bool IsResponsible(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // Claims every non-null command; Execute declines the ones it cannot handle through
            // its return code.
            return true;
        }

        /// <summary>
        /// get the description
        /// </summary>
        /// <param name="command"></param>
        /// <param name="simpleDescription"></param>
        /// <param name="detailedDescription"></param>
        /// <param name="tooltipText"></param>
        public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            if( command == null )
            {
                throw new ArgumentNullException( nameof( command ) );
            }

            // No descriptions are supplied; all three outputs are null.
            simpleDescription = null;
            detailedDescription = null;
            tooltipText = null;
        }

        #endregion

        #region private methods
        /// <summary>
        /// Accepted inputs are the enum value itself, "switch", an enum name, or an int cast
        /// directly to the enum. For "switch", the name provider returns the value after the
        /// current one, with Symbolic assumed while unset. Any other type or an unparseable string
        /// yields null, which Execute answers with InvalidParameter.
        /// </summary>
        private object HandleOperandRepresentationSetting(object value)
        {
            if (value is OperandRepresentationValues)
            {
                return value;
            }
            else if (value is string strValue)
            {
                if (strValue == @"switch")
                {
                    OperandRepresentationValues current = DisplaySettings.GetSetting(@"OperandRepresentation", OperandRepresentationValues.Symbolic);
                    return m_BlockEditorLogicBase.NameProvider.GetNextOperandRepresentation(current);
                }
                else if (strValue.TryParseEnum(out OperandRepresentationValues localValue))
                {
                    return localValue;
                }

                return null;
            }
            else if (value is int intValue)
            {
                return (OperandRepresentationValues)intValue;
            }

            return null;
        }

        /// <summary>
        /// Same scheme as HandleOperandRepresentationSetting, with None assumed as the current
        /// value while the setting is unset.
        /// </summary>
        private object HandleShowTagCommentsSetting(object value)
        {
            if (value is ShowTagCommentsValues)
            {
                return value;
            }
            else if (value is string strValue)
            {
                if (strValue == @"switch")
                {
                    ShowTagCommentsValues current = DisplaySettings.GetSetting(@"ShowTagComments", ShowTagCommentsValues.None);
                    return m_BlockEditorLogicBase.NameProvider.GetNextTagCommentSettingValue(current);
                }
                else if (strValue.TryParseEnum(out ShowTagCommentsValues localValue))
                {
                    return localValue;
                }

                return null;
            }
            else if (value is int intValue)
            {
                return (ShowTagCommentsValues)intValue;
            }

            return null;
        }

        /// <summary>
        /// Same scheme again, with Position assumed as the current value while the setting is
        /// unset.
        /// </summary>
        private object HandleFLGShowTagCommentsSetting(object value)
        {
            if (value is TagCommentsLocationValues)
            {
                return value;
            }
            else if (value is string strValue)
            {
                if (strValue == @"switch")
                {
                    TagCommentsLocationValues current = DisplaySettings.GetSetting(@"FLGShowTagComments", TagCommentsLocationValues.Position);
                    return m_BlockEditorLogicBase.NameProvider.GetNextTagCommentsLocationValues(current);
                }
                else if (strValue.TryParseEnum(out TagCommentsLocationValues localValue))
                {
                    return localValue;
                }

                return null;
            }
            else if (value is int intValue)
            {
                return (TagCommentsLocationValues)intValue;
            }

            return null;
        }

        /// <summary>
        /// The argument is returned only when it is of type T, otherwise the default. NetID given
        /// as the string "2", for example, reads as -1.
        /// </summary>
        private T GetArgument<T>( ICommand command, string name, T @default )
        {
            object arg = command.Arguments[name];
            return arg is T value ? value : @default;
        }

        private void CreateShowTagCommentIconsDelayed()
        {
            // If the draw settings service is unavailable, the array stays null and creation is
            // tried again on the next UI update.
            if (m_ShowTagCommentIcons == null)
            {
                var drawSettings = (DrawSettings)m_BlockEditorLogicBase.LanguageServiceContainer.GetLanguageService(typeof(IDrawSettings));
                if (drawSettings != null)
                {
                    // There is one slot per tag comment value, each at the position of that
                    // value's integer.
                    m_ShowTagCommentIcons = new ImageResource[3];
                    m_ShowTagCommentIcons[(int)ShowTagCommentsValues.None] = drawSettings.GetResource(@"ICO_IECPL_BlockEdTbTagComments_Disabled");
                    m_ShowTagCommentIcons[(int)ShowTagCommentsValues.NotHierarchical] = drawSettings.GetResource(@"ICO_IECPL_BlockEdTbTagComments");
                    m_ShowTagCommentIcons[(int)ShowTagCommentsValues.Hierarchical] = drawSettings.GetResource(@"ICO_IECPL_BlockEdTbTagComments_Hierarchy");
                }
            }
        }

        #endregion
    }
}
