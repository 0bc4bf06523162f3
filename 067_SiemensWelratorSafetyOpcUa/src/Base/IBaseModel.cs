using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.OpcUa.Base
{
    /// <summary>
    /// Access to the object model: controller lookup, blob conversion and relations between
    /// objects.
    /// </summary>
    public interface IBaseModel
    {
        IFCpu GetFCpu(ICoreObject coreObject);

        /// <summary>
        /// Unblob and Blob convert between stored blobs and byte arrays in opposite directions.
        /// </summary>
        byte[] Unblob(CoreBlob coreBlob);

        CoreBlob Blob(byte[] bytes);
        bool HasLinkedObject(IFObject source, IFObject target, RelationId relation);
        bool HasLinkedObject<T>(ICoreObject source, RelationId relationId) where T : class, IOfflineBlockBase;
        void SetLinkedObject(ICoreObject source, RelationId relationId, IFObject target);
        void SetLinkedObject(IGenericAttributeSet sourceAttributeSet, string relation, IFObject target);
        /// <summary>
        /// Try methods return false instead of throwing when no linked object of the requested type
        /// exists.
        /// </summary>
        bool TryGetLinkedObject<T>(ICoreObject source, RelationId relationId, out T target) where T : class, IFObject;
        bool TryGetLinkedObject<T>(IGenericAttributeSet sourceAttributeSet, string relation, out T target) where T : class, IFObject;

        T GetLinkedBlock<T, U>(ICoreObject source, RelationId relationId) where T : class, IFBlockExtension where U : class, IFBlock;

        IAttributeSet AttributeSet(ICoreObject consumer, System.Type type);

        /// <summary>
        /// Removes all links of the given relation from the source.
        /// </summary>
        void RemoveLinks(IFObject source, RelationId relation);

        bool IsLinked(IFObject source, IFObject target, RelationId relation);

        void SetLink(IFObject source, IFObject target, RelationId relation);

        /// <summary>
        /// Returns false when no targets are linked; targets then should not be relied on.
        /// </summary>
        bool TryGetLinkedbjects(ICoreObject source, RelationId relation, out System.Collections.Generic.IList<ICoreObject> targets);
    }
}
