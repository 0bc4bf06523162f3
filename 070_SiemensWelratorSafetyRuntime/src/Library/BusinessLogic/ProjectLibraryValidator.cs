/*
 * Checks that the library blocks used in an F-CPU's failsafe program are at least as new as the
 * library know-how expects. Each public query rebuilds the invalid list from scratch. It selects
 * valid library-origin blocks other than those in the FSTEST role, builds their library parents,
 * and flags a block whose sub-minor version is below the known element's sub-minor version. Blocks
 * with no element info, or with no known sub-minor version, count as valid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic
{
    internal class ProjectLibraryValidator : IProjectLibraryValidator
    {
        /// <summary>
        /// Null until the first public query; each refresh replaces it with a new list, so a list
        /// returned earlier is not changed by later calls.
        /// </summary>
        private List<ILibraryParentBlock> m_InvalidBlocks;

        public ProjectLibraryValidator(
            IFCpu fCpu,
            ILibraryKnowHowPlus libraryKnowHowPlus,
            IProjectLibraryBlockExtractor libraryBlockExtractor)
        {
            if (fCpu == null)
            {
                throw new ArgumentNullException(nameof(fCpu));
            }

            if (libraryKnowHowPlus == null)
            {
                throw new ArgumentNullException(nameof(libraryKnowHowPlus));
            }

            if (libraryBlockExtractor == null)
            {
                throw new ArgumentNullException(nameof(libraryBlockExtractor));
            }

            FCpu = fCpu;
            LibraryKnowHowPlus = libraryKnowHowPlus;
            LibraryBlockExtractor = libraryBlockExtractor;
        }

        private IFCpu FCpu { get; }

        private ILibraryKnowHowPlus LibraryKnowHowPlus { get; }

        private IProjectLibraryBlockExtractor LibraryBlockExtractor { get; }

        public IEnumerable<ILibraryParentBlock> GetAllInvalidBlocks()
        {
            Refresh();
            return m_InvalidBlocks;
        }

        public bool AllUsedLibBlocksAreValid()
        {
            Refresh();
            return !m_InvalidBlocks.Any();
        }

        private void Refresh()
        {
            CheckBlocks();
        }

        private void CheckBlocks()
        {
            Init();
            CheckSubMinorVersion();
        }

        private void Init()
        {
            m_InvalidBlocks = new List<ILibraryParentBlock>();
        }

        private void CheckSubMinorVersion()
        {
            // The query is lazy: the filters and BuildList run during the foreach below, so each
            // refresh builds a new library parent for every matching block.
            var fLibBlocks = FCpu.FailsafeProgram.GetAllFBlocks().Where(t =>
                t.FBlockExtension.Origin == BlockOrigin.LIBRARY_BLOCK &&
                t.FBlockExtension.Role != BlockMainRole.FSTEST &&
                t.IsValid);
            var extractedlibraryParentBlocks = BuildList(fLibBlocks.Select(t => t.FBlockExtension));

            foreach (var block in extractedlibraryParentBlocks)
            {
                ILibElementInfo info = GetLibElementInfo(block.DerivedBlock);
                if (info != null)
                {
                    if (info.SubMinorVersion.HasValue)
                    {
                        if (!IsSubMinorVersionCompliant(block, info))
                        {
                            m_InvalidBlocks.Add(block);
                        }
                    }
                }
            }
        }

        private bool IsSubMinorVersionCompliant(ILibraryParentBlock block, ILibElementInfo info)
        {
            // Example: a block at sub-minor 2 with the known element at 3 gives 2 >= 3, which is
            // false, so the block is invalid; equal or higher passes. This is called only when
            // info.SubMinorVersion has a value.
            return block.SubMinorVersion >= info.SubMinorVersion;
        }

        private IEnumerable<ILibraryParentBlock> BuildList(IEnumerable<IFBlockExtension> fLibBlock)
        {
            return fLibBlock.Select(t => LibraryBlockExtractor.GetLibraryParent(t));
        }

        private ILibElementInfo GetLibElementInfo(IFBlockExtension derivedBlock)
        {
            // The bool result is not used; only the out value is returned. With the shown
            // extractor and builder, DerivedBlock is the extension already filtered above, so the
            // FSTEST flag evaluates to false here.
            LibraryKnowHowPlus.TryGetLibElementInfo(
                derivedBlock.FBlock,
                out ILibElementInfo libElementInfo,
                derivedBlock.Role == BlockMainRole.FSTEST);
            return libElementInfo;
        }
    }
}
