// Stands in for the host framework's Siemens.Automation.CommonServices.Library.Support.Type class ByCopyInstanceSupportProviderBase, as the PLC languages name it:
// the supports of a by-copy library type instance; the languages' providers give their create type support.
using Siemens.Automation.CommonServices.Library.Support.Instance;

namespace Siemens.Automation.CommonServices.Library.Support.Type
{
    public class ByCopyInstanceSupportProviderBase : IInstanceSupportProvider
    {
        public ByCopyInstanceSupportProviderBase()
        {
        }

        public ByCopyInstanceSupportProviderBase(IInstanceObject instanceObject)
        {
            InstanceObject = instanceObject;
        }

        /// <summary>The instance the supports are given for.</summary>
        public IInstanceObject InstanceObject { get; }

        /// <summary>The support for creating a type from the instance: the base offers none.</summary>
        public virtual ICreateTypeSupport GetCreateTypeSupport()
        {
            return null;
        }
    }
}
