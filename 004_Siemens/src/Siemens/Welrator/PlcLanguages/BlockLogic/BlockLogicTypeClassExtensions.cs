using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The type class helpers as the block logic, its instructions and the expansion call them on a
    /// type class; each is handed on to the helper that holds it (PlusExpandUtilities, IdentInfo,
    /// ParserUtilities).
    /// </summary>
    internal static class BlockLogicTypeClassExtensions
    {
        public static TypeClass GetOrderedType(this TypeClass type) => PlusExpandUtilities.GetOrderedType(type);

        public static TypeClass UnorderedTypeFromType(this TypeClass type) => IdentInfo.UnorderedTypeFromType(type);

        public static TypeClass GetBasicType(this TypeClass type) => PlusExpandUtilities.GetBasicType(type);

        public static bool IsStruct(this TypeClass type) => PlusExpandUtilities.IsStruct(type);

        public static bool IsDBAny(this TypeClass type) => PlusExpandUtilities.IsDBAny(type);

        public static int TypeToBitSize(this TypeClass type) => ParserUtilities.TypeToBitSize(type);

        public static OperandWidth WidthFromType(this TypeClass type) => IdentInfo.WidthFromType(type);

        public static OperandWidth TypeToWidth(this TypeClass type) => PlusExpandUtilities.TypeToWidth(type);

        public static bool IsSimpleType(this TypeClass type) => PlusExpandUtilities.IsSimpleType(type);
    }
}
