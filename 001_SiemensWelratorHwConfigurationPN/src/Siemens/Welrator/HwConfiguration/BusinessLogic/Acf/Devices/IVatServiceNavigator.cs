using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Devices
{
    /// <summary>Finds the watch and force tables of a controller (the PLC languages' variable table service serves it).</summary>
    public interface IVatServiceNavigator
    {
        IVarTableInfo GetForceTable(ICoreObject controllerTarget);

        IVarTableInfo GetTable(string name, ICoreObject controllerTarget);

        IVarTableInfo GetTable(ICoreObject coreObject);

        IVarTableInfo[] GetWatchTables(ICoreObject controllerTarget);
    }
}
