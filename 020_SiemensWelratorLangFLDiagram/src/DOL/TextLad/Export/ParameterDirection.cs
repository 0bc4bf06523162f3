namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export
{
    /// <summary>
    /// Direction of a call parameter in the text ladder form; Undef is the default value.
    /// </summary>
    internal enum ParameterDirection
    {
        /// <summary>
        /// Undef.
        /// </summary>
        Undef,

        /// <summary>
        /// Input.
        /// </summary>
        Input,

        /// <summary>
        /// Output.
        /// </summary>
        Output
    }
}
