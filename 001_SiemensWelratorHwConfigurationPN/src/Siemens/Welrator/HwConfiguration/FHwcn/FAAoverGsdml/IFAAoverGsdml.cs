namespace Siemens.Welrator.HwConfiguration.FHwcn.FAAoverGsdml
{
    public interface IFAAoverGsdml
    {
    }
}
