// Stands in for the host framework's Siemens.Automation.CommonServices.IPI.Model class PersistenceProxy: the model type
// of the objects a sub-persistence (an IPI file) hangs by in a project; its types derive from it. Its number is a free one.
namespace Siemens.Automation.CommonServices.IPI.Model
{
    public static class PersistenceProxy
    {
        public static readonly Siemens.Automation.ObjectFrame.Meta.TypeId TypeId = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateTypeId(7743201);
    }
}
