using System.Collections.Generic;
using Siemens.Welrator.Lang.Tags.DOLExternal.Address;
using Siemens.Welrator.Lang.Tags.DOLExternal.Navigation.Filters;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.Tags.DOLExternal.Navigation
{
    /// <summary>
    /// Default implementation of filter factory provides expected filters.
    /// </summary>
    internal class FilterFactory : IFilterFactory
    {
        #region implements IFilterFactory
        /// <summary>
        /// See <see cref="IFilterFactory.Address"/>
        /// </summary>
        public Filter Address(IList<string> addresses)
        {
            // The instance members only forward to the static factories, so both paths build
            // identical filters.
            return AddressFilter(addresses);
        }

        /// <summary>
        /// See <see cref="IFilterFactory.Area"/>
        /// </summary>
        public Filter Area(TagAddressArea tagAddressArea)
        {
            return AreaFilter(tagAddressArea);
        }
      
        /// <summary>
        /// See <see cref="IFilterFactory.IsSystemDefined"/>
        /// </summary>
        public Filter IsSystemDefined(bool isSystemDefined = true)
        {
            // The default of true matches only system-defined objects; pass false to match
            // user-defined ones.
            return IsSystemDefinedFilter(isSystemDefined);
        }

        /// <summary>
        /// See <see cref="IFilterFactory.Name"/>
        /// </summary>
        public Filter Name(string name)
        {
            // Exact match (StringFilterMode.Default); NameContains uses the same filter type in
            // Contains mode.
            return NameFilter(name);
        }
       
        /// <summary>
        /// See <see cref="IFilterFactory.NameContains"/>
        /// </summary>
        public Filter NameContains(string str)
        {
            return NameContainsFilter(str);
        }
        
        /// <summary>
        /// See <see cref="IFilterFactory.Number"/>
        /// </summary>
        public Filter Number(IList<string> numbers)
        {
            return NumberFilter(numbers);
        }

        /// <summary>
        /// See <see cref="IFilterFactory.StartAddress"/>
        /// </summary>
        public Filter StartAddress(IList<string> addresses)
        {
            return StartAddressFilter(addresses);
        }
        
        /// <summary>
        /// See <see cref="IFilterFactory.Type(string)"/>
        /// </summary>
        public Filter Type(string type)
        {
            // The string overload filters on the type name, while the ISplSwType overload filters
            // on the type object.
            return TypeNameFilter(type);
        }

        /// <summary>
        /// See <see cref="IFilterFactory.Type(ISplSwType)"/>
        /// </summary>
        public Filter Type(ISplSwType splSwType)
        {
            return TypeFilter(splSwType);
        }

        /// <summary>
        /// See <see cref="IFilterFactory.TagIsUsed"/>
        /// </summary>
        public Filter TagIsUsed()
        {
            return TagIsUsedFilter();
        }

        /// <summary>
        /// See <see cref="IFilterFactory.TagTableName"/>
        /// </summary>
        public Filter TagTableName(string name)
        {
            return TagTableNameFilter(name);
        }
        #endregion
        #region Public Static Methods

        /// <summary>
        /// Creates filter for objects with addresses that overlaps the given <paramref name="addresses"/>.
        /// </summary>
        public static Filter AddressFilter(IList<string> addresses)
        {
            // Matches objects whose addresses overlap the given ones, unlike StartAddressFilter,
            // which matches on the start address.
            return new AddressOverlapFilter(addresses);
        }

        /// <summary>
        /// Creates filter for objects at given address <paramref name="tagAddressArea"/>.
        /// </summary>
        public static Filter AreaFilter(TagAddressArea tagAddressArea)
        {
            return new AreaFilter(tagAddressArea);
        }

        /// <summary>
        /// Creates filter for objects that are system defined according to the given <paramref name="isSystemDefined"/> flag.
        /// </summary>
        public static Filter IsSystemDefinedFilter(bool isSystemDefined)
        {
            return new IsSystemDefinedFilter(isSystemDefined);
        }

        /// <summary>
        /// Creates filter for objects with the given <paramref name="name"/>.
        /// </summary>
        public static Filter NameFilter(string name)
        {
            // NameFilter rejects a null name, so this throws ArgumentNullException for null.
            return new NameFilter(name, StringFilterMode.Default);
        }

        /// <summary>
        /// Creates filter for objects with names that contain the given <paramref name="str"/>.
        /// </summary>
        public static Filter NameContainsFilter(string str)
        {
            // Contains mode of the same filter; null is rejected as well.
            return new NameFilter(str, StringFilterMode.Contains);
        }

        /// <summary>
        /// Creates filter for objects with numbers.
        /// </summary>
        public static Filter NumberFilter(IList<string> numbers)
        {
            // NumberFilter rejects a null list.
            return new NumberFilter(numbers);
        }

        /// <summary>
        /// Creates filter for objects with start addresses.
        /// </summary>
        public static Filter StartAddressFilter(IList<string> addresses)
        {
            // Matches on the start address only; a null list is rejected.
            return new StartAddressFilter(addresses);
        }

        /// <summary>
        /// Creates filter for objects with given type.
        /// </summary>
        /// <param name="type">The type to be searched for.</param>
        public static Filter TypeNameFilter(string type)
        {
            return new TypeNameFilter(type);
        }
        /// <summary>
        /// Creates filter for objects which are of the given type.
        /// </summary>
        /// <param name="type">The type to be searched for.</param>
        public static Filter TypeFilter(ISplSwType type)
        {
            return new TypeFilter(type);
        }

        /// <summary>
        /// Creates filter for objects which are used.
        /// </summary>
        public static Filter TagIsUsedFilter()
        {
            return new TagIsUsedFilter();
        }
        /// <summary>
        /// Creates filter for objects which belongs to tag table with name <paramref name="name"/>. 
        /// </summary>
        public static Filter TagTableNameFilter(string name)
        {
            // TagTableNameFilter does not check for null, so a null name is stored as given.
            return new TagTableNameFilter(name);
        }
        #endregion   
    }
}
