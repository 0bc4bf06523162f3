/*
 * Builds Filter objects, one criterion each, which the filterable tag and constant collections
 * accept through FilterBy; ITagService.GetFilterFactory hands the factory out. Type is overloaded
 * for a type name string or an ISplSwType.
 */
namespace Siemens.Welrator.Lang.Tags.DOLExternal
{
    using System.Collections.Generic;

    using Siemens.Welrator.Lang.Tags.DOLExternal.Navigation.Filters;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

    public interface IFilterFactory
    {
        Filter Address(IList<string> addresses);

        Filter Area(Address.TagAddressArea tagAddressArea);

        Filter Name(string name);

        Filter NameContains(string str);
        
        /// <summary>
        /// Called with no argument, the filter selects system-defined entries.
        /// </summary>
        Filter IsSystemDefined(bool isSystemDefined = true);

        Filter Number(IList<string> numbers);

        Filter StartAddress(IList<string> addresses);

        Filter Type(string type);

        Filter Type(ISplSwType type);
        
        Filter TagIsUsed();

        Filter TagTableName(string name);
    }
}
