// Stands in for the host framework's Siemens.Automation.CommonServices.AccessControl.AcpRootObject: the kind of object an operation acts on.
namespace Siemens.Automation.CommonServices.AccessControl
{
    public class AcpRootObject
    {
        public AcpRootObject(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public override string ToString() => Name;
    }
}
