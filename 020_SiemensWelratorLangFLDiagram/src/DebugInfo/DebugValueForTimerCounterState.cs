using System;

using Siemens.Automation.DomainModel;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    /// <summary>
    /// Derives a single 0/1 timer or counter state from the status word delivered by the aggregated
    /// debug value; the result is cached until Reset clears it.
    /// </summary>
    internal class DebugValueForTimerCounterState : DebugValueForRecalculation
    {
        #region Constructor

        public DebugValueForTimerCounterState(IDebugValueDependencyResolver dependencyResolver,
            IDebugValue aggregatedDebugValue, int UId, DebugValueForTimerCounterType debugValueForTimerCounterType)
            : base(dependencyResolver, aggregatedDebugValue, UId)
        {
            if (debugValueForTimerCounterType == DebugValueForTimerCounterType.Undef)
            {
                throw new ArgumentException("debugValueForFenroViaimerCounterType can not be undef");
            }
            m_DebugValueForTimerCounterType = debugValueForTimerCounterType;
        }

        #endregion Constructor

        #region DebugValue-methods

        public override int RawValueInteger
        {
            get
            {
                if (m_CalcDebugValue == null)
                {
                    // NegatedResult is cleared while the base value is read so the raw status word
                    // comes back unnegated, and it is restored afterwards; otherwise the negation
                    // would be applied twice.
                    var negatedResultOriginal = NegatedResult;
                    NegatedResult = false;

                    switch (m_DebugValueForTimerCounterType)
                    {
                        case DebugValueForTimerCounterType.WelratorCounterState:
                            m_CalcDebugValue = (base.RawValueInteger & 0x8000) >> 15;    // Bit 15 of the STW is the Counter State Bit
                            break;

                        case DebugValueForTimerCounterType.TimerState:
                            var _TimerStateBit = (base.RawValueInteger & 0x8000) >> 15;  // Bit 15 of the STW is first part to calculate the real Timer Stretch Bit
                            var _TimerFallingEdgeBit = (base.RawValueInteger & 0x4000) >> 14; // Bit 14 of the STW is bit for the falling edge of the timer state bit for calculation the real timer state bit
                            // Example: bits 15 and 14 both set give 1 ^ 1 = 0, and only bit 15 set
                            // gives 1.
                            m_CalcDebugValue = _TimerStateBit ^ _TimerFallingEdgeBit;    // Now the xor opration of both results to the timer state is available
                            break;
                    }

                    NegatedResult = negatedResultOriginal;
                    // Negation is applied once, to the derived 0/1 bit, so 1 becomes 0 and 0
                    // becomes 1.
                    if (NegatedResult && m_CalcDebugValue != null)
                    {
                        m_CalcDebugValue = (m_CalcDebugValue == 0 ? 1 : 0);
                    }
                }

                // If no case matched, nothing is cached, 0 is returned and the next read
                // calculates again.
                return m_CalcDebugValue ?? 0;
            }
            set { m_CalcDebugValue = value; }
        }

        protected override bool TryGetOutputStringInternal(out string outputString, out bool outputFormatValid)
        {
            var calcDebugValue = RawValueInteger;
            // The derived bit is copied into CalcDebugValue so the base formatter shows it instead
            // of the whole status word.
            CalcDebugValue = calcDebugValue;
            return base.TryGetOutputStringInternal(out outputString, out outputFormatValid);
        }

        #endregion DebugValue-methods

        #region RecalculateDebugValues-methods

        /// <summary>
        /// Resets the result and forces a recalculation of the debug value
        /// </summary>
        internal override void Reset()
        {
            // Clears the cache first so the next RawValueInteger read recalculates from the fresh
            // status word.
            m_CalcDebugValue = null;
            base.Reset();
        }

        #endregion RecalculateDebugValues-methods

        #region Member

        private DebugValueForTimerCounterType m_DebugValueForTimerCounterType;
        private int? m_CalcDebugValue;

        #endregion Member
    }
}
