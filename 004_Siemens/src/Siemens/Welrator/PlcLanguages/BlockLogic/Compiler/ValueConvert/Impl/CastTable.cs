using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.ValueConvert.Impl
{
    class CastTable<TValue>
    {
        public CastTable<TValue> Add(TypeClass srcType, TypeClass destType, TValue value)
        {
            // Adding the same source and target pair twice throws, because Dictionary.Add rejects
            // duplicate keys; returning this lets calls be chained.
            m_Table.Add(new TypesPair(srcType, destType), value);
            return this;
        }

        public TValue GetValue(TypeClass srcType, TypeClass destType)
        {
            // Throws KeyNotFoundException when the pair was never added.
            return m_Table[new TypesPair(srcType, destType)];
        }

        private class TypesPair
        {
            private TypeClass SrcType { get; set; }
            private TypeClass DestType { get; set; }

            public TypesPair(TypeClass srcType, TypeClass destType)
            {
                SrcType = srcType;
                DestType = destType;
            }

            public override int GetHashCode()
            {
                // Packs source into the high 16 bits and target into the low bits, so source 2 and
                // target 5 give 131077.
                return (((int)SrcType << 16) + ((int)DestType)).GetHashCode();
            }

            public override bool Equals(object obj)
            {
                TypesPair rhs = obj as TypesPair;
                if (rhs == null)
                {
                    return false;
                }
                // Equality compares both types, so the hash only spreads keys and collisions still
                // resolve correctly.
                return ((SrcType == rhs.SrcType) && (DestType == rhs.DestType));
            }
        }

        private Dictionary<TypesPair, TValue> m_Table = new Dictionary<TypesPair, TValue>();
    }
}
