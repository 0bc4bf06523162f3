/*
 * Defines long-based flags that combine by bitwise OR, each member a distinct single bit from 0 to
 * 29, with None meaning no bit set.
 */
using System;

namespace Siemens.Welrator.HwConfiguration.CommonInterface
{
    /// <summary>How a property of a common-command container is shown and handled (its control, its margins, when it is written ...), as flags.</summary>
    [Flags]
    public enum HwcnCommonCommandStyles : long
    {
        /// <summary>
        /// Zero, so HasFlag(None) is always true; compare with None instead.
        /// </summary>
        None = 0,
        /// <summary>
        /// Shifting 1L keeps the values long-typed, so bits above 31 stay valid.
        /// </summary>
        Label = 1L << 0,
        TextBox = 1L << 1,
        PasswordTextBox = 1L << 2,
        CheckBox = 1L << 3,
        ComboBox = 1L << 4,
        RadioButton = 1L << 5,
        Button = 1L << 6,
        HomeButton = 1L << 7,
        Home = 1L << 8,
        ValueDropDown = 1L << 9,
        CustomTable = 1L << 10,
        StatusIcon = 1L << 11,
        Expandable = 1L << 12,
        Immediate = 1L << 13,
        UI = 1L << 14,
        ErrorPossible = 1L << 15,
        HighImportance = 1L << 16,
        ConsideringCommandPropertyName = 1L << 17,
        TopMarginReductionOnH = 1L << 18,
        BottomMarginReductionOnH = 1L << 19,
        FormHeaderEyeCatcher = 1L << 20,
        ItemCommand = 1L << 21,
        ItemEditorTopMost = 1L << 22,
        ItemThemeToggle = 1L << 23,
        AllowIconView = 1L << 24,
        AllowShortDesciption = 1L << 25,
        AllowLongDesciption = 1L << 26,
        AllowReadOnlyStateInPropertiesView = 1L << 27,
        ChannelsOverview = 1L << 28,
        /// <summary>
        /// Highest bit used is 29, leaving bits 30 to 63 free.
        /// </summary>
        ChannelsOverviewWholeGrid = 1L << 29
    }
}
