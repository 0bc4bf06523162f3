// Stands in for the host framework's Siemens.Automation.CommonServices.AccessControl.AcpOperation: an operation access control knows (Open, Add, Delete …).
namespace Siemens.Automation.CommonServices.AccessControl
{
    public class AcpOperation
    {
        public AcpOperation(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public override string ToString() => Name;
    }
}
