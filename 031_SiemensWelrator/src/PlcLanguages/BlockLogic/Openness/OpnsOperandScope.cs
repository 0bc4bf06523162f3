namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Kind of operand scope.
    /// </summary>
    enum OpnsOperandScope
    {
        /// <summary>
        /// Value 0, so a new scope reads Undef. Members take implicit values by position, so an
        /// insertion shifts every later value.
        /// </summary>
        Undef,              // Before Import
        GlobalConstant,     // Constant in a data block
        LocalConstant,      // Constant in a block
        GlobalVariable,     // Variable in a data block
        LocalVariable,      // Variable in a block
        Instruction,        // e.g. ADD in L MW10; ADD 3
        Label,              // e.g. Label1 in U I 1.1;JC Label1
        TypedConstant,      // Constant in USp.Net format (W#16#1234)
        AddressConstant,    // e.g. W#16#000B
        LiteralConstant,    // e.g. 'STRING'
        AlarmConstant,
        Address,            // Simple address
        Statusword,         // Only 1 field
        Expression,
        Unnamed,
        Call,
        CallWithType,
        SystemType,
        UserType,
        Reference,
        PredefinedVariable,
        NamedValueConstant,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        GlobalInstance = 22,
        LocalInstance = 23,
    }
}
