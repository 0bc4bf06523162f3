using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.Constants
{
    /// <summary>
    /// Defines the constants for ChannelsOverview.
    /// </summary>
    class ChannelsOverviewConstants
    {     

        #region PublicFields

        /// <summary>
        /// Uniquely identifies UserControl.
        /// </summary>
        internal const string UserControlId = "ChannelsOverviewMenu";

        /// <summary>
        /// The key for configuration object.
        /// </summary>
        internal const string ConfigObject = "ConfigObject";

        /// <summary>
        /// The key for working context.
        /// </summary>
        internal const string WorkingContext = "WorkingContext";

        /// <summary>
        /// The key for parameters.
        /// </summary>
        internal const string InitData = "INITDATA";

        /// <summary>
        /// The Key for CurrentSection
        /// </summary>
        internal const string CurrentSection = "CurrentSection";
        /// <summary>
        /// Has channel grouping attribute value
        /// </summary>
        internal const string HasChannelGrouping = "HasGrouping";

        /// <summary>
        /// Channel rows attribute value
        /// </summary>
        internal const string ChannelRows = "Rows";

        /// <summary>
        /// Channel child rows attribute value
        /// </summary>
        internal const string ChannelChildRows = "ChildRows";

        /// <summary>
        /// Channel columns attribute value
        /// </summary>
        internal const string ChannelColumns = "Columns";

        /// <summary>
        /// Channels column separator attribute value
        /// </summary>
        internal const string ChannelsColumnSeparator = "ColumnSeparator";

        /// <summary>
        /// Channels column headers attribute value
        /// </summary>
        internal const string ChannelsColumnsHeaderAttribute = "ColumnsHeaderAttribute";

        /// <summary>
        /// Channels Hierarchial column name
        /// </summary>
        internal const string ChannelsHierarchicalColumnName = "HierarchicalColumnName";
        
        /// <summary>
        /// Value for empty channel header cell
        /// </summary>
        internal const string ChannelHeaderEmptyCell = "Empty";

        /// <summary>
        /// Variable parameter STYLE
        /// </summary>
        internal const string Style = "STYLE";

        /// <summary>
        /// Variable parameter HELP
        /// </summary>
        internal const string Help = "HELP";

        /// <summary>
        /// Variable parameter Label
        /// </summary>
        internal const string Label = ".LABEL"; 

        /// <summary>
        /// Value to increment for next label.
        /// </summary>
        internal const int IncrementForNextLabel = 2;
        #endregion PublicFields

        #region InternalFields
        /// <summary>
        /// Dummy Column text for invalid data in grid.
        /// </summary>
        internal const string DummyColumnText = "Dummy";

        /// <summary>
        /// Get the Child Browsables.
        /// </summary>
        internal const string GetChildBrowsables = "GetChildBrowsables";

        /// <summary>
        /// String to represent COMBO BOX.
        /// </summary>
        internal const string ComboBox = "COMBOBOX";

        /// <summary>
        /// String to represent CHECK BOX.
        /// </summary>
        internal const string CheckBox = "CHECKBOX";

        /// <summary>
        /// String to represent TEXT BOX.
        /// </summary>
        internal const string TextBox = "TEXTBOX";

        /// <summary>
        /// String to represent LABEL FIELD.
        /// </summary>
        internal const string LabelField = "LABEL";

        /// <summary>
        /// String to represent RADIO BUTTON.
        /// </summary>
        internal const string RadioButton = "RADIOBUTTON";

        /// <summary>
        /// String to represent BUTTON.
        /// </summary>
        internal const string Button = "BUTTON";

        /// <summary>
        /// String to represent StatusIcon control.
        /// </summary>
        internal const string StatusIconControl = "STATUSICON";

        /// <summary>
        /// String to represent PasswordTextBox
        /// </summary>
        internal const string PasswordTextBox = "PASSWORDTEXTBOX";

        /// <summary>
        /// Generic browser Id for channels overView
        /// </summary>
        internal const string GenericBrowserId = "Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverviewBrowser";

        /// <summary>
        /// Command Router ID
        /// </summary>
        internal const string CommandRouterId = "Siemens.Automation.CommonServices.CommandRouter";

        /// <summary>
        /// Supports for grid columns
        /// </summary>
        internal const Supports GridSupports = Supports.Core | Supports.TabularViewData | Supports.CellDescriptionFactory;

        /// <summary>
        /// Command Name for Copy
        /// </summary>
        internal const string CopyCommand = "Common.Copy";

        /// <summary>
        /// Command Name for Paste
        /// </summary>
        internal const string PasteCommand = "Common.Paste";
        /// <summary>
        /// Autofill command name
        /// </summary>
        internal const string AutoFillCommand = "AutoFill";

        /// <summary>
        /// Source attribute value
        /// </summary>
        internal const string Source = "Source";

        /// <summary>
        /// Target attribute value
        /// </summary>
        internal const string Target = "Target";
        /// <summary>
        /// Indicates Column Names.
        /// </summary>
        internal const string ColumnNames = "ColumnNames";

        /// <summary>
        /// Attribute value for undo copy
        /// </summary>
        internal const string UndoCopyText = "UndoCopyText";

        /// <summary>
        /// Attribute value for undo paste.
        /// </summary>
        internal const string UndoPasteText = "UndoPasteText";

        /// <summary>
        /// Text for separating text and helpId
        /// </summary>
        internal const string HelpIdSpiltChar = "#";

        /// <summary>
        /// Text for help
        /// </summary>
        internal const string HelpText = "oh-hlp:";

        /// <summary>
        /// Character used to separate each item of help id
        /// </summary>
        internal const string DeleminaterText = "/";

        /// <summary>
        /// Text format for tooltip help text
        /// </summary>
        internal const string HelpToolTipHelpText = "oh-hlp:CTHWC/{0}";

        /// <summary>
        /// String containing the index value start character
        /// </summary>
        internal const string IndexStatrtBraces = "[";

        /// <summary>
        /// String containing the index value end character
        /// </summary>
        internal const string IndexEndBraces = "]";

        /// <summary>
        /// Value of feature toggle for new Channels overview MLE control.
        /// </summary>
        public const string ChannelsOverviewEnhancedUIToggle = "Hwcn-ChannelsOverview-WithEnhancedPropertyContainer";
        #endregion InternalFields
    }
}
