/*
 * Wraps a typed constant's init info as a compiler identifier, deriving bit size and operand width
 * from its data type once at construction. The SPL type comes from the factory on each read until
 * a caller assigns one, after which the assigned value wins.
 */
using System;

using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    internal class CompilerConstant : ICompilerConstant
    {
        private CompilerInitInfo m_CompilerInitInfo;
        private ISplSwType m_SplSwType;
        /// <summary>
        /// A flag is used rather than a null check, so an explicitly assigned null is returned as
        /// set instead of falling back to the factory.
        /// </summary>
        private bool m_SplTypeWasSet = false;
        private uint m_BitSize;
        private OperandWidth m_Width;
        public int m_RefId;

        internal CompilerConstant(CompilerInitInfo info, int RefId)
        {
            m_RefId = RefId;

            m_CompilerInitInfo = info;

            // BitSize and Width are fixed here; later changes to CompilerInitInfo.DataType do not
            // update them.
            m_BitSize = CompilerIdentFactory.TypeToBitSize(info.DataType);

            m_Width = PlusExpandUtilities.TypeToWidth(info.DataType);
        }

        public CompilerInitInfo CompilerInitInfo
        {
            get { return m_CompilerInitInfo; }
            set { m_CompilerInitInfo = value; }
        }

        public ISplSwType Type
        {
            get
            {
                return (m_SplTypeWasSet) ? m_SplSwType : CompilerIdentFactory.CreateSplSwType(m_CompilerInitInfo.DataType);
            }
            set
            {
                m_SplSwType = value;
                m_SplTypeWasSet = true;
            }
        }

        public uint BitSize
        {
            get { return m_BitSize; }
            set { m_BitSize = value; }
        }

        public int RefId
        {
            get { return m_RefId; }
        }

        public OperandWidth Width
        {
            get { return m_Width; }
            set { m_Width = value; }
        }
    }
}
