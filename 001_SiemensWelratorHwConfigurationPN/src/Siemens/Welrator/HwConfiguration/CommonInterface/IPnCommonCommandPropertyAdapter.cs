namespace Siemens.Welrator.HwConfiguration.CommonInterface
{
    public interface IPnCommonCommandPropertyAdapter
    {
    }
}
