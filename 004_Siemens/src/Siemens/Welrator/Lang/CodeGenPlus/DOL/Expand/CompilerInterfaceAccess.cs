using System;

using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    /// <summary>
    /// Compiler description of an access to the block interface of the given section and area.
    /// </summary>
    public class CompilerInterfaceAccess : ICompilerInterfaceAccess
    {
        private ISplSwType m_Type;  //SplType owned by S7cl
        private OperandWidth m_Width;
        /// <summary>
        /// Width and bit size are derived from the type class in the constructor; setting Type
        /// later does not update them.
        /// </summary>
        private uint m_BitSize = 0;
        private Section m_Section;
        private ParameterArea m_ParameterArea;
        private uint m_RelOffset;
        private uint m_AbsOffset;
        private int m_RefId;

        private bool m_IsByteBool = false;

        /// <summary>
        /// In-Out Variable
        /// </summary>
        public CompilerInterfaceAccess(ISplSwType type, Section section, ParameterArea area,
            uint absOffset, int refId, bool isByteBool)
        {
            m_Type = type;
            m_Section = section;
            m_ParameterArea = area;
            m_AbsOffset = absOffset;
            m_RefId = refId;
            m_IsByteBool = isByteBool;
            // The relative offset is always 0 here and cannot be set, so a native indirect built
            // from this access uses only the absolute offset.
            m_RelOffset = 0;
            m_Width = PlusExpandUtilities.TypeToWidth(type.TypeClass);
            m_BitSize = CompilerIdentFactory.TypeToBitSize(type.TypeClass);
        }

        #region ISimaticStorage Members

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>The type.</value>
        public ISplSwType Type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        /// <value>The width.</value>
        public OperandWidth Width
        {
            get { return m_Width; }
            set { m_Width = value; }
        }
        /// <summary>
        /// Gets or sets the bit size.
        /// </summary>
        /// <value>The bit size.</value>
        public uint BitSize
        {
            get { return m_BitSize; }
            set { m_BitSize = value; }
        }

        #endregion

        #region ISimaticStorageExtended Members

        /// <summary>
        /// Gets the section.
        /// </summary>
        /// <value>The section.</value>
        public Section Section
        {
            get { return m_Section; }
        }

        /// <summary>
        /// Gets the accessed area.
        /// </summary>
        /// <value>The accessed area.</value>
        public ParameterArea AccessedArea
        {
            get { return m_ParameterArea; }
        }

        /// <summary>
        /// Gets the abs offset.
        /// </summary>
        /// <value>The abs offset.</value>
        public uint AbsOffset
        {
            get { return m_AbsOffset; }
        }

        /// <summary>
        /// Gets the rel offset.
        /// </summary>
        /// <value>The rel offset.</value>
        public uint RelOffset
        {
            get { return m_RelOffset; }
        }

        #endregion


        #region ICompilerInterfaceAccess Members


        public bool IsByteBool
        {
            get
            {
                return m_IsByteBool;
            }
        }

        #endregion

        #region ICompilerIdent Members

        public int RefId
        {
            get
            {
                return m_RefId;
            }
        }

        #endregion

    }
}
