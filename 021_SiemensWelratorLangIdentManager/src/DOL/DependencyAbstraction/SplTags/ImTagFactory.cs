using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Common.Toolbox;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.Interfaces;
using Siemens.Welrator.Lang.Tags.DOLExternal;
using Siemens.Welrator.Lang.Tags.DOLExternal.Navigation;
using Siemens.Welrator.Lang.Tags.DOLExternal.Tag;
using Siemens.Welrator.Lang.Tags.LegacySupport;
using Siemens.Welrator.PlcLanguages.Extensions;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections.Generic;
using ITagService = Siemens.Welrator.Lang.Tags.DOLExternal.ITagService;

namespace Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.SplTags
{
    /// <summary>
    /// This class is a factory for IImTag Tags.
    /// </summary>
    internal static class ImTagFactory
    {
        /// <summary>
        /// Gets an IImTag.
        /// </summary>
        /// <param name="tagObj">The CoreObject representing the Tag for which an IImTag is wanted.</param>
        /// <param name="splTagService">The SPL Tagservice.</param>
        /// <returns>The IImTag representing this Tag.</returns>
        /// <exception cref="ArgumentNullException">If argument is null.</exception>
        public static IImTag GetImTag(ICoreObject tagObj, ITagService splTagService)
        {
            if (tagObj == null)
            {
                throw new ArgumentNullException(nameof(tagObj));
            }

            // The null check happens here, so GetImTagInternal can read the name from tagObj
            // without checking again.
            return GetImTagInternal(tagObj, splTagService);
        }

        /// <summary>
        /// Gets an IImTag.
        /// </summary>
        /// <param name="tagObj">The BLTag representing the Tag for which an IImTag is wanted.</param>
        /// <param name="splTagService">The SPL Tagservice.</param>
        /// <returns>The IImTag representing this Tag.</returns>
        /// <exception cref="ArgumentNullException">If argument is null.</exception>
        public static IImTag GetImTag(IBLTag tagObj, ITagService splTagService)
        {
            if (tagObj == null)
            {
                throw new ArgumentNullException(nameof(tagObj));
            }

            // Return new ImTagUsingITag if the tag is a child of a root tag, else continue with the old behavior
            if (tagObj.IsTagChildOfRootTag())
            {
                IStructureItem structureItem = tagObj.GetService<IStructureItem>();
                // The structure item gives the path from the root tag down to this child,
                // including the array indices at each level.
                return new ImTagUsingITag(splTagService.GetTag(GetTagPathElement(structureItem)));
            }

            // Any tag that is not a child of a root tag takes the same path as the ICoreObject
            // overload.
            return GetImTagInternal(tagObj.GetCoreObject(), splTagService);
        }

        /// <summary>
        /// Gets an IImTag.
        /// </summary>
        /// <param name="tag">The ITag representing the Tag for which an IImTag is wanted.</param>
        /// <returns>The IImTag representing this Tag.</returns>
        public static IImTag GetImTag(ITag tag)
        {
            // ImTagUsingITag throws ArgumentNullException when tag is null.
            return new ImTagUsingITag(tag);
        }

        private static IList<TagPathElement> GetTagPathElement(IStructureItem structureItem)
        {
            // Each path part becomes a TagPathElement that holds the element name and its indices.
            return TagConversionSupport.GetAccessPathFromStructureItem(structureItem, (name, indices) => new TagPathElement(name, indices));
        }

        private static IImTag GetImTagInternal(ICoreObject tagObj, ITagService splTagService)
        {
            // If the core object cannot be resolved to an ITag, the caller gets a name-only
            // placeholder instead of null.
            ITag tag = CoreObjectResolver.ToTag(tagObj, splTagService);
            if (tag != null)
            {
                IImTag imTag = new ImTagUsingITag(tag);
                return imTag;
            }
            else
            {
                // The placeholder keeps tagObj, so its Kind, ModifiedTime and validity still come
                // from that object.
                return ImTagUsingName.Create(tagObj.GetCoreAttributes().Name, tagObj);
            }
        }

    }
}
