// Stand-in for the host framework's object frame: the objects an object links to through any relation (its forward
// references), and the objects of its context that link to it (its back references).
using System.Linq;

namespace Siemens.Automation.ObjectFrame
{
    public static class CoreObjectReferencesExtensions
    {
        /// <summary>The objects of the object's context that link to it through any relation.</summary>
        public static ICoreObjectCollection BackReferences(this ICoreObject coreObject)
        {
            var objects = (coreObject.Context as CoreContext)?.Objects ?? Enumerable.Empty<CoreObjectInMemory>();
            return new CoreObjectCollection(objects.Where(o => o.LinkedObjects.Contains(coreObject)).ToList<ICoreObject>());
        }

        public static ICoreObjectCollection BackReferences(this ICoreObject coreObject, BackReferenceParams parameters)
        {
            return BackReferences(coreObject);
        }

        /// <summary>The objects the object links to through any relation.</summary>
        public static ICoreObjectCollection ForwardReferences(this ICoreObject coreObject, BackReferenceParams parameters)
        {
            return new CoreObjectCollection((coreObject as CoreObjectInMemory)?.LinkedObjects.Distinct().ToList() ?? new System.Collections.Generic.List<ICoreObject>());
        }
    }
}
