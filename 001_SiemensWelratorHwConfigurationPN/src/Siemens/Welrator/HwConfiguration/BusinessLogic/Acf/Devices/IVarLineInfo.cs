namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Devices
{
    /// <summary>A line of a watch or force table, as the tables of a controller (IVarTableInfo) list them.</summary>
    public interface IVarLineInfo
    {
    }
}
