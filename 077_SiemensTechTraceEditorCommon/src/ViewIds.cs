/*
 * Builds view identifiers from ProductInfo.ViewIdPrefix. For example, ChartView becomes
 * "Siemens.TechTrace.Editor.UserInterface.Views.ChartId".
 */
namespace Siemens.TechTrace.Editor.Common
{
    internal static class ViewIds
    {
        /// <summary>
        /// This is declared before the view fields, so its value is already set when they are
        /// initialized.
        /// </summary>
        public static readonly string ViewIdPrefix = ProductInfo.ViewIdPrefix + "UserInterface.Views.";

        public static readonly string FormatView = ViewIdPrefix + "FormatId";

        public static readonly string ChartView = ViewIdPrefix + "ChartId";
    }
}
