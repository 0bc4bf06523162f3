using System;

using Siemens.Automation.DomainModel;

using Siemens.Welrator.Lang.IdentManager.DOL.Consistency.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities.Extensions;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Consistency
{
    /// <summary>
    /// Compares the absolute bit address/index and operand range stored on a simple access with
    /// those of its tag.
    /// </summary>
    internal class CheckRepairSimpleAddress 
    {
        private readonly IIdentManagerConsistencyLogger m_ConsistencyLogger;
        private readonly IImTag m_ImTag;

        public CheckRepairSimpleAddress(IIdentManagerConsistencyLogger consistencyLogger, IImTag imTag)
        {
            m_ConsistencyLogger = consistencyLogger;
            m_ImTag = imTag;
        }

        public bool CheckForInconsistentAddressData(SimpleAccess simpleAccIdent)
        {          
            // The cast assumes the tag address is always an IecplTagAddress; any other kind throws
            // here.
            IecplTagAddress address = m_ImTag.Address;
            uint            offset  = address.AbsoluteBitAddressOrIndex;
            OperandRange    range   = address.Range;

            return (offset != simpleAccIdent.AbsOffset) || (range != simpleAccIdent.Range);
        }

        public void LogCheckError(SimpleAccess simpleAccIdent)
        {
            m_ConsistencyLogger.LogCheckError_SimpleAccessData_Address(simpleAccIdent.RefId, simpleAccIdent.TagName, m_ImTag.LogicalAddress, simpleAccIdent.GetAbsDispString(Mnemonic.AWL));
        }

        public void Repair(SimpleAccess simpleAccIdent)
        {
            // The modification time is adjusted before the address is written so the ident stops
            // being selected for this check each run.
            ChangeIdentModificationTime(simpleAccIdent);

            simpleAccIdent.SetAddress(m_ImTag.Address);
        }

        public void LogRepairSuccess(int refId)
        {   
            m_ConsistencyLogger.LogRepairSuccess_SimpleAccessData_Address(refId);
        }

        /// <summary>
        /// Runs only when tag and ident modification times match, or during an upgrade when the
        /// owning block is marked changed.
        /// </summary>
        public bool CanSimpleAddressCheckBeExecuted(SimpleAccess simpleAccIdent, bool executedDuringUpgrade)
        {
            //(1) Compare Idents ModificationTime vs. Tag ModificationTime
            if (m_ImTag.ModifiedTime.Equals(simpleAccIdent.ModificationTime))
            {
                return true;
            }

            if (executedDuringUpgrade)
            {
                //Ident could be NOT modified due to upgrade of files
                //The Idents ModificationTime was set to the last saving time of the block during the upgrade due to issues with ModifiedTime at compilation
                //We have to check now if the block is modified and therefore can be included in the check
                IIECPLObject iecControlObject = simpleAccIdent.IdentManagerPrivate.ExternalContext.ContextObject.GetIECPLObject();

                if (iecControlObject == null)
                {
                    // Without a block object the change state is unknown, so the check is skipped.
                    return false;
                }

                return iecControlObject.CurrentChangeState == Siemens.Welrator.Lang.BlockHandling.DOLExternal.ChangeState.CSTATE_CHANGE;
            }

            return false;
        }

        private void ChangeIdentModificationTime(SimpleAccess simpleAccIdent)
        {
            DateTime modificationTimeIdent = simpleAccIdent.ModificationTime;

            if (modificationTimeIdent == DateTime.MinValue)
            {
                //Ident ModificationTime was set to DateTime.Min due to upgrade of files
                //We have to change the value now that the current check is not executed each time

                var blockComponent = simpleAccIdent.GetBlock();

                if (blockComponent != null && blockComponent.GetCoreAttributes().CreationTime != DateTime.MinValue)
                {
                    //set value to the creation time
                    simpleAccIdent.ModificationTime = blockComponent.GetCoreAttributes().CreationTime;
                }
                else
                {
                    // Example: MinValue plus 1 s gives 0001-01-01 00:00:01, which no longer equals
                    // MinValue.
                    simpleAccIdent.ModificationTime = DateTime.SpecifyKind(modificationTimeIdent.AddSeconds(1), DateTimeKind.Utc);
                }

               
            }
            //TransferID was possibly subtracted from ModificationTime => we only have to change the ModificationTime back
            else
            {
                // Undoes a one-second offset applied elsewhere so the time matches the tag again.
                simpleAccIdent.ModificationTime = modificationTimeIdent.AddSeconds(-1).ToUniversalTime();
            }
        }
    }
}
