/*
 * String keys for the add-watch-table command and its arguments.
 */
namespace Siemens.Welrator.PlcLanguages.VatService
{
    /// <summary>
    /// Constant definitions for this class.
    /// </summary>
    public static class VatServiceCreateTableApiStringDefs
    {
        public const string CommandAddNewWatchTableCommandId = "IECPL.VatService.AddNewWatchtable";

        public const string CommandArgumentWatchTableName = "TableName";

        public const string CommandArgumentLineInitialData = "LineInitialData";

        /// <summary>
        /// Argument that chooses whether an existing watch table with the same name is reused.
        /// </summary>
        public const string CommandArgumentUseExistingWatchtableWithSameName = "UseExistingWatchtableWithSameName";
    }
}
