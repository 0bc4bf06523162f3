namespace Siemens.Welrator.HwConfiguration.CommonInterface
{
    /// <summary>
    /// A property container of a common-command grid: the owner that its rows and property adapters
    /// are created for.
    /// </summary>
    public interface IHwcnCommonCommandPropertyContainer
    {
    }
}
