// Stands in for the host framework's Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider.AcpOperation: an operation access control knows (Open, Add, Delete …),
// where given for the kind of object it applies to (e.g. a watch table).
namespace Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider
{
    public class AcpOperation
    {
        public AcpOperation(string name)
        {
            Name = name;
        }

        public AcpOperation(string name, string objectKind)
            : this(name)
        {
            ObjectKind = objectKind;
        }

        public string Name { get; }

        public string ObjectKind { get; }

        public override string ToString() => Name;
    }
}
