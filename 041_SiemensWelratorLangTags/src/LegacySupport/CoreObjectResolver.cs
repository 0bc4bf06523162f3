using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Tags.DOLExternal;
using Siemens.Welrator.Lang.Tags.DOLExternal.GlobalConst;
using Siemens.Welrator.Lang.Tags.DOLExternal.Tag;
using Siemens.Welrator.Lang.Tags.DOLExternal.TagTable;

namespace Siemens.Welrator.Lang.Tags.LegacySupport
{
    /// <summary>
    /// Methods for working with CoreObjects. 
    /// </summary>
    public static class CoreObjectResolver
    {
        /// <summary>
        /// Gets the core object.
        /// </summary>
        /// <param name="toConvert">The object to be converted.</param>
        /// <returns>Resolved core object.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="toConvert"/> is <c>null</c>.</exception>
        public static ICoreObject ToCoreObject(this Object toConvert)
        {
            if (toConvert == null)
            {
                throw new ArgumentNullException(nameof(toConvert));
            }

            // A direct ICoreObject wins over the provider path, so an object that is both is
            // returned as itself and its provider property is never read.
            ICoreObject coreObject = toConvert as ICoreObject;
            if (coreObject == null)
            {
                ICoreObjectProvider provider = toConvert as ICoreObjectProvider;
                // A type that is neither an ICoreObject nor a provider yields null here and falls
                // through to the exception below, as does a provider whose CoreObject is null.
                coreObject = provider?.CoreObject;
            }

            // Both a foreign type and a provider holding no object end here, so callers get one
            // error for either case rather than a null.
            if (coreObject == null)
            {
                throw new InvalidOperationException($"The type \"{toConvert.GetType().FullName}\" does not support the resolve of ICoreObject.");
            }

            return coreObject;
        }

        /// <summary>
        /// Obtains a tag from the passed <paramref name="tagCoreObject"/>.
        /// </summary>
        /// <param name="tagCoreObject"></param>
        /// <param name="tagService"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="tagCoreObject"/> is <c>null</c>.<br/>
        /// -or-<br/>
        /// <paramref name="tagService"/> is <c>null</c>.
        /// </exception>
        public static ITag ToTag(ICoreObject tagCoreObject, ITagService tagService)
        {
            if (tagCoreObject == null)
            {
                throw new ArgumentNullException(nameof(tagCoreObject));
            }
            if (tagService == null)
            {
                throw new ArgumentNullException(nameof(tagService));
            }

            // If the service does not also implement IDoNotUseTagService the result is null
            // instead of an exception; callers must check the returned tag for null.
            return (tagService as IDoNotUseTagService)?.ObtainTag(
                new ObjectContainer(tagCoreObject)
            );
        }

        /// <summary>
        /// Obtains a global constant from the passed <paramref name="constantCoreObject"/>.
        /// </summary>
        /// <param name="constantCoreObject"></param>
        /// <param name="tagService"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="constantCoreObject"/> is <c>null</c>.<br/>
        /// -or-<br/>
        /// <paramref name="tagService"/> is <c>null</c>.
        /// </exception>
        public static IGlobalConstant ToGlobalConstant(this ICoreObject constantCoreObject, ITagService tagService)
        {
            if (constantCoreObject == null)
            {
                throw new ArgumentNullException(nameof(constantCoreObject));
            }
            if (tagService == null)
            {
                throw new ArgumentNullException(nameof(tagService));
            }

            // As with ToTag, a service without IDoNotUseTagService yields null, not an exception.
            var constant = (tagService as IDoNotUseTagService)?.ObtainGlobalConstant(
                new ObjectContainer(constantCoreObject)
            );
            return constant;
        }

        /// <summary>
        /// Obtains a tag-table from the passed <paramref name="tagTableCoreObject"/>.
        /// </summary>
        /// <param name="tagTableCoreObject"></param>
        /// <param name="tagService"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="tagTableCoreObject"/> is <c>null</c>.<br/>
        /// -or-<br/>
        /// <paramref name="tagService"/> is <c>null</c>.
        /// </exception>
        public static ITagTable ToTagTable(ICoreObject tagTableCoreObject, ITagService tagService)
        {
            if (tagTableCoreObject == null)
            {
                throw new ArgumentNullException(nameof(tagTableCoreObject));
            }
            if (tagService == null)
            {
                throw new ArgumentNullException(nameof(tagService));
            }

            // A service without IDoNotUseTagService yields null rather than throwing.
            return (tagService as IDoNotUseTagService)?.ObtainTagTable(
                new ObjectContainer(tagTableCoreObject)
            );
        }

