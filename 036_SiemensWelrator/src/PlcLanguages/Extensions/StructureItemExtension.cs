using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.Lang.Common.BlockInterface;
using AccessPath = Siemens.Welrator.PlcLanguages.Public.BlockInterface.AccessPath;
using IStructureItemIndexed = Siemens.Automation.DomainServices.StructureProvider.TypeSystem.IStructureItemIndexed;

namespace Siemens.Welrator.PlcLanguages.Extensions
{
    /// <summary>
    /// Provides a method to create an ident for an <see cref="IStructureItem"/> without knowing wether it is a member or a tag.
    /// </summary>
    public static class StructureItemExtension
    {
        /// <summary>
        /// Creates an ident object based on the <paramref name="item"/> either if it is a <see cref="IMember"/> or a <see cref="IBLTag"/>.
        /// </summary>
        /// <param name="item">The <see cref="IStructureItem"/> the <see cref="IIdent"/> is created for.</param>
        /// <param name="identManager">An <see cref="IIdentManager"/> to create the <see cref="IIdent"/> from.</param>
        /// <param name="location">The location of the storage.</param>
        /// <returns>A new created <see cref="IIdent"/> that matches the type of the <paramref name="item"/>.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if the <paramref name="identManager"/> is null.</exception>
        public static IIdent CreateIdent(this IStructureItem item, IIdentManager identManager, CrossRefLocation? location)
        {
            if (identManager == null)
            {
                throw new System.ArgumentNullException(nameof(identManager));
            }

            // Member is tried before tag, so an item that provides both services gets a storage
            // ident.
            IMember member = item.GetService<IMember>();
            if (member != null)
            {
                return identManager.IdentFactory.CreateSimaticStorage(location, member);
            }

            IBLTag tag = item.GetService<IBLTag>();
            if (tag != null)
            {
                return identManager.IdentFactory.CreateTagIdent(location, tag);
            }

            // Items that are neither member nor tag yield null rather than an exception. A null
            // item throws NullReferenceException at the first GetService call.
            return null;
        }

        /// <summary>
        /// Create an <see cref="AccessPath"/> for <see paramref="structureItem"/> by traversing the <see cref="IStructureItem"/>
        /// and collecting all name and indices.
        /// </summary>
        /// <remarks>
        /// This methods considers arrays within structures by omiting <see cref="TypeCode.Array"/> <see cref="IStructureItem.DataType"/>,
        /// since they do not constitute an own <see cref="AccessPathPart"/>.
        /// </remarks>
        /// <param name="structureItem">The <see cref="IStructureItem"/> that serves as the starting point.</param>
        /// <returns>The <see cref="AccessPath"/> for <see paramref="structureItem"/>.</returns>
        internal static AccessPath GetAccessPath(this IStructureItem structureItem)
        {
            IList<AccessPathPart> parts = new List<AccessPathPart>();

            // Parts are collected from the leaf up to the root and reversed at the end, so the
            // path reads root-first. For example, leaf "x" under "s" gives the path s, x.
            while (structureItem != null)
            {
                parts.Add(structureItem.GetAccessPathPart());
                structureItem = structureItem.GetParent();
            }

            return new AccessPath(parts.Reverse());
        }

        private static AccessPathPart GetAccessPathPart(this IStructureItem structureItem)
        {
            int[] partIndices = structureItem.GetPartIndices();
            // An indexed element takes its array's name together with its indices. Because
            // GetParent then skips the array item, the array name appears only once, for example
            // "a[2]" rather than "a" followed by "[2]".
            return new AccessPathPart(partIndices == null ? structureItem.Name : structureItem.Parent.Name, partIndices);
        }

        private static int[] GetPartIndices(this IStructureItem structureItem)
        {
            IStructureItemIndexed structureItemIndexed = (IStructureItemIndexed)structureItem.GetService(typeof(IStructureItemIndexed));
            if (structureItemIndexed == null)
            {
                return null;
            }

            IReadOnlyList<int> indices = structureItemIndexed.Indices;
            // Null indices mean the item is treated as named, not indexed. An empty list gives an
            // empty index array and still takes the parent's name.
            return indices?.ToArray();
        }

        private static IStructureItem GetParent(this IStructureItem structureItem)
        {
            IStructureItem parent = structureItem.Parent;

            // Only one array level is skipped. The array's own item contributes no part of its
            // own, because its name is already used by the indexed child.
            if (parent?.DataType != null && parent.DataType.IsArray)
            {
                parent = parent.Parent;
            }

            return parent;
        }
    }
}
