// Stands in for the host framework's object frame: the id of an object type of the meta model.
using System;
using System.Globalization;

namespace Siemens.Automation.ObjectFrame.Meta
{
    [Serializable]
    public struct TypeId : IEquatable<TypeId>
    {
        /// <summary>The id of no type (0).</summary>
        public static readonly TypeId InvalidId = default(TypeId);

        // The program's block types in the framework's list of well-known ids: the PLC-languages model's code block
        // (CodeBlockData) and data block (DataBlockData) types, as the RSE logic subscribes to their changes.
        public static readonly TypeId WELRATOR_S7_Fanout = new TypeId(2232321);
        public static readonly TypeId WELRATOR_S7_Datablock = new TypeId(2232322);

        readonly uint m_Id;

        internal TypeId(uint id)
        {
            m_Id = id;
        }

        /// <summary>The number of the type id.</summary>
        public uint Id => m_Id;

        /// <summary>The number of the type id, as the PLC languages write it.</summary>
        public static explicit operator int(TypeId typeId)
        {
            return (int)typeId.m_Id;
        }

        /// <summary>The type id of the number (as the generated model code's ids are).</summary>
        public static explicit operator TypeId(uint id)
        {
            return new TypeId(id);
        }

        /// <summary>The type id of the number as the PLC languages write it (see the conversion to int).</summary>
        public static explicit operator TypeId(int id)
        {
            return new TypeId((uint)id);
        }

        public static bool operator ==(TypeId left, TypeId right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(TypeId left, TypeId right)
        {
            return !left.Equals(right);
        }

        public bool Equals(TypeId other)
        {
            return m_Id == other.m_Id;
        }

        public override bool Equals(object obj)
        {
            return obj is TypeId other && Equals(other);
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
