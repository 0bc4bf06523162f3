/*
 * Compares the byte-bool flag and bit size of a BOOL simatic storage ident with what its interface
 * member's type data implies, and either logs the mismatch or overwrites both values. One call
 * handles one storage and member pair, and the repair flag chooses between checking and repairing.
 */
using System;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.Consistency.Interfaces;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Consistency
{
    /// <summary>
    /// Contains methods that can check/repair SimaticStorage idents regarding their ByteBool flags.
    /// </summary>
    internal class CheckRepairByteBoolData
    {
        private readonly IIdentManagerConsistencyLogger m_ConsistencyLogger;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="consistencyLogger">Consistency lpogger interface to log inconsistency errors and repairs.</param>
        public CheckRepairByteBoolData(IIdentManagerConsistencyLogger consistencyLogger)
        {
            m_ConsistencyLogger = consistencyLogger;
        }

        /// <summary>
        /// Checks and repairs ByteBool and NumberOfBits data on Simatic Storage.
        /// </summary>
        public bool CheckAndRepair(SimaticStorage simaticStorage, IMember member, bool repair)
        {
            // retVal becomes false only in check mode with a mismatch. Repair mode and every
            // skipped case return true.
            bool retVal = true;
            bool wasWrong = false;
            // Holds the bit size written on repair: 8 for a byte bool and 1 otherwise.
            uint dataSizeBits = 1;
            // Without a member there is no type data to compare with, so the storage counts as
            // consistent.
            if (member == null)
            {
                return true;
            }

            // Only storages with the default access modifier are checked.
            if (simaticStorage.AccessModifier != AccessModifier.Default)
            {
                return true;
            }

            // Non-BOOL storages are never inspected or changed.
            if (simaticStorage.Type.TypeClass == Types.DOLExternal.TypeSystem.TypeClass.BOOL)
            {
                bool byteBoolDataAlt = TypeDataUtilities.IsByteBool(member.TypeData);
                if (byteBoolDataAlt)
                {
                    // A byte-bool member requires both IsByteBool set and a BitSize of 8. Either
                    // one missing is a mismatch.
                    if (!(simaticStorage.IsByteBool && simaticStorage.BitSize == 8))
                    {
                        wasWrong = true;
                        dataSizeBits = 8;
                    }
                }
                else
                {
                    // A plain bool requires IsByteBool cleared and a BitSize of 1. For example, a
                    // storage with IsByteBool false but BitSize 8 is reset to 1.
                    if (simaticStorage.IsByteBool || simaticStorage.BitSize != 1)
                    {
                        wasWrong = true;
                        dataSizeBits = 1;
                    }
                }

                if (wasWrong)
                {
                    if (repair)
                    {
                        // Logged before the assignments below, so the entry records the old
                        // IsByteBool and BitSize next to the expected flag.
                        m_ConsistencyLogger.LogRepairSuccess_IdentData_IsByteBool(simaticStorage.GetType().Name,
                                                                                  simaticStorage.RefId,
                                                                                  byteBoolDataAlt,
                                                                                  simaticStorage.IsByteBool,
                                                                                  simaticStorage.BitSize);
                        simaticStorage.IsByteBool = byteBoolDataAlt;
                        simaticStorage.BitSize = dataSizeBits;
                    }
                    else
                    {
                        m_ConsistencyLogger.LogCheckError_IdentData_IsByteBool(simaticStorage.GetType().Name, 
                                                                               simaticStorage.RefId, 
                                                                               byteBoolDataAlt, 
                                                                               simaticStorage.IsByteBool, 
                                                                               simaticStorage.BitSize);
                        retVal = false;
                    }
                }
            }
            return retVal;
        }
    }
}
