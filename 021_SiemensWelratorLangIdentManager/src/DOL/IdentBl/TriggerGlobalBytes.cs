/*
 * Exposes a storage ident for trigger global bytes. The Storage base and this class share one
 * TempTriggerGlobalBytesData record. TisJobNo and Offset read and write straight through to that
 * record. Accept dispatches to the visitor's dedicated Visit_TriggerGlobalBytes method.
 */
using System;
using System.Diagnostics;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    /// <summary>
    /// Represents a "native" TriggerGlobalBytes for the scope of SE_IdentManagementData.
    /// <remarks>
    /// used for any object of type B# "TRIGGER-GLOBAL-BYTES"> or SW: TISJob
    /// <para>refer to IOperandVisitor.Visit(TriggerGlobalBytes triggerBytes)</para>
    /// </remarks> 
    /// </summary>
    [DebuggerDisplay("[TriggerGlobalBytes] {Name} state={IdentState}")]
    internal sealed class TriggerGlobalBytes : Storage, ITriggerGlobalBytes
    {
        private readonly TempTriggerGlobalBytesData m_TriggerGlobalBytesData;

        internal TriggerGlobalBytes (TempTriggerGlobalBytesData tempTriggerGlobalBytesData) 
            : base(tempTriggerGlobalBytesData)
        {
            // The check follows the base constructor call, so a null argument has already been
            // passed to the base before this runs.
            if (tempTriggerGlobalBytesData == null)
                throw new ArgumentNullException("tempTriggerGlobalBytesData");
            m_TriggerGlobalBytesData = tempTriggerGlobalBytesData;
        }

        public uint TisJobNo
        {
            get { return m_TriggerGlobalBytesData.TisJobNo; }
            set { m_TriggerGlobalBytesData.TisJobNo = value; }
        }

        public uint Offset
        {
            get { return m_TriggerGlobalBytesData.Offset; }
            set { m_TriggerGlobalBytesData.Offset = value; }
        }

        /// <summary>
        /// Double dispatch: the visitor method for this concrete type is chosen here, so the
        /// visitor needs no type test.
        /// </summary>
        public override void Accept(IIdentVisitor tdv) { tdv.Visit_TriggerGlobalBytes(this); }
    }
}
