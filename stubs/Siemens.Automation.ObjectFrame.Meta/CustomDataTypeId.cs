// Stands in for the host framework's object frame: the id of a custom (structure) data type of the meta model.
using System;
using System.Globalization;

namespace Siemens.Automation.ObjectFrame.Meta
{
    [Serializable]
    public struct CustomDataTypeId : IEquatable<CustomDataTypeId>
    {
        readonly uint m_Id;

        internal CustomDataTypeId(uint id)
        {
            m_Id = id;
        }

        public bool Equals(CustomDataTypeId other)
        {
            return m_Id == other.m_Id;
        }

        public override bool Equals(object obj)
        {
            return obj is CustomDataTypeId other && Equals(other);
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
