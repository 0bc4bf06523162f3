// Stands in for the host framework's object frame: the id of an object of a context, given when the
// object is created and kept after it is deleted.
using System;
using System.Globalization;

namespace Siemens.Automation.ObjectFrame
{
    [Serializable]
    public struct ObjectId : IEquatable<ObjectId>, IComparable<ObjectId>
    {
        /// <summary>The id of no object (0).</summary>
        public static readonly ObjectId Null = default(ObjectId);

        readonly ulong m_Id;

        internal ObjectId(ulong id)
        {
            m_Id = id;
        }

        public static bool operator ==(ObjectId left, ObjectId right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(ObjectId left, ObjectId right)
        {
            return !left.Equals(right);
        }

        public bool Equals(ObjectId other)
        {
            return m_Id == other.m_Id;
        }

        public override bool Equals(object obj)
        {
            return obj is ObjectId other && Equals(other);
        }

        /// <summary>Orders ids by their number.</summary>
        public int CompareTo(ObjectId other)
        {
            return m_Id.CompareTo(other.m_Id);
        }

        public override int GetHashCode()
        {
            return m_Id.GetHashCode();
        }

        public override string ToString()
        {
            return m_Id.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>The number of the object within its system (0: the local system's own).</summary>
        public ulong GetInstanceId()
        {
            return m_Id;
        }

        /// <summary>The id's eight bytes (little-endian, as BitConverter gives them).</summary>
        public byte[] ToByteArray()
        {
            return BitConverter.GetBytes(m_Id);
        }

        /// <summary>The id written by <see cref="ToString"/>.</summary>
        public static ObjectId Parse(string text)
        {
            return new ObjectId(ulong.Parse(text, NumberStyles.None, CultureInfo.InvariantCulture));
        }

        /// <summary>The id of the bytes <see cref="ToByteArray"/> gives; other bytes are no id and throw.</summary>
        public static ObjectId Parse(byte[] bytes)
        {
            if (!TryParse(bytes, out ObjectId id))
            {
                throw new FormatException("The bytes are no object id.");
            }
            return id;
        }

        public static bool TryParse(string text, out ObjectId id)
        {
            bool parsed = ulong.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out ulong value);
            id = new ObjectId(value);
            return parsed;
        }

        /// <summary>The id of the eight bytes <see cref="ToByteArray"/> gives; false for bytes of another length.</summary>
        public static bool TryParse(byte[] bytes, out ObjectId id)
        {
            bool parsed = bytes != null && bytes.Length == sizeof(ulong);
            id = parsed ? new ObjectId(BitConverter.ToUInt64(bytes, 0)) : Null;
            return parsed;
        }
    }
}
