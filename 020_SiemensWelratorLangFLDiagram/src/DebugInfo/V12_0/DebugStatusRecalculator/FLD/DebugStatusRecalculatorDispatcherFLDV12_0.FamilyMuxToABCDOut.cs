/*
 * Picks the delegate that recalculates the debug status of one diagram part, based on the part's
 * gate type and an XmlVersionWrapper. Each family method switches on recalcPart.GateType and
 * passes the version on to a per-gate method. Each per-gate method shown here wraps a calculation
 * of m_DebugStatusRecalcualtorV12_0 in a new RecalculateDebugStatusMethodForPartV12_0, but only
 * when the version compares at or above m_VersionV12_0. A null result from either step means no
 * method was chosen: either the family does not list the gate type, or the version is below the
 * threshold. No state is written; only the two fields are read.
 */
using System;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.NetWrapperV12_0;



namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugStatusRecalculator.FLD
{
    /// <summary>
    /// Contains a mapping from gatetype to the method responsible for recalculating the debug status of this gate
    /// </summary>
    internal partial class DebugStatusRecalculatorDispatcherFLDV12_0
    {
        #region Private Methods

        /// <summary>
        /// Handles the Mux family, which has one member. A part whose GateType is Mux gets the Mux
        /// gate's delegate; every other gate type leaves the result null. Reading
        /// recalcPart.GateType means a null part throws a NullReferenceException before any lookup
        /// is done.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForFamilyMux(
            DebugInformationPartV12_0 recalcPart,
            XmlVersionWrapper version
            )
        {
            // The result starts as null, so a gate type that matches no branch falls through and
            // returns null without throwing. Every family method below follows this pattern.
            RecalculateDebugStatusMethodForPartV12_0 recalcMethod = null;
            if (recalcPart.GateType == GateTypeInternal.Mux)
            {
                recalcMethod = GetRecalculateDebugStatusMethodForGateMux(version);
            }
            return recalcMethod;
        }

        /// <summary>
        /// Handles the Negation family, which has one member. Only GateType Not is resolved; every
        /// other gate type returns null, and version is passed through unchecked.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForFamilyNegation(
            DebugInformationPartV12_0 recalcPart,
            XmlVersionWrapper version
            )
        {
            RecalculateDebugStatusMethodForPartV12_0 recalcMethod = null;
            if (recalcPart.GateType == GateTypeInternal.Not)
            {
                recalcMethod = GetRecalculateDebugStatusMethodForGateNot(version);
            }
            return recalcMethod;
        }

        /// <summary>
        /// Handles the Node family, which covers five structural gate types. For example, a part
        /// with GateType Wire returns GetRecalculateDebugStatusMethodForGateWire(version). A part
        /// with GateType Mux matches no case, so the result stays null.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForFamilyNode(
            DebugInformationPartV12_0 recalcPart,
            XmlVersionWrapper version
            )
        {
            RecalculateDebugStatusMethodForPartV12_0 recalcMethod = null;
            // There is no default branch, so adding a gate type to this family needs a new case
            // here. Without one, the new type silently resolves to null.
            switch (recalcPart.GateType)
            {
                // MultiRungRoot is resolved through the ConvertRoot gate method; the two names
                // differ but the mapping is fixed here.
                case GateTypeInternal.MultiRungRoot:
                    recalcMethod = GetRecalculateDebugStatusMethodForGateConvertRoot(version);
                    break;
                case GateTypeInternal.Tab:
                    recalcMethod = GetRecalculateDebugStatusMethodForGateTab(version);
                    break;
                case GateTypeInternal.TabOpenbranch:
                    recalcMethod = GetRecalculateDebugStatusMethodForGateTabOpenbranch(version);
                    break;
                case GateTypeInternal.TabOperand:
                    recalcMethod = GetRecalculateDebugStatusMethodForGateTabOperand(version);
                    break;
                case GateTypeInternal.Wire:
                    recalcMethod = GetRecalculateDebugStatusMethodForGateWire(version);
                    break;
            }
            return recalcMethod;
        }

        /// <summary>
        /// Handles the Nop family, which has one member: GateType Nop gets its gate delegate and
        /// any other type gets null.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForFamilyNop(
            DebugInformationPartV12_0 recalcPart,
            XmlVersionWrapper version
            )
        {
            RecalculateDebugStatusMethodForPartV12_0 recalcMethod = null;
            if (recalcPart.GateType == GateTypeInternal.Nop)
            {
                recalcMethod = GetRecalculateDebugStatusMethodForGateNop(version);
            }
            return recalcMethod;
        }

        /// <summary>
        /// Handles the OK family. OK and NOT_OK each map to their own gate method, so the two are
        /// not interchangeable; all other gate types give null.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForFamilyOK(
            DebugInformationPartV12_0 recalcPart,
            XmlVersionWrapper version
            )
        {
            RecalculateDebugStatusMethodForPartV12_0 recalcMethod = null;
            switch (recalcPart.GateType)
            {
                case GateTypeInternal.OK:
                    recalcMethod = GetRecalculateDebugStatusMethodForGateOK(version);
                    break;
                case GateTypeInternal.NOT_OK:
                    recalcMethod = GetRecalculateDebugStatusMethodForGateNOT_OK(version);
                    break;
            }
            return recalcMethod;
        }

        /// <summary>
        /// Handles the Range family. InRange and OutRange each resolve to their own gate method;
        /// any other gate type returns null.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForFamilyRange(
            DebugInformationPartV12_0 recalcPart,
            XmlVersionWrapper version
            )
        {
            RecalculateDebugStatusMethodForPartV12_0 recalcMethod = null;
            switch (recalcPart.GateType)
            {
                case GateTypeInternal.InRange:
                    recalcMethod = GetRecalculateDebugStatusMethodForGateInRange(version);
                    break;
                case GateTypeInternal.OutRange:
                    recalcMethod = GetRecalculateDebugStatusMethodForGateOutRange(version);
                    break;
            }
            return recalcMethod;
        }

        /// <summary>
        /// Handles the Return family. The three Return variants map directly to gate methods. The
        /// four coil gate types are passed on to the GraphSupervisionCoil family, so they take two
        /// lookups before a delegate is returned.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForFamilyReturn(
            DebugInformationPartV12_0 recalcPart,
            XmlVersionWrapper version
            )
        {
            RecalculateDebugStatusMethodForPartV12_0 recalcMethod = null;
            switch (recalcPart.GateType)
            {
                case GateTypeInternal.Return:
                    recalcMethod = GetRecalculateDebugStatusMethodForGateReturn(version);
                    break;
                case GateTypeInternal.ReturnFalse:
                    recalcMethod = GetRecalculateDebugStatusMethodForGateReturnFalse(version);
                    break;
                case GateTypeInternal.ReturnTrue:
                    recalcMethod = GetRecalculateDebugStatusMethodForGateReturnTrue(version);
                    break;
                // The four coil types share one case. For example, TrCoil enters
                // GetRecalculateDebugStatusMethodForFamilyGraphSupervisionCoil, matches its coil
                // case, and ends at the IlCoil gate method.
                case GateTypeInternal.SvCoil:
                case GateTypeInternal.IlCoil:
                case GateTypeInternal.TrCoil:
                case GateTypeInternal.WCoil:
                    // The whole part is passed on, not just the version, because the next method
                    // switches on recalcPart.GateType again.
                    recalcMethod = GetRecalculateDebugStatusMethodForFamilyGraphSupervisionCoil(recalcPart, version);
                    break;
            }
            return recalcMethod;
        }

        /// <summary>
        /// Resolves the same seven gate types as the Return family. Its Return cases mirror
        /// FamilyReturn, so Return, ReturnFalse and ReturnTrue give the same gate method whichever
        /// of the two methods is asked.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForFamilyGraphSupervisionCoil(
            DebugInformationPartV12_0 recalcPart,
            XmlVersionWrapper version
            )
        {
            RecalculateDebugStatusMethodForPartV12_0 recalcMethod = null;
            switch (recalcPart.GateType)
            {
                case GateTypeInternal.Return:
                    recalcMethod = GetRecalculateDebugStatusMethodForGateReturn(version);
                    break;
                case GateTypeInternal.ReturnFalse:
                    recalcMethod = GetRecalculateDebugStatusMethodForGateReturnFalse(version);
                    break;
                case GateTypeInternal.ReturnTrue:
                    recalcMethod = GetRecalculateDebugStatusMethodForGateReturnTrue(version);
                    break;
                // SvCoil, IlCoil, TrCoil and WCoil all resolve to the IlCoil gate method. This
                // means the four coil types get delegates built by the same method.
                case GateTypeInternal.SvCoil:
                case GateTypeInternal.IlCoil:
                case GateTypeInternal.TrCoil:
                case GateTypeInternal.WCoil:
                    recalcMethod = GetRecalculateDebugStatusMethodForGateIlCoil(version);
                    break;
            }
            return recalcMethod;
        }

        /// <summary>
        /// Handles the ReturnValue family, which has one member; any gate type other than
        /// ReturnValue returns null.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForFamilyReturnValue(
            DebugInformationPartV12_0 recalcPart,
            XmlVersionWrapper version
            )
        {
            RecalculateDebugStatusMethodForPartV12_0 recalcMethod = null;
            if (recalcPart.GateType == GateTypeInternal.ReturnValue)
            {
                recalcMethod = GetRecalculateDebugStatusMethodForGateReturnValue(version);
            }
            return recalcMethod;
        }

        /// <summary>
        /// Handles the SMove family. Only GateType S_Move is resolved, through the SMove gate
        /// method.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForFamilySMove(
            DebugInformationPartV12_0 recalcPart,
            XmlVersionWrapper version
            )
        {
            RecalculateDebugStatusMethodForPartV12_0 recalcMethod = null;
            if (recalcPart.GateType == GateTypeInternal.S_Move)
            {
                recalcMethod = GetRecalculateDebugStatusMethodForGateSMove(version);
            }
            return recalcMethod;
        }

        /// <summary>
        /// Handles the Save family, which has one member: Save resolves to its gate delegate and
        /// anything else to null.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForFamilySave(
            DebugInformationPartV12_0 recalcPart,
            XmlVersionWrapper version
            )
        {
            RecalculateDebugStatusMethodForPartV12_0 recalcMethod = null;
            if (recalcPart.GateType == GateTypeInternal.Save)
            {
                recalcMethod = GetRecalculateDebugStatusMethodForGateSave(version);
            }
            return recalcMethod;
        }

        /// <summary>
        /// Handles the SuperCoil family, which has eight distinct gate methods for eleven gate
        /// types. Types outside the switch return null.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForFamilySuperCoil(
            DebugInformationPartV12_0 recalcPart,
            XmlVersionWrapper version
            )
        {
            RecalculateDebugStatusMethodForPartV12_0 recalcMethod = null;
            switch (recalcPart.GateType)
            {
                // CoilTP, CoilTON, CoilTOF and CoilTONR share one case. A part of any of these
                // four types gets a delegate from the TpCoil gate method.
                case GateTypeInternal.CoilTP:
                case GateTypeInternal.CoilTON:
                case GateTypeInternal.CoilTOF:
                case GateTypeInternal.CoilTONR:
                    recalcMethod = GetRecalculateDebugStatusMethodForGateTpCoil(version);
                    break;
                // Each of the remaining coil types has its own gate method, so changing one of
                // these cases affects only that coil type.
                case GateTypeInternal.PtCoil:
                    recalcMethod = GetRecalculateDebugStatusMethodForGatePtCoil(version);
                    break;
                case GateTypeInternal.ScCoil:
                    recalcMethod = GetRecalculateDebugStatusMethodForGateScCoil(version);
                    break;
                case GateTypeInternal.SdCoil:
                    recalcMethod = GetRecalculateDebugStatusMethodForGateSdCoil(version);
                    break;
                case GateTypeInternal.SeCoil:
                    recalcMethod = GetRecalculateDebugStatusMethodForGateSeCoil(version);
                    break;
                case GateTypeInternal.SfCoil:
                    recalcMethod = GetRecalculateDebugStatusMethodForGateSfCoil(version);
                    break;
                case GateTypeInternal.SpCoil:
                    recalcMethod = GetRecalculateDebugStatusMethodForGateSpCoil(version);
                    break;
                case GateTypeInternal.SsCoil:
                    recalcMethod = GetRecalculateDebugStatusMethodForGateSsCoil(version);
                    break;
            }
            return recalcMethod;
        }

        /// <summary>
        /// Handles the Switch family, which has one member. Only SwitchGate is resolved; every
        /// other gate type gives null.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForFamilySwitch(
            DebugInformationPartV12_0 recalcPart,
            XmlVersionWrapper version
            )
        {
            RecalculateDebugStatusMethodForPartV12_0 recalcMethod = null;
            if (recalcPart.GateType == GateTypeInternal.SwitchGate)
            {
                recalcMethod = GetRecalculateDebugStatusMethodForGateSwitch(version);
            }
            return recalcMethod;
        }

        /// <summary>
        /// Handles the Timer family. Sd, Se, Sf, Sp and Ss each map one to one to a gate method;
        /// any other type returns null.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForFamilyTimer(
            DebugInformationPartV12_0 recalcPart,
            XmlVersionWrapper version
            )
        {
            RecalculateDebugStatusMethodForPartV12_0 recalcMethod = null;
            switch (recalcPart.GateType)
            {
                // These gate types are distinct from the SdCoil and similar coil types resolved in
                // the SuperCoil family. Each is routed only by its own family.
                case GateTypeInternal.Sd:
                    recalcMethod = GetRecalculateDebugStatusMethodForGateSd(version);
                    break;
                case GateTypeInternal.Se:
                    recalcMethod = GetRecalculateDebugStatusMethodForGateSe(version);
                    break;
                case GateTypeInternal.Sf:
                    recalcMethod = GetRecalculateDebugStatusMethodForGateSf(version);
                    break;
                case GateTypeInternal.Sp:
                    recalcMethod = GetRecalculateDebugStatusMethodForGateSp(version);
                    break;
                case GateTypeInternal.Ss:
                    recalcMethod = GetRecalculateDebugStatusMethodForGateSs(version);
                    break;
            }
            return recalcMethod;
        }

        /// <summary>
        /// Handles the TriggerBox family. PBox and NBox resolve to separate gate methods; other
        /// gate types return null.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForFamilyTriggerBox(
            DebugInformationPartV12_0 recalcPart,
            XmlVersionWrapper version
            )
        {
            RecalculateDebugStatusMethodForPartV12_0 recalcMethod = null;
            switch (recalcPart.GateType)
            {
                case GateTypeInternal.PBox:
                    recalcMethod = GetRecalculateDebugStatusMethodForGatePBox(version);
                    break;
                case GateTypeInternal.NBox:
                    recalcMethod = GetRecalculateDebugStatusMethodForGateNBox(version);
                    break;
            }
            return recalcMethod;
        }

        /// <summary>
        /// Handles the TriggerCoil family. PCoil and NCoil each get their own gate method; anything
        /// else gives null.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForFamilyTriggerCoil(
            DebugInformationPartV12_0 recalcPart,
            XmlVersionWrapper version
            )
        {
            RecalculateDebugStatusMethodForPartV12_0 recalcMethod = null;
            switch (recalcPart.GateType)
            {
                case GateTypeInternal.PCoil:
                    recalcMethod = GetRecalculateDebugStatusMethodForGatePCoil(version);
                    break;
                case GateTypeInternal.NCoil:
                    recalcMethod = GetRecalculateDebugStatusMethodForGateNCoil(version);
                    break;
            }
            return recalcMethod;
        }

        /// <summary>
        /// Handles the TriggerContact family. PContact and NContact resolve separately; all other
        /// gate types return null.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForFamilyTriggerContact(
            DebugInformationPartV12_0 recalcPart,
            XmlVersionWrapper version
            )
        {
            RecalculateDebugStatusMethodForPartV12_0 recalcMethod = null;
            switch (recalcPart.GateType)
            {
                case GateTypeInternal.PContact:
                    recalcMethod = GetRecalculateDebugStatusMethodForGatePContact(version);
                    break;
                case GateTypeInternal.NContact:
                    recalcMethod = GetRecalculateDebugStatusMethodForGateNContact(version);
                    break;
            }
            return recalcMethod;
        }

        /// <summary>
        /// Handles the Unary family, the largest switch here, with nineteen gate types and one gate
        /// method each. For example, GateType Sqrt returns
        /// GetRecalculateDebugStatusMethodForGateSqrt(version). That method yields null when the
        /// version is below m_VersionV12_0.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForFamilyUnary(
            DebugInformationPartV12_0 recalcPart,
            XmlVersionWrapper version
            )
        {
            RecalculateDebugStatusMethodForPartV12_0 recalcMethod = null;
            switch (recalcPart.GateType)
            {
                case GateTypeInternal.Abs:
                    recalcMethod = GetRecalculateDebugStatusMethodForGateAbs(version);
                    break;
                case GateTypeInternal.Acos:
                    recalcMethod = GetRecalculateDebugStatusMethodForGateAcos(version);
                    break;
                case GateTypeInternal.Asin:
                    recalcMethod = GetRecalculateDebugStatusMethodForGateAsin(version);
                    break;
                case GateTypeInternal.Atan:
                    recalcMethod = GetRecalculateDebugStatusMethodForGateAtan(version);
                    break;
                // S_Conv is resolved through the Copy gate method rather than a method named after
                // S_Conv.
                case GateTypeInternal.S_Conv:
                    recalcMethod = GetRecalculateDebugStatusMethodForGateCopy(version);
                    break;
                case GateTypeInternal.Cos:
                    recalcMethod = GetRecalculateDebugStatusMethodForGateCos(version);
                    break;
                case GateTypeInternal.Deco:
                    recalcMethod = GetRecalculateDebugStatusMethodForGateDeco(version);
                    break;
                case GateTypeInternal.Enco:
                    recalcMethod = GetRecalculateDebugStatusMethodForGateEnco(version);
                    break;
                case GateTypeInternal.Exp:
                    recalcMethod = GetRecalculateDebugStatusMethodForGateExp(version);
                    break;
                case GateTypeInternal.Frac:
                    recalcMethod = GetRecalculateDebugStatusMethodForGateFrac(version);
                    break;
                // Inv and Neg are separate cases with separate gate methods, so they are resolved
                // independently even though both sit in this family.
                case GateTypeInternal.Inv:
                    recalcMethod = GetRecalculateDebugStatusMethodForGateInv(version);
                    break;
                case GateTypeInternal.Len:
                    recalcMethod = GetRecalculateDebugStatusMethodForGateLen(version);
                    break;
                case GateTypeInternal.Ln:
                    recalcMethod = GetRecalculateDebugStatusMethodForGateLn(version);
                    break;
                case GateTypeInternal.Neg:
                    recalcMethod = GetRecalculateDebugStatusMethodForGateNeg(version);
                    break;
                case GateTypeInternal.Sin:
                    recalcMethod = GetRecalculateDebugStatusMethodForGateSin(version);
                    break;
                case GateTypeInternal.Sqr:
                    recalcMethod = GetRecalculateDebugStatusMethodForGateSqr(version);
                    break;
                case GateTypeInternal.Sqrt:
                    recalcMethod = GetRecalculateDebugStatusMethodForGateSqrt(version);
                    break;
                case GateTypeInternal.Swap:
                    recalcMethod = GetRecalculateDebugStatusMethodForGateSwap(version);
                    break;
                case GateTypeInternal.Tan:
                    recalcMethod = GetRecalculateDebugStatusMethodForGateTan(version);
                    break;
            }
            return recalcMethod;
        }

        /// <summary>
        /// Handles the Undef family, which has one member. Only GateType Undef resolves, through
        /// its own gate method.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForFamilyUndef(
            DebugInformationPartV12_0 recalcPart,
            XmlVersionWrapper version
            )
        {
            RecalculateDebugStatusMethodForPartV12_0 recalcMethod = null;
            if (recalcPart.GateType == GateTypeInternal.Undef)
            {
                recalcMethod = GetRecalculateDebugStatusMethodForGateUndef(version);
            }
            return recalcMethod;
        }

        /// <summary>
        /// Handles the ABCDOut family, which has one member: GateType Replace resolves to the
        /// Replace gate method. Any other gate type, including those handled elsewhere, returns
        /// null here.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForFamilyABCDOut(
            DebugInformationPartV12_0 recalcPart,
            XmlVersionWrapper version
            )
        {
            RecalculateDebugStatusMethodForPartV12_0 recalcMethod = null;
            if (recalcPart.GateType == GateTypeInternal.Replace)
            {
                recalcMethod = GetRecalculateDebugStatusMethodForGateReplace(version);
            }
            return recalcMethod;
        }

        /// <summary>
        /// Builds the Tan gate's delegate. The delegate points at CalcEnoForRealOutput on
        /// m_DebugStatusRecalcualtorV12_0, so the calculation runs later, on that shared instance,
        /// when the delegate is invoked.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateTan(XmlVersionWrapper version)
        {
            // The result stays null unless the version check passes, so a version below the
            // threshold yields null instead of an exception.
            RecalculateDebugStatusMethodForPartV12_0 recalcPart = null;
            // CompareTo returns a negative, zero or positive value. For example, a result of 0
            // (equal to m_VersionV12_0) or a positive value builds the delegate, while a negative
            // result leaves it null. A null version throws a NullReferenceException here.
            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
                // A new wrapper is created on every call, so two calls for the same gate return
                // distinct objects that target the same method.
                recalcPart = new RecalculateDebugStatusMethodForPartV12_0(
                    m_DebugStatusRecalcualtorV12_0.CalcEnoForRealOutput
                    );
            }
            return recalcPart;
        }

        /// <summary>
        /// Builds the Swap gate's delegate on the same version rule. Unlike Tan, Sqrt and Sqr, it
        /// targets CalcBoxThatDoesNotChangeTheRLO.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateSwap(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 recalcPart = null;
            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
                // Changing this method group changes the recalculation for Swap parts only,
                // because no other gate method here uses CalcBoxThatDoesNotChangeTheRLO.
                recalcPart = new RecalculateDebugStatusMethodForPartV12_0(
                    m_DebugStatusRecalcualtorV12_0.CalcBoxThatDoesNotChangeTheRLO
                    );
            }
            return recalcPart;
        }
        /// <summary>
        /// Builds the Sqrt gate's delegate. It uses the same version threshold and the same
        /// CalcEnoForRealOutput target as Tan, so the two produce equivalent wrappers.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateSqrt(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 recalcMethod = null;
            // Versions below m_VersionV12_0 return null, and a null result propagates unchanged
            // through the Unary family method.
            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
                recalcMethod = new RecalculateDebugStatusMethodForPartV12_0(
                    m_DebugStatusRecalcualtorV12_0.CalcEnoForRealOutput
                    );
            }
            return recalcMethod;
        }

        /// <summary>
        /// Builds the Sqr gate's delegate with the same threshold and CalcEnoForRealOutput target
        /// as Sqrt and Tan. Editing one of these three does not change the other two.
        /// </summary>
        private RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForGateSqr(XmlVersionWrapper version)
        {
            RecalculateDebugStatusMethodForPartV12_0 recalcMethod = null;
            // The comparison includes equality, so exactly m_VersionV12_0 qualifies.
            if (version.CompareTo(m_VersionV12_0) >= 0)
            {
                recalcMethod = new RecalculateDebugStatusMethodForPartV12_0(
                    m_DebugStatusRecalcualtorV12_0.CalcEnoForRealOutput
                    );
            }
            return recalcMethod;
        }

        #endregion Private Methods 
    }
}
