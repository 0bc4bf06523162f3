namespace Siemens.Welrator.HwConfiguration.CommonInterface
{
    public interface IHwcnCommonCommandPropertyAdapter
    {
    }
}
