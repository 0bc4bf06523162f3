namespace Siemens.Welrator.HwConfiguration.BasicsPure.Infra
{
    /// <summary>
    /// A service a property adapter offers: the values its property may take (null when any value goes).
    /// </summary>
    public interface IHwcnPropertyOperationsService
    {
        HwcnPossibleValues PossibleValues { get; }
    }
}
