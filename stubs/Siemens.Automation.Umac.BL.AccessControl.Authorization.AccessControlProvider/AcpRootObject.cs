// Stands in for the host framework's Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider.AcpRootObject: the kind of object an operation acts on.
namespace Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider
{
    public class AcpRootObject
    {
        /// <summary>The root object of no name (access control over no object).</summary>
        public static readonly AcpRootObject Empty = new AcpRootObject(string.Empty);

        public AcpRootObject(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public override string ToString() => Name;
    }
}
