/*
 * Finds which system blocks of a controller target the program uses by asking the program cross
 * reference about each block in the target's system blocks folder. GetSystemLibraryObjects finds
 * that folder through the target info, and CollectUsedBlocks walks it and its subfolders. For each
 * block, CollectUsedBlocks calls GetUsingBlocks, so the same cross-reference query answers both
 * "is it used" and "by whom". No state is kept between calls apart from the three injected
 * services.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.DependencyStructures;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.Lang.ProgUnit.CrossReference
{
    /// <summary>
    /// Finds the used system blocks of a target through the program's cross reference: a system block is used where a
    /// block of the program uses it.
    /// </summary>
    internal class SystemBlockUsageInfo : ISystemBlockUsageInfo
    {
        private readonly IIdentManagerProgramXRef m_ProgramXRef;
        private readonly IIecplFacade m_IecplAccessor;
        private readonly ICoreExtensionFacade m_CoreExtensionAccessor;

        /// <summary>
        /// All three services are required: a null argument throws ArgumentNullException here
        /// rather than failing later inside a query.
        /// </summary>
        public SystemBlockUsageInfo(IIdentManagerProgramXRef programXRef, IIecplFacade iecplAccessor, ICoreExtensionFacade coreExtensionAccessor)
        {
            m_ProgramXRef = programXRef ?? throw new ArgumentNullException(nameof(programXRef));
            m_IecplAccessor = iecplAccessor ?? throw new ArgumentNullException(nameof(iecplAccessor));
            m_CoreExtensionAccessor = coreExtensionAccessor ?? throw new ArgumentNullException(nameof(coreExtensionAccessor));
        }

        public IList<ICoreObject> GetSystemLibraryObjects(ICoreObject controllerTarget)
        {
            if (controllerTarget == null)
            {
                throw new ArgumentNullException(nameof(controllerTarget));
            }
            var result = new List<ICoreObject>();
            // If the target has no target info, or the target info has no system blocks folder,
            // the walk is skipped and an empty list is returned instead of an exception.
            ICoreObject systemBlocksFolder = m_IecplAccessor.GetTargetInfo(controllerTarget)?.GetFolder(SplFolder.SystemBlocksFolder);
            if (systemBlocksFolder != null)
            {
                CollectUsedBlocks(systemBlocksFolder, result);
            }
            return result;
        }

        public IEnumerable<ICoreObject> GetUsingBlocks(ICoreObject systemElement)
        {
            if (systemElement == null)
            {
                throw new ArgumentNullException(nameof(systemElement));
            }
            // A null answer from the cross reference becomes an empty sequence, so callers such as
            // CollectUsedBlocks can call Any() without a null check.
            return m_ProgramXRef.DetermineUsagesOfBlock(systemElement) ?? Enumerable.Empty<ICoreObject>();
        }

        /// <summary>The used blocks of the folder and of its subfolders, folder by folder in their order.</summary>
        private void CollectUsedBlocks(ICoreObject folder, List<ICoreObject> usedBlocks)
        {
            // The using block disposes the linked-object collection even when a recursive call or
            // a usage query throws partway through the folder.
            using (ICoreObjectCollection elements = folder.GetLinkedObjects(FolderData.AggregatedElements))
            {
                foreach (ICoreObject element in elements)
                {
                    // A subfolder is walked depth-first in its place, so its blocks keep their
                    // position among their siblings. For example, folder [A, Sub[B], C] with all
                    // blocks used gives A, B, C.
                    if (element.IsTypeOf(FolderData.FullName))
                    {
                        CollectUsedBlocks(element, usedBlocks);
                    }
                    else if (GetUsingBlocks(element).Any())
                    {
                        // A block enters the result only when the cross reference reports at least
                        // one using block for it.
                        usedBlocks.Add(element);
                    }
                }
            }
        }
    }
}
