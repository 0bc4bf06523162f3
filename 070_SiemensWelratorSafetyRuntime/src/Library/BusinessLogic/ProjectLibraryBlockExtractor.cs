/*
 * Checks its builder at construction and hands each library block extension to it to obtain the
 * block's library parent. Nothing is cached here, so repeated calls build again.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic
{
    internal class ProjectLibraryBlockExtractor : IProjectLibraryBlockExtractor
    {
        private readonly ILibraryParentBlockBuilder m_LibraryParentBlockBuilder;

        public ProjectLibraryBlockExtractor(ILibraryParentBlockBuilder libraryParentBlockBuilder)
        {
            if (libraryParentBlockBuilder == null)
            {
                throw new ArgumentNullException(nameof(libraryParentBlockBuilder));
            }

            m_LibraryParentBlockBuilder = libraryParentBlockBuilder;
        }

        public ILibraryParentBlock GetLibraryParent(IFBlockExtension fLibBlock)
        {
            return m_LibraryParentBlockBuilder.Build(fLibBlock);
        }
    }
}
