/*
 * Gives a TypeOperand builder one constant creator per PLC data type. Each creator is a
 * ConstantCreatorDelegate that appends an unnamed constant of its type, holding a 64-bit value,
 * and returns the builder so calls chain. The property chosen sets the data type, because the
 * value passed carries no type of its own.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.MC7plus.Fluent
{
    /// <summary>
    /// One constant creator per data type (TypeOperand._Const).
    /// </summary>
    public interface IConstantCreator
    {
        ConstantCreatorDelegate Bool { get; }
        ConstantCreatorDelegate USInt { get; }
        ConstantCreatorDelegate UInt { get; }
        ConstantCreatorDelegate UDInt { get; }
        ConstantCreatorDelegate ULInt { get; }
        ConstantCreatorDelegate Byte { get; }
        ConstantCreatorDelegate Word { get; }
        ConstantCreatorDelegate DWord { get; }
        ConstantCreatorDelegate LWord { get; }
        ConstantCreatorDelegate Pointer { get; }
        ConstantCreatorDelegate ARef { get; }
        ConstantCreatorDelegate Any { get; }
        /// <summary>
        /// The signed types from here on, SInt, Int, DInt, LInt and Time among them, still receive
        /// their value as a ulong, since the delegate has no signed form. A caller must therefore
        /// pass a negative value as a ulong.
        /// </summary>
        ConstantCreatorDelegate SInt { get; }
        ConstantCreatorDelegate Int { get; }
        ConstantCreatorDelegate DInt { get; }
        ConstantCreatorDelegate Time { get; }
        ConstantCreatorDelegate LInt { get; }
        ConstantCreatorDelegate Real { get; }
        ConstantCreatorDelegate LReal { get; }
        ConstantCreatorDelegate Bcd16 { get; }
        ConstantCreatorDelegate Bcd32 { get; }
        ConstantCreatorDelegate Date { get; }
        ConstantCreatorDelegate Time_Of_Day { get; }
        ConstantCreatorDelegate Date_And_Time { get; }
        ConstantCreatorDelegate LTOD { get; }
        ConstantCreatorDelegate LDT { get; }
        ConstantCreatorDelegate DTL { get; }
        ConstantCreatorDelegate S5Time { get; }
        /// <summary>
        /// The block and multi-instance entries take the same 64-bit value as the data types, and
        /// this interface sets no narrower range for it.
        /// </summary>
        ConstantCreatorDelegate Block_FB { get; }
        ConstantCreatorDelegate Block_SFB { get; }
        ConstantCreatorDelegate Block_FC { get; }
        ConstantCreatorDelegate Block_SFC { get; }
        ConstantCreatorDelegate Multi_CB { get; }
        ConstantCreatorDelegate Multi_MTH { get; }
        ConstantCreatorDelegate Char { get; }
        ConstantCreatorDelegate WChar { get; }
        ConstantCreatorDelegate BBool { get; }
    }
}
