// Stands in for the host framework's Siemens.Automation.Basics.PEStringBuilder: a string builder.
using System.Text;

namespace Siemens.Automation.Basics
{
    public class PEStringBuilder
    {
        readonly StringBuilder m_Builder;

        public PEStringBuilder(int capacity) { m_Builder = new StringBuilder(capacity); }

        public PEStringBuilder Append(string value) { m_Builder.Append(value); return this; }

        public int Length => m_Builder.Length;

        public override string ToString() => m_Builder.ToString();
    }
}
