/*
 * Holds the string constants of the power usage calculation: a factory command name, menu and grid
 * identifiers, column and row property names, print keys, and the assembly and resource names for
 * its dialog texts. The class itself is public, but every member is internal, so only its own
 * assembly and friend assemblies can read them.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.PowerUsageCalculation
{
    /// <summary>
    /// Constants for PowerUsage Calculation.
    /// </summary>
    public static class PowerUsageConstants
    {
       

        #region FactoryCommand

        /// <summary>
        /// nameof makes the value the literal "RefreshGridFromOutside", so renaming the constant
        /// changes the command string.
        /// </summary>
        internal const string RefreshGridFromOutside = nameof(RefreshGridFromOutside);
        #endregion

        #region PowerUsageCalculation
      
        internal const string PowerUsage = "Power Usage";
        internal const string PowerUsageMenu = "PowerUsageMenu";

        internal const string PowerUsageGrid = "PowerUsageGrid";
        /// <summary>
        /// Column identifiers carry a "Column_" prefix, unlike the row property names that follow.
        /// </summary>
        internal const string ColumnTypeName = "Column_TypeName";
        internal const string ColumnSlot = "Column_Slot";

        internal const string ColumnPowerConsumption = "Column_PowerConsumption";
        internal const string ColumnSupply = "Column_Supply";

        /// <summary>
        /// The value is "Module", not the member name TypeName.
        /// </summary>
        internal const string TypeName = "Module";
        internal const string Slot = "Slot";
        internal const string PowerConsumption = "PowerConsumption";

        internal const string SupplyConsumption = "SupplyConsumption";

        internal const string IsOutOfRange = "IsOutOfRange";
        internal const string RowCaption = "RowCaption";

        internal const string PowerSupply = "PowerSupply";

        /// <summary>
        /// Summary holds the resource key "Txt_Summary", while UsageSummary in the print region
        /// holds the plain "Summary".
        /// </summary>
        internal const string Summary = "Txt_Summary";

        #endregion

        #region  Print
        internal const string PrintActionItem = "PrintActionItem";
        internal const string PrintSection = "PrintSection";
        internal const string AnchorId = "AnchorId";
        /// <summary>
        /// Print anchor for the power usage menu, formed as the menu name with "_Print" appended.
        /// </summary>
        internal const string PowerUsageMenuAnchorId = "PowerUsageMenu_Print";
        internal const string TextSystemPowerSupply = "Txt_SystemPowerSupply";
        internal const string TextPowerSegmentLabel = "PowerUsage_Label_PowerSegment";
        internal const string ProcessPrintAnchor = "ProcessPrintAnchor";
        internal const string UsageSummary = "Summary";
        internal const string Row = "Row";
        internal const string HasOwnPower = "HasOwnPower";
        internal const string PowerUsagePropertyAdapter = "PowerUsagePropertyAdapter";

        #endregion

        #region Resource Strings
        /// <summary>
        /// Assembly name and resource base name for the dialog texts.
        /// </summary>
        internal const string AssemblyName = "Siemens.Welrator.Hwcn.XddBusinessLogic";
        internal const string ResourceName = "Siemens.Welrator.HwConfiguration.XddBusinessLogic.Resources.DialogResource";
        #endregion
    }
}
