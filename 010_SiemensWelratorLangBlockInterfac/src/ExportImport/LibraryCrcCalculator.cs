/*
 * Computes an interface checksum for a declaration with a CRC32 calculator, so that a library and
 * a generated block can be compared. The block or datatype memory sizes go in first. After them
 * come the name, type name and standard offset of every member yielded by a recursive walk over a
 * structural view. On Plus PLCs the optimized offset of each non-volatile member is added as well.
 * The result depends on the order of the Compute calls, so changing that order or the fields
 * hashed changes every CRC.
 */
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Toolbox.Algoritm.CRC32;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;

namespace Siemens.Welrator.Lang.BlockInterface.ExportImport
{
    /// <summary>
    /// Provides a functionality for calculating Interface CRC of Symbols (comparison between Plus-Library and generated blocks on target system).
    /// </summary>
    internal static class LibraryCrcCalculator
    {
        /// <summary>
        /// Calculation of an interface CRC, for compare with Plus-library
        /// (ConvertToLibrary or UpdateLibrary from Symbols) - typically at the beginning of Block verifying
        /// </summary>
        public static uint GetInterfaceCRC(IDeclaration decl)
        {
            // The view elements requested decide which members the recursive walk below yields and
            // therefore enter the CRC.
            var view = decl.CreateStructuralView(ViewElements.Plc | ViewElements.Block | ViewElements.Text | ViewElements.MemberRoots);
            var writer = new Calculator();

            // Sizes are hashed before any member, and this order is part of the checksum.
            ProcessBlockSizes(writer, view.BlockMemoryLayout);

            var plus = decl.IsPlusPLC;
            foreach (var member in MemberUtilities.RecursiveAll(view))
                ProcessLine(writer, member.GetLine(), plus);

            return writer.CRC;
        }

        private static void ProcessBlockSizes(Calculator writer, IBlockMemoryLayout blockMemoryLayout)
        {
            // A datatype layout takes precedence, and its early return keeps block sizes out; if
            // neither layout is present, no sizes are hashed.
            if (blockMemoryLayout.Datatype != null)
            {
                var ly = blockMemoryLayout.Datatype;
                writer.Compute((uint)ly.TComSize);
                writer.Compute((uint)ly.GetSize(MemoryLayoutKind.Public).PaddedBitSize);
                return;
            }

            // DB
            if (blockMemoryLayout.Block != null)
            {
                var ly = blockMemoryLayout.Block;
                writer.Compute((uint)ly.ClassicAreaSize);
                writer.Compute((uint)ly.RetainAreaSize);
                writer.Compute((uint)ly.VolatileAreaSize);
                writer.Compute((uint)ly.TComSize);
            }
        }

        private static void ProcessLine(Calculator writer, ILine line, bool isPlusPlc)
        {
            writer.Compute(line.Name);
            writer.Compute(line.TypeName);
            writer.Compute((uint)line.StandardOffset);

            // The optimized offset is included only on Plus PLCs and only for members whose
            // remanence is not Volatile.
            if (isPlusPlc && line.Remanence != ParameterArea.Volatile)
                writer.Compute((uint)line.OptimizedOffset);
        }
    }
}
