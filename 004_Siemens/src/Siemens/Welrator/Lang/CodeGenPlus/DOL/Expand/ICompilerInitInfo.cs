/*
 * Declares a settable DataType next to one settable value slot for each integer kind, from sbyte
 * through ulong.
 */
using Siemens.AnimationDataStruct.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Platform.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Resources;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    internal interface ICompilerInitInfo
    {
        /// <summary>
        /// Several slots share a CLR type (USIntValue and ByteValue are byte, WordVal and UIntVal
        /// are ushort, ULIntVal and LWordVal are ulong), and the interface itself does not tie
        /// DataType to the slot that holds the value.
        /// </summary>
        TypeClass DataType { get; set; }
        sbyte SIntValue { get; set; }
        byte USIntValue { get; set; }
        byte ByteValue { get; set; }
        ushort WordVal { get; set; }
        ushort UIntVal { get; set; }
        short S7IntVal { get; set; }
        long LIntVal { get; set; }
        ulong ULIntVal { get; set; }
        ulong LWordVal { get; set; }
        int DintVal { get; set; }
        uint UDintVal { get; set; }
    }
}
