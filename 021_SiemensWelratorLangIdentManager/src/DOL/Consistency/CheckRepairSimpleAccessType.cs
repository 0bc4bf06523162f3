/*
 * Checks and repairs the type and bit size of a simple access against the single tag given at
 * construction. CheckTypeData returns true on a mismatch, the reverse of the Check methods that
 * return true for consistent. CanSimpleAccessTypeCheckBeExecuted decides whether the comparison
 * applies to an ident at all. Repair records the ident's previous type, so it must run before
 * LogRepairSuccess, which reads that record.
 */
using Siemens.Welrator.Lang.IdentManager.DAC.Storage;
using Siemens.Welrator.Lang.IdentManager.DOL.Consistency.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities.Extensions;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using IEC_Modifier = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.AccessModifier;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;


namespace Siemens.Welrator.Lang.IdentManager.DOL.Consistency
{
    internal class CheckRepairSimpleAccessType
    {
        private readonly IIdentManagerConsistencyLogger m_ConsistencyLogger;
        private IImTag m_ImTag;
        /// <summary>
        /// Null until Repair runs; each Repair overwrites it, so it holds the previous type of the
        /// last repaired ident only.
        /// </summary>
        private IImType m_OldType;

        public CheckRepairSimpleAccessType(IIdentManagerConsistencyLogger consistencyLogger, IImTag imTag)
        {
            m_ConsistencyLogger = consistencyLogger;
            m_ImTag = imTag;
        }

        /// <summary>
        /// True if any of name, Rid, bit size or type class differs, e.g. the same type with bit
        /// size 16 against 32 returns true.
        /// </summary>
        public bool CheckTypeData(SimpleAccess simpleAccIdent)
        {
            IImType tagType = m_ImTag.TypeAndBitsize;

            return ((tagType.Name != simpleAccIdent.Type.Name) ||
                   (tagType.Rid != simpleAccIdent.Type.Rid) ||
                   (tagType.BitSize != simpleAccIdent.BitSize) ||
                   (tagType.TypeClass != simpleAccIdent.Type.TypeClass));
        }

        public void LogCheckError(SimpleAccess simpleAccIdent)
        {
            // Both values are formatted as TypeClass:Rid:Name:BitSize, the tag's first and the
            // ident's second.
            m_ConsistencyLogger.LogCheckError_SimpleAccessData_Type(simpleAccIdent.RefId, m_ImTag.Name, string.Format("{0}:{1}:{2}:{3}", m_ImTag.TypeAndBitsize.TypeClass, m_ImTag.TypeAndBitsize.Rid, m_ImTag.TypeAndBitsize.Name, m_ImTag.TypeAndBitsize.BitSize), string.Format("{0}:{1}:{2}:{3}", simpleAccIdent.Type.TypeClass, simpleAccIdent.Type.Rid, simpleAccIdent.Type.Name, simpleAccIdent.BitSize));
        }

        public void Repair(SimpleAccess simpleAccIdent)
        {
            m_OldType = simpleAccIdent.ImType;
            // The adaptation itself is done by CheckAdaptTagType, which receives the tag's type
            // and bit size, the flag true, the saved old type and the tag.
            simpleAccIdent.CheckAdaptTagType(m_ImTag.TypeAndBitsize, true, m_OldType, m_ImTag);
        }

        public void LogRepairSuccess(SimpleAccess simpleAccIdent)
        {
            // The old value comes from m_OldType, while the new one is read from the ident after
            // the repair.
            m_ConsistencyLogger.LogRepairSuccess_SimpleAccessData_Type(simpleAccIdent.RefId, m_ImTag.Name, string.Format("{0}:{1}:{2}:{3}", m_OldType.TypeClass, m_OldType.Rid, m_OldType.Name, m_OldType.BitSize), string.Format("{0}:{1}:{2}:{3}",simpleAccIdent.Type.TypeClass, simpleAccIdent.Type.Rid, simpleAccIdent.Type.Name, simpleAccIdent.BitSize));
        }

        public bool CanSimpleAccessTypeCheckBeExecuted(SimpleAccess simpleAccIdent, bool executedDuringUpgrade)
        {
            // Any access modifier excludes the ident from this check.
            if (simpleAccIdent.AccessModifier != IEC_Modifier.NONE)
            {
                return false;
            }

            //(1) Compare Idents ModificationTime vs. Tag ModificationTime
            if (m_ImTag.ModifiedTime.Equals(simpleAccIdent.ModificationTime))
            {
                return true;
            }

            // When the times differ, the check applies only during an upgrade and only if the
            // context block is in the changed state.
            if (executedDuringUpgrade)
            {
                //Ident could be NOT modified due to upgrade of files
                //The Idents ModificationTime was set to the last saving time of the block during the upgrade due to issues with ModifiedTime at compilation
                //We have to check now if the block is modified and therefore can be included in the check
                IIECPLObject iecControlObject = simpleAccIdent.IdentManagerPrivate.ExternalContext.ContextObject.GetIECPLObject();

                if (iecControlObject == null)
                {
                    // Without an IEC object to inspect, the ident is not checked.
                    return false;
                }

                return iecControlObject.CurrentChangeState == Siemens.Welrator.Lang.BlockHandling.DOLExternal.ChangeState.CSTATE_CHANGE;
            }

            // Times differ outside an upgrade, so the ident is skipped.
            return false;
        }
    }
}
