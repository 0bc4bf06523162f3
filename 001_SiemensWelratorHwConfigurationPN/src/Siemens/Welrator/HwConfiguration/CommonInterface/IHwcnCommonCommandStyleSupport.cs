namespace Siemens.Welrator.HwConfiguration.CommonInterface
{
    /// <summary>How a property of a common-command view is shown (a service of its adapter).</summary>
    public interface IHwcnCommonCommandStyleSupport
    {
        HwcnCommonCommandStyles Style { get; }
    }
}
