/*
 * Dispatches debug-status recalculation for diagram network parts to family- and gate-specific
 * recalculation methods, and stores the chosen method on each part. Create checks the network,
 * reads its target and target type, and picks one of two target-specific recalculators. Both
 * receive the dispatcher's context object, which is also where NetworkAge is read and written.
 * RecalculatePart resolves a method once per part: it finds the part's debug-information version,
 * switches on FamilyType, then on GateType within most families, and stores the resulting
 * delegate, or a no-op returning 0 when nothing matches. Later calls for the same part invoke the
 * stored delegate directly.
 */
using System;
using System.Xml.XPath;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V9_0.DebugInformation;
using Siemens.Welrator.Lang.FLDiagram.DOL;
using Siemens.Welrator.Lang.FLDiagram.FLD;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.Parser;
using Siemens.Welrator.Lang.FLDiagram.DOL.ParserPrivate;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLD;
using Siemens.Welrator.Lang.FLDiagram.XML;
using Siemens.Welrator.Lang.FLDiagram.XML.IEC;
using Siemens.Welrator.Lang.FLDiagram.XML.Private;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugStatusRecalculator.FLD
{
    /// <summary>
    /// This is a REFERENCE CLASS to recalculate DebugStatus of FLD-Parts.
    /// This class provides a recalculate-method for each FLD-part
    /// Every method calls a method of the class for a specific general type (Containedby parameter)
    /// </summary>
    internal partial class DebugStatusRecalculatorDispatcherFLDV12_0
    {
        /// <summary>
        /// The V12_0 equivalent of the current debug status recalculator instance.
        /// </summary>
        private IDebugStatusRecalculatorFLDV12_0 m_DebugStatusRecalcualtorV12_0;

        /// <summary>
        /// A private constructor to create a FLD status recalculator instance.
        /// Use the static method Create
        /// to build up the <see cref="DebugStatusRecalculatorDispatcherFLDV12_0"/> instance.
        /// </summary>
        /// <param name="compileUnit">
        /// The compile unit.
        /// </param>
        /// <param name="debugInformationFactory">
        /// A reference to the DebugInformationFactory.
        /// </param>
        private DebugStatusRecalculatorDispatcherFLDV12_0(Siemens.Welrator.PlcLanguages.BlockLogic.ICompileUnit compileUnit,
            IDebugInformationFactory debugInformationFactory)
        {
            // Create passes compileUnit through without checking it, so this is the check that
            // rejects a null compile unit for instances built through Create.
            if (null == compileUnit)
                throw new ArgumentNullException("compileUnit");

            // The factory arriving here is recalculationNetwork.DebugInformationFactory, read in
            // Create. A network whose factory is null therefore fails here with the parameter name
            // "debugInformationFactory", not in Create.
            if (null == debugInformationFactory)
                throw new ArgumentNullException("debugInformationFactory");

            m_CompileUnit = compileUnit;
            m_DebugInformationFactory = debugInformationFactory;
            // This must follow the assignment above. The context is built from the
            // DebugInformationFactory property, which returns m_DebugInformationFactory and would
            // still be null if this line ran first.
            m_DebugStatusRecalculatorFLDContext = new DebugStatusRecalculatorFLDContextV12_0(this.DebugInformationFactory);
        }

            /// <summary>
            /// Kept for GetDIVersionOfPart, which passes it to a new DebugInformationManagerV12_0
            /// each time the version of a part with block debug information is looked up.
            /// </summary>
            private Siemens.Welrator.PlcLanguages.BlockLogic.ICompileUnit m_CompileUnit;
        /// <summary>
        /// A reference to the <see cref="IDebugInformationFactory"/>.
        /// </summary>
        private IDebugInformationFactory m_DebugInformationFactory;

        /// <summary>
        /// Gets the <see cref="IDebugInformationFactory"/>
        /// </summary>
        private IDebugInformationFactory DebugInformationFactory
        {
            get { return m_DebugInformationFactory; }
        }

        /// <summary>
        /// A memento the target.
        /// </summary>
        private String m_Target;

        /// <summary>
        /// Gets the target.
        /// </summary>
        private String Target
        {
            get { return m_Target; }
        }

        /// <summary>
        /// A memento for the target type.
        /// </summary>
        private Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings.TargetType m_TargetType;

        /// <summary>
        /// The ap context specific operations.
        /// </summary>
        private IDebugStatusRecalculatorFLDContext m_DebugStatusRecalculatorFLDContext;
        /// <summary>
        /// Gets the ap context specific operations
        /// </summary>
        private IDebugStatusRecalculatorFLDContext DebugStatusRecalculatorFLDContext
        {
            get { return m_DebugStatusRecalculatorFLDContext; }
        }

        /// <summary>
        /// Gets or sets age of network, that is actually handled.
        /// </summary>
        public int NetworkAge
        {
            // NetworkAge has no backing field of its own. Reads and writes go to the context
            // object, which is the same instance Create hands to the target-specific recalculator,
            // so both work with one context.
            get { return m_DebugStatusRecalculatorFLDContext.NetworkAge; }
            set { m_DebugStatusRecalculatorFLDContext.NetworkAge = value; }
        }

        /// <summary>
        /// Creates a new instance of the <see cref="DebugStatusRecalculatorDispatcherFLDV12_0" /> class.
        /// </summary>
        /// <param name="compileUnit">The compile unit.</param>
        /// <param name="recalculationNetwork">The recalculation network.</param>
        /// <returns>
        /// The newly created DebugStatusRecalculatorDispatcherFLDV12_0 instance.
        /// </returns>
        public static DebugStatusRecalculatorDispatcherFLDV12_0 Create
         (Siemens.Welrator.PlcLanguages.BlockLogic.ICompileUnit compileUnit, DebugStatusRecalculatorFacade.IRecalculationNetwork recalculationNetwork)
        {
            // This is checked first because the next line dereferences the network to get its
            // factory. A null compileUnit is left to the constructor's check.
            if (recalculationNetwork == null)
            {
                throw new ArgumentNullException("recalculationNetwork");
            }

            // The factory comes from the network rather than from a parameter, so all
            // debug-information access of this dispatcher and its context goes through the
            // network's factory.
            IDebugInformationFactory debugInformationFactory = recalculationNetwork.DebugInformationFactory;

            // The constructor validates compileUnit and the factory and builds the shared context.
            // Target, target type and the target-specific recalculator are filled in afterwards on
            // the new instance, before it is returned.
            DebugStatusRecalculatorDispatcherFLDV12_0 debugStatusRecalculatorV4_0 =
                new DebugStatusRecalculatorDispatcherFLDV12_0(compileUnit, debugInformationFactory);

            // The network is cast through object to DebugInformationNetV12_0 to reach Target and
            // TargetType. Any other IRecalculationNetwork implementation therefore throws
            // InvalidCastException here, after the null check has passed.
            debugStatusRecalculatorV4_0.m_Target = ((Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformationNetV12_0)(object)recalculationNetwork).Target;
            // The target type is stored next to the target, but the switch below chooses the
            // recalculator from Target alone.
            debugStatusRecalculatorV4_0.m_TargetType = ((Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformationNetV12_0)(object)recalculationNetwork).TargetType;

            // The switch compares the lower-cased target, so letter case in Target makes no
            // difference. A null Target becomes the empty string, which matches no case and
            // reaches the default branch that throws.
            switch (debugStatusRecalculatorV4_0.Target != null ? debugStatusRecalculatorV4_0.Target.ToLowerInvariant() : "")
            {
                case "s7300":
                    // Both target cases pass the dispatcher's DebugStatusRecalculatorFLDContext to
                    // the new recalculator. The recalculator and the dispatcher's NetworkAge
                    // property therefore use the same context instance.
                    debugStatusRecalculatorV4_0.m_DebugStatusRecalcualtorV12_0 = new Classic.DebugStatusRecalculatorFLD300V12_0(debugStatusRecalculatorV4_0.DebugStatusRecalculatorFLDContext);
                    break;
                case "s7400":
                    debugStatusRecalculatorV4_0.m_DebugStatusRecalcualtorV12_0 = new Classic.DebugStatusRecalculatorFLD400V12_0(debugStatusRecalculatorV4_0.DebugStatusRecalculatorFLDContext);
                    break;

                default:
                    // Any target other than the two names in the cases throws
                    // ArgumentOutOfRangeException. The parameter name is "net" and the message
                    // holds Target as given, not lower-cased. No instance is returned then, so a
                    // caller never gets a dispatcher without a recalculator from Create.
                    throw new ArgumentOutOfRangeException("net", "Unhandled target: " + debugStatusRecalculatorV4_0.Target);
            }

            // At this point m_Target, m_TargetType and m_DebugStatusRecalcualtorV12_0 are all set,
            // in addition to the fields set by the constructor.
            return debugStatusRecalculatorV4_0;
        }

        /// <summary>
        /// Gets the debug sttus recalculator specific for the version 12.
        /// </summary>
        public IDebugStatusRecalculatorFLDV12_0 DebugStatusRecalculatorV12
        {
            // The public setter lets a caller replace the recalculator chosen by Create. Nothing
            // here checks the value assigned.
            get { return m_DebugStatusRecalcualtorV12_0; }
            set { m_DebugStatusRecalcualtorV12_0 = value; }
        }

        /// <summary>
        /// Recalculates the debug status of a part recursively.
        /// This method provides an initiator to recalculate the debug information of a network part.
        /// </summary>
        /// <param name="recalcPart"> the source for the recalulcation</param>
        /// <returns>The age of the calculated debug information.</returns>
        public int RecalculatePart(NetWrapperV12_0.DebugInformationPartV12_0 recalcPart)
        {
            // A null part is rejected before the stored delegate on it is read.
            if (recalcPart == null)
            {
                throw new ArgumentNullException("recalcPart");
            }
            // The method is resolved only while the part has no stored delegate. Once set, the
            // family and gate switches are skipped on later calls for that part, and the stored
            // method runs directly.
            if (recalcPart.RecalculateDebugStatusMethodForPart == null)
            {
                // Lookup for the proper recalculator statusMethod
                recalcPart.RecalculateDebugStatusMethodForPart = GetRecalculateDebugStatusMethodForPart(recalcPart);

                // Dummy recalulcation method that is used, if a part is not known to the recalcualator
                if (recalcPart.RecalculateDebugStatusMethodForPart == null)
                    recalcPart.RecalculateDebugStatusMethodForPart = RecalculateDebugStatusForPartNOP;
            }

            // The value the stored delegate returns is the age given back to the caller. Example:
            // a Binary-family part with gate Mul gets no method from the lookup, so the no-op is
            // stored and every call for that part returns 0.
            return recalcPart.RecalculateDebugStatusMethodForPart(recalcPart);
        }

        /// <summary>
        /// Dummy recalculation method for parts that is not known to recalculator.
        /// </summary>
        /// <param name="recalcPart"> the source for the status calculation</param>
        /// <returns></returns>
        private int RecalculateDebugStatusForPartNOP(NetWrapperV12_0.DebugInformationPartV12_0 recalcPart)
        {
            // Returns 0 without reading the part. RecalculatePart stores this delegate on the
            // part, so a part that once had no version or no matching family and gate keeps
            // getting 0 from later RecalculatePart calls; nothing in RecalculatePart resolves it
            // again.
            return 0;
        }

        /// <summary>
        /// Gets or creates a new XmlVersionWrapper for a part
        /// </summary>
        /// <param name="recalcPart">The part</param>
        /// <returns></returns>
        private XmlVersionWrapper GetDIVersionOfPart(NetWrapperV12_0.DebugInformationPartV12_0 recalcPart)
        {
            // Stays null when the part has neither a classic FLD element nor block debug
            // information on its network. The caller then finds no method.
            XmlVersionWrapper versionWrapper = null;

            // Native parts
            if (recalcPart.FldDIElementClassic != null)
            {
                // A part with a classic FLD debug-information element uses the dispatcher's V12_0
                // version wrapper directly. The block branch below is then skipped because
                // versionWrapper is no longer null.
                versionWrapper = m_VersionV12_0;
            }

            // Block parts
            Siemens.Welrator.PlcLanguages.BlockLogic.IDebugUnitInformation ldDi = recalcPart.DebugInformationNet.DebugUnitInformationInternal;
            // The debug unit information is fetched from the part's network on every call, but it
            // is only used when no native version was found above.
            if (versionWrapper == null && ldDi != null)
            {
                // The cast requires the debug unit information to implement IDebugInfoXmlAccess.
                // Any other object throws InvalidCastException here.
                Siemens.Welrator.PlcLanguages.BlockLogic.IDebugInfoXmlAccess ldDiXml = (Siemens.Welrator.PlcLanguages.BlockLogic.IDebugInfoXmlAccess)ldDi;
                // A new DebugInformationManagerV12_0 is created for each call and used through
                // IDebugInformationManager. If the debug-info XML is empty, null is passed instead
                // of a reader, and GetXmlVersionWrapper works out the version from whatever it
                // receives.
                versionWrapper = ((IDebugInformationManager)new DebugInformation.DebugInformationManagerV12_0(m_CompileUnit)).GetXmlVersionWrapper(ldDiXml.IsEmpty ? null : ldDiXml.ReadFromXmlReader());
            }

            // Null only when neither source applied or the manager returned null. The caller then
            // returns no method, and RecalculatePart stores the no-op.
            return versionWrapper;
        }

        /// <summary>
        /// Lookup for the proper recalculator statusMethod
        /// </summary>
        /// <param name="recalcPart"> the source for the recalulcation</param>
        /// <returns></returns>
        private Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.NetWrapperV12_0.RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForPart(Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.NetWrapperV12_0.DebugInformationPartV12_0 recalcPart)
        {
            // A null part yields null here instead of an exception.
            if (null == recalcPart)  // avoid strange access if PartId not initialized yet 
                return null;

            Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.NetWrapperV12_0.RecalculateDebugStatusMethodForPartV12_0 recalculateDebugStatusMethodForPartMethod = null;

            // The version is resolved once, before the family switch, and passed to every family
            // lookup. Gate-level lookups receive only this version, not the part, so the method
            // they pick depends only on gate type and version.
            XmlVersionWrapper version = GetDIVersionOfPart(recalcPart);
            if (version == null)
            {
                // Without a version, no family is examined. Even a part whose family and gate have
                // a method then gets none, and ends up on the no-op.
                return null;
            }

            // Each FamilyType maps to a family lookup, and several families share one. Example: a
            // part with FamilyType BinaryExpt and GateType Div goes to
            // GetRecalculateDebugStatusMethodForFamilyBinary and then to
            // GetRecalculateDebugStatusMethodForGateDiv(version).
            switch (recalcPart.FamilyType)
            {
                // ABCDOut has its own family lookup, separate from the ABCOut group that follows.
                case FamilyType.ABCDOut:
                    recalculateDebugStatusMethodForPartMethod = GetRecalculateDebugStatusMethodForFamilyABCDOut(recalcPart, version);
                    break;
                // ABCOutScale, ABCOutNorm and ABCOut all share one lookup, so for these the gate
                // type alone decides, for example Scale or Normalize.
                case FamilyType.ABCOutScale:
                case FamilyType.ABCOutNorm:
                case FamilyType.ABCOut:
                    recalculateDebugStatusMethodForPartMethod = GetRecalculateDebugStatusMethodForFamilyABCOut(recalcPart, version);
                    break;
                // All four binary family variants go to the same lookup; the variant itself plays
                // no further part in the choice.
                case FamilyType.Binary:
                case FamilyType.BinaryExpt:
                case FamilyType.BinaryFixedIN2:
                case FamilyType.BinaryNoTemplates:
                    recalculateDebugStatusMethodForPartMethod = GetRecalculateDebugStatusMethodForFamilyBinary(recalcPart, version);
                    break;
                case FamilyType.BitField:
                    recalculateDebugStatusMethodForPartMethod = GetRecalculateDebugStatusMethodForFamilyBitField(recalcPart, version);
                    break;
                // FcCoil and OpenCoil parts share the block-coil lookup, which then tells FcCoil,
                // OpenDB and OpenDI gates apart.
                case FamilyType.FcCoil:
                case FamilyType.OpenCoil:
                    recalculateDebugStatusMethodForPartMethod = GetRecalculateDebugStatusMethodForFamilyBlockCoil(recalcPart, version);
                    break;
                case FamilyType.CallBox:
                    recalculateDebugStatusMethodForPartMethod = GetRecalculateDebugStatusMethodForFamilyCallBox(recalcPart, version);
                    break;
                case FamilyType.Coil:
                    recalculateDebugStatusMethodForPartMethod = GetRecalculateDebugStatusMethodForFamilyCoil(recalcPart, version);
                    break;
                case FamilyType.Compare:
                    recalculateDebugStatusMethodForPartMethod = GetRecalculateDebugStatusMethodForFamilyCompare(recalcPart, version);
                    break;
                case FamilyType.Contact:
                    recalculateDebugStatusMethodForPartMethod = GetRecalculateDebugStatusMethodForFamilyContact(recalcPart, version);
                    break;
                case FamilyType.Convert:
                    recalculateDebugStatusMethodForPartMethod = GetRecalculateDebugStatusMethodForFamilyConvert(recalcPart, version);
                    break;
                case FamilyType.Counter:
                    recalculateDebugStatusMethodForPartMethod = GetRecalculateDebugStatusMethodForFamilyCounter(recalcPart, version);
                    break;
                case FamilyType.CounterCoil:
                    recalculateDebugStatusMethodForPartMethod = GetRecalculateDebugStatusMethodForFamilyCounterCoil(recalcPart, version);
                    break;
                case FamilyType.ExtensibleInput:
                case FamilyType.ExtensibleInputOneOrMany:
                    recalculateDebugStatusMethodForPartMethod = GetRecalculateDebugStatusMethodForFamilyExtensibleInput(recalcPart, version);
                    break;
                case FamilyType.FieldRead:
                    recalculateDebugStatusMethodForPartMethod = GetRecalculateDebugStatusMethodForFamilyFieldRead(recalcPart, version);
                    break;
                case FamilyType.FieldWrite:
                    recalculateDebugStatusMethodForPartMethod = GetRecalculateDebugStatusMethodForFamilyFieldWrite(recalcPart, version);
                    break;
                case FamilyType.Flag:
                    recalculateDebugStatusMethodForPartMethod = GetRecalculateDebugStatusMethodForFamilyFlag(recalcPart, version);
                    break;
                case FamilyType.FlipFlop:
                    recalculateDebugStatusMethodForPartMethod = GetRecalculateDebugStatusMethodForFamilyFlipFlop(recalcPart, version);
                    break;
                case FamilyType.GetError:
                    recalculateDebugStatusMethodForPartMethod = GetRecalculateDebugStatusMethodForFamilyGetError(recalcPart, version);
                    break;
                case FamilyType.GetErrorID:
                    recalculateDebugStatusMethodForPartMethod = GetRecalculateDebugStatusMethodForFamilyGetErrorID(recalcPart, version);
                    break;
                case FamilyType.GraphSupervisionCoil:
                    recalculateDebugStatusMethodForPartMethod = GetRecalculateDebugStatusMethodForFamilyGraphSupervisionCoil(recalcPart, version);
                    break;
                case FamilyType.IecCounter:
                    recalculateDebugStatusMethodForPartMethod = GetRecalculateDebugStatusMethodForFamilyIecCounter(recalcPart, version);
                    break;
                case FamilyType.IecTimer:
                    recalculateDebugStatusMethodForPartMethod = GetRecalculateDebugStatusMethodForFamilyIecTimer(recalcPart, version);
                    break;
                case FamilyType.Inc:
                    recalculateDebugStatusMethodForPartMethod = GetRecalculateDebugStatusMethodForFamilyInc(recalcPart, version);
                    break;
                case FamilyType.Joker:
                    recalculateDebugStatusMethodForPartMethod = GetRecalculateDebugStatusMethodForFamilyJoker(recalcPart, version);
                    break;
                case FamilyType.Jump:
                    recalculateDebugStatusMethodForPartMethod = GetRecalculateDebugStatusMethodForFamilyJump(recalcPart, version);
                    break;
                case FamilyType.JumpList:
                    recalculateDebugStatusMethodForPartMethod = GetRecalculateDebugStatusMethodForFamilyJumpList(recalcPart, version);
                    break;
                case FamilyType.JumpNot:
                    recalculateDebugStatusMethodForPartMethod = GetRecalculateDebugStatusMethodForFamilyJumpNot(recalcPart, version);
                    break;
                case FamilyType.Logic:
                    recalculateDebugStatusMethodForPartMethod = GetRecalculateDebugStatusMethodForFamilyLogic(recalcPart, version);
                    break;
                case FamilyType.Mcr:
                    recalculateDebugStatusMethodForPartMethod = GetRecalculateDebugStatusMethodForFamilyMcr(recalcPart, version);
                    break;
                case FamilyType.McrOpen:
                    recalculateDebugStatusMethodForPartMethod = GetRecalculateDebugStatusMethodForFamilyMcrOpen(recalcPart, version);
                    break;
                case FamilyType.Move:
                    recalculateDebugStatusMethodForPartMethod = GetRecalculateDebugStatusMethodForFamilyMove(recalcPart, version);
                    break;
                case FamilyType.Mux:
                    recalculateDebugStatusMethodForPartMethod = GetRecalculateDebugStatusMethodForFamilyMux(recalcPart, version);
                    break;
                case FamilyType.Negation:
                    recalculateDebugStatusMethodForPartMethod = GetRecalculateDebugStatusMethodForFamilyNegation(recalcPart, version);
                    break;
                case FamilyType.Node:
                    recalculateDebugStatusMethodForPartMethod = GetRecalculateDebugStatusMethodForFamilyNode(recalcPart, version);
                    break;
                case FamilyType.Nop:
                    recalculateDebugStatusMethodForPartMethod = GetRecalculateDebugStatusMethodForFamilyNop(recalcPart, version);
                    break;
                case FamilyType.OK:
                    recalculateDebugStatusMethodForPartMethod = GetRecalculateDebugStatusMethodForFamilyOK(recalcPart, version);
                    break;
                case FamilyType.Range:
                    recalculateDebugStatusMethodForPartMethod = GetRecalculateDebugStatusMethodForFamilyRange(recalcPart, version);
                    break;
                case FamilyType.Return:
                    recalculateDebugStatusMethodForPartMethod = GetRecalculateDebugStatusMethodForFamilyReturn(recalcPart, version);
                    break;
                case FamilyType.ReturnValue:
                    recalculateDebugStatusMethodForPartMethod = GetRecalculateDebugStatusMethodForFamilyReturnValue(recalcPart, version);
                    break;
                case FamilyType.S_Move:
                    recalculateDebugStatusMethodForPartMethod = GetRecalculateDebugStatusMethodForFamilySMove(recalcPart, version);
                    break;
                case FamilyType.Save:
                    recalculateDebugStatusMethodForPartMethod = GetRecalculateDebugStatusMethodForFamilySave(recalcPart, version);
                    break;
                // The three super-coil variants share one lookup and are not told apart at this
                // level.
                case FamilyType.SuperCoil:
                case FamilyType.SuperCoilIECTimer:
                case FamilyType.SuperCoilUnconditional:
                    recalculateDebugStatusMethodForPartMethod = GetRecalculateDebugStatusMethodForFamilySuperCoil(recalcPart, version);
                    break;
                case FamilyType.Switch:
                    recalculateDebugStatusMethodForPartMethod = GetRecalculateDebugStatusMethodForFamilySwitch(recalcPart, version);
                    break;
                case FamilyType.Timer:
                    recalculateDebugStatusMethodForPartMethod = GetRecalculateDebugStatusMethodForFamilyTimer(recalcPart, version);
                    break;
                case FamilyType.TriggerBox:
                    recalculateDebugStatusMethodForPartMethod = GetRecalculateDebugStatusMethodForFamilyTriggerBox(recalcPart, version);
                    break;
                case FamilyType.TriggerCoil:
                    recalculateDebugStatusMethodForPartMethod = GetRecalculateDebugStatusMethodForFamilyTriggerCoil(recalcPart, version);
                    break;
                case FamilyType.TriggerContact:
                    recalculateDebugStatusMethodForPartMethod = GetRecalculateDebugStatusMethodForFamilyTriggerContact(recalcPart, version);
                    break;
                case FamilyType.Unary:
                // Max_Len is routed together with Unary to the unary lookup.
                case FamilyType.Max_Len:
                    recalculateDebugStatusMethodForPartMethod = GetRecalculateDebugStatusMethodForFamilyUnary(recalcPart, version);
                    break;
                case FamilyType.Undef:
                    recalculateDebugStatusMethodForPartMethod = GetRecalculateDebugStatusMethodForFamilyUndef(recalcPart, version);
                    break;
                // A FamilyType not listed leaves the method null, and RecalculatePart then stores
                // the no-op for that part.
                default:
                    break;
            }//Sw End of family

            return recalculateDebugStatusMethodForPartMethod;
        }

        /// <summary>
        /// Lookup for the proper recalculator statusMethod if the part has got the familyType <c>ABCOut</c>.
        /// </summary>
        /// <param name="recalcPart"> the source for the recalulcation</param>
        /// <returns></returns>
        private NetWrapperV12_0.RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForFamilyABCOut(NetWrapperV12_0.DebugInformationPartV12_0 recalcPart, XmlVersionWrapper version)
        {
            // Starting from null means any gate type without an assigning case returns null.
            NetWrapperV12_0.RecalculateDebugStatusMethodForPartV12_0 recalculateDebugStatusMethodForPartMethod = null;

            // Only GateType decides inside this family. The part itself is not passed to the gate
            // lookups, only the version.
            switch (recalcPart.GateType)
            {
                case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.Delete:
                    recalculateDebugStatusMethodForPartMethod
                        = GetRecalculateDebugStatusMethodForGateDelete(version);
                    break;
                case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.Insert:
                    recalculateDebugStatusMethodForPartMethod
                        = GetRecalculateDebugStatusMethodForGateInsert(version);
                    break;
                case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.Limit:
                    recalculateDebugStatusMethodForPartMethod
                        = GetRecalculateDebugStatusMethodForGateLimit(version);
                    break;
                case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.Mid:
                    recalculateDebugStatusMethodForPartMethod
                        = GetRecalculateDebugStatusMethodForGateMid(version);
                    break;
                case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.Normalize:
                    recalculateDebugStatusMethodForPartMethod
                        = GetRecalculateDebugStatusMethodForGateNormalize(version);
                    break;
                case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.Scale:
                    recalculateDebugStatusMethodForPartMethod
                        = GetRecalculateDebugStatusMethodForGateScale(version);
                    break;
                // Replace is listed but assigns nothing. A Replace part therefore returns null,
                // like any gate that is not listed, and is recalculated by the no-op returning 0.
                case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.Replace:
                    break;
                default:
                    break;
            } //GateType End

            return recalculateDebugStatusMethodForPartMethod;
        }

        /// <summary>
        /// Lookup for the proper recalculator statusMethod if the part has got the familyType <c>Binary</c>.
        /// </summary>
        /// <param name="recalcPart"> the source for the recalulcation</param>
        /// <returns></returns>
        private NetWrapperV12_0.RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForFamilyBinary(NetWrapperV12_0.DebugInformationPartV12_0 recalcPart, XmlVersionWrapper version)
        {
            NetWrapperV12_0.RecalculateDebugStatusMethodForPartV12_0 recalculateDebugStatusMethodForPartMethod = null;

            // This one switch serves Binary, BinaryExpt, BinaryFixedIN2 and BinaryNoTemplates
            // parts, so the same gate type gets the same method whichever of these families the
            // part has.
            switch (recalcPart.GateType)
            {
                case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.Concat:
                    recalculateDebugStatusMethodForPartMethod
                        = GetRecalculateDebugStatusMethodForGateConcat(version);
                    break;
                case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.Div:
                    recalculateDebugStatusMethodForPartMethod
                        = GetRecalculateDebugStatusMethodForGateDiv(version);
                    break;
                case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.Expt:
                    recalculateDebugStatusMethodForPartMethod
                        = GetRecalculateDebugStatusMethodForGateExpt(version);
                    break;
                case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.FillBlockI:
                    recalculateDebugStatusMethodForPartMethod
                        = GetRecalculateDebugStatusMethodForGateFillBlockI(version);
                    break;
                case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.FillBlockU:
                    recalculateDebugStatusMethodForPartMethod
                        = GetRecalculateDebugStatusMethodForGateFillBlockU(version);
                    break;
                case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.Find:
                    recalculateDebugStatusMethodForPartMethod
                        = GetRecalculateDebugStatusMethodForGateFind(version);
                    break;
                case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.Left:
                    recalculateDebugStatusMethodForPartMethod
                        = GetRecalculateDebugStatusMethodForGateLeft(version);
                    break;
                case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.Mod:
                    recalculateDebugStatusMethodForPartMethod
                        = GetRecalculateDebugStatusMethodForGateMod(version);
                    break;
                case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.MoveBlockI:
                    recalculateDebugStatusMethodForPartMethod
                        = GetRecalculateDebugStatusMethodForGateMoveBlockI(version);
                    break;
                case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.MoveBlockU:
                    recalculateDebugStatusMethodForPartMethod
                        = GetRecalculateDebugStatusMethodForGateMoveBlockU(version);
                    break;
                case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.Right:
                    recalculateDebugStatusMethodForPartMethod
                        = GetRecalculateDebugStatusMethodForGateRight(version);
                    break;
                case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.Rl:
                    recalculateDebugStatusMethodForPartMethod
                        = GetRecalculateDebugStatusMethodForGateRl(version);
                    break;
                case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.Rla:
                    recalculateDebugStatusMethodForPartMethod
                        = GetRecalculateDebugStatusMethodForGateRla(version);
                    break;
                case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.Rr:
                    recalculateDebugStatusMethodForPartMethod
                        = GetRecalculateDebugStatusMethodForGateRr(version);
                    break;
                case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.Rra:
                    recalculateDebugStatusMethodForPartMethod
                        = GetRecalculateDebugStatusMethodForGateRra(version);
                    break;
                case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.Shl:
                    recalculateDebugStatusMethodForPartMethod
                        = GetRecalculateDebugStatusMethodForGateShl(version);
                    break;
                case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.Shr:
                    recalculateDebugStatusMethodForPartMethod
                        = GetRecalculateDebugStatusMethodForGateShr(version);
                    break;
                case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.Sub:
                    recalculateDebugStatusMethodForPartMethod
                        = GetRecalculateDebugStatusMethodForGateSub(version);
                    break;
                case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.T_Add:
                    recalculateDebugStatusMethodForPartMethod
                        = GetRecalculateDebugStatusMethodForGateT_Add(version);
                    break;
                case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.T_Combine:
                    recalculateDebugStatusMethodForPartMethod
                        = GetRecalculateDebugStatusMethodForGateT_Combine(version);
                    break;
                case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.T_Diff:
                    recalculateDebugStatusMethodForPartMethod
                        = GetRecalculateDebugStatusMethodForGateT_Diff(version);
                    break;
                case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.T_Sub:
                    recalculateDebugStatusMethodForPartMethod
                        = GetRecalculateDebugStatusMethodForGateT_Sub(version);
                    break;
                // Mul, And, Or, Xor, Min and Max are named but assign nothing. Parts with these
                // gates return null and fall back to the no-op, the same as the default case.
                case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.Mul:
                    break;
                case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.And:
                    break;
                case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.Or:
                    break;
                case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.Xor:
                    break;
                case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.Min:
                    break;
                case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.Max:
                    break;
                default:
                    break;
            } //GateType End

            // May be null for the gate types that have no method. RecalculatePart turns that null
            // into the no-op.
            return recalculateDebugStatusMethodForPartMethod;
        }

        /// <summary>
        /// Lookup for the proper recalculator statusMethod if the part has got the familyType <c>BitField</c>.
        /// </summary>
        /// <param name="recalcPart"> the source for the recalulcation</param>
        /// <returns></returns>
        private NetWrapperV12_0.RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForFamilyBitField(NetWrapperV12_0.DebugInformationPartV12_0 recalcPart, XmlVersionWrapper version)
        {
            NetWrapperV12_0.RecalculateDebugStatusMethodForPartV12_0 recalculateDebugStatusMethodForPartMethod = null;
            // Only SBitfield and RBitfield gates get a method in this family. Any other gate type
            // returns null.
            switch (recalcPart.GateType)
            {
                case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.SBitfield:
                    recalculateDebugStatusMethodForPartMethod
                        = GetRecalculateDebugStatusMethodForGateSBitfield(version);
                    break;
                case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.RBitfield:
                    recalculateDebugStatusMethodForPartMethod
                        = GetRecalculateDebugStatusMethodForGateRBitfield(version);
                    break;
                default:
                    break;
            } //GateType End

            return recalculateDebugStatusMethodForPartMethod;
        }

        /// <summary>
        /// Lookup for the proper recalculator statusMethod if the part has got the familyType <c>FcCoil</c>.
        /// </summary>
        /// <param name="recalcPart"> the source for the recalulcation</param>
        /// <returns></returns>
        private NetWrapperV12_0.RecalculateDebugStatusMethodForPartV12_0 GetRecalculateDebugStatusMethodForFamilyBlockCoil(NetWrapperV12_0.DebugInformationPartV12_0 recalcPart, XmlVersionWrapper version)
        {
            NetWrapperV12_0.RecalculateDebugStatusMethodForPartV12_0 recalculateDebugStatusMethodForPartMethod = null;

            // FcCoil, OpenDB and OpenDI each map to their own gate lookup. Any other gate type in
            // the FcCoil or OpenCoil families returns null.
            switch (recalcPart.GateType)
            {
                case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.FcCoil:
                    recalculateDebugStatusMethodForPartMethod
                        = GetRecalculateDebugStatusMethodForGateFcCoil(version);
                    break;
                case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.OpenDB:
                    recalculateDebugStatusMethodForPartMethod
                        = GetRecalculateDebugStatusMethodForGateOpenDB(version);
                    break;
                case Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.OpenDI:
                    recalculateDebugStatusMethodForPartMethod
                        = GetRecalculateDebugStatusMethodForGateOpenDI(version);
                    break;
                default:
                    break;
            } //GateType End

            // A null result here, as from every family lookup, is replaced by the no-op in
            // RecalculatePart and stored on the part.
            return recalculateDebugStatusMethodForPartMethod;
        }
    }
}
