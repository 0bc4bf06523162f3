/*
 * Extension predicates that classify integer and bit-string TypeClass values: which count as
 * numerical standard types, which are signed, which are unordered bit strings, and which
 * bit-string type each integer type maps onto. Each method is a plain switch with no shared state;
 * any value not listed falls through to false or UnknownOrVariable.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem
{
    public static class TypeClassExtensionsInternal
    {
        /// <summary>
        /// True for exactly the twelve listed integer and bit-string types; any other value, such
        /// as TypeClass.String, returns false.
        /// </summary>
        public static bool IsNumericalStandardType( this TypeClass op )
        {
            switch (op)
            {
                case TypeClass.Byte:
                case TypeClass.Word:
                case TypeClass.Int:
                case TypeClass.DWord:
                case TypeClass.DInt:
                case TypeClass.ULInt:
                case TypeClass.LInt:
                case TypeClass.LWord:
                case TypeClass.USInt:
                case TypeClass.UInt:
                case TypeClass.UDInt:
                case TypeClass.SInt:
                    return true;
            }
            return false;
        }

        //---------------------------------------------------------------------------------------------------
        public static bool IsSignedType( this TypeClass op )
        {
            switch (op)
            {
                // Only these four are signed; unsigned ones like UInt and bit strings like Word
                // return false.
                case TypeClass.Int:
                case TypeClass.DInt:
                case TypeClass.LInt:
                case TypeClass.SInt:
                    return true;
            }
            return false;
        }

        //---------------------------------------------------------------------------------------------------
        public static bool IsUnorderedType( this TypeClass op )
        {
            switch (op)
            {
                // Byte, Word, DWord and LWord only; integer types such as Int return false here
                // even though CompatibleUnorderedType maps them to Word.
                case TypeClass.Byte:
                case TypeClass.Word:
                case TypeClass.DWord:
                case TypeClass.LWord:
                    return true;
            }
            return false;
        }

        //---------------------------------------------------------------------------------------------------
        public static TypeClass CompatibleUnorderedType( this TypeClass op )
        {
            switch (op)
            {
                case TypeClass.Byte:
                case TypeClass.USInt:
                case TypeClass.SInt:
                    return TypeClass.Byte;
                case TypeClass.Word:
                case TypeClass.Int:
                case TypeClass.UInt:
                    return TypeClass.Word;
                case TypeClass.DWord:
                case TypeClass.DInt:
                case TypeClass.UDInt:
                    return TypeClass.DWord;
                case TypeClass.ULInt:
                case TypeClass.LInt:
                case TypeClass.LWord:
                    return TypeClass.LWord;
            }
            // Reached for any type outside the four groups, for example TypeClass.String or an
            // already unknown type.
            return TypeClass.UnknownOrVariable;
        }
    }
}
