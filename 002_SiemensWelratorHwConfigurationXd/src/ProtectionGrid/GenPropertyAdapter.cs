namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionGrid
{
    /// <summary>
    /// A property adapter of the protection grid that holds its value itself.
    /// </summary>
    internal class GenPropertyAdapter
    {
    }
}
