/*
 * Picks, for each kind of diagram gate, the debug-status recalculation routine to use for a given
 * XML format version. Each selector compares the version with m_VersionV12_0. When the version is
 * equal or newer, it returns a da.RecalculateDebugStatusMethodForPartV12_0 delegate bound to one
 * method of m_DebugStatusRecalcualtorV12_0. Otherwise it returns null. Many gate kinds share one
 * calculator method, so a change to a shared method such as CalcEno or CalcIECTimer affects every
 * gate kind that maps to it.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.DebugStatusRecalculator;
using da = Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.NetWrapperV12_0;
using Siemens.Welrator.Lang.FLD.TextLad.Internal;
using Siemens.Welrator.Lang.Toolbox.DotNet;
using Siemens.Welrator.Lang.ResourceHandling.Internal;
using Siemens.Welrator.Lang.Symbols.Internal;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugStatusRecalculator.FLD
{
    partial class DebugStatusRecalculatorDispatcherFLDV12_0
    {
        #region Coil

        /// <summary>
        /// Gives the calculator for the gate that returns false, which is
        /// CalcReturnTrueOrFalseCoil. For example, when version equals m_VersionV12_0, CompareTo
        /// gives 0 and the delegate is returned. For any older version, CompareTo is negative and
        /// the caller gets null.
        /// </summary>
        private da.RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateReturnFalse(XmlVersionWrapper version)
        {
            // Starting at null lets a version that fails the check fall through to the single
            // return without an else branch. Every selector in this file uses the same pattern.
            da.RecalculateDebugStatusMethodForPartV12_0 result = null;
            // The check is >= 0, so the exact version m_VersionV12_0 is accepted as well as newer
            // ones. Changing it to > 0 would drop the base version itself.
            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
                // The method group conversion builds a delegate bound to the object held in
                // m_DebugStatusRecalcualtorV12_0 at this moment. Reassigning that field later does
                // not change a delegate already returned.
                result = m_DebugStatusRecalcualtorV12_0.CalcReturnTrueOrFalseCoil;
            }
            return result;
        }

        /// <summary>
        /// The plain return gate maps to CalcCoilForwardOnly, not to CalcReturnTrueOrFalseCoil.
        /// GetRecalculateDebugStatusMethodForGateMcrOpen uses the same target, so editing that
        /// calculator changes both gate kinds.
        /// </summary>
        private da.RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateReturn(XmlVersionWrapper version)
        {
            da.RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
                result = m_DebugStatusRecalcualtorV12_0.CalcCoilForwardOnly;
            }
            return result;
        }

        #endregion

        #region Boolean
        /// <summary>
        /// The out-of-range gate and the in-range gate below both return CalcRange. This selector
        /// makes no distinction between the two kinds.
        /// </summary>
        private da.RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateOutRange(XmlVersionWrapper version)
        {
            da.RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
                result = m_DebugStatusRecalcualtorV12_0.CalcRange;
            }
            return result;
        }
        /// <summary>
        /// Same target as the out-of-range selector above. Any change to CalcRange applies to both
        /// range gate kinds at once.
        /// </summary>
        private da.RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateInRange(XmlVersionWrapper version)
        {
            da.RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
                result = m_DebugStatusRecalcualtorV12_0.CalcRange;
            }
            return result;
        }
        /// <summary>
        /// OK and NOT_OK each get their own calculator, CalcOK and CalcNotOK. Swapping the two
        /// would invert the debug status shown for these gates.
        /// </summary>
        private da.RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateOK(XmlVersionWrapper version)
        {
            da.RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
                result = m_DebugStatusRecalcualtorV12_0.CalcOK;
            }
            return result;
        }
        /// <summary>
        /// Only versions at or above m_VersionV12_0 get CalcNotOK. Earlier versions receive null,
        /// just as with CalcOK.
        /// </summary>
        private da.RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateNOT_OK(XmlVersionWrapper version)
        {
            da.RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
                result = m_DebugStatusRecalcualtorV12_0.CalcNotOK;
            }
            return result;
        }
        /// <summary>
        /// CalcEno is the shared target for eleven selectors in this file: Nop, Wire, TabOperand,
        /// TabOpenbranch, Tab, ConvertRoot, Joker, GetErrorID, GetError, Sr and Rs. Changing
        /// CalcEno changes the recalculated status of all of them.
        /// </summary>
        private da.RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateNop(XmlVersionWrapper version)
        {
            da.RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
                result = m_DebugStatusRecalcualtorV12_0.CalcEno;
            }
            return result;
        }
        /// <summary>
        /// The wire gate uses CalcEno like Nop. It has no calculator of its own in this selector
        /// set.
        /// </summary>
        private da.RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateWire(XmlVersionWrapper version)
        {
            da.RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
                result = m_DebugStatusRecalcualtorV12_0.CalcEno;
            }
            return result;
        }
        /// <summary>
        /// TabOperand, TabOpenbranch and Tab all resolve to CalcEno. None of the three is treated
        /// differently here.
        /// </summary>
        private da.RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateTabOperand(XmlVersionWrapper version)
        {
            da.RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
                result = m_DebugStatusRecalcualtorV12_0.CalcEno;
            }
            return result;
        }
        private da.RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateTabOpenbranch(XmlVersionWrapper version)
        {
            da.RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
                result = m_DebugStatusRecalcualtorV12_0.CalcEno;
            }
            return result;
        }
        private da.RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateTab(XmlVersionWrapper version)
        {
            da.RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
                result = m_DebugStatusRecalcualtorV12_0.CalcEno;
            }
            return result;
        }
        /// <summary>
        /// ConvertRoot also resolves to CalcEno, under the same version rule as the rest.
        /// </summary>
        private da.RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateConvertRoot(XmlVersionWrapper version)
        {
            da.RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
                result = m_DebugStatusRecalcualtorV12_0.CalcEno;
            }
            return result;
        }
        /// <summary>
        /// The Not gate has a dedicated calculator, CalcNot, rather than sharing CalcEno.
        /// </summary>
        private da.RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateNot(XmlVersionWrapper version)
        {
            da.RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
                result = m_DebugStatusRecalcualtorV12_0.CalcNot;
            }
            return result;
        }
        /// <summary>
        /// The Mux gate maps to CalcMux. Versions older than m_VersionV12_0 give null.
        /// </summary>
        private da.RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateMux(XmlVersionWrapper version)
        {
            da.RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
                result = m_DebugStatusRecalcualtorV12_0.CalcMux;
            }
            return result;
        }
        /// <summary>
        /// The Move gate maps to CalcMove, its own calculator.
        /// </summary>
        private da.RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateMove(XmlVersionWrapper version)
        {
            da.RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
                result = m_DebugStatusRecalcualtorV12_0.CalcMove;
            }
            return result;
        }
        /// <summary>
        /// The MCR open gate is grouped with the return gate on CalcCoilForwardOnly. It does not
        /// use a separate open routine, while the three MCR selectors that follow share
        /// CalcMcrClose.
        /// </summary>
        private da.RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateMcrOpen(XmlVersionWrapper version)
        {
            da.RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
                result = m_DebugStatusRecalcualtorV12_0.CalcCoilForwardOnly;
            }
            return result;
        }
        /// <summary>
        /// Mcrd, McrClose and Mcra all return CalcMcrClose. A change to that method affects all
        /// three gate kinds.
        /// </summary>
        private da.RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateMcrd(XmlVersionWrapper version)
        {
            da.RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
                result = m_DebugStatusRecalcualtorV12_0.CalcMcrClose;
            }
            return result;
        }
        private da.RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateMcrClose(XmlVersionWrapper version)
        {
            da.RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
                result = m_DebugStatusRecalcualtorV12_0.CalcMcrClose;
            }
            return result;
        }
        /// <summary>
        /// Mcra is the third selector bound to CalcMcrClose, under the same version check.
        /// </summary>
        private da.RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateMcra(XmlVersionWrapper version)
        {
            da.RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
                result = m_DebugStatusRecalcualtorV12_0.CalcMcrClose;
            }
            return result;
        }
        /// <summary>
        /// GateX, GateO and GateA each bind to a separate calculator: CalcXor, CalcOr and CalcAnd.
        /// Unlike the CalcEno group, a change to one of these leaves the other two alone.
        /// </summary>
        private da.RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateX(XmlVersionWrapper version)
        {
            da.RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
                result = m_DebugStatusRecalcualtorV12_0.CalcXor;
            }
            return result;
        }
        /// <summary>
        /// Returns CalcOr for versions at or above m_VersionV12_0, and null below it.
        /// </summary>
        private da.RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateO(XmlVersionWrapper version)
        {
            da.RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
                result = m_DebugStatusRecalcualtorV12_0.CalcOr;
            }
            return result;
        }
        /// <summary>
        /// Returns CalcAnd under the same rule. For example, a version newer than m_VersionV12_0
        /// gives a positive CompareTo result and so receives the delegate.
        /// </summary>
        private da.RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateA(XmlVersionWrapper version)
        {
            da.RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
                result = m_DebugStatusRecalcualtorV12_0.CalcAnd;
            }
            return result;
        }
        /// <summary>
        /// The three jump selectors map to three different calculators. JumpNot uses
        /// CalcJumpNegated, JumpList uses CalcJumpList and Jump uses CalcJump.
        /// </summary>
        private da.RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateJumpNot(XmlVersionWrapper version)
        {
            da.RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
                result = m_DebugStatusRecalcualtorV12_0.CalcJumpNegated;
            }
            return result;
        }
        /// <summary>
        /// The list form of the jump gate has its own calculator, CalcJumpList.
        /// </summary>
        private da.RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateJumpList(XmlVersionWrapper version)
        {
            da.RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
                result = m_DebugStatusRecalcualtorV12_0.CalcJumpList;
            }
            return result;
        }
        /// <summary>
        /// The plain jump gate maps to CalcJump, not to CalcJumpNegated.
        /// </summary>
        private da.RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateJump(XmlVersionWrapper version)
        {
            da.RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
                result = m_DebugStatusRecalcualtorV12_0.CalcJump;
            }
            return result;
        }
        /// <summary>
        /// The Joker gate joins the CalcEno group, so it gets the same recalculation as Nop and
        /// Wire.
        /// </summary>
        private da.RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateJoker(XmlVersionWrapper version)
        {
            da.RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
                result = m_DebugStatusRecalcualtorV12_0.CalcEno;
            }
            return result;
        }
        /// <summary>
        /// Inc and Dec are kept apart, on CalcInc and CalcDec respectively.
        /// </summary>
        private da.RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateInc(XmlVersionWrapper version)
        {
            da.RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
                result = m_DebugStatusRecalcualtorV12_0.CalcInc;
            }
            return result;
        }
        /// <summary>
        /// Returns CalcDec, or null for versions older than m_VersionV12_0.
        /// </summary>
        private da.RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateDec(XmlVersionWrapper version)
        {
            da.RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
                result = m_DebugStatusRecalcualtorV12_0.CalcDec;
            }
            return result;
        }
        /// <summary>
        /// Seven selectors return CalcIECTimer: TP, TONR, TON, TOF, CTUD, CTU and CTD. The three
        /// CT* gate kinds share that routine with the four T* kinds here, so CalcIECTimer serves
        /// both families.
        /// </summary>
        private da.RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateTP(XmlVersionWrapper version)
        {
            da.RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
                result = m_DebugStatusRecalcualtorV12_0.CalcIECTimer;
            }
            return result;
        }
        /// <summary>
        /// TONR shares CalcIECTimer with TP and the others. It has no variant of its own.
        /// </summary>
        private da.RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateTONR(XmlVersionWrapper version)
        {
            da.RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
                result = m_DebugStatusRecalcualtorV12_0.CalcIECTimer;
            }
            return result;
        }
        /// <summary>
        /// TON resolves to CalcIECTimer under the same version check.
        /// </summary>
        private da.RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateTON(XmlVersionWrapper version)
        {
            da.RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
                result = m_DebugStatusRecalcualtorV12_0.CalcIECTimer;
            }
            return result;
        }
        /// <summary>
        /// TOF resolves to CalcIECTimer as well.
        /// </summary>
        private da.RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateTOF(XmlVersionWrapper version)
        {
            da.RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
                result = m_DebugStatusRecalcualtorV12_0.CalcIECTimer;
            }
            return result;
        }
        /// <summary>
        /// CTUD is bound to CalcIECTimer, like the timer gates above.
        /// </summary>
        private da.RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateCTUD(XmlVersionWrapper version)
        {
            da.RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
                result = m_DebugStatusRecalcualtorV12_0.CalcIECTimer;
            }
            return result;
        }
        /// <summary>
        /// CTU is bound to CalcIECTimer too.
        /// </summary>
        private da.RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateCTU(XmlVersionWrapper version)
        {
            da.RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
                result = m_DebugStatusRecalcualtorV12_0.CalcIECTimer;
            }
            return result;
        }
        /// <summary>
        /// CTD is the last of the seven CalcIECTimer selectors.
        /// </summary>
        private da.RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateCTD(XmlVersionWrapper version)
        {
            da.RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
                result = m_DebugStatusRecalcualtorV12_0.CalcIECTimer;
            }
            return result;
        }
        /// <summary>
        /// GetErrorID and GetError both fall into the CalcEno group.
        /// </summary>
        private da.RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateGetErrorID(XmlVersionWrapper version)
        {
            da.RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
                result = m_DebugStatusRecalcualtorV12_0.CalcEno;
            }
            return result;
        }
        private da.RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateGetError(XmlVersionWrapper version)
        {
            da.RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
                result = m_DebugStatusRecalcualtorV12_0.CalcEno;
            }
            return result;
        }
        /// <summary>
        /// Sr and Rs share CalcEno, so this selector makes no distinction between the two gate
        /// kinds.
        /// </summary>
        private da.RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateSr(XmlVersionWrapper version)
        {
            da.RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
                result = m_DebugStatusRecalcualtorV12_0.CalcEno;
            }
            return result;
        }
        /// <summary>
        /// Rs returns the same delegate target as Sr, and null for versions older than
        /// m_VersionV12_0.
        /// </summary>
        private da.RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateRs(XmlVersionWrapper version)
        {
            da.RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
                result = m_DebugStatusRecalcualtorV12_0.CalcEno;
            }
            return result;
        }
        /// <summary>
        /// UoFlag and OvFlag are the only two gate kinds in this file bound to CalcContact. They
        /// are handled like contacts, not like the CalcEno group.
        /// </summary>
        private da.RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateUoFlag(XmlVersionWrapper version)
        {
            da.RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
                // Binds to the object currently in m_DebugStatusRecalcualtorV12_0, exactly as
                // every other selector does.
                result = m_DebugStatusRecalcualtorV12_0.CalcContact;
            }
            return result;
        }
        /// <summary>
        /// OvFlag mirrors UoFlag. Both return CalcContact when version is equal to or newer than
        /// m_VersionV12_0, and null otherwise.
        /// </summary>
        private da.RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateOvFlag(XmlVersionWrapper version)
        {
            da.RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
                result = m_DebugStatusRecalcualtorV12_0.CalcContact;
            }
            return result;
        }
        #endregion
    }
}
