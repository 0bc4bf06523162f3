namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Tools
{
    /// <summary>
    /// Lists none or all the kinds of Idents that can be assigned by <c>IIdentManagerInternal.AssignExistingIdent</c>
    /// </summary>
    public enum ExternalReferenceType
    {
        /// <summary>
        /// No reference type; the zero value.
        /// </summary>
        None = 0,

        /// <summary>
        /// Values after None are numbered from 1 in declaration order, so inserting an entry shifts
        /// every later value.
        /// </summary>
        InstructionProxy,
        Tag,
        TagConstant,
        CodeBlock,
        DataBlock,
        UserDataType,
        Member,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Constant = 8,
        Instruction = 9,
        Internal = 10,
    }
}
