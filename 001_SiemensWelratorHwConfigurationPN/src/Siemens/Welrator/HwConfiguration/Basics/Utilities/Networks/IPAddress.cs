/*
 * An IPv4 address of a node, made empty, from a number, from dotted text or from a node's
 * "NodeIPAddress" attribute. The base class does all parsing and conversion; this class only names
 * the attribute.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Networks
{
    /// <summary>The IPv4 address of a node of an Ethernet subnet.</summary>
    public class IPAddress : IPAddressBase
    {
        private const string s_NodeAttribute = "NodeIPAddress";

        public IPAddress()
        {
        }

        public IPAddress(long value) : base(value)
        {
        }

        public IPAddress(string text) : base(text)
        {
        }

        public IPAddress(ICoreObject node) : base(node, s_NodeAttribute)
        {
        }

        /// <summary>
        /// A null config object passes on a null core object, which the base turns into the value
        /// 0.
        /// </summary>
        public IPAddress(IConfigBase node) : base(node?.CoreObject, s_NodeAttribute)
        {
        }

        protected override string NodeAttributeName => s_NodeAttribute;
    }
}
