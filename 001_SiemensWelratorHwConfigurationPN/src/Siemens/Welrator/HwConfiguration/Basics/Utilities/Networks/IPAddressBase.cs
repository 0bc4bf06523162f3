using System;
using System.Globalization;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Networks
{
    /// <summary>
    /// An IPv4 value (an address or a subnet mask) as a node of a subnet stores it: a number whose first byte is
    /// the first part of its dotted text.
    /// </summary>
    public abstract class IPAddressBase
    {
        private long m_Value;
        private string m_Text;

        protected IPAddressBase()
        {
        }

        protected IPAddressBase(long value)
        {
            m_Value = value & 0xFFFFFFFFL;
        }

        /// <summary>The value from its dotted text; text that is no address gives 0 (see <see cref="Check"/>).</summary>
        protected IPAddressBase(string text)
        {
            m_Text = text;
            m_Value = TryParse(text, out long value) == IPAddressErrorCodes.Valid ? value : 0;
        }

        /// <summary>The value stored at the node under the attribute.</summary>
        protected IPAddressBase(ICoreObject node, string attributeName)
            : this(node == null ? 0 : node.GetConfigObject().AttributeAccess.GetAnyAttribute<long>(attributeName, new AttributeAccessCode(), 0))
        {
        }

        /// <summary>The name of the node attribute the value is stored under.</summary>
        protected abstract string NodeAttributeName { get; }

        public long AsInt64 => m_Value;

        public string AsString => string.Join(".", ToByteArray().Select(b => b.ToString(CultureInfo.InvariantCulture)));

        /// <summary>The four bytes, the first part first.</summary>
        public byte[] ToByteArray()
        {
            return new[] { (byte)(m_Value >> 24), (byte)(m_Value >> 16), (byte)(m_Value >> 8), (byte)m_Value };
        }

        public byte[] ToArray() => ToByteArray();

        public void FromByteArray(byte[] bytes)
        {
            if (bytes == null || bytes.Length < 4)
                throw new ArgumentException("An IPv4 value has four bytes.", nameof(bytes));
            m_Value = ((long)bytes[0] << 24) | ((long)bytes[1] << 16) | ((long)bytes[2] << 8) | bytes[3];
            m_Text = null;
        }

        /// <summary>Stores the value at the node (or, for an object below a node, at the node it belongs to).</summary>
        public void WriteToNode(IConfigBase node)
        {
            ((IConfigObject)node).AttributeAccess.SetAnyAttribute(NodeAttributeName, m_Value);
        }

        /// <summary>Whether the text the value was made from is an address.</summary>
        public IPAddressErrorCodes Check()
        {
            return m_Text == null ? IPAddressErrorCodes.Valid : TryParse(m_Text, out long _);
        }

        public bool IsNullOrEmpty() => m_Value == 0;

        /// <summary>
        /// The address of the text, with what is wrong with it: besides the text's own faults, the broadcast address
        /// (255.255.255.255), a multicast address (224.x to 239.x) and a loopback address (127.x); null where it is no address.
        /// </summary>
        public static T ParseString<T>(out IPAddressErrorCodes errorCode, string text) where T : IPAddressBase
        {
            errorCode = TryParse(text, out long value);
            if (errorCode != IPAddressErrorCodes.Valid)
            {
                return null;
            }
            long firstByte = (value >> 24) & 0xFF;
            if (firstByte == 127)
            {
                errorCode = IPAddressErrorCodes.IsLoopback;
            }
            else if (firstByte >= 224 && firstByte <= 239)
            {
                errorCode = IPAddressErrorCodes.HasIpMulticastBits;
            }
            else if (value == 0xFFFFFFFFL)
            {
                errorCode = IPAddressErrorCodes.HasBroadcastBits;
            }
            return (T)Activator.CreateInstance(typeof(T), value);
        }

        public override bool Equals(object obj) => obj is IPAddressBase other && other.GetType() == GetType() && other.m_Value == m_Value;

        public override int GetHashCode() => m_Value.GetHashCode();

        public override string ToString() => AsString;

        private static IPAddressErrorCodes TryParse(string text, out long value)
        {
            value = 0;
            if (string.IsNullOrWhiteSpace(text))
                return IPAddressErrorCodes.Empty;
            string[] parts = text.Trim().Split('.');
            if (parts.Length != 4)
                return IPAddressErrorCodes.WrongFormat;
            foreach (string part in parts)
            {
                // A part past 255 is no part of an address: the text is malformed as one with letters.
                if (part.Length == 0 || !part.All(char.IsDigit) || !int.TryParse(part, NumberStyles.None, CultureInfo.InvariantCulture, out int b) || b > 255)
                    return IPAddressErrorCodes.WrongFormat;
                value = (value << 8) | (uint)b;
            }
            return IPAddressErrorCodes.Valid;
        }
    }
}
