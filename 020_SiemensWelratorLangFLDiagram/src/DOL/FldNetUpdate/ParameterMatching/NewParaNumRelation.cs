/*
 * Records which new parameter index one old parameter maps to, and how the two were matched. Both
 * indices start at -1, meaning no mapping. ParameterMatchingHelper fills them in and may later
 * reset NewParaIndex to -1 with match type Destroyed.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.ParameterMatching
{
    internal class NewParaNumRelation
    {
        /// <summary>
        /// Keeps the enum's default value until it is set.
        /// </summary>
        private GetNewParaNumMatchType m_MatchType;

        // Internal data
        private int m_NewParaIndex = -1;
        private int m_OldParaIndex = -1;

        #region Constructor

        public NewParaNumRelation()
        {
        }

        #endregion

        #region Internal Members

        #region Data

        public int OldParaIndex
        {
            get { return m_OldParaIndex; }
            set { m_OldParaIndex = value; }
        }

        public int NewParaIndex
        {
            get { return m_NewParaIndex; }
            set { m_NewParaIndex = value; }
        }

        public GetNewParaNumMatchType MatchType
        {
            get { return m_MatchType; }
            set { m_MatchType = value; }
        }
        #endregion

        #endregion
    }
}
