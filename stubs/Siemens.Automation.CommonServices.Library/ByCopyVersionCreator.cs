// Stand-in for the host framework: Siemens.Automation.CommonServices.Library class ByCopyVersionCreator, the base of
// the creators of by-copy library versions; a derived creator makes the version's core object below the type.
using Siemens.Automation.ObjectFrame;

namespace Siemens.Automation.CommonServices.Library
{
    public abstract class ByCopyVersionCreator : IVersionCreator
    {
        protected abstract ICoreObject CreateVersionCoreObject(ICoreObject parent, ICoreContext context, ICreateParams createParams);

        /// <summary>Creates the version's core object below the type's, in the type's context.</summary>
        protected IVersionObject CreateVersionObject(ITypeObject typeObject, LibraryVersion versionNumber)
        {
            ICoreObject typeCoreObject = typeObject.CoreObject;
            ICoreObject versionCoreObject = CreateVersionCoreObject(typeCoreObject, typeCoreObject.Context, null);
            return new VersionObject(typeObject, versionNumber, versionCoreObject);
        }
    }
}
