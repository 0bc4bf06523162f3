/*
 * Keeps, for one FLD node, a map from each StatementsVectorType tag to a SACInfo object that a
 * subclass creates through GetNewSACInfo. Callers store an AWL reference, an AWL statement or a
 * SAC number under a tag, and read them back with the matching getters. GetSAC chooses per tag
 * whether to ask the stored SACInfo to compute a value or to use its cached SAC property. A tag
 * that has no entry yields null from the AWL getters and -1 from GetSAC.
 */
using System.Text;
using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using DOL = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.TreeWrapper
{
    internal abstract class StatementsVector
    {
        private DOL.DOLPrivate.FLDInterface.IFLDNode m_Node = null;

        /// <summary>
        /// Factory hook called once per Add call, so every stored entry is a new subclass-specific
        /// SACInfo that can compute its own SAC through GetSAC.
        /// </summary>
        protected abstract SACInfo GetNewSACInfo();
        /// <summary>
        /// One entry per tag; each Add method replaces the whole entry, so an entry holds only the
        /// single value given by the last Add call for that tag.
        /// </summary>
        private IDictionary<StatementsVectorType, SACInfo> m_StatementList = new PEDictionary<StatementsVectorType, SACInfo>();
        /// <summary>
        /// Per-tag holder for an AWL reference, an AWL statement and a SAC value; the public
        /// constructor ties it to its owning vector, which subclasses reach through
        /// StatementsVector.
        /// </summary>
        public abstract class SACInfo
        {
            private IAwlStatement m_AwlStatement = null;
            private StatementsVector m_StatementsVector = null;
            private IReference m_AwlReference = null;

            private SACInfo ()
            { }
            public SACInfo (StatementsVector statementsVector)
            {
                this.m_StatementsVector = statementsVector;
            }

            internal IReference AwlReference
            {
                get { return m_AwlReference; }
                set { m_AwlReference = value; }
            }

            internal IAwlStatement AwlStatement
            {
                get
                {
                    return m_AwlStatement;
                }
                set { m_AwlStatement = value; }
            }

            /// <summary>
            /// Lazily computed SAC: a non-negative value is returned as stored, and any negative
            /// value counts as not yet known and is replaced by GetSAC(Part).
            /// </summary>
            public long SAC
            {
                get
                {
                    // For example, AddSAC(tag, 42) makes this return 42 directly, while
                    // AddSAC(tag, -1) makes the first read compute and cache the Part SAC.
                    if (m_SAC >= 0)
                        return m_SAC;

                    m_SAC = this.GetSAC(StatementsVectorType.Part);
                    return m_SAC;
                }
                set { m_SAC = value; }
            }

            protected StatementsVector StatementsVector
            {
                get { return m_StatementsVector; }
            }

            public abstract long GetSAC(StatementsVectorType type);

            /// <summary>
            /// -1 marks the value as not computed yet; the SAC getter relies on this to decide when
            /// to call GetSAC.
            /// </summary>
            protected long m_SAC = -1;
        }

        private StatementsVector()
        { }

        public StatementsVector(DOL.DOLPrivate.FLDInterface.IFLDNode node)
        {
            this.m_Node = node;
        }

        /// <summary>
        /// Adds a awl reference to a vector.
        /// In case a IReference-element is already existing on the same key,
        /// the old one is replaced.
        /// </summary>
        internal bool AddAwlReference(StatementsVectorType tag, IReference  awlReference)
        {
            if (awlReference == null)
                return false;

            // Removing before adding keeps Add from failing on a duplicate key and drops any value
            // stored earlier under this tag.
            if (m_StatementList.ContainsKey(tag) == true)
                m_StatementList.Remove(tag);

            SACInfo sacInfo = this.GetNewSACInfo();
            sacInfo.AwlReference = awlReference;

            m_StatementList.Add(tag, sacInfo);

            return true;
        }

        /// <summary>
        /// Adds a AwlStatement to a vector.
        /// In case a AwlStatement is already existing on the same key,
        /// the old one is replaced.
        /// </summary>
        internal bool AddStatement(StatementsVectorType tag, IAwlStatement statement)
        {
            if (statement == null)
                return false;

            if (m_StatementList.ContainsKey(tag) == true)
                m_StatementList.Remove(tag);

            SACInfo sacInfo = this.GetNewSACInfo();
            sacInfo.AwlStatement = statement;

            m_StatementList.Add(tag, sacInfo);

            return true;
        }

        /// <summary>
        /// Adds a SAC to a vector.
        /// In case a SAC is already existing on the same key,
        /// the old one is replaced.
        /// </summary>
        public bool AddSAC(StatementsVectorType tag, long sac)
        {
            // Unlike the other two Add methods, a SAC is always stored, even a negative one, which
            // the SAC getter then treats as unknown.
            if (m_StatementList.ContainsKey(tag) == true)
                m_StatementList.Remove(tag);

            SACInfo sacInfo = this.GetNewSACInfo();
            sacInfo.SAC = sac;

            m_StatementList.Add(tag, sacInfo);

            return true;
        }

        internal IAwlStatement GetAwlStatement(StatementsVectorType tag)
        {
            SACInfo sacInfo = null;
            if (m_StatementList.TryGetValue(tag, out sacInfo) == false)
                return null;

            return sacInfo.AwlStatement;
        }

        internal IReference GetAwlReference(StatementsVectorType tag)
        {
            SACInfo sacInfo = null;
            if (m_StatementList.TryGetValue(tag, out sacInfo) == false)
                return null;

            return sacInfo.AwlReference;
        }

        /// <summary>
        /// Returns -1 when the tag is missing or its entry is null; otherwise the result depends on
        /// the tag.
        /// </summary>
        public  long GetSAC(StatementsVectorType tag)
        {
            // Is there any argument of same key?
            SACInfo sacInfo = null;
            if (m_StatementList.TryGetValue(tag, out sacInfo) == false)
                return -1;

            if (sacInfo == null)
                return -1;

            switch (tag)
            {


                // Jump entries are always computed fresh by the entry itself and never come from
                // the cached SAC property.
                case StatementsVectorType.Jump:
                    return sacInfo.GetSAC(tag);

                // A network label takes the Part SAC of its entry if there is one, falls back to
                // the Jump SAC, and gives -1 when neither is known.
                case StatementsVectorType.NetworkLabel:
                    {
                        if (sacInfo.GetSAC(StatementsVectorType.Part) != -1)
                            return sacInfo.GetSAC(StatementsVectorType.Part);

                        if (sacInfo.GetSAC(StatementsVectorType.Jump) != -1)
                            return sacInfo.GetSAC(StatementsVectorType.Jump);

                        return -1;
                    }
                default:
                    break;
            }


            // Every other tag uses the cached SAC property, which may compute and store the Part
            // SAC on its first read.
            return sacInfo.SAC;
        }

        public bool RemoveTag(StatementsVectorType tag)
        {
            if (m_StatementList == null)
                return false;

            if (m_StatementList.ContainsKey(tag) == false)
                return false;

            return m_StatementList.Remove(tag);
        }

        public bool ContainsTag(StatementsVectorType tag)
        {
            if (m_StatementList == null)
                return false;

            if (m_StatementList.ContainsKey(tag) == false)
                return false;

            return true;
        }

        /// <summary>
        /// Iterates the live dictionary lazily, so a foreach over the vector sees the entries as
        /// they are while it runs.
        /// </summary>
        public IEnumerator<KeyValuePair<StatementsVectorType, SACInfo>> GetEnumerator()
        {
            foreach (var keyValuePair in m_StatementList)
            {
                yield return keyValuePair;
            }
        }



        /// <summary>
        /// Swaps in a new empty dictionary instead of emptying the old one, so a dictionary
        /// obtained earlier through StatementList keeps its old entries.
        /// </summary>
        public bool Clear()
        {
            m_StatementList = new Dictionary<StatementsVectorType, SACInfo>(16);
            return true;
        }

        /// <summary>
        /// Builds text such as "Count: 2, Keys = {Part, Jump}, {TypeName}", with the keys in
        /// dictionary enumeration order.
        /// </summary>
        public override string ToString()
        {
            StringBuilder retVal = new StringBuilder("");
            retVal.Append("Count: " + (m_StatementList == null ? "" : m_StatementList.Count.ToString()));
            if (m_StatementList != null)
            {
                StringBuilder keyList = new StringBuilder("{");
                int i = 0;
                foreach (var keyValuePair in m_StatementList)
                {
                    if (i != 0)
                    {
                        keyList.Append(", ");
                    }
                    keyList.Append(keyValuePair.Key);
                    i++;
                }
                keyList.Append("}");
                retVal.Append(", ");
                retVal.Append("Keys = " + keyList.ToString());
            }
            retVal.Append(", ");
            retVal.Append("{" + this.GetType().ToString() + "}");
            return retVal.ToString();
        }
        protected IDictionary<StatementsVectorType, SACInfo> StatementList
        {
            get { return m_StatementList; }
        }

        public DOL.DOLPrivate.FLDInterface.IFLDNode Node
        {
            get { return m_Node; }
            set { m_Node = value; }
        }
    }
}
