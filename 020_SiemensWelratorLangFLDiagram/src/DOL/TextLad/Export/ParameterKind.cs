namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export
{
    /// <summary>
    /// Where a parameter sits on a call box: top, bottom, line in or line out; Name means the
    /// parameter is addressed by its name.
    /// </summary>
    internal enum ParameterKind
    {
        /// <summary>
        /// Undef.
        /// </summary>
        Undef,

        /// <summary>
        /// Top.
        /// </summary>
        Top,

        /// <summary>
        /// Bottom.
        /// </summary>
        Bottom,

        /// <summary>
        /// LineIn.
        /// </summary>
        LineIn,

        /// <summary>
        /// LineOut.
        /// </summary>
        LineOut,

        /// <summary>
        /// Name.
        /// </summary>
        Name
    }
}
