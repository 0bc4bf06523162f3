/*
 * Watches the blocks of one controller target for changes to their fingerprint attribute set. At
 * construction it takes the target's meta info and collects the derived types of
 * GeneralBlockSourceData's type that carry the attribute set the base class looked up. It exposes
 * these types as ObservedObjectTypes. A changed object id is resolved to a core object through the
 * base class and becomes an offline block only when that object belongs to this filter's target.
 */
#nullable enable
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Online.DomainModel;

namespace Siemens.Welrator.Lang.Online.Adapters;

internal class BlockFingerprintModelChangeFilter : FingerprintModelChangeFilter<ISoftwareBlock>
{
    private readonly IBlockFactory m_BlockFactory;

    public override IEnumerable<TypeId> ObservedObjectTypes { get; }

    public BlockFingerprintModelChangeFilter(ISwControllerTarget target, IBlockFactory blockFactory)
        : base(target)
    {
        m_BlockFactory = blockFactory ?? throw new ArgumentNullException(nameof(blockFactory));

        // This runs after the base constructor has set m_ObservedAttributeSetId, and the type scan
        // below depends on that value.
        ObservedObjectTypes = GetObservedObjectTypes(target);
    }

    public override bool TryResolveChangedObject(ObjectId changedObjectID, out ISoftwareBlock? block)
    {
        ICoreObject? coreObjectFromObjectId = GetCoreObjectFromObjectId(changedObjectID);
        // The object's target is compared with m_Target using ==, so changes under any other
        // controller target do not resolve.
        if (coreObjectFromObjectId != null && coreObjectFromObjectId.GetTarget() == m_Target)
        {
            block = m_BlockFactory.CreateOfflineBlock(coreObjectFromObjectId);
            return true;
        }

        block = null;
        return false;
    }

    private IEnumerable<TypeId> GetObservedObjectTypes(ISwControllerTarget target)
    {
        if (target == null)
        {
            throw new ArgumentNullException(nameof(target));
        }
        IMetaInfo? iMetaInfo = target.ToCoreObject().Context?.Meta;
        if (iMetaInfo == null)
        {
            // Without meta info no types can be examined, so the filter observes no object types.
            return Array.Empty<TypeId>();
        }
        IObjectTypeInfo? objectType = iMetaInfo.GetObjectType(GeneralBlockSourceData.TypeId);
        if (objectType != null)
        {
            var iDerivedTypes = objectType.AllDerivedTypes;
            return GetTypeIdsImplementingFingerprint(iDerivedTypes);
        }
        return Array.Empty<TypeId>();
    }

    private IEnumerable<TypeId> GetTypeIdsImplementingFingerprint(IObjectTypeInfoCollection? types)
    {
        var typeIds = new List<TypeId>();
        if (types == null)
        {
            return typeIds;
        }

        foreach (IObjectTypeInfo objectTypeInfo in types)
        {
            if (ImplementsObservedAttributeSet(objectTypeInfo))
            {
                typeIds.Add(objectTypeInfo.Id);
            }
        }

        return typeIds;
    }

    private bool ImplementsObservedAttributeSet(IObjectTypeInfo? objectTypeInfo)
    {
        if (objectTypeInfo == null)
        {
            return false;
        }
        // A type qualifies when any of its attribute sets has the observed id, and the first match
        // ends the search.
        var id = m_ObservedAttributeSetId;
        // ReSharper disable once InlineTemporaryVariable
        int observedId = id.Id;
        foreach (IAttributeSetInfo attributeSetInfo in objectTypeInfo.AttributeSets)
        {
            // ReSharper disable once RedundantCast
            if(attributeSetInfo.Id == (AttributeSetId) observedId)
                return true;
        }

        return false;
    }
}
