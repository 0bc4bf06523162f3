namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Devices.Vat
{
    /// <summary>A line of a watch or force table.</summary>
    public interface IVarLineInfo
    {
    }
}
