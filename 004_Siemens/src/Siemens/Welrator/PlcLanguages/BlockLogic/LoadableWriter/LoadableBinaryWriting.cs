using System;
using System.IO;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Writes a compiled code block's loadable binary: the compiler fills one stream each for the
    /// MC7plus code, the optimize info, the open and the closed immediate long table, and the
    /// streams are stored in the block's loadable binary.
    /// </summary>
    internal static class LoadableBinaryWriting
    {
        /// <returns>false when the block has no plus loadable binary, or the writer or a store fails.</returns>
        internal static bool WriteLoadableBinary(this IIECPLPlusCodeBlockCompiler compiler, Func<Stream, Stream, Stream, Stream, bool> write)
        {
            var loadableBinary = compiler.CodeBlock.GetOrCreateLoadableBinary() as IPlusLoadableCodeBlockBinary;
            if (loadableBinary == null)
            {
                return false;
            }

            using (var binary = new MemoryStream())
            using (var optiInfo = new MemoryStream())
            using (var immLong = new MemoryStream())
            using (var closedImmLong = new MemoryStream())
            {
                if (!write(binary, optiInfo, immLong, closedImmLong))
                {
                    return false;
                }

                // An empty closed table is not stored: a zero-length closed table would read as an obscured one.
                byte[] closedImmLongTable = closedImmLong.Length == 0 ? null : closedImmLong.ToArray();
                return loadableBinary.SetCommonBinaryData(immLong.ToArray())
                    && loadableBinary.SetDependentBinaryData(binary.ToArray(), closedImmLongTable, optiInfo.ToArray(), null);
            }
        }
    }
}
