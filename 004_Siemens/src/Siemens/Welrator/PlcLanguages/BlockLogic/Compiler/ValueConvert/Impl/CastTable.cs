/*
 * Maps an ordered pair of source and destination TypeClass values to a TValue, backed by a
 * dictionary keyed on a private pair class with value equality. Add inserts one entry and returns
 * the table so that registrations can be chained. GetValue and Keys read entries back by the same
 * pair.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.ValueConvert.Impl
{
    class CastTable<TValue>
    {
        public CastTable<TValue> Add(TypeClass srcType, TypeClass destType, TValue value)
        {
            // Dictionary.Add throws ArgumentException if this source/destination pair is already
            // present, so each pair can be registered only once.
            m_Table.Add(new TypesPair(srcType, destType), value);
            return this;
        }

        public TValue GetValue(TypeClass srcType, TypeClass destType)
        {
            // The indexer throws KeyNotFoundException for a pair that was never added.
            return m_Table[new TypesPair(srcType, destType)];
        }

        /// <summary>
        /// The source and target types of every entry, in no fixed order.
        /// </summary>
        public IEnumerable<KeyValuePair<TypeClass, TypeClass>> Keys
        {
            get
            {
                foreach (TypesPair pair in m_Table.Keys)
                {
                    yield return new KeyValuePair<TypeClass, TypeClass>(pair.SrcType, pair.DestType);
                }
            }
        }

        private class TypesPair
        {
            public TypeClass SrcType { get; private set; }
            public TypeClass DestType { get; private set; }

            public TypesPair(TypeClass srcType, TypeClass destType)
            {
                SrcType = srcType;
                DestType = destType;
            }

            public override int GetHashCode()
            {
                // Shifts the source into the upper 16 bits and adds the destination, e.g. source 2
                // and destination 5 give 131072 + 5 = 131077.
                return (((int)SrcType << 16) + ((int)DestType)).GetHashCode();
            }

            public override bool Equals(object obj)
            {
                TypesPair rhs = obj as TypesPair;
                if (rhs == null)
                {
                    return false;
                }
                // Comparing both members lets the fresh pair built in GetValue match the one
                // stored by Add.
                return ((SrcType == rhs.SrcType) && (DestType == rhs.DestType));
            }
        }

        private Dictionary<TypesPair, TValue> m_Table = new Dictionary<TypesPair, TValue>();
    }
}
