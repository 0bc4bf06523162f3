/*
 * Picks, for each kind of FLD gate, the routine that recalculates its debug status, as long as the
 * debug information is at version V12_0 or newer. Every getter compares the supplied version with
 * the shared static V12_0 version. If the version is equal or newer, it wraps one Calc method of
 * the m_DebugStatusRecalcualtorV12_0 object in a new RecalculateDebugStatusMethodForPartV12_0
 * delegate; otherwise it returns null. Many gate kinds share one routine, so the mapping is
 * many-to-one. The getters only read fields and write none, so they can be called in any order and
 * any number of times.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.NetWrapperV12_0;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugStatusRecalculator.FLD
{
    partial class DebugStatusRecalculatorDispatcherFLDV12_0
    {
        /// <summary>
        /// Set once when the type is initialized and shared by every instance. Every getter
        /// compares against this value, so changing it moves the version cut-off for all gate kinds
        /// at once.
        /// </summary>
        static readonly XmlVersionWrapper m_VersionV12_0 = DebugInformationXmlStringsV12_0.VersionWrapper;

        #region GetRecalculateDebugStatusMethod...

        /// <summary>
        /// Returns null instead of throwing when the version orders before V12_0, so a caller must
        /// check for null before invoking the result. Polymorphic call boxes get the same CalcEno
        /// routine as plain call boxes.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGatePolymorphicCallBoxGate(XmlVersionWrapper version)
        {
            // Stays null unless the version check below passes.
            RecalculateDebugStatusMethodForPartV12_0 returnValue = null;

            // Under the usual CompareTo convention, zero means the same version and a positive
            // value means a newer one, and both take this branch. A negative result, from any
            // version ordering before V12_0, leaves returnValue null.
            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
            	// The delegate binds to whatever object is in m_DebugStatusRecalcualtorV12_0 at
            	// this moment. Reassigning that field later does not retarget delegates already
            	// returned, and each call creates a fresh delegate.
            	returnValue = new RecalculateDebugStatusMethodForPartV12_0(this.m_DebugStatusRecalcualtorV12_0.CalcEno);
            }

		// A null here tells the caller that this gate kind has no recalculation routine for the
		// given version.
		return returnValue;
    	}

        /// <summary>
        /// Same version rule and same CalcEno routine as the polymorphic call box getter above.
        /// Keep the two in step if call box handling changes.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateCallBox(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 returnValue = null;

            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
            	returnValue = new RecalculateDebugStatusMethodForPartV12_0(this.m_DebugStatusRecalcualtorV12_0.CalcEno);
            }

		return returnValue;
    	}

        /// <summary>
        /// Bound to CalcMove, which is also used by OpenDB, MoveBlockU, MoveBlockI, FillBlockU and
        /// FillBlockI. A change inside CalcMove therefore affects all six gate kinds together.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateOpenDI(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 returnValue = null;

            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
            	// Wraps CalcMove rather than a routine of its own, so this gate's status is
            	// recalculated exactly as a move box's is.
            	returnValue = new RecalculateDebugStatusMethodForPartV12_0(this.m_DebugStatusRecalcualtorV12_0.CalcMove);
            }

		return returnValue;
    	}

        /// <summary>
        /// Shares CalcMove with OpenDI; the two getters differ only in the gate kind they serve.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateOpenDB(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 returnValue = null;

            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
            	returnValue = new RecalculateDebugStatusMethodForPartV12_0(this.m_DebugStatusRecalcualtorV12_0.CalcMove);
            }

		return returnValue;
    	}

        /// <summary>
        /// FcCoil is the only gate kind in this set bound to CalcFcCoil, so changes to that routine
        /// stay local to this gate.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateFcCoil(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 returnValue = null;

            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
            	returnValue = new RecalculateDebugStatusMethodForPartV12_0(this.m_DebugStatusRecalcualtorV12_0.CalcFcCoil);
            }

		return returnValue;
    	}

        /// <summary>
        /// SBitfield and RBitfield both map to CalcCoilForwardOnly. This mapping gives the two
        /// kinds no way to be told apart, so any difference between them has to come from the data
        /// passed to the routine.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateSBitfield(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 returnValue = null;

            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
            	returnValue = new RecalculateDebugStatusMethodForPartV12_0(this.m_DebugStatusRecalcualtorV12_0.CalcCoilForwardOnly);
            }

		return returnValue;
    	}

        /// <summary>
        /// Same routine as the SBitfield getter; changing one of these mappings without the other
        /// makes the pair behave differently.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateRBitfield(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 returnValue = null;

            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
            	returnValue = new RecalculateDebugStatusMethodForPartV12_0(this.m_DebugStatusRecalcualtorV12_0.CalcCoilForwardOnly);
            }

		return returnValue;
    	}

        /// <summary>
        /// Each of the four T_ gates (T_Sub, T_Diff, T_Add and T_Combine) has its own routine,
        /// unlike the grouped gates elsewhere in this set.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateT_Sub(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 returnValue = null;

            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
            	returnValue = new RecalculateDebugStatusMethodForPartV12_0(this.m_DebugStatusRecalcualtorV12_0.CalcT_Sub);
            }

		return returnValue;
    	}

        /// <summary>
        /// Bound to CalcT_Diff, which no other getter here uses.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateT_Diff(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 returnValue = null;

            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
            	returnValue = new RecalculateDebugStatusMethodForPartV12_0(this.m_DebugStatusRecalcualtorV12_0.CalcT_Diff);
            }

		return returnValue;
    	}

        /// <summary>
        /// Bound to CalcT_Add; no grouping with the other T_ gates, so each can change
        /// independently.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateT_Add(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 returnValue = null;

            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
            	returnValue = new RecalculateDebugStatusMethodForPartV12_0(this.m_DebugStatusRecalcualtorV12_0.CalcT_Add);
            }

		return returnValue;
    	}

        /// <summary>
        /// Bound to CalcT_Combine alone.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateT_Combine(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 returnValue = null;

            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
            	returnValue = new RecalculateDebugStatusMethodForPartV12_0(this.m_DebugStatusRecalcualtorV12_0.CalcT_Combine);
            }

		return returnValue;
    	}

        /// <summary>
        /// Plain Sub uses CalcSub, a routine separate from the CalcT_Sub used by the T_Sub gate, so
        /// the two are recalculated independently.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateSub(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 returnValue = null;

            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
            	returnValue = new RecalculateDebugStatusMethodForPartV12_0(this.m_DebugStatusRecalcualtorV12_0.CalcSub);
            }

		return returnValue;
    	}

        /// <summary>
        /// Shr, Shl, Rra, Rr, Rla and Rl, six gate kinds in all, map to
        /// CalcBoxThatDoesNotChangeTheRLO. Another gate of this group needs only a getter of the
        /// same shape.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateShr(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 returnValue = null;

            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
            	returnValue = new RecalculateDebugStatusMethodForPartV12_0(this.m_DebugStatusRecalcualtorV12_0.CalcBoxThatDoesNotChangeTheRLO);
            }

		return returnValue;
    	}

        /// <summary>
        /// Same shared routine as Shr, with the same version cut-off.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateShl(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 returnValue = null;

            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
            	returnValue = new RecalculateDebugStatusMethodForPartV12_0(this.m_DebugStatusRecalcualtorV12_0.CalcBoxThatDoesNotChangeTheRLO);
            }

		return returnValue;
    	}

        /// <summary>
        /// Part of the six-gate group that shares CalcBoxThatDoesNotChangeTheRLO.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateRra(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 returnValue = null;

            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
            	returnValue = new RecalculateDebugStatusMethodForPartV12_0(this.m_DebugStatusRecalcualtorV12_0.CalcBoxThatDoesNotChangeTheRLO);
            }

		return returnValue;
    	}

        /// <summary>
        /// Part of the same six-gate group; swapping its routine here affects only this gate kind.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateRr(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 returnValue = null;

            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
            	returnValue = new RecalculateDebugStatusMethodForPartV12_0(this.m_DebugStatusRecalcualtorV12_0.CalcBoxThatDoesNotChangeTheRLO);
            }

		return returnValue;
    	}

        /// <summary>
        /// Same shared routine as the other shift and rotate getters.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateRla(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 returnValue = null;

            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
            	returnValue = new RecalculateDebugStatusMethodForPartV12_0(this.m_DebugStatusRecalcualtorV12_0.CalcBoxThatDoesNotChangeTheRLO);
            }

		return returnValue;
    	}

        /// <summary>
        /// Last of the six getters bound to CalcBoxThatDoesNotChangeTheRLO.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateRl(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 returnValue = null;

            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
            	returnValue = new RecalculateDebugStatusMethodForPartV12_0(this.m_DebugStatusRecalcualtorV12_0.CalcBoxThatDoesNotChangeTheRLO);
            }

		return returnValue;
    	}

        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateRight(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 returnValue = null;

            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
            	returnValue = new RecalculateDebugStatusMethodForPartV12_0(this.m_DebugStatusRecalcualtorV12_0.CalcLeft);
            }

		return returnValue;
    	}

        /// <summary>
        /// Uses CalcMove, like the OpenDI and OpenDB getters.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateMoveBlockU(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 returnValue = null;

            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
            	returnValue = new RecalculateDebugStatusMethodForPartV12_0(this.m_DebugStatusRecalcualtorV12_0.CalcMove);
            }

		return returnValue;
    	}

        /// <summary>
        /// Same CalcMove binding as MoveBlockU; the two kinds differ only by name here.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateMoveBlockI(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 returnValue = null;

            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
            	returnValue = new RecalculateDebugStatusMethodForPartV12_0(this.m_DebugStatusRecalcualtorV12_0.CalcMove);
            }

		return returnValue;
    	}

        /// <summary>
        /// Mod has its own routine, CalcMod, separate from CalcDiv used by the Div getter.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateMod(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 returnValue = null;

            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
            	returnValue = new RecalculateDebugStatusMethodForPartV12_0(this.m_DebugStatusRecalcualtorV12_0.CalcMod);
            }

		return returnValue;
    	}

        /// <summary>
        /// Left is bound to CalcLeft, a routine shared with one other getter in this set.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateLeft(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 returnValue = null;

            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
            	returnValue = new RecalculateDebugStatusMethodForPartV12_0(this.m_DebugStatusRecalcualtorV12_0.CalcLeft);
            }

		return returnValue;
    	}

        /// <summary>
        /// Find is bound to CalcFind, used by no other getter here.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateFind(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 returnValue = null;

            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
            	returnValue = new RecalculateDebugStatusMethodForPartV12_0(this.m_DebugStatusRecalcualtorV12_0.CalcFind);
            }

		return returnValue;
    	}

        /// <summary>
        /// Fill boxes are recalculated with CalcMove, the same routine as move boxes, so the shared
        /// logic must hold for both.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateFillBlockU(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 returnValue = null;

            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
            	returnValue = new RecalculateDebugStatusMethodForPartV12_0(this.m_DebugStatusRecalcualtorV12_0.CalcMove);
            }

		return returnValue;
    	}

        /// <summary>
        /// Same CalcMove binding as FillBlockU.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateFillBlockI(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 returnValue = null;

            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
            	returnValue = new RecalculateDebugStatusMethodForPartV12_0(this.m_DebugStatusRecalcualtorV12_0.CalcMove);
            }

		return returnValue;
    	}

        /// <summary>
        /// Expt maps to CalcExpt alone.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateExpt(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 returnValue = null;

            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
            	returnValue = new RecalculateDebugStatusMethodForPartV12_0(this.m_DebugStatusRecalcualtorV12_0.CalcExpt);
            }

		return returnValue;
    	}

        /// <summary>
        /// Div has its own CalcDiv routine, separate from the Mod getter's CalcMod.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateDiv(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 returnValue = null;

            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
            	returnValue = new RecalculateDebugStatusMethodForPartV12_0(this.m_DebugStatusRecalcualtorV12_0.CalcDiv);
            }

		return returnValue;
    	}

        /// <summary>
        /// Concat maps to CalcConcat. Like the Mid, Insert, Delete and Replace getters, it has a
        /// dedicated routine rather than a shared one.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateConcat(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 returnValue = null;

            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
            	returnValue = new RecalculateDebugStatusMethodForPartV12_0(this.m_DebugStatusRecalcualtorV12_0.CalcConcat);
            }

		return returnValue;
    	}

        /// <summary>
        /// Scale maps to CalcScale, which no other getter here uses.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateScale(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 returnValue = null;

            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
            	returnValue = new RecalculateDebugStatusMethodForPartV12_0(this.m_DebugStatusRecalcualtorV12_0.CalcScale);
            }

		return returnValue;
    	}

        /// <summary>
        /// Normalize maps to CalcNormalize alone.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateNormalize(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 returnValue = null;

            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
            	returnValue = new RecalculateDebugStatusMethodForPartV12_0(this.m_DebugStatusRecalcualtorV12_0.CalcNormalize);
            }

		return returnValue;
    	}

        /// <summary>
        /// Mid maps to its own CalcMid routine.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateMid(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 returnValue = null;

            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
            	returnValue = new RecalculateDebugStatusMethodForPartV12_0(this.m_DebugStatusRecalcualtorV12_0.CalcMid);
            }

		return returnValue;
    	}

        /// <summary>
        /// Limit maps to CalcLimit, used by no other gate kind here.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateLimit(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 returnValue = null;

            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
            	returnValue = new RecalculateDebugStatusMethodForPartV12_0(this.m_DebugStatusRecalcualtorV12_0.CalcLimit);
            }

		return returnValue;
    	}

        /// <summary>
        /// Insert maps to its own CalcInsert routine.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateInsert(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 returnValue = null;

            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
            	returnValue = new RecalculateDebugStatusMethodForPartV12_0(this.m_DebugStatusRecalcualtorV12_0.CalcInsert);
            }

		return returnValue;
    	}

        /// <summary>
        /// Delete maps to its own CalcDelete routine.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateDelete(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 returnValue = null;

            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
            	returnValue = new RecalculateDebugStatusMethodForPartV12_0(this.m_DebugStatusRecalcualtorV12_0.CalcDelete);
            }

		return returnValue;
    	}

        /// <summary>
        /// Replace is the last getter in this set; like every getter here, it returns null for
        /// versions ordering before V12_0.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateReplace(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 returnValue = null;

            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
            	returnValue = new RecalculateDebugStatusMethodForPartV12_0(this.m_DebugStatusRecalcualtorV12_0.CalcReplace);
            }

		return returnValue;
    	}

        #endregion
    }
}
