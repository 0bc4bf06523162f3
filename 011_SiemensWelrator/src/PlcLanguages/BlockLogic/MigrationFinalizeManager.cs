/*
 * Collects blocks per migration finalize service id while importing, then, when the import
 * finalize step runs in migration mode, hands each collected list to its service loaded through
 * the DLC manager, with the standard service's list handled before all others. Add registers a
 * block under a service id, and Process drains and clears the map, so each registered block
 * reaches its service once per Process call. After the services have run, and only when the
 * environment root is a project, every program information object is queried and the comment
 * categories of its program objects are checked and repaired. Block lists keep only object ids and
 * resolve each block from the core context when it is read.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using Automation.Basics;
    using Automation.Basics.Collections.Generic;
    using Automation.DataExchange.Import;
    using Automation.DomainModel;
    using Automation.ObjectFrame;
    using Automation.ObjectFrame.BusinessLogic;
    using Automation.ObjectFrame.Filter;
    using Automation.ObjectFrame.Meta;
    using Automation.Openness.State;
    using Lang.Model.Blocks;
    using Siemens.Welrator.Lang.Toolbox;
    using Siemens.Welrator.PlcLanguages.Utilities;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using ILanguageServiceFinalizeExt = Automation.DataExchange.Import.IImportFinalize;

    /// <summary>
    /// Migration finalize manager manages all block logic objects
    /// that need to migrate
    /// </summary>
    internal sealed class MigrationFinalizeManager : DlcBase, ILanguageServiceFinalizeExt, IMigrationFinalizeManager
    {
        /// <summary>
        /// Returned unchanged as the import finalize priority.
        /// </summary>
        private const int s_Priority = 200000;
        private const string s_StandardMigrationFinalizeId = "PlcLanguages.Blocklogic.StandardMigrationFinalize";
        /// <summary>
        /// Keys are service ids handed to DlcManager.Load in Process; each value is a BlockList
        /// created by Add for the first block registered under that id.
        /// </summary>
        readonly PEDictionary<String, IList<IBlock>> m_MigrationFinalizers = new PEDictionary<string, IList<IBlock>>();

        #region ILanguageServiceFinalizeExt Members

        int ILanguageServiceFinalizeExt.Priority
        {
            get { return s_Priority; }
        }

        void ILanguageServiceFinalizeExt.Process()
        {
            IEngineeringState engineeringState = StateFactory.CreateEngineeringStateInstance(WorkingContext, true);
            // Outside migration mode nothing runs and the registered lists are kept rather than
            // cleared.
            if (!engineeringState.MigrationMode)
                return;

            if (m_MigrationFinalizers.ContainsKey(s_StandardMigrationFinalizeId))
            {
                // First migrate all standard program blocks - it is illegal to relink the standard types after all user defined types
                // have been migrated, because the _InstanceDB nodes of user defined types get overwritten even if they are identical.
                IMigrationFinalize migrationFinalize =
                    (IMigrationFinalize) WorkingContext.DlcManager.Load(
                        s_StandardMigrationFinalizeId);
                IList<IBlock> blockList =
                    m_MigrationFinalizers[
                        s_StandardMigrationFinalizeId];
                // The standard service sees all of its blocks in a single call before any other
                // service is loaded.
                migrationFinalize.Process(blockList);
                if (migrationFinalize.CanUnload == PreDetachResults.OK)
                    WorkingContext.DlcManager.Unload(migrationFinalize);
                blockList.Clear();
                // Removing the entry keeps the following loop from handing the standard blocks to
                // the standard service a second time.
                m_MigrationFinalizers.Remove(
                    s_StandardMigrationFinalizeId);
            }

            // The remaining services run in the map's enumeration order; the map is not changed
            // inside the loop, so it is emptied only after the loop.
            foreach (KeyValuePair<string, IList<IBlock>> keyValue in m_MigrationFinalizers)
            {
                IMigrationFinalize migrationFinalize = (IMigrationFinalize) WorkingContext.DlcManager.Load(keyValue.Key);
                IList<IBlock> blockList = keyValue.Value;
                migrationFinalize.Process(blockList);
                // Clearing only drops the stored ids, so it does not affect the unload check that
                // follows.
                blockList.Clear();
                if (migrationFinalize.CanUnload == PreDetachResults.OK)
                    WorkingContext.DlcManager.Unload(migrationFinalize);
            }
            // An emptied map means a later Process call starts with no registrations.
            m_MigrationFinalizers.Clear();

            ICorePersistence persistence =
                (ICorePersistence) WorkingContext.DlcManager.Load(
                    "Siemens.Automation.ObjectFrame.CorePersistence");
            // The comment category repair runs only for a project root; for any other root the
            // method ends after the services have run.
            if (persistence.ProjectContext.EnvironmentRootObject.IsTypeOf(ProjectData.FullName))
            {
                // The query walks every ProgramInformationSourceData object in the project; each
                // result goes to the repair helper, which reads the object's target to find its
                // program objects.
                IQueryExpression q_all = persistence.CreateQuery(
                    String.Format(
                        "USING Siemens.Automation.ObjectFrame SELECT programInfoData.OBJECTS FROM {0} programInfoData",
                        ProgramInformationSourceData.FullName));
                using (ICoreObjectCollection collection = persistence.ProjectContext.GetCoreObjectCollection(q_all))
                {
                    foreach (ICoreObject object2reset in collection)
                    {
                        // An object with no parent or no target stops the whole finalize with an
                        // exception instead of being skipped.
                        if (object2reset.GetParent() == null || object2reset.GetTarget() == null)
                        {
                            throw new BlockLogicException("Found unlinked program info object");
                        }

                        // Passing true makes the helper set the expected comment categories, not
                        // only detect wrong ones.
                        CheckRepairHelper.DoCheckRepairCommentCategoryForProgramObjects(object2reset, true);
                    }
                }
            }
        }

        void IMigrationFinalizeManager.Add(string serviceId, IBlock block)
        {
            Debug.Assert(!string.IsNullOrEmpty(serviceId));

            // Debug.Assert only acts in debug builds, so this check is what rejects a null or
            // empty id in every build.
            if (string.IsNullOrEmpty(serviceId))
                throw new ArgumentException("Value isn't supposed to null or empty", "serviceId");

            if (block == null)
                throw new ArgumentNullException("block");

            IList<IBlock> migrationFinalizer;
            if (m_MigrationFinalizers.ContainsKey(serviceId))
            {
                migrationFinalizer = m_MigrationFinalizers[serviceId];
                migrationFinalizer.Add(block);
            }
            else
            {
                // The list takes the context of the first block added under this id; later blocks
                // added under the same id are looked up in that context too.
                BlockList list = new BlockList(block.CoreObject.Context);
                list.Add(block);
                m_MigrationFinalizers.Add(serviceId, list);
            }
        }

        #endregion

        #region List of blocks class

        /// <summary>
        /// Helper class, which provides a list of blocks in a context.
        /// During the migration not all references might be available therefore it
        /// doesn't keep a reference to the blocks.
        /// </summary>
        private class BlockList : IList<IBlock>, IEnumerator<IBlock>
        {
            private readonly ICoreContext m_CoreContext;
            /// <summary>
            /// Only ids are stored, so blocks are looked up again each time they are read.
            /// </summary>
            private readonly IList<ObjectId> m_IdList = new List<ObjectId>();

            public BlockList(ICoreContext coreContext)
            {
                m_CoreContext = coreContext;
            }

            /// <summary>Returns the blocks in the list</summary>
            public IEnumerator<IBlock> GetEnumerator()
            {
                // The list is its own enumerator with one shared cursor, so only one enumeration
                // may be in progress at a time and each new enumeration restarts any running one.
                Reset();
                return this;
            }

            /// <summary>Returns the blocks in the list</summary>
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            /// <summary>
            /// Adds a block to the list
            /// </summary>
            /// <param name="item"></param>
            public void Add(IBlock item)
            {
                // The block object itself is not kept; Contains, Remove and IndexOf likewise
                // compare by the core object's id, so any block over the same core object matches.
                m_IdList.Add(item.CoreObject.Id);
            }

            /// <summary>
            /// Clears the list
            /// </summary>
            public void Clear()
            {
                m_IdList.Clear();
            }

            /// <summary>
            /// Indicates whether the block is contained in the list
            /// </summary>
            public bool Contains(IBlock item)
            {
                return m_IdList.Contains(item.CoreObject.Id);
            }

            public void CopyTo(IBlock[] array, int arrayIndex)
            {
                throw new BlockLogicException("Don't use CopyTo - Not implementetd");
            }

            /// <summary>
            /// Removes a block from the list
            /// </summary>
            /// <param name="item"></param>
            /// <returns></returns>
            public bool Remove(IBlock item)
            {
                return m_IdList.Remove(item.CoreObject.Id);
            }

            public int Count
            {
                get { return m_IdList.Count; }
            }

            public bool IsReadOnly
            {
                // Reports the inner id list's flag, so the list is writable through Add, Insert
                // and Remove.
                get { return m_IdList.IsReadOnly; }
            }

            public int IndexOf(IBlock item)
            {
                return m_IdList.IndexOf(item.CoreObject.Id);
            }

            public void Insert(int index, IBlock item)
            {
                m_IdList.Insert(index, item.CoreObject.Id);
            }

            public void RemoveAt(int index)
            {
                m_IdList.RemoveAt(index);
            }

            public IBlock this[int index]
            {
                get
                {
                    // The id is resolved through the stored context; if no instance is found, or
                    // the business logic object is not an IBlock, the item reads as null. For
                    // example, with three ids whose second object is not found, enumeration yields
                    // a block, null, then a block.
                    ObjectId id = m_IdList[index];
                    ICoreObject coh = m_CoreContext.LookupInstance(id);
                    if (coh != null)
                        return IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(coh) as IBlock;
                    return null;
                }
                set { throw new BlockLogicException("Don't use setter of indexer - Not implementetd"); }
            }

            /// <summary>
            /// foreach disposes the enumerator, which is this list, so Dispose must not release
            /// anything the list still needs.
            /// </summary>
            public void Dispose()
            {
            }

            #region Enumerator implementation

            /// <summary>
            /// -1 places the cursor before the first id, the state Reset restores.
            /// </summary>
            private int m_CurrentIndex = -1;

            public bool MoveNext()
            {
                if (m_CurrentIndex >= m_IdList.Count)
                    throw new System.InvalidOperationException("No more elements in list");
                m_CurrentIndex++;
                // With two ids the cursor goes from -1 to 0 and 1, returning true each time, then
                // to 2, returning false; a further call at 2 throws instead of returning false
                // again.
                return m_CurrentIndex < m_IdList.Count;
            }

            public void Reset()
            {
                m_CurrentIndex = -1;
            }

            object System.Collections.IEnumerator.Current
            {
                get { return Current; }
            }

            public IBlock Current
            {
                // Reading Current before the first MoveNext indexes the inner list with -1, which
                // throws ArgumentOutOfRangeException.
                get { return this[m_CurrentIndex]; }
            }

            #endregion
        }    

        #endregion
    }
}
