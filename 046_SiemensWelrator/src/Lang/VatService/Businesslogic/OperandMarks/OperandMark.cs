/*
 * Caches the debug mark for one operand address and exposes its flag and values, falling back to
 * no mark and null values when there is none. Each Update fetches the address through the
 * delegate, replaces the cached mark and then fires the shared notifier, so listeners can re-read
 * Flag and Values afterwards.
 */
using System;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.OperandMarks
{
    internal class OperandMark : IOperandMark
    {
        private IDebugMarkProvider DebugMarkProvider { get;  }

        private readonly Func<IDebugDataAddress> m_GetDebugDataAddress;

        private readonly IOperandMarkNotifier m_OperandMarkNotifier;

        private IDebugMark m_DebugMark;
        
        public OperandMark(IDebugMarkProvider debugMarkProvider, Func<IDebugDataAddress> getDebugDataAddress, IOperandMarkNotifier operandMarkNotifier)
        {
            if (debugMarkProvider == null) throw new ArgumentNullException("debugMarkProvider");
            if (getDebugDataAddress == null) throw new ArgumentNullException("getDebugDataAddress");
            if (operandMarkNotifier == null) throw new ArgumentNullException("operandMarkNotifier");

            DebugMarkProvider = debugMarkProvider;
            m_GetDebugDataAddress = getDebugDataAddress;
            m_OperandMarkNotifier = operandMarkNotifier;
        }

        public void Update()
        {
            var operand = m_GetDebugDataAddress();
            if (operand == null)
                m_DebugMark = null;
            else
                m_DebugMark = DebugMarkProvider.GetDebugMark(operand);

            // Notify runs on every Update, including when the address was null and the cached mark
            // was just cleared, so listeners also learn that a mark went away.
            m_OperandMarkNotifier.Notify();
        }

        public Marks Flag { get { return m_DebugMark == null ? Marks.NoMark : m_DebugMark.MarkFlag; } }

        public IDebugMarkValue[] Values { get { return m_DebugMark == null ? null : m_DebugMark.DebugMarkValues; } }
    }
}
