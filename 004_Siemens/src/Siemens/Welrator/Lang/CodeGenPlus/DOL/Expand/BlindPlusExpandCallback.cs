/*
 * Implements the expand callback as a singleton that adds nothing: each hook for indexing, access,
 * copy-in and copy-out returns the same empty sequence, so expansion goes on with no extra
 * statements inserted.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;


namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    internal class BlindPlusExpandCallback : IPlusExpandCallback
    {
        /// <summary>
        /// This is the sole instance, reachable only through GetInstance because the constructor is
        /// private.
        /// </summary>
        private static readonly IPlusExpandCallback m_Instance = new BlindPlusExpandCallback();

        /// <summary>
        /// All four hooks share this one empty sequence, so callers get an empty enumeration and
        /// never null.
        /// </summary>
        private readonly IEnumerable<IPlusStatement> m_EmptyPlusStatements = Enumerable.Empty<IPlusStatement>();

        private BlindPlusExpandCallback()
        {
        }

        public IEnumerable<IPlusStatement> OnIndex(IOperand resultOperand, IOperand srcOperand, IOperand outerOperand)
        {
            return m_EmptyPlusStatements;
        }

        public IEnumerable<IPlusStatement> OnAccess(IOperand resultOperand, IOperand srcOperand)
        {
            return m_EmptyPlusStatements;
        }

        public IEnumerable<IPlusStatement> OnCopyIn(IOperand resultOperand, IPlusExpandOperandType type)
        {
            return m_EmptyPlusStatements;
        }

        public IEnumerable<IPlusStatement> OnCopyOut(IOperand resultOperand, IPlusExpandOperandType type)
        {
            return m_EmptyPlusStatements;
        }

        public static IPlusExpandCallback GetInstance()
        {
            return m_Instance;
        }
    }
}
