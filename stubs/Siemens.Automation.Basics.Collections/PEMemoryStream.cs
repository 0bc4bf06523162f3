// Stands in for the host framework's Siemens.Automation.Basics.Collections class PEMemoryStream, as the PLC languages name it:
// a memory stream (the framework's pooled one); the stand-in is the runtime's memory stream.
namespace Siemens.Automation.Basics.Collections
{
    public class PEMemoryStream : System.IO.MemoryStream
    {
        public PEMemoryStream()
        {
        }

        public PEMemoryStream(int capacity)
            : base(capacity)
        {
        }

        public PEMemoryStream(byte[] buffer)
            : base(buffer)
        {
        }

        public PEMemoryStream(byte[] buffer, int index, int count)
            : base(buffer, index, count)
        {
        }

        public PEMemoryStream(byte[] buffer, int index, int count, bool writable)
            : base(buffer, index, count, writable)
        {
        }
    }
}
