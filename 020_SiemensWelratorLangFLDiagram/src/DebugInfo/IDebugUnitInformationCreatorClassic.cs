namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    using Siemens.Welrator.PlcLanguages.BlockLogic;

    /// <summary>
    /// Integrates classic debug information for several compile units in one call; the three arrays
    /// are read in parallel, so index i of each offset and length array belongs to compileUnits[i].
    /// </summary>
    internal interface IDebugUnitInformationCreatorClassic
    {
        #region interface methods
        /// <summary>
        /// start the integration of debug information for all FLD blocks
        /// </summary>
        bool IntegrateDebugInformation(ICompileUnit[] compileUnits, int[] mc7OffsetOfCompileUnit, int[] mc7LengthOfCompileUnit);
        #endregion
    }
}
