// Stand-in for the host framework: Siemens.Automation.Basics.IO.PEStringBuilderWriter, a text writer
// that appends what is written to a PEStringBuilder (as StringWriter does to a StringBuilder).
using System.IO;
using System.Text;

namespace Siemens.Automation.Basics.IO
{
    public class PEStringBuilderWriter : TextWriter
    {
        readonly PEStringBuilder m_Builder;

        public PEStringBuilderWriter(PEStringBuilder builder)
        {
            m_Builder = builder;
        }

        public override Encoding Encoding => Encoding.Unicode;

        public override void Write(char value) => m_Builder.Append(value.ToString());

        public override void Write(string value) => m_Builder.Append(value);

        public override string ToString() => m_Builder.ToString();
    }
}
