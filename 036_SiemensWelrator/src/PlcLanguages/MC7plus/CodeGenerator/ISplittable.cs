/*
 * Declares a Split step and a way to cut a whole byte array into parts.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.MC7plus.CodeGenerator
{
    public interface ISplittable
    {
        void Split();
        IEnumerable<byte[]> GetParts(byte[] whole);
    }
}
