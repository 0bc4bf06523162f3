/*
 * Calls RevalidateState(false) on failsafe tags after tag or user data type changes that can
 * affect them. For tag notifications, the changed ids are filtered by the batch's change kinds and
 * by which attributes or links changed. They are then converted to tags through the factory and
 * kept only when the tag's target CPU has a failsafe info core. For user data type notifications,
 * types with a relevant attribute change are converted, and the tags linked to those on failsafe
 * CPUs are collected into a set and revalidated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices.CommonTypeSystem;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Hwcn.Itf;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Safety.Editors.FObjectChanges;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Editors.Tag
{
    internal class IsTagFailsafeChanges : FObjectChangesBase
    {
        /// <summary>
        /// A tag attribute change counts only when one of these names is among the changed
        /// attributes; changes to other attributes alone trigger nothing.
        /// </summary>
        private readonly static HashSet<string> s_RelevantTagAttributes = new HashSet<string>
        {
            "LogicalAddress",
            "AddressMode",
            "DataType",
            "DisplayTypeName",
        };

        /// <summary>
        /// Attribute names of a user data type whose change leads to revalidating the tags linked
        /// to that type.
        /// </summary>
        private readonly static HashSet<string> s_RelevantUdtAttributes = new HashSet<string>(
            new List<string> { "InterfaceModified", "IsValid",
            "OffsetsValid", "ExternalStructureModified" });

        protected IFailsafeObjectFactory FailsafeObjectFactory { get; }

        internal IsTagFailsafeChanges(IClassifier fClassifier, ICoreContext coreContext
            , IFailsafeObjectFactory failsafeObjectFactory) : base(fClassifier, coreContext)
        {
            FailsafeObjectFactory = failsafeObjectFactory ?? throw new ArgumentNullException(nameof(failsafeObjectFactory));
        }

        public override IEnumerable<IFObjectChangesSetup> NotificationSetups
        {
            get
            {
                // The first setup watches tag data for creation, attribute and relation changes;
                // the second watches user data types for attribute changes only.
                yield return new FObjectChangesSetup(EAMTZTagData.TypeId, ModelChangeTypes.Post | ModelChangeTypes.AttributeChanged | ModelChangeTypes.RelationChanged | ModelChangeTypes.RelationChangedEx, NotificationType.Update, OnTagChange); //Tag Address has changed or Tag changed to/from Failsafe.
                yield return new FObjectChangesSetup(UserTypeData.TypeId, ModelChangeTypes.AttributeChanged, NotificationType.Link, OnUdtChanged);
            }
        }

        private void OnTagChange(IEnumerable<ObjectId> objectChanges, NotificationType notificationType,
            ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
        {
            // Collecting into a set means an id reported more than once in the batch is handled
            // once.
            var relevantObjIds = FilterRelevantObjectIds(objectChanges, modelChangeTypes, modelChanges);

            // SelectMany with a one-element or empty array converts and filters in one step. The
            // query is lazy and only runs during the loop below.
            var relevantTagRange = relevantObjIds
                .SelectMany(objectId =>
                {
                    if (TryGetCoreObject(objectId, out var coreObject)
                    && FailsafeObjectFactory.TryCreate(coreObject, out ITag fTag))
                    {
                        return new[] { fTag };
                    }

                    return Enumerable.Empty<ITag>();
                })
                .Where(fTag => fTag.TryGetTarget(out IFCpu fCpu) && fCpu.CpuModel.HasFailsafeInfoCore);

            foreach (var fTag in relevantTagRange)
            {
                // Passes false as the first argument, whereas the module handler passes
                // updateTimestamp: true.
                fTag.RevalidateState(false);
            }
        }

        private void OnUdtChanged(IEnumerable<ObjectId> objectChanges, NotificationType notificationType,
            ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
        {
            var relevantUdts = GetRelevantUdts(objectChanges, modelChanges);
            var relevantTags = GetRelevantTags(relevantUdts);

            // Both collections are sets, so a tag linked to several changed types is revalidated
            // once.
            relevantTags.ForEach(fTag => fTag.RevalidateState(false));
        }

        private HashSet<IUdt> GetRelevantUdts(IEnumerable<ObjectId> objectChanges, IModelChanges modelChanges)
        {
            var udts = new HashSet<IUdt>();

            foreach (var changedObjectId in objectChanges)
            {
                // The attribute-name test comes first, so the object lookup and factory conversion
                // only run for types with a relevant change.
                if (modelChanges.GetObjectChanges(changedObjectId).GetChangedAttributes()
                    .Any(t => s_RelevantUdtAttributes.Contains(t.AttributeName))
                    && TryGetCoreObject(changedObjectId, out var coreObject) &&
                    FailsafeObjectFactory.TryCreate(coreObject, out IUdt udt))
                {
                    udts.Add(udt);
                }
            }

            return udts;
        }

        private HashSet<ITag> GetRelevantTags(HashSet<IUdt> relevantUdts)
        {
            var tags = new HashSet<ITag>();
            foreach (var udt in relevantUdts)
            {
                // Types whose target CPU cannot be resolved or lacks a failsafe info core add no
                // tags.
                if (udt.TryGetTarget(out IFCpu fCpu) && fCpu.CpuModel.HasFailsafeInfoCore)
                {
                    tags.AddRange(udt.GetLinkedTags());
                }
            }
            return tags;
        }

        private HashSet<ObjectId> FilterRelevantObjectIds(IEnumerable<ObjectId> changedObjectIds,
            ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
        {
            return new HashSet<ObjectId>(changedObjectIds.Where(t => IsRelevantChange(t, modelChangeTypes, modelChanges)));
        }

        /// <summary>
        /// The change kinds describe the whole batch, not this one id, so when Post is set every id
        /// in the batch is relevant. Example: in a batch flagged AttributeChanged alone, an id that
        /// changed only an attribute outside s_RelevantTagAttributes returns false.
        /// </summary>
        private bool IsRelevantChange(ObjectId objId, ModelChangeTypes modelChangeTypes,
            IModelChanges modelChanges)
        {
            // Tag is added
            if (modelChangeTypes.HasFlag(ModelChangeTypes.Post))
            {
                return true;
            }

            if (modelChangeTypes.HasFlag(ModelChangeTypes.AttributeChanged))
            {
                if (modelChanges.GetObjectChanges(objId).GetChangedAttributes().Any(t => s_RelevantTagAttributes.Contains(t.AttributeName)))
                {
                    return true;
                }
            }

            // Either relation flag leads to the same test: only a changed link on the DataTypeRef
            // relation counts.
            if (modelChangeTypes.HasFlag(ModelChangeTypes.RelationChanged) || modelChangeTypes.HasFlag(ModelChangeTypes.RelationChangedEx))
            {
                if (modelChanges.GetObjectChanges(objId).GetChangedLinks()
                    .Any(t => t.Relation.Id.Equals(StructureItem.DataTypeRef)))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
