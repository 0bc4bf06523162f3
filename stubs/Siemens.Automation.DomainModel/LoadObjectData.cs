// Stand-in for the host framework: Siemens.Automation.DomainModel class LoadObjectData, as the PLC languages name it:
// the object type of loadable objects (blocks that carry an ILoadObject); callers test a core object against it.
namespace Siemens.Automation.DomainModel
{
    public class LoadObjectData
    {
        /// <summary>The full name of the object type.</summary>
        public const string FullName = "Siemens.Automation.DomainModel.LoadObjectData";
    }
}
