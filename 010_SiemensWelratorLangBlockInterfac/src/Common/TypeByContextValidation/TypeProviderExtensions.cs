using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.BlockInterface.Common.TypeByContextValidation
{
    /// <summary>
    /// The type list of a type provider in the form its editors ask for it: whether UDT is added, and
    /// whether the type is for an array.
    /// </summary>
    internal static class TypeProviderExtensions
    {
        public static IEnumerable<TypeClass> GetValidTypeList(this ITypeProvider typeProvider, Section section, bool isNested, bool addUDT, bool isArray, bool isRefTo)
        {
            return typeProvider.GetValidTypeList(section, isNested, addUDT, isArray, isRefTo);
        }
    }
}
