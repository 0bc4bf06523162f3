/*
 * Contract for testing whether a member's type data, as an array or not, is supported for a check
 * type, with an error report returned through an out parameter on each call.
 */
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.Public.BlockAttributes;

namespace Siemens.Welrator.Safety.Interface.KnowHow
{
    public interface IInterfaceTypeSupplier 
    {
        Section CurrentWorkingSection { get; set; }
        /// <summary>
        /// The only overload that takes no Section argument.
        /// </summary>
        bool IsSupported(ITypeData memberTypeInfo, bool isArray, TypeClass checkType, out IErrorReport clientInfo);
        bool IsSupported(ITypeData memberTypeInfo, bool isArray, ISupportedType checkType, Section section, out IErrorReport clientInfo);
        bool IsSupported(ITypeData memberTypeInfo, bool isArray, TypeClass checkType, Section section, out IErrorReport clientInfo);
    }
}
