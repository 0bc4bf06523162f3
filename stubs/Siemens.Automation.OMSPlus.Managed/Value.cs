// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed class Value, as the PLC languages name it.
namespace Siemens.Automation.OMSPlus.Managed
{
    public class Value : IValue, System.IDisposable
    {
        // The value read from the device; the stand-in is connected to none, so it holds nothing.
        private object m_Value;

        public Value()
        {
        }

        /// <summary>A value holding the one given (a scalar, an id, a flag ...).</summary>
        public Value(object value)
        {
            m_Value = value;
        }

        /// <summary>
        /// The code of the value's type, as the PLC languages read it (1 bool, 2 Int8, 3 to 5 unsigned 16 to 64 bits, 7 to 9
        /// signed 16 to 64 bits, 11 to 13 bit sets, 14 float, 16 time stamp, 17 time span, 18 object id, 19 attribute id,
        /// 20 bytes, 21 text); -1 for none of these.
        /// </summary>
        public int VT
        {
            get
            {
                switch (m_Value)
                {
                    case bool _: return 1;
                    case Int8 _: return 2;
                    case ushort _: return 3;
                    case uint _: return 4;
                    case ulong _: return 5;
                    case short _: return 7;
                    case int _: return 8;
                    case long _: return 9;
                    case Bitset16 _: return 11;
                    case Bitset32 _: return 12;
                    case Bitset64 _: return 13;
                    case float _: return 14;
                    case Timestamp _: return 16;
                    case Timespan _: return 17;
                    case Rid _: return 18;
                    case Aid _: return 19;
                    case byte[] _: return 20;
                    case string _: return 21;
                    default: return -1;
                }
            }
        }

        /// <summary>The type of the value: its scalar type is the type code <see cref="VT"/> gives.</summary>
        public ValueType ValType => new ValueType((ScalarValueType)VT);

        /// <summary>The type of the value, under the name the error handling reads it by (as <see cref="ValType"/>).</summary>
        public ValueType VariantType => ValType;

        /// <summary>
        /// The size in bytes of the value, as an entry of the sparse array it was read from under the key: the length of
        /// a byte payload (the entries the block logic stores); 0 for any other.
        /// </summary>
        public uint GetElementSize(uint key) => m_Value is byte[] bytes ? (uint)bytes.Length : 0;

        /// <summary>The number of entries of an array value (0 for any other).</summary>
        public uint ElementCount => m_Value is System.Array array ? (uint)array.Length : 0;

        /// <summary>Gives the value in the type asked for; an error where the value is not of that type.</summary>
        public Error GetValue<T>(ref T value)
        {
            if (m_Value is T typed)
            {
                value = typed;
                return new Error();
            }
            return new Error { CodeNumber = 1, DebugInfo = "The value is not of type " + typeof(T).Name + "." };
        }

        /// <summary>Sets the value (as a filter's operation value or an attribute to write).</summary>
        public Error SetValue<T>(T value)
        {
            m_Value = value;
            return new Error();
        }

        /// <summary>Makes the value a scalar of that type with no value set yet (bytes: none).</summary>
        public Error SetEmptyValueScalar(ScalarValueType valueType)
        {
            m_Value = valueType == ScalarValueType.OMSP_VT_BINARY || valueType == ScalarValueType.Blob ? new byte[0] : null;
            return new Error();
        }

        /// <summary>The entries of an array value; null for any other.</summary>
        internal System.Array Entries => m_Value as System.Array;

        /// <summary>Makes the value an array of that type with no entry set (room for the size given).</summary>
        public Error SetEmptyArrayValue(ValueType valueType, uint initialSize)
        {
            m_Value = new object[initialSize];
            return new Error();
        }

        /// <summary>The entry of an array value at the index; an error where the value is no array or too short.</summary>
        public Error GetValue(uint index, ref Value element)
        {
            if (m_Value is System.Array array && index < array.Length)
            {
                element = new Value { m_Value = array.GetValue(index) };
                return new Error();
            }
            return new Error { CodeNumber = 1, DebugInfo = "The value has no entry " + index + "." };
        }

        /// <summary>The member of a structure value at the path of attribute ids; the stand-in's values hold no structures, so it fails.</summary>
        public Error GetValue(uint[] aids, ref Value member)
        {
            return new Error { CodeNumber = 1, DebugInfo = "The value has no member " + string.Join(".", aids ?? new uint[0]) + "." };
        }

        /// <summary>Sets the entry of an array value at the index (the array grows to hold it).</summary>
        public Error SetValue(long index, Value element)
        {
            if (index < 0)
            {
                return new Error { CodeNumber = -1, DebugInfo = "No entry " + index + "." };
            }
            var entries = new System.Collections.Generic.List<object>();
            if (m_Value is System.Array array)
            {
                foreach (object entry in array)
                {
                    entries.Add(entry);
                }
            }
            while (entries.Count <= index)
            {
                entries.Add(null);
            }
            entries[(int)index] = element?.m_Value;
            m_Value = entries.ToArray();
            return new Error();
        }

        /// <summary>Releases the object's connection to the device's object model (the stand-in holds none).</summary>
        public void Dispose()
        {
        }
    }
}
