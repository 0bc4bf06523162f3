// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed interface IMember, as the PLC languages name it: a member of a type information, as the online and offline type informations are compared.
namespace Siemens.Automation.OMSPlus.Managed
{
    // Disposable: the callers free each member they walk.
    public interface IMember : System.IDisposable
    {
        uint Lid { get; }

        string Name { get; }

        uint CRC { get; }

        VariableTypeSmallType SmallType { get; }
    }
}
