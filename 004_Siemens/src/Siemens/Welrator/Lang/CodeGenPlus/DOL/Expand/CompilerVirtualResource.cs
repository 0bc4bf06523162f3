/*
 * Represents a virtual resource operand whose scope is fixed to virtual, holding the type,
 * reference id and resource number it is given. Location, width and bit size are derived from the
 * type's class when constructed and are separate settable values afterwards, so replacing Type
 * leaves them unchanged. A static filter limits which locations the transformer turns into such
 * operands.
 */
using System;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    internal class CompilerVirtualResource : ICompilerVirtualResource
    {
        private ISplSwType m_Type;  //SplType owned by S7cl
        private int m_RefId;
        private OperandScope m_Scope;
        private Location m_Location;
        /// <summary>
        /// Resource number taken from the source operand; unlike the native indirect form, it can
        /// be reassigned after construction.
        /// </summary>
        private uint m__Number;
        private uint m_BitSize;
        private OperandWidth m_Width;

        /// <summary>
        /// VirtualResource
        /// </summary>
        public CompilerVirtualResource(ISplSwType type, int refId, uint number)
        {
            m_Type = type;
            m_RefId = refId;
            m__Number = number;
            // Scope has no setter, so every instance reports virtual scope.
            m_Scope = OperandScope.Virtual;
            m_Location = CompilerIdentFactory.TypeToLocation(type.TypeClass);
            m_Width = PlusExpandUtilities.TypeToWidth(type.TypeClass);
            m_BitSize = CompilerIdentFactory.TypeToBitSize(type.TypeClass);
        }

        #region ICompilerIdent Members

        public ISplSwType Type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        public int RefId
        {
            get { return m_RefId; }
        }

        public Location Location
        {
            get { return m_Location; }
            set { m_Location = value; }
        }

        public uint Number
        {
            get { return m__Number; }
            set { m__Number = value; }
        }

        public OperandWidth Width
        {
            get { return m_Width; }
            set { m_Width = value; }
        }

        public uint BitSize
        {
            get { return m_BitSize; }
            set { m_BitSize = value; }
        }

        #endregion

        #region IOperandIndirect Members

        public Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope Scope
        {
            get
            {
                return m_Scope;
            }
        }

        #endregion

        /// <summary>
        /// Returns true if the other locations are supported
        /// </summary>
        /// <param name="location"></param>
        /// <returns></returns>
        public static bool IsSupportedLocation(Location location)
        {
            // Only CONSTANT_INT, CONSTANT_DINT, CONSTANT_REAL and CONSTANT_BOOL pass. For any
            // other location the transformer assigns no virtual compiler ident to the operand.
            if ((location == Location.CONSTANT_INT)
            || (location == Location.CONSTANT_DINT)
            || (location == Location.CONSTANT_REAL)
            || (location == Location.CONSTANT_BOOL))
            {
                return true;
            }
            return false;
        }
    }
}
