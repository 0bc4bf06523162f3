/*
 * Classifies data blocks and adjusts an IdentStates value when an ident resolves to a data block.
 * CheckInstanceDatablockOnCreation runs its checks in a fixed order. Each failing check adds its
 * error flag and clears IS_NO_ERROR. The instance-DB, code-block and timestamp checks return at
 * once, so at most one of those three flags is added per call. Input that is not a data block
 * returns the state unchanged.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOL.Context.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLanguages.OB;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Block
{
    internal static class InstanceDatablockUtilities
    {
        /// <summary>
        /// True for SDB or IDB datablock types; false when the operand's block logic is not an
        /// IDataBlock.
        /// </summary>
        internal static bool IsDbOfSdtOrSfb(TypeOperand typeOperand)
        {
            var db = typeOperand.GetBlockBL() as IDataBlock;
            return db != null && (db.DatablockType.Type == Welrator.Lang.BlockHandling.DOLExternal.DatablockType.SDB ||
                   db.DatablockType.Type == Welrator.Lang.BlockHandling.DOLExternal.DatablockType.IDB);

        }

        internal static bool IsInstanceDatablock(Welrator.PlcLanguages.BlockLogic.IIECPLObject iecplObject)
        {
            var db = iecplObject as IDataBlock;
            return db != null && db.IsIDB;
        }

        internal static IdentStates CheckInstanceDatablockOnCreation(ICoreObject blockObject, IdentStates identstate, IIdentManagerContextInternal context, Welrator.PlcLanguages.PLInternal.VELVOTROLibraryServiceInternal libservice)
        {

            // A null block object takes the same unchanged-state path as a non-data block.
            var datablock = blockObject != null ? IecplUtilities.TryGetBlockBL<IDataBlock>(blockObject) : null;

            if (datablock == null)
            {
                return identstate;
            }

            //Check LibraryVersion only in offline case, ignore by onlineMode and Transient resolving
            if (!context.Block.IsOnlineOrTransient)
            {
                // The result of the version check replaces identstate, and the following checks
                // add to that result.
                identstate = LibraryVersionChecker.CheckLibraryVersion(datablock, libservice, identstate);

                // A library block that cannot be used in the program is flagged, but the checks go
                // on.
                if (!IdentManagerInternalHelper.CanBlockBeUsedInProgram(datablock))
                {
                    identstate |= IdentStates.IS_LIB_BLOCK_USED_IN_PROJECT;
                    identstate &= ~IdentStates.IS_NO_ERROR;
                }
            }

            Welrator.PlcLanguages.BlockLogic.IIECPLObject iecplObject = datablock.SourceObject;
            var sourceBlockObject = iecplObject?.CoreObject;

            if (InstanceDatablockUtilities.IsInstanceDatablock(datablock))
            {
                // An IDB with no source block, or with a TRef source, stops here. For example, an
                // offline IDB over a TRef FB returns IS_INST_DB_OF_TREF without IS_NO_ERROR, and
                // its timestamp is never checked.
                if (sourceBlockObject == null || sourceBlockObject.IsTRef)
                {
                    identstate |= IdentStates.IS_INST_DB_OF_TREF;
                    identstate &= ~IdentStates.IS_NO_ERROR;
                    return identstate;
                }
            }

            // A source that is a code block with a function block type, or an SDB, marks the ident
            // as IS_NO_OPERAND.
            if (iecplObject is ICodeBlock && (iecplObject.Blocktype.IsFunction() || iecplObject.Blocktype == BlockClass.SDB))
            {
                identstate |= IdentStates.IS_NO_OPERAND;
                identstate &= ~IdentStates.IS_NO_ERROR;
                return identstate;
            }

            // The last check: if the DB-versus-FB/UDT timestamp check fails, the state gets
            // IB_CALLED_FB_SRC_AND_SPECIFIC_LIB_INSTANCE_CHANGED.
            if (!IdentManagerInternalHelper.CheckDbOfFbUdtTimestamp(blockObject))
            {
                identstate |= IdentStates.IB_CALLED_FB_SRC_AND_SPECIFIC_LIB_INSTANCE_CHANGED;
                identstate &= ~IdentStates.IS_NO_ERROR;
                return identstate;
            }
            return identstate;
        }
    }
}
