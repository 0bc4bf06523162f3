namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Devices
{
    /// <summary>A watch or force table of a controller.</summary>
    public interface IVarTableInfo
    {
        IVarLineInfo[] Lines { get; }
    }
}
