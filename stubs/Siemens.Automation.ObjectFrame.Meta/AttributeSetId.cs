// Stands in for the host framework's object frame: the id of an attribute set of the meta model.
using System;
using System.Globalization;

namespace Siemens.Automation.ObjectFrame.Meta
{
    [Serializable]
    public struct AttributeSetId : IEquatable<AttributeSetId>
    {
        readonly uint m_Id;

        internal AttributeSetId(uint id)
        {
            m_Id = id;
        }

        // Attribute sets whose ids the framework's meta model predefines. Their numbers are not in this
        // tree; in memory any ids apart from the generated ones (which are positive) will do.
        public static readonly AttributeSetId Siemens_Simatic_Lang_Model_Idents_IMfbUdtData = new AttributeSetId(uint.MaxValue);
        public static readonly AttributeSetId Siemens_Simatic_Lang_Model_Idents_IMultInstAccessData = new AttributeSetId(uint.MaxValue - 1);
        public static readonly AttributeSetId Siemens_Simatic_Lang_Model_Idents_IOperandData = new AttributeSetId(uint.MaxValue - 2);
        public static readonly AttributeSetId Siemens_Simatic_Lang_Model_Idents_ISimaticStorageData = new AttributeSetId(uint.MaxValue - 3);
        public static readonly AttributeSetId Siemens_Simatic_Lang_Model_Idents_ISimpleAccessData = new AttributeSetId(uint.MaxValue - 4);
        public static readonly AttributeSetId Siemens_Simatic_Lang_Model_Idents_IStorageData = new AttributeSetId(uint.MaxValue - 5);
        public static readonly AttributeSetId Siemens_Simatic_Lang_Model_Idents_ITypeOperandData = new AttributeSetId(uint.MaxValue - 6);
        public static readonly AttributeSetId Siemens_Simatic_Lang_Model_Structures_IInterfaceLibraryData = new AttributeSetId(uint.MaxValue - 7);
        public static readonly AttributeSetId Siemens_Simatic_Lang_Model_Structures_IInterfacePartData = new AttributeSetId(uint.MaxValue - 8);

        /// <summary>The id as a signed number (the same bits).</summary>
        public int Id => unchecked((int)m_Id);

        public static explicit operator AttributeSetId(uint id)
        {
            return new AttributeSetId(id);
        }

        /// <summary>A signed number as the id of the same bits (marker ids such as -1 of the callers).</summary>
        public static implicit operator AttributeSetId(int id)
        {
            return new AttributeSetId(unchecked((uint)id));
        }

        /// <summary>The id as the signed number its callers key tables with.</summary>
        public static explicit operator int(AttributeSetId id)
        {
            return id.Id;
        }

        public static bool operator ==(AttributeSetId left, AttributeSetId right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(AttributeSetId left, AttributeSetId right)
        {
            return !left.Equals(right);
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
            return (int)m_Id;
        }

        public override string ToString()
        {
            return m_Id.ToString(CultureInfo.InvariantCulture);
        }
    }
}
