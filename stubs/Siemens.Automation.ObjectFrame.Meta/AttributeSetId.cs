// Stands in for the host framework's object frame: the id of an attribute set of the meta model.
using System;
using System.Globalization;

namespace Siemens.Automation.ObjectFrame.Meta
{
    [Serializable]
    public struct AttributeSetId : IEquatable<AttributeSetId>
    {
        readonly int m_Id;

        internal AttributeSetId(int id)
        {
            m_Id = id;
        }

        public static explicit operator AttributeSetId(int id)
        {
            return new AttributeSetId(id);
        }

        public bool Equals(AttributeSetId other)
        {
            return m_Id == other.m_Id;
        }

        public override bool Equals(object obj)
        {
            return obj is AttributeSetId other && Equals(other);
        }

        public override int GetHashCode()
        {
            return m_Id;
        }

        public override string ToString()
        {
            return m_Id.ToString(CultureInfo.InvariantCulture);
        }
    }
}
