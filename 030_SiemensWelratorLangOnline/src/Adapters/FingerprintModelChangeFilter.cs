/*
 * Base for filters that report attribute changes to the common fingerprint attribute set of
 * objects in one controller target. The constructor captures the target's core object and context
 * and looks up that attribute set's id. Subclasses use the id for their type scans, and
 * HasRelevantChange matches changed attributes against it. Subclasses supply the observed types
 * and turn an object id into their own object type.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Online.DomainModel;

namespace Siemens.Welrator.Lang.Online.Adapters;

internal abstract class FingerprintModelChangeFilter<TObject> : IModelChangeFilter<TObject>
{
    protected readonly ICoreObject m_Target;
    private readonly ICoreContext? m_CoreContext;
    protected readonly AttributeSetId m_ObservedAttributeSetId;
    public abstract IEnumerable<TypeId> ObservedObjectTypes { get; }

    public abstract bool TryResolveChangedObject(ObjectId changedObjectID, out TObject? block);

    public ModelChangeTypes ObservedChanges { get; }

    protected FingerprintModelChangeFilter(ISwControllerTarget target)
    {
        if (target == null)
        {
            throw new ArgumentNullException(nameof(target));
        }

        m_Target = target.ToCoreObject();

        m_CoreContext = m_Target.Context;

        IMetaInfo? iMetaInfo = m_CoreContext?.Meta;
        m_ObservedAttributeSetId = GetObservedAttributeSetId(iMetaInfo);

        ObservedChanges = ModelChangeTypes.AttributeModified;
    }

    public bool HasRelevantChange(ObjectId changedObjectId, IModelChanges modelChanges)
    {
        IObjectChanges objectChanges = modelChanges.GetObjectChanges(changedObjectId);
        if (objectChanges.IsAttributesChanged == false)
        {
            return false;
        }

        var id = m_ObservedAttributeSetId;
        // ReSharper disable once InlineTemporaryVariable
        int observedId = id.Id;

        // A change counts when at least one changed attribute belongs to the observed set. Changes
        // confined to other attribute sets are ignored.
        if (objectChanges
            .GetChangedAttributes()
            .Any(attributeChange => attributeChange.AttributeSetInfo.Id == (AttributeSetId)observedId))
        {
            return true;
        }

        return false;
    }

    protected ICoreObject? GetCoreObjectFromObjectId(ObjectId id)
    {
        // With no context the lookup yields null, and both filters in this folder then treat the
        // object as unresolved.
        return m_CoreContext?.LookupInstance(id);
    }

    private AttributeSetId GetObservedAttributeSetId(IMetaInfo? metaInfo)
    {
        if (metaInfo != null)
        {
            // The attribute set is found by the full type name of ICommonFingerprintData.
            var attributeSetIInfo = metaInfo.GetAttributeSet(typeof(ICommonFingerprintData).FullName);
            return attributeSetIInfo.Id;
        }

        return default!;
    }
}
