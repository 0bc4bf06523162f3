/*
 * Records the blocks that are created or deleted, or whose monitored attributes change, while a
 * detector is alive. `BlockChangedDetectorFactory` owns the notification subscriptions and
 * forwards every event to each detector it has registered through the internal `On...` methods.
 * Only attribute changes are filtered here, by attribute set and name, and only for objects whose
 * target is the monitored target. `Dispose` either throws a message listing everything recorded,
 * when throwing is enabled and anything was seen, or clears the records and tells the owner to
 * drop this detector by its GUID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.BlockHandling;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using AttributeSetInfo = Siemens.Automation.ObjectFrame.Meta.AttributeSetInfo;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection.Detection
{
    /// <summary>
    /// Detector that starts detecting object creation, deletion, and changes on a given target object.
    /// </summary>
    /// <remarks>
    /// Instances are created and subscribed via <see cref="BlockChangedDetectorFactory"/>.
    /// </remarks>
    internal class BlockChangedDetector : IBlockChangedDetector
    {
        /// <summary>
        /// Key under which the factory registered this detector; it is handed back through
        /// `m_OnDispose`.
        /// </summary>
        private readonly Guid m_Guid;
        private readonly string m_Action;
        private readonly Action<Guid> m_OnDispose;
        /// <summary>
        /// Only the factory's `MonitorAndThrow` overloads set this, from a feature toggle;
        /// `Monitor` always passes false.
        /// </summary>
        private readonly bool m_ThrowOnCreationOrDeletion;
        private readonly ICoreObject m_Target;
        /// <summary>
        /// Keys are attribute set full names; values are attribute names. A null or empty list, as
        /// the single-set overloads pass, accepts every attribute of that set.
        /// </summary>
        private readonly IDictionary<string, IList<string>> m_AttributesToMonitor;
        private readonly IBlockInfoFactory m_BlockInfoFactory;

        private IList<IBlockInfo> m_CreatedBlocks = new List<IBlockInfo>();
        private IList<BlockInfoId> m_DeletedBlocks = new List<BlockInfoId>();
        /// <summary>
        /// Each change adds one "SetName.AttributeName" entry to its block's list, so repeated
        /// changes produce repeated entries.
        /// </summary>
        private IDictionary<IBlockInfo, IList<string>> m_ChangedBlocks = new Dictionary<IBlockInfo, IList<string>>();

        public BlockChangedDetector(Guid guid, Action<Guid> onDispose,  bool throwOnCreationOrDeletion, ICoreObject target,
            IBlockInfoFactory blockInfoFactory, IDictionary<string, IList<string>> attributesToMonitor, string action = "")
        {
            m_Guid = guid;
            m_OnDispose = onDispose ?? throw new ArgumentNullException(nameof(onDispose));
            m_ThrowOnCreationOrDeletion = throwOnCreationOrDeletion;
            m_Target = target;
            m_AttributesToMonitor = attributesToMonitor;
            m_Action = action;
            m_BlockInfoFactory = blockInfoFactory ?? throw new ArgumentNullException(nameof(blockInfoFactory));
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            if (m_ThrowOnCreationOrDeletion)
            {
                // When this throws, the records are not cleared and the owner callback is not
                // invoked.
                if (m_CreatedBlocks.Any() || m_DeletedBlocks.Any() || m_ChangedBlocks.Any())
                {
                    throw new InvalidOperationException(GenerateExceptionMessage());
                }
            }

            m_CreatedBlocks.Clear();
            m_DeletedBlocks.Clear();
            m_ChangedBlocks.Clear();

            // From here on, the three properties return null.
            m_CreatedBlocks = null;
            m_DeletedBlocks = null;
            m_ChangedBlocks = null;

            // Removes this detector from the factory, so it stops receiving events.
            m_OnDispose(m_Guid);
        }

        private string GenerateExceptionMessage()
        {
            var sb = new StringBuilder();
            sb.AppendLine($"Objects for Make were changed during {m_Action}:");
            sb.AppendLine($"Created: {GenerateStringFromList(m_CreatedBlocks.Select(b => b.Id))}");
            sb.AppendLine($"Deleted: {GenerateStringFromList(m_DeletedBlocks)}");
            sb.AppendLine($"Changed: {GenerateStringFromDictionary(m_ChangedBlocks)}");

            return sb.ToString();
        }

        private static string GenerateStringFromList(IEnumerable<BlockInfoId> ids)
        {
            return ids.Join(",");
        }

        private static string GenerateStringFromDictionary(IDictionary<IBlockInfo, IList<string>> changedBlocks)
        {
            var sb = new StringBuilder();
            foreach (var kvp in changedBlocks)
            {
                // Each changed block gets its own line, listing its recorded attributes.
                sb.AppendLine($"{kvp.Key.Id}: {kvp.Value.Join(", ")}");
            }

            return sb.ToString();
        }

        internal void OnBlockCreated(IBlockInfo block)
        {
            m_CreatedBlocks.Add(block);
        }

        internal void OnBlockDeleted(BlockInfoId block)
        {
            m_DeletedBlocks.Add(block);
        }

        internal void OnAttributeChanged(IEnumerable<IAttributeChange> attributeChanges, ObjectId changedObjectId)
        {
            foreach (var attributeChange in attributeChanges)
            {
                if (HasMonitoredAttributeChange(attributeChange))
                {
                    // The lookup is repeated for every matching change of the same object.
                    var coreObject = m_Target.Context.LookupInstance(changedObjectId);
                    // Objects that belong to another target are ignored, even when the attribute
                    // matches.
                    if (coreObject != null && coreObject.GetTarget() == m_Target)
                    {
                        var blockInfo = m_BlockInfoFactory.CreateBlockInfo(IecplUtilitiesFacade.Instance.GetIECPLObject(coreObject));
                        if (!m_ChangedBlocks.ContainsKey(blockInfo))
                        {
                            // Example: a filter key "Ns.X" with a null list, and a change to
                            // attribute "a" of set FullName "Ns.X" with Name "X", is recorded as
                            // "X.a".
                            m_ChangedBlocks.Add(blockInfo, new List<string>() { GetAttributeString(attributeChange) });
                        }
                        else
                        {
                            m_ChangedBlocks[blockInfo].Add(GetAttributeString(attributeChange));
                        }
                    }
                }
            }
        }

        private bool HasMonitoredAttributeChange(IAttributeChange attributeChange)
        {
            // A set missing from the dictionary is not monitored, so an empty dictionary records
            // no attribute changes at all, only creations and deletions.
            if (!m_AttributesToMonitor.TryGetValue(attributeChange.AttributeSetInfo.FullName, out var attributesToMonitor))
            {
                return false;
            }

            return attributesToMonitor.IsNullOrEmpty() ||
                   attributesToMonitor.Contains(attributeChange.AttributeName);
        }

        private static string GetAttributeString(IAttributeChange attributeChange)
        {
            // Uses the short set name, while the filter matches on the full name.
            return $"{attributeChange.AttributeSetInfo.Name}.{attributeChange.AttributeName}";
        }

        /// <inheritdoc/>
        public IEnumerable<IBlockInfo> CreatedBlocks => m_CreatedBlocks;

        /// <inheritdoc/>
        public IEnumerable<BlockInfoId> DeletedBlocks => m_DeletedBlocks;

        /// <inheritdoc/>
        public IEnumerable<IBlockInfo> ChangedBlocks => m_ChangedBlocks.Keys;
    }
}
