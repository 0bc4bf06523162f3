/*
 * Decides whether a net can be turned into a logic tree by asking the net's helper for a fresh
 * tree converter and running it in check-only mode. Nets in the two excluded languages pass
 * without a tree. On success the converter itself is handed out as the tree. On failure the
 * optional callback is told, with an id of 0, and false is returned.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check
{
    internal class CheckTreeCreation
    {
        #region Private fields

        private IFLDNet m_Net;
        private bool m_ConvertTree;
        private bool m_PlusTarget;
        /// <summary>
        /// Passed as checkOnly to every conversion; the convertTree and plusTarget flags come from
        /// the constructor.
        /// </summary>
        private const bool m_CheckOnlyTree = true;
        private Action<int, BlockLogicError> m_LogGeneralTreeCreationError;

        #endregion // Private fields

        #region Constructor

        public CheckTreeCreation(IFLDNet net, bool convertTree, bool plusTarget, Action<int, BlockLogicError> logGeneralTreeCreationError = null) : base()
        {
            if (net == null) { throw new ArgumentNullException("net"); }
            m_Net = net;
            m_ConvertTree = convertTree;
            m_PlusTarget = plusTarget;
            m_LogGeneralTreeCreationError = logGeneralTreeCreationError;
        }

        #endregion // Constructor

        #region Private methods

        /// <summary>
        /// ICS and BRIVOBEX nets have no tree to build and are skipped. Every other language is checked.
        /// </summary>
        private bool IsSupportedLanguage()
        {
            bool result;
            switch (m_Net.Language)
            {
                case BlockHandling.DOLExternal.ProgrammingLanguage.ICS:
                case BlockHandling.DOLExternal.ProgrammingLanguage.BRIVOBEX:
                    result = false;
                    break;
                default:
                    result = true;
                    break;
            }
            return result;
        }

        #endregion // Private methods

        #region Public methods

        /// <summary>
        /// For callers that only need the verdict; the built tree is dropped.
        /// </summary>
        public bool Check()
        {
            IFLDTree tree;
            return Check(out tree);
        }

        /// <summary>
        /// tree stays null both when the language is skipped and when conversion fails, so a true
        /// result with a null tree means the net was not checked.
        /// </summary>
        public bool Check(out IFLDTree tree)
        {
            bool result = true;
            tree = null;
            if (IsSupportedLanguage())
            {
                var treeHelper = m_Net.AccessHelper.GetNewFldToTree();
                if (treeHelper.ToTree(checkOnly: m_CheckOnlyTree, convertTree: m_ConvertTree, plusTargetForSanityCheck: m_PlusTarget))
                {
                    tree = treeHelper;
                }
                else
                {
                    result = false;
                    m_LogGeneralTreeCreationError?.Invoke(0, BlockLogicError.UnexpectedIfLadTreeCreationError);
                }
            }
            return result;
        }

        #endregion // Public methods
    }
}
