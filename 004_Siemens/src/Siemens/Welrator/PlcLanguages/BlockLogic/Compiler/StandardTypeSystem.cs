using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
    /// <summary>
    /// The type classes of the standard types that the instructions test a template's value type
    /// against (And, Demux).
    /// </summary>
    internal static class StandardTypeSystem
    {
        public const TypeClass BooleanTypeClass = TypeClass.BOOL;

        public const TypeClass Byte = TypeClass.BYTE;

        public const TypeClass Word = TypeClass.WORD;

        public const TypeClass StructType = TypeClass.STRUCT;

        public const TypeClass Udt = TypeClass.UDT;
    }
}
