/*
 * Bundles a code fragment, an ident manager and a default type for allocating temporary local
 * variables. Each allocation takes a local slot from the fragment's IdentInfo and also adds it to
 * PlusGenerator.TempCompilerNatives. One BOOL slot is kept lazily as NF. GetOpFromLogicType
 * translates logic operator kinds into PlusOperator values.
 */
using System;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator
{
    class CompilerHelper
    {
        private readonly IFLDPlusFragment m_frag = null;
        private readonly IIdentManager m_IdentManager;
        private INativeIdent m_NF;
        private readonly TypeClass m_type;

        /// <summary>
        /// The fragment and the ident manager are required. tempType is stored without a check and
        /// is used by the parameterless GetTemp.
        /// </summary>
        public CompilerHelper(IFLDPlusFragment frag, IIdentManager identManager, TypeClass tempType)
        {
            if (frag == null)
            {
                throw new ArgumentNullException("frag");
            }
            if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }
            m_frag = frag;
            m_IdentManager = identManager;
            m_type = tempType;
        }

        protected PlcLanguages.BlockLogic.Compiler.IIdentInfo IdentInfo { get { return m_frag.IdentInfo; } }

        public TypeClass Type { get { return m_type; } }

        public IFLDPlusFragment Frag { get { return m_frag; } }

        public IIdentManager IdentManager { get { return m_IdentManager; } }

        /// <summary>
        /// Reports whether NF already holds a slot, without allocating one as reading NF would.
        /// </summary>
        public bool NFCreated { get { return m_NF != null; } }

        public IIdent NF
        {
            get
            {
                // The first read allocates a BOOL slot through GetNextNF, and later reads return
                // that same slot until it is replaced.
                if (m_NF == null)
                {
                    m_NF = GetNextNF();
                }
                return m_NF;
            }
            set
            {
                // A value that is not an INativeIdent is stored as null, so the next read
                // allocates a fresh slot.
                m_NF = value as INativeIdent;
            }
        }

        public virtual INativeIdent GetTemp()
        {
            INativeIdent tmp = IdentInfo.GetLocalSlot(m_IdentManager, Type);
            PlusGenerator.TempCompilerNatives.Add(tmp);
            return tmp;
        }

        public virtual INativeIdent GetTemp(TypeClass desiredType)
        {
            INativeIdent tmp = IdentInfo.GetLocalSlot(m_IdentManager, desiredType);
            PlusGenerator.TempCompilerNatives.Add(tmp);
            return tmp;
        }

        /// <summary>
        /// Always allocates a new BOOL slot and leaves the cached NF unchanged.
        /// </summary>
        public INativeIdent GetNextNF()
        {
            INativeIdent tmp = IdentInfo.GetLocalSlot(m_IdentManager, TypeClass.BOOL);
            PlusGenerator.TempCompilerNatives.Add(tmp);
            return tmp;
        }

        public static PlusOperator GetOpFromLogicType(OperatorLogicType olt)
        {
            // Logic types without a case map to PlusOperator.Unknown.
            PlusOperator op = PlusOperator.Unknown;

            switch (olt)
            {
                case OperatorLogicType.AndType: op = PlusOperator.And; break;
                case OperatorLogicType.AndNotType: op = PlusOperator.AndNot; break;
                case OperatorLogicType.OrType: op = PlusOperator.Ore; break;
                case OperatorLogicType.OrNotType: op = PlusOperator.OreNot; break;
                case OperatorLogicType.XorType: op = PlusOperator.Xore; break;
                case OperatorLogicType.XorNotType: op = PlusOperator.XoreNot; break;
            }

            return op;
        }
    }
}
