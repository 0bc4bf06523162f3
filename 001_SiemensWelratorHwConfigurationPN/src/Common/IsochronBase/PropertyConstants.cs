/*
 * Keeps the isochronous-mode property names as string constants whose values repeat their names.
 * The code that registers a property and the code that reads it therefore share one spelling, and
 * a changed value makes both sides use the new name.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.IsochronBase
{
    /// <summary>The names of the isochronous-mode properties the business logic registers and the views read (each name is its value).</summary>
    internal static class PropertyConstants
    {
        public const string ControllerName = "ControllerName";
        public const string ControllerObject = "ControllerObject";
        public const string IsoAppcycleTextBox = "IsoAppcycleTextBox";
        public const string IsoTiRangesTextBox = "IsoTiRangesTextBox";
        public const string IsoToRangesTextBox = "IsoToRangesTextBox";
        public const string IsochronIsReadonly = "IsochronIsReadonly";
        public const string MC_TiToModeTask = "MC_TiToModeTask";
        /// <summary>
        /// The three PnIsoT_DC names differ only in the BASE, MAX and MIN suffix, so each spelling
        /// must stay exact.
        /// </summary>
        public const string PnIsoT_DC_BASE = "PnIsoT_DC_BASE";
        public const string PnIsoT_DC_MAX = "PnIsoT_DC_MAX";
        public const string PnIsoT_DC_MIN = "PnIsoT_DC_MIN";
        public const string PnIsoTi = "PnIsoTi";
        public const string PnIsoTiMinCalculated = "PnIsoTiMinCalculated";
        public const string PnIsoTiRanges = "PnIsoTiRanges";
        public const string PnIsoTiToCalcMode = "PnIsoTiToCalcMode";
        public const string PnIsoTo = "PnIsoTo";
        public const string PnIsoToMinCalculated = "PnIsoToMinCalculated";
        public const string PnIsoToRanges = "PnIsoToRanges";
        /// <summary>
        /// PnAttributes.PnIsochron holds the same text, so the two constants name the same string.
        /// </summary>
        public const string PnIsochron = "PnIsochron";
        public const string T_DC_MaxBLP = "T_DC_MaxBLP";
        public const string T_DC_MinBLP = "T_DC_MinBLP";
        /// <summary>
        /// The increment and decrement names come as Ti and To pairs, and each is a separate
        /// string.
        /// </summary>
        public const string TiDecrement = "TiDecrement";
        public const string TiIncrement = "TiIncrement";
        public const string ToDecrement = "ToDecrement";
        public const string ToIncrement = "ToIncrement";
    }
}
