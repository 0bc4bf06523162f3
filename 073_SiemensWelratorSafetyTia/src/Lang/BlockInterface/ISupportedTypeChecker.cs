/*
 * Declares one check of whether a given type is a supported data type for a fail-safe UDT.
 */
namespace Siemens.Welrator.Safety.Tia.Lang.BlockInterface
{
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.KnowHow;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.Internal;

    public interface ISupportedTypeChecker
    {
        bool IsFailsafeUdtSupportedDataType(ISupportedType checkType);
    }
}
