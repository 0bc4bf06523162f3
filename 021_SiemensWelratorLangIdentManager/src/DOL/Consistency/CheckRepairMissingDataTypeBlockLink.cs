using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage;
using Siemens.Welrator.Lang.IdentManager.DOL.Consistency.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using IdentBl = Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Consistency
{
    /// <summary>
    /// Checks for <see cref="IdentBl.DataTypeBlock"/> if a block <see cref="ICoreObject"/> with the same
    /// name existed. If does not a new object is created. If a block with the same name exists and 
    /// <see cref="IdentBl.DataTypeBlock.BlockType">Type</see> is not 0 for the local <see cref="IdentBl.DataTypeBlock"/>
    /// then the objects type must be <see cref="IdentBl.DataTypeBlock.BlockType"/>. 
    /// If it's <see cref="IdentBl.DataTypeBlock.BlockType"/> is 0 any block or tref with the given name can be linked.
    /// </summary>
    internal sealed class CheckRepairMissingDataTypeBlockLink
    {
        #region -- Fields --

        private readonly IIdentManagerConsistencyLogger m_Logger;

        #endregion -- Fields --

        #region -- Con-/Destructors --

        /// <summary>
        /// Initializes a new instance of the <see cref="CheckRepairMissingDataTypeBlockLink"/> class.
        /// </summary>
        /// <param name="logger">The logger.</param>
        /// <exception cref="System.ArgumentNullException">logger</exception>
        internal CheckRepairMissingDataTypeBlockLink(IIdentManagerConsistencyLogger logger)
        {
            if (logger == null)
                throw new ArgumentNullException("logger");

            m_Logger = logger;
        }

        #endregion -- Con-/Destructors --

        #region -- Operations --

        /// <summary>
        /// Checks if every <see cref="IdentBl.DataTypeBlock"/> is linked to a <see cref="ICoreObject"/>.
        /// </summary>
        /// <param name="identManager">The ident manager.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">
        /// identManager
        /// </exception>
        internal bool Check(IIdentManager identManager)
        {
            if (identManager == null)
                throw new ArgumentNullException("identManager");

            // True only when no data type block lacks a block object.
            bool isRedundant = true;
            foreach (IdentBl.DataTypeBlock dataTypeBlock in GetDataTypeBlocksWithMissingLink(identManager))
            {
                LogThatMissingLinkIsDetected(dataTypeBlock);
                isRedundant = false;
            }

            return isRedundant;
        }

        /// <summary>
        /// Repairs if every <see cref="IdentBl.DataTypeBlock"/> is linked to a <see cref="ICoreObject"/>.
        /// </summary>
        /// <param name="identManager">The ident manager.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">
        /// identManager
        /// </exception>
        internal bool Repair(IIdentManager identManager)
        {
            if (identManager == null)
                throw new ArgumentNullException("identManager");

            // Blocks that are linked or removed count as repaired; only those that can be neither
            // leave the result false.
            bool isRedundant = true;
            foreach (IdentBl.DataTypeBlock dataTypeBlock in GetDataTypeBlocksWithMissingLink(identManager))
            {
                if (TryRepair(dataTypeBlock, identManager))
                {
                    LogThatInconsistencyWasRepaired(dataTypeBlock);
                }
                else
                {
                    LogThatMissingLinkIsDetected(dataTypeBlock);
                    isRedundant = false;
                }
            }

            return isRedundant;
        }

        private static IEnumerable<IdentBl.DataTypeBlock> GetDataTypeBlocksWithMissingLink(IIdentManager identManager)
        {
            IEnumerable<IdentBl.DataTypeBlock> dataTypeBlocks = GetDataTypeBlocks(identManager);
            // Lazily yields blocks while the caller may remove them; GetIdentsByType must return a
            // snapshot for removal during enumeration to be valid.
            foreach (IdentBl.DataTypeBlock dataTypeBlock in dataTypeBlocks)
            {
                if (HasLinkedBlock(dataTypeBlock))
                    continue;
                yield return dataTypeBlock;
            }
        }

        private static IEnumerable<IdentBl.DataTypeBlock> GetDataTypeBlocks(IIdentManager identManager)
        {
            return identManager.GetIdentsByType(typeof (IDataTypeBlock), true).OfType<IdentBl.DataTypeBlock>();
        }

        private static bool HasLinkedBlock(IdentBl.DataTypeBlock dataTypeBlock)
        {
            return dataTypeBlock.BlockObject != null;
        }

        /// <summary>
        /// Tries to repair the given <see cref="IdentBl.DataTypeBlock"/>. A repair could be possible if a block with the name
        /// exits or if an tref with the name exists and TypeIdents which reference the <paramref name="dataTypeBlock"/> exist.
        /// In that case the tref is linked and used for the references otherwise the ident is removed.
        /// </summary>
        private bool TryRepair(IdentBl.DataTypeBlock dataTypeBlock, IIdentManager identManager)
        {
            using (identManager.OpenTransaction())
            {
                // Linking is tried first; the ident is removed only when no block or tref can be
                // found or created.
                if (TryCreateLink(dataTypeBlock))
                    return true;

                if (TryDeleteAndRemoveInternalReferencesTo(dataTypeBlock))
                    return true;
                
                return false;
            }
        }

        private static bool TryCreateLink(IdentBl.DataTypeBlock dataTypeBlock)
        {
            ICoreObject objectToLink = GetOrCreateObjectToLink(dataTypeBlock);
            if (objectToLink == null)
                return false;

            dataTypeBlock.LinkIdentToBlock(objectToLink);
            return true;
        }

        private static ICoreObject GetOrCreateObjectToLink(IdentBl.DataTypeBlock dataTypeBlock)
        {
            string name = dataTypeBlock.Name;
            // Without a name no block can be found or tref created, so linking is impossible.
            if (string.IsNullOrEmpty(name))
                return null;

            Workflow.IdentManager identManager = (Workflow.IdentManager)dataTypeBlock.IdentManagerPrivate;

            List<BlockClass> lookupTypes = GetLookupTypes(dataTypeBlock);

            ICoreObject block = TryGetExistingBlock(name, lookupTypes, identManager);
            if (block != null)
                return block;

            // With an undefined block type the first lookup type, DT, is used for the new tref.
            return GetOrCreateTRef(name, lookupTypes.First(), identManager);
        }

        private static ICoreObject TryGetExistingBlock(string name, List<BlockClass> types, Workflow.IdentManager identManager)
        {
            // The block is looked up by name only and accepted only when its type is among the
            // allowed types; a same-named block of another type leads to tref creation.
            IIECPLObject blockByName = identManager.PLC.Lookup.FindBlockByName(null, name, BlockClass.TYPE_UNDEFINIED);
            if (blockByName != null)
            {
                if (types.Contains(blockByName.Blocktype))
                    return blockByName.CoreObject;
            }

            return null;
        }

        private static List<BlockClass> GetLookupTypes(IdentBl.DataTypeBlock dataTypeBlock)
        {
            BlockClass blockType = dataTypeBlock.BlockType;
            // An undefined type allows either DT or OUTDATED_UDT, so both block kinds can satisfy
            // the link.
            if (blockType == BlockClass.TYPE_UNDEFINIED)
            {
                return new List<BlockClass>
                       {
                           BlockClass.DT,
                           BlockClass.OUTDATED_UDT
                       };
            }

            return new List<BlockClass>
                   {
                       blockType
                   };
        }

        private static ICoreObject GetOrCreateTRef(string name, BlockClass type, Workflow.IdentManager identManager)
        {
            return IdentManagerInternalHelper.CreateTRef(CoreObjectType.Block, type.ToString(), name, identManager);
        }

        private bool TryDeleteAndRemoveInternalReferencesTo(IdentBl.DataTypeBlock dataTypeBlock)
        {
            IEnumerable<IIdent> identsThatDependOn = GetIdentsThatDependOn(dataTypeBlock);
            // Removal is allowed only when every dependent is a StructuredTagAccess; any other
            // dependent aborts with false.
            foreach (IIdent ident in identsThatDependOn)
            {
                IdentBl.StructuredTagAccess structuredTagAccess = ident as IdentBl.StructuredTagAccess;
                if (structuredTagAccess == null)
                    return false;

                // Structured tag accesses reset before the abort check fails stay reset; the
                // enclosing transaction decides whether that persists.
                structuredTagAccess.TypeIdentRefID = 0;
            }

            // The ident is removed only after all dependents are unlinked, so no
            // StructuredTagAccess is left pointing at a removed block.
            dataTypeBlock.RemoveIdent();
            return true;
        }

        private static IEnumerable<IIdent> GetIdentsThatDependOn(IdentBl.DataTypeBlock dataTypeBlock)
        {
            // A null dependency list is treated as empty, so a block with no dependents can always
            // be removed.
            IEnumerable<int> dependentIdentRefIds = dataTypeBlock.IdentRefIDs_ThatAreDependendOn_ThisIdent ?? new List<int>();
            // Ref ids that no longer resolve are dropped, and ToList fixes the set before
            // references are changed.
            return dependentIdentRefIds.Select(refId => dataTypeBlock.IdentManagerPrivate.Get(refId)).Where(i => i != null).ToList();
        }

        #endregion -- Operations --

        #region -- Log --

        private void LogThatMissingLinkIsDetected(IdentBl.DataTypeBlock dataTypeBlock)
        {
            m_Logger.LogCheckError_DataTypeBlock_HasNoLinkToBlock(dataTypeBlock.Display, dataTypeBlock.RefId);
        }

        private void LogThatInconsistencyWasRepaired(IdentBl.DataTypeBlock dataTypeBlock)
        {
            m_Logger.LogRepairSuccess_DataTypeBlock_HasNoLinkToBlock(dataTypeBlock.Display, dataTypeBlock.RefId);
        }

        #endregion -- Log --
    }
}
