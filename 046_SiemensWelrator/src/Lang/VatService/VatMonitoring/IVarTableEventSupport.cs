namespace Siemens.Welrator.Lang.VatService.VatMonitoring
{
    /// <summary>
    /// The var table event support, as its users call it.
    /// </summary>
    public interface IVarTableEventSupport
    {
    }
}
