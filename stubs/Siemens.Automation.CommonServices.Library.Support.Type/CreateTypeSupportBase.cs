// Stands in for the host framework's Siemens.Automation.CommonServices.Library.Support.Type class CreateTypeSupportBase, as the PLC languages name it:
// the base of what makes a library type from an instance: the type takes the instance's name; a creator it doesn't override it doesn't offer (null).
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;

namespace Siemens.Automation.CommonServices.Library.Support.Type
{
    public class CreateTypeSupportBase : ICreateTypeSupport
    {
        public CreateTypeSupportBase(IInstanceObject instanceObject)
        {
            InstanceObject = instanceObject;
        }

        public IInstanceObject InstanceObject { get; }

        public virtual string GetName() => InstanceObject.CoreObject.GetName();

        public virtual ITypeCreator GetTypeCreator() => null;

        public virtual IVersionCreator GetVersionCreator() => null;
    }
}
