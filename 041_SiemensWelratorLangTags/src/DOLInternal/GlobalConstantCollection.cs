/*
 * Wraps a sequence of global constants and supports only enumeration and filtering by exact name;
 * every other filter and ordering throws NotSupportedException. FilterByName copies its matches
 * with ToList, so a filtered collection holds a fixed list. The outermost collection enumerates
 * the sequence it was given each time, so that sequence's current content is what is seen.
 */
namespace Siemens.Welrator.Lang.Tags.DOLInternal
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Welrator.Lang.Tags.DOLExternal.GlobalConst;
    using Siemens.Welrator.Lang.Tags.DOLExternal.Navigation;
    using Siemens.Welrator.Lang.Tags.DOLExternal.Navigation.Filters;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

    /// <summary>The global constants of a tag service; each filter gives a new collection of the constants that pass it.</summary>
    internal sealed class GlobalConstantCollection : IFilterableGlobalConstantCollection
    {
        private readonly IEnumerable<IGlobalConstant> m_Constants;

        public GlobalConstantCollection(IEnumerable<IGlobalConstant> constants)
        {
            // The sequence is kept as given, neither copied nor checked for null.
            m_Constants = constants;
        }

        /// <summary>The constants of the name, as the tags' name filter takes it.</summary>
        public IFilterableGlobalConstantCollection FilterByName(string globalConstantName)
        {
            if (globalConstantName == null)
            {
                throw new ArgumentNullException(nameof(globalConstantName));
            }

            // The comparison is ordinal and case-sensitive, so "Max" doesn't match "MAX".
            // Duplicates are all kept, and no match gives an empty collection.
            return new GlobalConstantCollection(m_Constants.Where(constant => constant.Name == globalConstantName).ToList());
        }

        /// <summary>
        /// Only filtering by exact name is supported here; the other filters and orderings below
        /// fail as well.
        /// </summary>
        public IFilterableGlobalConstantCollection FilterBy(Filter filter) => throw new NotSupportedException();

        public IFilterableGlobalConstantCollection FilterByIsSystemDefined(bool isSystemDefined) => throw new NotSupportedException();

        public IFilterableGlobalConstantCollection FilterByNameContains(string str) => throw new NotSupportedException();

        public IFilterableGlobalConstantCollection FilterByTableName(string name) => throw new NotSupportedException();

        public IFilterableGlobalConstantCollection FilterByType(string type) => throw new NotSupportedException();

        public IFilterableGlobalConstantCollection FilterByType(ISplSwType type) => throw new NotSupportedException();

        public IFilterableGlobalConstantCollection OrderBy(GlobalConstantAspect aspect, bool ascending = true, OrderType orderType = OrderType.Default) => throw new NotSupportedException();

        public IFilterableGlobalConstantCollection OrderThenBy(GlobalConstantAspect aspect, bool ascending = true, OrderType orderType = OrderType.Default) => throw new NotSupportedException();

        /// <summary>
        /// Each enumeration walks the stored sequence anew.
        /// </summary>
        public IEnumerator<IGlobalConstant> GetEnumerator() => m_Constants.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
