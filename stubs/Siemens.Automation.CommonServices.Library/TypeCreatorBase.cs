// Stands in for the host framework's Siemens.Automation.CommonServices.Library class TypeCreatorBase: the base of
// the creators of library types; a derived creator makes the type's core object below the target.
using Siemens.Automation.ObjectFrame;

namespace Siemens.Automation.CommonServices.Library
{
    public abstract class TypeCreatorBase : ITypeCreator
    {
        protected abstract ICoreObject CreateTypeCoreObject(ICoreContext context, ICoreObject targetCoreObject, ICreateParams createParams);
    }
}
