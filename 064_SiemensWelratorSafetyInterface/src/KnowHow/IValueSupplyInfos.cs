/*
 * Adds no members; it only fixes the type arguments of ISupplyInfosBase to value supply infos,
 * sources and block parameter types.
 */
namespace Siemens.Welrator.Safety.Interface.KnowHow
{
    public interface IValueSupplyInfos : ISupplyInfosBase<IValueSupplyInfo, IValueSupplySource, FailsafeLibraryPlusBlockParamType>
    {
    }
}
