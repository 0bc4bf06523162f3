/*
 * Pairs an address with its AddressType as one immutable value that is returned together. Two
 * values are equal only when both parts match. Every equality path, the operators and the typed
 * Equals included, ends in the Equals(object) override.
 */
namespace Siemens.Welrator.Rse.Interfaces.StlStructures
{
    /// <summary>
    /// Return value for <see cref="IComponentInfoBase.GetAddress" /> method.
    /// </summary>
    public struct ComponentInfoBaseGetAddressReturnValue : System.IEquatable<ComponentInfoBaseGetAddressReturnValue>
    {
        private int        m_Address;
        private AddressType m_AddressType;

        public ComponentInfoBaseGetAddressReturnValue(int address, AddressType addressType)
        {
            m_Address        = address;
            m_AddressType    = addressType;
        }

        public override int GetHashCode()
        {
            // Only the address feeds the hash, which is consistent because Equals also requires
            // equal addresses. Address 16 with two different types hashes the same but compares
            // unequal.
            return m_Address;
        }
        public override bool Equals(object obj)
        {
            if (obj is ComponentInfoBaseGetAddressReturnValue)
            {
                ComponentInfoBaseGetAddressReturnValue other = (ComponentInfoBaseGetAddressReturnValue) obj;
                return ((m_Address == other.m_Address) &&
                        (m_AddressType == other.m_AddressType));
            }
            // Anything that is not this struct type, including null, is never equal.
            return false;
        }

        public bool Equals(ComponentInfoBaseGetAddressReturnValue other)
        {
            // Both sides are boxed and passed to the static object.Equals, which dispatches to the
            // override above, so the comparison logic lives in one place.
            return Equals((object) this, other);
        }

        public static bool operator ==(ComponentInfoBaseGetAddressReturnValue a, ComponentInfoBaseGetAddressReturnValue b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(ComponentInfoBaseGetAddressReturnValue a, ComponentInfoBaseGetAddressReturnValue b)
        {
            return !a.Equals(b);
        }

        /// <summary>
        /// <see cref="IComponentInfoBase.GetAddress" /> - integer parameter
        /// </summary>
        public int Address
        {
            get
            {
                return m_Address;
            }
        }

        /// <summary>
        /// <see cref="IComponentInfoBase.GetAddress" /> - AddressType return value
        /// </summary>
        public AddressType AddressType
        {
            get
            {
                return m_AddressType;
            }
        }
    }
}
