namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI
{
    /// <summary>
    /// A hardware target of an IPI import or export.
    /// </summary>
    internal interface IHardwareTarget
    {
    }
}
