namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// This shared OPNS enumeration specifies the Kind of dereference for a brivobex variable.
    /// </summary>
    enum DereferenceKindOPNS
    {
        None,
        Array,
        Reference,
        /// <summary>
        /// Value 3 here; in ComponentAccessModifier the same name is 4.
        /// </summary>
        ReferenceToArray,
        ArrayOfReference,
    }
}
