/*
 * Describes an operand reached through an indirect pointer. It carries the type, a constant byte
 * offset and access flags, and is used when an interface access is rewritten for a move. Scope is
 * fixed to native indirect, and the pointer number is obtained once from the utilities for an
 * undefined parameter area. Location, width and bit size are derived from the type's class at
 * construction, and later assigning Type does not recompute them.
 */
using System;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    internal class CompilerNativeIndirect : ICompilerNativeIndirect
    {
        private ISplSwType m_Type;  //SplType owned by S7cl
        private int m_RefId;
        private OperandScope m_Scope;
        private Location m_Location;
        private uint m__Number;
        private uint m_BitSize;
        private OperandWidth m_Width;
        private bool m_TypeSafe;
        private bool m_Granted;
        /// <summary>
        /// Byte offset applied to the pointer; the expander passes the interface access's absolute
        /// plus relative offset here.
        /// </summary>
        private uint m_ConstOffset;

        /// <summary>
        /// Stays false until a caller sets it; the expander copies it from the interface access
        /// right after construction.
        /// </summary>
        private bool m_IsByteBool = false;

        /// <summary>
        /// NativeIndirect
        /// </summary>
        public CompilerNativeIndirect(
            ISplSwType type, int refId, bool granted, bool typeSafe, uint constOffset)
        {
            m_Type = type;
            m_RefId = refId;
            // Computed from a fixed area rather than from an argument, and Number has no setter,
            // so it cannot change afterwards.
            m__Number = (uint)PlusExpandUtilities.GetInstancePointerNumber(ParameterArea.Undefined);
            m_Scope = OperandScope.NativeIndirect;
            m_Granted = true;
            // The expander decides type safety from the accessed parameter area before calling the
            // factory.
            m_TypeSafe = typeSafe;
            m_ConstOffset = constOffset;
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

        public OperandScope Scope
        {
            get
            {
                return m_Scope;
            }
        }

        #endregion

        #region ICompilerNativeIndirect Members

        public bool TypeSafe
        {
            get { return m_TypeSafe; }
        }

        public bool Granted
        {
            get { return m_Granted; }
        }

        public bool IsByteBool
        {
            set { m_IsByteBool = value; }
            get { return m_IsByteBool; }
        }


        public uint ConstOffset
        {
            get { return m_ConstOffset; }
        }

        #endregion
    }
}
