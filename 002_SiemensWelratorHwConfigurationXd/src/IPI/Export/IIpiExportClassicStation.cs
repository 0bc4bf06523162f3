namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Export
{
    /// <summary>
    /// Exports a classic station into an IPI project.
    /// </summary>
    internal interface IIpiExportClassicStation
    {
    }
}
