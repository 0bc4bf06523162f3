namespace Siemens.Welrator.HwConfiguration.CommonInterface
{
    /// <summary>
    /// The support a property adapter offers (as a service of the adapter) for running the actions of common commands;
    /// adapters take it back when they are disposed.
    /// </summary>
    public interface IHwcnCommonCommandActionSupport
    {
    }
}
