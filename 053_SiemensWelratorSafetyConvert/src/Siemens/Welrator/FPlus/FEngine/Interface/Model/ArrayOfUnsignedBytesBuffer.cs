using System.Collections.Generic;

namespace Siemens.Welrator.FPlus.FEngine.Interface.Model
{
    /// <summary>
    /// Byte buffer of the F-engine model (older model); the data type converter copies it into the safety model's.
    /// </summary>
    public class ArrayOfUnsignedBytesBuffer : List<byte>
    {
    }
}
