using System.Collections.Generic;

namespace Siemens.Welrator.FPlus.FEngine.Interface.Model
{
    /// <summary>
    /// Byte array of the F-engine model (older model); the data type converter copies it into the safety model's.
    /// </summary>
    public sealed class ArrayOfUnsignedBytes : List<byte>
    {
    }
}
