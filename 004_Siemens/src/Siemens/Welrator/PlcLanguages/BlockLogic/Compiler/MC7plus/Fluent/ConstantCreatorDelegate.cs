namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.MC7plus.Fluent
{
    /// <summary>
    /// Appends an unnamed constant holding the 64-bit value as the next operand of the builder
    /// and hands the builder back for chaining.
    /// </summary>
    public delegate TypeOperand ConstantCreatorDelegate(ulong value);
}
