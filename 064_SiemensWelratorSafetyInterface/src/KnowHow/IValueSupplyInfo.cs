namespace Siemens.Welrator.Safety.Interface.KnowHow
{
    /// <summary>
    /// How a propagated control target is supplied with values: its value supply sources.
    /// </summary>
    public interface IValueSupplyInfo : ISupplyInfoBase<IValueSupplySource, FailsafeLibraryPlusBlockParamType>
    {
    }
}