        /// <summary>
        /// Gets the index of a <see cref="ITag"/> in a collection of <see cref="ICoreObject"/>s.
        /// </summary>
        /// <param name="coreObjects">The list of <see cref="ICoreObject"/>s</param>.
        /// <param name="tag">The <see cref="ITag"/> to get the index for.</param>
        /// <returns>the index or -1, if the object is not contained in<br/>
        /// the list of <see cref="ICoreObject"/>s.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="coreObjects"/> is <c>null</c>.<br/>
        /// -or-<br/>
        /// <paramref name="tag"/> is <c>null</c>.<br/>
        /// </exception>
        public static int GetIndex(IList<ICoreObject> coreObjects, ITag tag)
        {
            if (coreObjects == null)
            {
                throw new ArgumentNullException(nameof(coreObjects));
            }
            if (tag == null)
            {
                throw new ArgumentNullException(nameof(tag));
            }

            // ToCoreObject throws InvalidOperationException when the tag cannot supply a core
            // object, so this method can throw more than the documented ArgumentNullException.
            ObjectId id = CoreObjectResolver.ToCoreObject(tag).Id;
            int idx = -1;
            for (int i = 0; i < coreObjects.Count; i++)
            {
                // The null-conditional lets null entries in the list be skipped instead of
                // throwing; the comparison is by ObjectId, not by reference.
                if (id.Equals(coreObjects[i]?.Id))
                {
                    // Only the first match counts, so with duplicate ids the lowest index is
                    // returned.
                    idx = i;
                    break;
                }
            }

            return idx;
        }

        /// <summary>
        /// Gets the index of a <see cref="IGlobalConstant"/> in a collection of <see cref="ICoreObject"/>s.
        /// </summary>
        /// <param name="coreObjects">The list of <see cref="ICoreObject"/>s</param>.
        /// <param name="globalConstant">The <see cref="IGlobalConstant"/> to get the index for.</param>
        /// <returns>the index or -1, if the object is not contained in<br/>
        /// the list of <see cref="ICoreObject"/>s.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="coreObjects"/> is <c>null</c>.<br/>
        /// -or-<br/>
        /// <paramref name="globalConstant"/> is <c>null</c>.<br/>
        /// </exception>
        public static int GetIndex(IList<ICoreObject> coreObjects, IGlobalConstant globalConstant)
        {
            if (coreObjects == null)
            {
                throw new ArgumentNullException(nameof(coreObjects));
            }
            if (globalConstant == null)
            {
                throw new ArgumentNullException(nameof(globalConstant));
            }

            ObjectId id = CoreObjectResolver.ToCoreObject(globalConstant).Id;
            int idx = -1;
            for (int i = 0; i < coreObjects.Count; i++)
            {
                // Same rule as the tag overload: null entries are skipped and the first matching
                // id wins.
                if (id.Equals(coreObjects[i]?.Id))
                {
                    idx = i;
                    break;
                }
            }

            return idx;
        }

        /// <summary>
        /// Gets the index of a <see cref="ITagTable"/> in a collection of <see cref="ICoreObject"/>s.
        /// </summary>
        /// <param name="coreObjects">The list of <see cref="ICoreObject"/>s</param>.
        /// <param name="tagTable">The <see cref="ITagTable"/> to get the index for.</param>
        /// <returns>the index or -1, if the object is not contained in<br/>
        /// the list of <see cref="ICoreObject"/>s.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="coreObjects"/> is <c>null</c>.<br/>
        /// -or-<br/>
        /// <paramref name="tagTable"/> is <c>null</c>.<br/>
        /// </exception>
        public static int GetIndex(IList<ICoreObject> coreObjects, ITagTable tagTable)
        {
            if (coreObjects == null)
            {
                throw new ArgumentNullException(nameof(coreObjects));
            }
            if (tagTable == null)
            {
                throw new ArgumentNullException(nameof(tagTable));
            }

            ObjectId id = CoreObjectResolver.ToCoreObject(tagTable).Id;
            int idx = -1;
            for (int i = 0; i < coreObjects.Count; i++)
            {
                // Same rule as the tag overload: null entries are skipped and the first matching
                // id wins.
                if (id.Equals(coreObjects[i]?.Id))
                {
                    idx = i;
                    break;
                }
            }

            return idx;
        }

        /// <summary>
        /// Gets the core objects.
        /// </summary>
        /// <param name="toConvert">The object to be converted.</param>
        /// <returns>Resolved core object.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="toConvert"/> is <c>null</c>.</exception>
        internal static IEnumerable<ICoreObject> ToCoreObjects(Object toConvert)
        {

            if (toConvert == null)
            {
                throw new ArgumentNullException(nameof(toConvert));
            }

            ICoreObject coreObject = toConvert as ICoreObject;
            // A single core object is wrapped as a one-element sequence, so callers can treat both
            // cases alike.
            IEnumerable<ICoreObject> coreObjects = coreObject != null
                ? Enumerable.Repeat(coreObject, 1)
                : (toConvert as ICoreObjectProvider)?.CoreObjects;

            // Reached for types that are neither an object nor a provider, and for providers whose
            // CoreObjects is null.
            if (coreObjects == null)
            {
                throw new InvalidOperationException($"The type \"{toConvert.GetType().FullName}\" does not support the resolve of ICoreObjects.");
            }

            return coreObjects;
        }
    }
}
