// Stands in for the host framework's object frame: the id of an array type of the meta model.
using System;
using System.Globalization;

namespace Siemens.Automation.ObjectFrame.Meta
{
    [Serializable]
    public struct ArrayId : IEquatable<ArrayId>
    {
        readonly uint m_Id;

        internal ArrayId(uint id)
        {
            m_Id = id;
        }

        public bool Equals(ArrayId other)
        {
            return m_Id == other.m_Id;
        }

        public override bool Equals(object obj)
        {
            return obj is ArrayId other && Equals(other);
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
