/*
 * Immutable value key pairing a section index with a statement uid, whose equality and hashing
 * compare both fields so it can key dictionaries and sets.
 */
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Analysis
{
    /// <summary>
    /// Section and statement uid pair
    /// </summary>
    public struct SectionStatementId
    {
        private readonly int m_SectionId;
        private readonly int m_StatementUid;

        /// <summary>
        /// Create a new pair
        /// </summary>
        /// <param name="sectionId">The section index</param>
        /// <param name="statementUid">The statement uid</param>
        public SectionStatementId(int sectionId, int statementUid)
        {
            m_SectionId = sectionId;
            m_StatementUid = statementUid;
        }

        /// <summary>
        /// Section index
        /// </summary>
        public int SectionId
        {
            get { return m_SectionId; }
        }

        /// <summary>
        /// Statement uid.
        /// </summary>
        public int StatementUid
        {
            get { return m_StatementUid; }
        }

        public override int GetHashCode()
        {
            // Shift binds tighter than OR, so the uid moves into the upper 16 bits: section 3 and
            // uid 2 give 3 | 131072 = 131075, and equal pairs always hash equal.
            return SectionId | StatementUid << 16;
        }

        public override bool Equals(Object obj)
        {
            // The type test runs first, so null or any other type returns false instead of failing
            // the unbox.
            return ((obj is SectionStatementId) && Equals((SectionStatementId)obj));
        }
        
        public static bool operator ==(SectionStatementId a, SectionStatementId b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(SectionStatementId a, SectionStatementId b)
        {
            return !a.Equals(b);
        }

        public bool Equals(SectionStatementId other)
        {
            // Both fields must match, and ==, != and Equals(object) all route here.
            return SectionId == other.SectionId && StatementUid == other.StatementUid;
        }
    }
}
