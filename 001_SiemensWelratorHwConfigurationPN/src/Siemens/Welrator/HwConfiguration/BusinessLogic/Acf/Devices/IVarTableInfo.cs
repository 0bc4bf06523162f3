namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Devices
{
    /// <summary>A watch or force table of a controller: its name, kind ("Watch" or "Force"), comment and lines.</summary>
    public interface IVarTableInfo
    {
        string Name { get; }

        string TableType { get; }

        string Comment { get; }

        IVarLineInfo[] Lines { get; }
    }
}
