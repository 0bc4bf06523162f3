namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded
{
    /// <summary>
    /// Represents the different types of B signature properties.
    /// </summary>
    internal enum BSignatureType
    {
        /// <summary>
        /// The normal B signature value.
        /// </summary>
        Instance = 0,

        /// <summary>
        /// The B signature value to be associated with the first F module call of an FB.
        /// </summary>
        InstanceFirst = 1,

        /// <summary>
        /// The B signature value to be associated with the last F module call of an FB.
        /// </summary>
        InstanceLast = 2,

        /// <summary>
        /// The B signature value that will possibly be used as a variable temp BSig value
        /// to inform, that a given variable is assigned for the first time.
        /// </summary>
        First = 3,

        /// <summary>
        /// The B siganture value that will possibly be used as a variable temp BSig value
        /// to inform, that a given variable might be changed for the last time.
        /// </summary>
        Last = 4,

        /// <summary>
        /// The "normal" operand B-Signature without keyword.
        /// </summary>
        Temp = 5,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        None = 6,
        // The instance parameter's B-signature, as the parameter template names it.
        Generic = Instance,
    }
}
