/*
 * Pairs a source and a destination TypeClass in one mutable object. Both start as RawAnyBitstring,
 * and the public constructor requires the source while the destination defaults to
 * RawAnyBitstring.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree
{
    internal sealed class SrcDestType
    {
        private TypeClass m_src = TypeClass.RawAnyBitstring;
        private TypeClass m_dest = TypeClass.RawAnyBitstring;

        public TypeClass DestType
        {
            get
            {
                return m_dest;
            }

            set
            {
                m_dest = value;
            }
        }

        public TypeClass SrcType
        {
            get
            {
                return m_src;
            }

            set
            {
                m_src = value;
            }
        }

        /// <summary>
        /// Parameterless construction is private, so callers must supply at least a source type.
        /// </summary>
        private SrcDestType()
        {
        }

        public SrcDestType( TypeClass src, TypeClass dest = TypeClass.RawAnyBitstring )
        {
            m_src = src;
            m_dest = dest;
        }
    }
}
