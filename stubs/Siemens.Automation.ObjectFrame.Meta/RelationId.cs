// Stands in for the host framework's object frame: the id of a relation of the meta model.
using System;
using System.Globalization;

namespace Siemens.Automation.ObjectFrame.Meta
{
    [Serializable]
    public struct RelationId : IEquatable<RelationId>
    {
        /// <summary>The id of no relation (0).</summary>
        public static readonly RelationId InvalidId = default(RelationId);

        /// <summary>No relation, as <see cref="InvalidId"/>.</summary>
        public static readonly RelationId Undefined = default(RelationId);

        readonly uint m_Id;

        internal RelationId(uint id)
        {
            m_Id = id;
        }

        /// <summary>The relation itself, as generated model code names a relation's id (Data.Relation.Id).</summary>
        public RelationId Id => this;

        /// <summary>The relation's number, as callers keep it in their tables and compare it (Data.Relation.Id).</summary>
        public static implicit operator int(RelationId relationId)
        {
            return (int)relationId.m_Id;
        }

        /// <summary>The relation of the number a caller keeps (as the hardware configuration's link access takes it).</summary>
        public static explicit operator RelationId(int relationId)
        {
            return new RelationId((uint)relationId);
        }

        public static bool operator ==(RelationId left, RelationId right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(RelationId left, RelationId right)
        {
            return !left.Equals(right);
        }

        /// <summary>Whether the relation is the one of the number.</summary>
        public static bool operator ==(RelationId left, int right)
        {
            return (int)left == right;
        }

        public static bool operator !=(RelationId left, int right)
        {
            return (int)left != right;
        }

        public bool Equals(RelationId other)
        {
            return m_Id == other.m_Id;
        }

        public override bool Equals(object obj)
        {
            return obj is RelationId other && Equals(other);
        }

        public override int GetHashCode()
        {
            return (int)m_Id;
        }

        public override string ToString()
        {
            return m_Id.ToString(CultureInfo.InvariantCulture);
        }
    }
}
