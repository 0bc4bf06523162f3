namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    /// <summary>
    /// Checks the signature of an assembly the hardware configuration loads.
    /// </summary>
    public interface IAssemblySignValidator
    {
        void Validate();
    }
}
