/*
 * Selects, for each kind of diagram part, the debug status recalculation delegate that applies to
 * a given XML version. Every getter here follows the same shape. It compares the version against
 * the shared static threshold m_VersionV12_0. When the version is at or above that threshold, it
 * wraps one method of the shared m_DebugStatusRecalcualtorV12_0 in a new
 * RecalculateDebugStatusMethodForPartV12_0. Otherwise it returns null. The getters only choose the
 * method, and no status is computed until a caller invokes the delegate. Several part kinds
 * deliberately share one recalculation method, so the real variety is smaller than the number of
 * getters.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.NetWrapperV12_0;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugStatusRecalculator.FLD
{
	partial class DebugStatusRecalculatorDispatcherFLDV12_0
	{
        /// <summary>
        /// Uses the pattern every getter below repeats. With CompareTo following the usual sign
        /// convention, a version equal to m_VersionV12_0 gives 0 and a newer one gives a positive
        /// value, so both get a delegate. An older version gives a negative value and the method
        /// returns null.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateOsFlag(XmlVersionWrapper version)
        {
            // Starting from null is what makes the "too old" case fall through to a null return,
            // so every caller of these getters has to treat null as "no recalculation method for
            // this version" rather than as an error.
            RecalculateDebugStatusMethodForPartV12_0 result = null;
            // The comparison uses >= 0 rather than > 0, so the threshold version itself is
            // included. Changing it to > 0 would drop support for exactly the version this
            // dispatcher is named after.
            if (version.CompareTo(DebugStatusRecalculatorDispatcherFLDV12_0.m_VersionV12_0) >= 0)
            {
                // The delegate captures whatever object m_DebugStatusRecalcualtorV12_0 refers to
                // at this moment. If that field is reassigned later, delegates already handed out
                // keep calling the earlier object.
                result = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcContact);
            }
            return result;
        }

        /// <summary>
        /// The flag variants in this group return a delegate bound to the same CalcContact method
        /// that the plain contact getter uses. Their debug status is therefore recalculated exactly
        /// like a contact.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateNeFlag(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(DebugStatusRecalculatorDispatcherFLDV12_0.m_VersionV12_0) >= 0)
            {
                result = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcContact);
            }
            return result;   
        }

        /// <summary>
        /// This is the same CalcContact mapping as the other flag getters. It differs from
        /// GetRecalculateDebugStatusMethodForGateLt, whose comparison box maps to CalcCompare
        /// instead.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateLtFlag(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(DebugStatusRecalculatorDispatcherFLDV12_0.m_VersionV12_0) >= 0)
            {
                result = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcContact);
            }
            return result; 
        }

        /// <summary>
        /// This flag getter also maps to CalcContact. It stays distinct from
        /// GetRecalculateDebugStatusMethodForGateLe, which handles the comparison box through
        /// CalcCompare.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateLeFlag(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(DebugStatusRecalculatorDispatcherFLDV12_0.m_VersionV12_0) >= 0)
            {
                result = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcContact);
            }
            return result;
        }

        /// <summary>
        /// Like the other flag getters, it returns a CalcContact delegate. The matching comparison
        /// box is handled by GetRecalculateDebugStatusMethodForGateGt via CalcCompare.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateGtFlag(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(DebugStatusRecalculatorDispatcherFLDV12_0.m_VersionV12_0) >= 0)
            {
                result = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcContact);
            }
            return result;
        }

        /// <summary>
        /// This is another CalcContact mapping. Keep it separate from
        /// GetRecalculateDebugStatusMethodForGateGe, because the flag and box forms are
        /// recalculated by different methods.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateGeFlag(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(DebugStatusRecalculatorDispatcherFLDV12_0.m_VersionV12_0) >= 0)
            {
                result = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcContact);
            }
            return result;
        }

        /// <summary>
        /// The flag form maps to CalcContact, while GetRecalculateDebugStatusMethodForGateEq maps
        /// the box form to CalcCompare. Choosing the wrong getter for a part would swap these
        /// behaviours.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateEqFlag(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(DebugStatusRecalculatorDispatcherFLDV12_0.m_VersionV12_0) >= 0)
            {
                result = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcContact);
            }
            return result;
        }

        /// <summary>
        /// Unlike the other flag getters, this one has no comparison-box counterpart in this file.
        /// It still resolves to CalcContact.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateBrFlag(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(DebugStatusRecalculatorDispatcherFLDV12_0.m_VersionV12_0) >= 0)
            {
                result = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcContact);
            }
            return result;
        }

        /// <summary>
        /// Field writes get their own CalcFieldWrite method and do not share it with field reads.
        /// Each direction can therefore change independently.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateFieldWrite(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(DebugStatusRecalculatorDispatcherFLDV12_0.m_VersionV12_0) >= 0)
            {
                result = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcFieldWrite);
            }
            return result;
        }

        /// <summary>
        /// This is the read counterpart of the field write getter and binds to the separate
        /// CalcFieldRead method.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateFieldRead(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(DebugStatusRecalculatorDispatcherFLDV12_0.m_VersionV12_0) >= 0)
            {
                result = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcFieldRead);
            }
            return result; 
        }

        /// <summary>
        /// This bitwise-style box shares CalcBoxThatDoesNotChangeTheRLO with the Or and And
        /// getters. All three parts are treated the same way for debug status.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateXor(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(DebugStatusRecalculatorDispatcherFLDV12_0.m_VersionV12_0) >= 0)
            {
                result = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcBoxThatDoesNotChangeTheRLO);
            }
            return result; 
        }

        /// <summary>
        /// It returns the same shared CalcBoxThatDoesNotChangeTheRLO delegate target as the Xor and
        /// And getters.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateOr(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(DebugStatusRecalculatorDispatcherFLDV12_0.m_VersionV12_0) >= 0)
            {
                result = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcBoxThatDoesNotChangeTheRLO);
            }
            return result;
        }

        /// <summary>
        /// Multiplication has its own CalcMul method and does not go through the shared add or box
        /// methods.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateMul(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(DebugStatusRecalculatorDispatcherFLDV12_0.m_VersionV12_0) >= 0)
            {
                result = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcMul);
            }
            return result;
        }

        /// <summary>
        /// Binds to CalcMin and is gated by the same version check as every other getter in this
        /// file.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateMin(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(DebugStatusRecalculatorDispatcherFLDV12_0.m_VersionV12_0) >= 0)
            {
                result = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcMin);
            }
            return result;
        }

        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateMax(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(DebugStatusRecalculatorDispatcherFLDV12_0.m_VersionV12_0) >= 0)
            {
                result = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcMin);
            }
            return result;
        }

        /// <summary>
        /// This is the third getter mapped to CalcBoxThatDoesNotChangeTheRLO, alongside Xor and Or.
        /// A change to that method affects all three parts at once.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateAnd(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(DebugStatusRecalculatorDispatcherFLDV12_0.m_VersionV12_0) >= 0)
            {
                result = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcBoxThatDoesNotChangeTheRLO);
            }
            return result;
        }

        /// <summary>
        /// Addition binds to CalcAdd, which no other getter in this file uses.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateAdd(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(DebugStatusRecalculatorDispatcherFLDV12_0.m_VersionV12_0) >= 0)
            {
                result = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcAdd);
            }
            return result;
        }

        /// <summary>
        /// Both counter coils, this one and GetRecalculateDebugStatusMethodForGateCdCoil, share
        /// CalcCoilForwardOnly. That is a different method from the CalcCoil used by the plain coil
        /// getter.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateCuCoil(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(DebugStatusRecalculatorDispatcherFLDV12_0.m_VersionV12_0) >= 0)
            {
                result = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcCoilForwardOnly);
            }
            return result;
        }

        /// <summary>
        /// Shares CalcCoilForwardOnly with the up-counter coil getter, so both coil kinds are
        /// recalculated identically.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateCdCoil(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(DebugStatusRecalculatorDispatcherFLDV12_0.m_VersionV12_0) >= 0)
            {
                result = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcCoilForwardOnly);
            }
            return result;
        }

        /// <summary>
        /// The three box counters (Cud, Cu and Cd) all resolve to CalcClassicCounter. A change to
        /// that method alters the debug status of all three.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateCud(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(DebugStatusRecalculatorDispatcherFLDV12_0.m_VersionV12_0) >= 0)
            {
                result = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcClassicCounter);
            }
            return result;
        }

        /// <summary>
        /// This is the second CalcClassicCounter mapping, identical in behaviour to the Cud and Cd
        /// getters.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateCu(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(DebugStatusRecalculatorDispatcherFLDV12_0.m_VersionV12_0) >= 0)
            {
                result = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcClassicCounter);
            }
            return result;

        }

        /// <summary>
        /// This is the third CalcClassicCounter mapping. Its trailing whitespace and layout have no
        /// effect on the result.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateCd(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 result = null; 
            if (version.CompareTo(DebugStatusRecalculatorDispatcherFLDV12_0.m_VersionV12_0) >= 0)
            {
                result = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcClassicCounter);
            }
            return result;
        }

        /// <summary>
        /// Truncation binds to CalcTrunc. It is separate from the round, floor and ceil getters,
        /// which each have their own method.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateTrunc(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(DebugStatusRecalculatorDispatcherFLDV12_0.m_VersionV12_0) >= 0)
            {
                result = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcTrunc);
            }
            return result;
        }

        /// <summary>
        /// This getter has no access modifier. Class members in C# default to private, so it has
        /// the same accessibility as the explicitly private getters.
        /// </summary>
        RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateT_CONV(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(DebugStatusRecalculatorDispatcherFLDV12_0.m_VersionV12_0) >= 0)
            {
                // Time conversion uses CalcTimeConvert rather than the general CalcConvert used by
                // GetRecalculateDebugStatusMethodForGateConvert.
                result = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcTimeConvert);
            }
            return result;

        }

        /// <summary>
        /// Inside the class, the unqualified m_VersionV12_0 resolves to the same static field that
        /// the other getters reach through the type name, so the threshold is identical.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateStringConvert(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
                // String conversion is recalculated through CalcEno, the same method used by the
                // polymorphic call box getter at the end of this file.
                result = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcEno);
            }
            return result;
        }

        /// <summary>
        /// Rounding binds to CalcRound. Floor and ceil use their own methods, so each rounding mode
        /// can be changed without affecting the others.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateRound(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(DebugStatusRecalculatorDispatcherFLDV12_0.m_VersionV12_0) >= 0)
            {
                result = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcRound);
            }
            return result;
        }

        /// <summary>
        /// Binds to CalcFloor under the same version rule. An older version returns null, just as
        /// every sibling getter does.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateFloor(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(DebugStatusRecalculatorDispatcherFLDV12_0.m_VersionV12_0) >= 0)
            {
                result = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcFloor);
            }
            return result;
        }

        /// <summary>
        /// This general conversion uses CalcConvert. Time and string conversions are routed to
        /// CalcTimeConvert and CalcEno instead.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateConvert(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(DebugStatusRecalculatorDispatcherFLDV12_0.m_VersionV12_0) >= 0)
            {
                result = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcConvert);
            }
            return result;
        }

        /// <summary>
        /// This getter also omits the access modifier and is therefore private by default. It binds
        /// to CalcCeil.
        /// </summary>
        RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateCeil(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(DebugStatusRecalculatorDispatcherFLDV12_0.m_VersionV12_0) >= 0)
            {
                result = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcCeil);
            }
            return result;
        }

        /// <summary>
        /// The plain contact maps to CalcContact, which all eight flag getters above reuse. A
        /// change to CalcContact therefore affects nine part kinds.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateContact(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(DebugStatusRecalculatorDispatcherFLDV12_0.m_VersionV12_0) >= 0)
            {
                result = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcContact);
            }
            return result;
        }

        /// <summary>
        /// The comparison boxes (Ne, Lt, Le, Gt, Ge and Eq) all resolve to one CalcCompare method.
        /// The comparison operator makes no difference to which recalculation runs.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateNe(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(DebugStatusRecalculatorDispatcherFLDV12_0.m_VersionV12_0) >= 0)
            {
                result = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcCompare);
            }
            return result;
        }

        /// <summary>
        /// Shares CalcCompare with the other comparison-box getters. Only the flag form of Lt goes
        /// through CalcContact.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateLt(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(DebugStatusRecalculatorDispatcherFLDV12_0.m_VersionV12_0) >= 0)
            {
                result = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcCompare);
            }
            return result;
        }

        /// <summary>
        /// This is another CalcCompare mapping, identical in result to the Ne, Lt, Gt, Ge and Eq
        /// box getters.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateLe(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(DebugStatusRecalculatorDispatcherFLDV12_0.m_VersionV12_0) >= 0)
            {
                result = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcCompare);
            }
            return result;
        }

        /// <summary>
        /// Returns a CalcCompare delegate. For versions below m_VersionV12_0 it returns null, like
        /// every other getter.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateGt(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(DebugStatusRecalculatorDispatcherFLDV12_0.m_VersionV12_0) >= 0)
            {
                result = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcCompare);
            }
            return result;
        }

        /// <summary>
        /// Shares CalcCompare with the other comparison boxes, under the same inclusive version
        /// check.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateGe(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(DebugStatusRecalculatorDispatcherFLDV12_0.m_VersionV12_0) >= 0)
            {
                result = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcCompare);
            }
            return result;
        }

        /// <summary>
        /// This is the last comparison-box getter and also maps to CalcCompare.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateEq(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(DebugStatusRecalculatorDispatcherFLDV12_0.m_VersionV12_0) >= 0)
            {
                result = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcCompare);
            }
            return result;
        }

        /// <summary>
        /// The set coil binds to CalcSetCoil, which is separate from the plain CalcCoil and from
        /// the reset-timer coil method.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateSCoil(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(DebugStatusRecalculatorDispatcherFLDV12_0.m_VersionV12_0) >= 0)
            {
                result = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcSetCoil);
            }
            return result;
        }

        /// <summary>
        /// Resetting a timer coil has its own CalcResetIECTimerCoil method, which no other getter
        /// in this file shares.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateResetIECTimerCoil(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(DebugStatusRecalculatorDispatcherFLDV12_0.m_VersionV12_0) >= 0)
            {
                result = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcResetIECTimerCoil);
            }
            return result;
        }

        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateRCoil(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(DebugStatusRecalculatorDispatcherFLDV12_0.m_VersionV12_0) >= 0)
            {
                result = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcSetCoil);
            }
            return result;
        }

        /// <summary>
        /// The plain coil uses CalcCoil. The counter coils use CalcCoilForwardOnly instead, so
        /// changing one method does not affect the other group.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateCoil(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(DebugStatusRecalculatorDispatcherFLDV12_0.m_VersionV12_0) >= 0)
            {
                result = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcCoil);
            }
            return result;
        }

        /// <summary>
        /// The polymorphic call box without an ENO output shares CalcEno with the string conversion
        /// getter. Both parts are therefore recalculated by the same method whenever the version
        /// passes the check.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGatePolymorphicNoENOCallBoxGate(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 result = null;
            if (version.CompareTo(DebugStatusRecalculatorDispatcherFLDV12_0.m_VersionV12_0) >= 0)
            {
                result = new RecalculateDebugStatusMethodForPartV12_0(m_DebugStatusRecalcualtorV12_0.CalcEno);
            }
            return result;
        }
    }
}
