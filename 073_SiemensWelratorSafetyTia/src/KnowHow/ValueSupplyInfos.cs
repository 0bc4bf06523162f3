using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Tia.KnowHow
{
    /// <summary>
    /// Describes supplying for propagated control targets.
    /// </summary>
    internal class ValueSupplyInfos : SupplyInfosBase<IValueSupplyInfo, IValueSupplySource, FailsafeLibraryPlusBlockParamType>, IValueSupplyInfos
    {
    }
}
