namespace Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport
{
    /// <summary>
    /// Access modifier for a component.
    /// </summary>
    internal enum ComponentAccessModifier
    {
        None,
        Array,
        Reference,
        /// <summary>
        /// Value 3 here but 4 in DereferenceKindOPNS; map the two enums by name, not by number.
        /// </summary>
        ArrayOfReference,
        ReferenceToArray
    }
}
