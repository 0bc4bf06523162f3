namespace Siemens.Welrator.Safety.UI.DataBinding.FastCommissioningMode
{
    public interface IReadOnlyStateProvider
    {
    }
}
