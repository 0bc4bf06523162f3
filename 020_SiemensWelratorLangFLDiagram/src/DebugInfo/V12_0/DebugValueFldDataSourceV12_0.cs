namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0
{
    /// <summary>
    /// The enum defines whether the debug values are from PLC or calculated.
    /// This determines whether we need for example immediate reading or must use cache etc.
    /// </summary>
    internal enum DebugValueFldDataSourceV12_0
    {
        /// <summary>
        /// Neither source is set yet; the source decides between reading values immediately from
        /// the device and using cached values.
        /// </summary>
        None,
        /// <summary>
        /// The debug values are from PLC.
        /// </summary>
        PLC,
        /// <summary>
        /// The debug values are Calculated.
        /// </summary>
        Calculated
    }
}
