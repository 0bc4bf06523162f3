namespace Siemens.Welrator.HwConfiguration.BasicsPure.Infra
{
    /// <summary>
    /// Reads the property adapters of a hardware object's features through the common commands.
    /// </summary>
    public interface IHwcnGetPropertiesFacade
    {
    }
}
