/*
 * Counts the BeginInstruction callbacks it forwards, so that the SAC of the instruction in
 * progress can be read from the statement list by position. The statements must be in the same
 * order as the callbacks arrive.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOL;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// this forwarder fetches SAC information for the current OnBeginInstruction from
    /// the plusKOP-specific PlusStatements
    /// </summary>
    internal class CurrentSacStore : Forwarder
    {
        private readonly IList<IPlusStatement> m_Stms;
        private int m_CurrentInstr;

        public CurrentSacStore(IList<IPlusStatement> stms, IMC7plusExchange2 output)
            :base(output)
        {
            m_CurrentInstr = -1;
            m_Stms = stms;
        }

        public override void BeginInstruction(int uid, PlusOperator plusOperator, PlusCondition condition, bool condFlag, bool enoFlag, bool stwFlag, bool writeFlag, bool noIntFlag, bool negatedFlag)
        {
            // The counter starts at -1 and is incremented before forwarding, so the first
            // instruction maps to index 0.
            m_CurrentInstr++;
            base.BeginInstruction(uid, plusOperator, condition, condFlag, enoFlag, stwFlag, writeFlag, noIntFlag, negatedFlag);
        }
        public long GetCurrentSAC()
        {
            // Calling this before the first BeginInstruction indexes -1 and throws, as does having
            // more callbacks than statements.
            return m_Stms[m_CurrentInstr].Sac;
        }

    }
}
