/*
 * Narrows the children of system blocks and program resources folders to the items cross-reference
 * should show. A standard folder resolver, created in the constructor, lists the raw children.
 * GetElements walks them once and copies into a new list only folders and those code or data
 * blocks that pass a block-type check; every other child is dropped.
 */
using System.Collections.Generic;

using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Meta.Extensions;
using Siemens.Automation.XRef;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.XRef.ExtensionContract.ContainerLogic;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.CrossReference.ContainerResolver
{
    [BrowsableTypeMapping("Siemens.Automation.DomainModel.FolderData.SystemBlocksFolder")]
    [BrowsableTypeMapping("Siemens.Automation.DomainModel.FolderData.ProgramResourcesFolder")]
    internal class SystemBlocksFolder_ContainerResolver : IContainerResolver
    {
        /// <summary>
        /// Assigned only in the constructor, so every call shares this one folder resolver.
        /// </summary>
        private IContainerResolver m_StandardFolderResolver;

        public SystemBlocksFolder_ContainerResolver()
        {
            this.m_StandardFolderResolver = Automation.XRef.ExtensionContract.ContainerLogic.CommonContainerResolver.CreateFolderResolver();
        }
        #region Implementation of IContainerResolver

        /// <summary>
        /// Method to get all child <see cref="Automation.Basics.Browsing.IBrowsable" /> objects of the provided <see cref="Automation.Basics.Browsing.IBrowsable" />.
        /// </summary>
        /// <param name="containerBrowsable">Browsable object whose children are fetched</param>
        /// <returns>Collection of <see cref="Automation.Basics.Browsing.IBrowsable" /> objects</returns>
        public IEnumerable<IBrowsable> GetElements(IBrowsable containerBrowsable)
        {
            // A fresh list per call, so callers never share or alter each other's results.
            IList<IBrowsable> forwardedItems = new List<IBrowsable>();

            foreach (IBrowsable item in this.m_StandardFolderResolver.GetElements(containerBrowsable))
            {
                // Children that are not ICoreObject, null entries included, become null here and
                // are left out of the result.
                ICoreObject coreObject = item as ICoreObject;

                if (coreObject is not null)
                {
                    // Code and data blocks are kept only when their source data can be read and
                    // the block type is neither SystemSubroutine (SFC) nor ProgramResource. Blocks
                    // without that attribute set are skipped.
                    if (coreObject.IsCodeBlockData() || coreObject.IsDataBlockData())
                    {
                        // The as-cast turns a result of any other type into null, and the null
                        // check below then drops the block.
                        IGeneralBlockSourceData generalBlockSourceData = coreObject.TryGetAttributeSet(typeof(IGeneralBlockSourceData)) as IGeneralBlockSourceData;

                        if (generalBlockSourceData is not null &&
                            generalBlockSourceData.BlockType != Siemens.Welrator.Lang.Model.Idents.BlockType.SFC &&
                            generalBlockSourceData.BlockType != Siemens.Welrator.Lang.Model.Idents.BlockType.ProgramResource)
                        {
                            // Example: a code block whose BlockType is SFC fails the second test
                            // and is skipped, while one with any other type besides
                            // ProgramResource is kept.
                            forwardedItems.Add(item);
                        }
                    }
                    else if (coreObject.IsFolder())
                    {
                        // Folders pass without any block-type check.
                        forwardedItems.Add(item);
                    }
                }
            }

            // Always a materialized list, never null; it is empty when no child qualifies.
            return forwardedItems;
        }

        #endregion Implementation of IContainerResolver
    }
}
