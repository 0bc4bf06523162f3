/*
 * Identifies an STL statement by its section number and statement UId while keeping the statement
 * itself; equality and hashing use only that pair, so values wrapping different statement objects
 * with equal pairs match as dictionary or set keys.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.Statement;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions
{
    internal struct UniqueStatementId
    {
        public UniqueStatementId(IAwlStatement statement)
        {
            if (statement == null)
                throw new ArgumentNullException("statement");

            this.m_Statement = statement;
            // Both casts throw InvalidCastException if the statement is not also an AwlStatement
            // and an IBaseStatement.
            this.m_SectionId = ((AwlStatement)statement).NetID;
            this.m_StatementUid = ((IBaseStatement)statement).UId;
        }

        public int SectionId
        {
            get
            {
                return this.m_SectionId;
            }
        }

        public int StatementUid
        {
            get
            {
                return this.m_StatementUid;
            }
        }

        public IAwlStatement Statement
        {
            get
            {
                return this.m_Statement;
            }
        }

        public override int GetHashCode()
        {
            // Shifts StatementUid into the upper bits, e.g. section 3 and UId 2 give 3 | 131072 =
            // 131075; overlapping bits can only cause collisions, never different hashes for equal
            // ids.
            return this.SectionId | this.StatementUid << 16;
        }

        public override bool Equals(object obj)
        {
            return obj is UniqueStatementId && this.Equals((UniqueStatementId)obj);
        }

        public bool Equals(UniqueStatementId other)
        {
            if (this.SectionId == other.SectionId)
                return this.StatementUid == other.StatementUid;
            return false;
        }

        private readonly int m_SectionId;
        private readonly int m_StatementUid;
        private readonly IAwlStatement m_Statement;
    }
}
