using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.BusinessLogic.AdapterFramework
{
    /// <summary>Byte blocks put together into one array.</summary>
    public static class ByteArrayExtensions
    {
        /// <summary>The blocks one after the other, in order (a missing block adds nothing).</summary>
        public static byte[] ToByteArray(this IEnumerable<byte[]> blocks)
        {
            return blocks == null ? new byte[0] : blocks.Where(block => block != null).SelectMany(block => block).ToArray();
        }
    }
}
