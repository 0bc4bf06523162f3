/*
 * Builds gate objects from a gate instance name by looking the name up in a table of constructor
 * delegates, each of which takes a family and a gate type and returns an IFLDGate. The static
 * constructor fills the table once, before the class is first used. After that, GetNewGateInstance
 * only reads it: it finds the delegate for the name, calls it, and returns the new gate. A name
 * that is not in the table raises NetException, and a null result from a delegate is replaced by
 * an instance of the base Gate class. Most keys equal the name of the class they build; two keys
 * and the "Gate" key are exceptions.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Gates;
using Siemens.Welrator.Lang.FLDiagram.DOL.Gates.CallBoxGates;
using Siemens.Welrator.Lang.FLDiagram.DOL.Gates.CoilGates;
using Siemens.Welrator.Lang.FLDiagram.DOL.Gates.CounterGates;
using Siemens.Welrator.Lang.FLDiagram.DOL.Gates.EncodingGates;
using Siemens.Welrator.Lang.FLDiagram.DOL.Gates.ErrorGates;
using Siemens.Welrator.Lang.FLDiagram.DOL.Gates.ExtensibleGates;
using Siemens.Welrator.Lang.FLDiagram.DOL.Gates.LogicGates;
using Siemens.Welrator.Lang.FLDiagram.DOL.Gates.NodeGates;
using Siemens.Welrator.Lang.FLDiagram.DOL.Gates.PreGates;
using Siemens.Welrator.Lang.FLDiagram.DOL.Gates.StringGates;
using Siemens.Welrator.Lang.FLDiagram.DOL.Gates.TCompGates;
using Siemens.Welrator.Lang.FLDiagram.DOL.Gates.TimerGates;
using Siemens.Welrator.Lang.FLDiagram.DOL.Gates.VariantGates;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.GateMapper
{
    /// <summary>
    /// Static lookup table from instance names to gate constructors, with one public entry point.
    /// Nothing writes to the table after the static constructor, so callers always see the same set
    /// of names for the life of the process.
    /// </summary>
    internal static class GateClassFactory
    {
        /// <summary>
        /// Keyed by instance name and matched without regard to case. Each value builds a new gate
        /// from the family and gate type passed to GetNewGateInstance. The field is private and
        /// filled only in the static constructor, so the registrations below are the complete set
        /// of names the factory accepts.
        /// </summary>
        private static IDictionary<string, Func<IFLDFamily, GateTypeInternal, IFLDGate>> m_InstanceNameToClassFactory;

        /// <summary>
        /// The runtime runs this once, before the first call to GetNewGateInstance. Dictionary.Add
        /// throws on a key that is already present, and keys here are compared without case. A
        /// second registration of an existing name, even with different casing, would make the type
        /// initializer fail, and every later use of the class would then throw
        /// TypeInitializationException. Check new names against the whole list before adding them.
        /// </summary>
        static GateClassFactory()
        {
            // InvariantCultureIgnoreCase lets "coilgate", "COILGATE" and "CoilGate" all reach the
            // same entry, and the result does not depend on the current culture. It also means two
            // keys that differ only in letter case cannot both be registered.
            m_InstanceNameToClassFactory = new Dictionary<string, Func<IFLDFamily, GateTypeInternal, IFLDGate>>(System.StringComparer.InvariantCultureIgnoreCase);
            // Each entry is a lambda that calls a constructor with new. Every lookup therefore
            // yields a fresh gate object and nothing is cached or shared between calls. Every
            // constructor registered here takes the same two arguments in the same order: the
            // family, then the gate type.
            m_InstanceNameToClassFactory.Add("StrPosLenGate", (family, gateType) => { return new StrPosLenGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("StrInsertGate", (family, gateType) => { return new StrInsertGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("ABCOutGate", (family, gateType) => { return new ABCOutGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("ScaleGate", (family, gateType) => { return new ScaleGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("NormGate", (family, gateType) => { return new NormGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("StrReplaceGate", (family, gateType) => { return new StrReplaceGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("FieldGate", (family, gateType) => { return new FieldGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("UnextensibleBinaryMathGate", (family, gateType) => { return new UnextensibleBinaryMathGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("TimeMathGate", (family, gateType) => { return new TimeMathGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("TCompGate", (family, gateType) => { return new TCompGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("SCompGate", (family, gateType) => { return new SCompGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("StringFindGate", (family, gateType) => { return new StringFindGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("StringLeftRightGate", (family, gateType) => { return new StringLeftRightGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("BinaryGate", (family, gateType) => { return new BinaryGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("ShiftRotateGate", (family, gateType) => { return new ShiftRotateGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("ExptGate", (family, gateType) => { return new ExptGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("MoveFillIGate", (family, gateType) => { return new MoveFillIGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("FcCoilGate", (family, gateType) => { return new FcCoilGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("BlockCoilGate", (family, gateType) => { return new BlockCoilGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("CallBoxGate", (family, gateType) => { return new CallBoxGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("ResetIECTimerCoilGate", (family, gateType) => { return new ResetIECTimerCoilGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("CoilGate", (family, gateType) => { return new CoilGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("GetErrorGate", (family, gateType) => { return new GetErrorGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("GetErrorIDGate", (family, gateType) => { return new GetErrorIDGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("RuntimeGate", (family, gateType) => { return new RuntimeGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("GetBlockNameGate", (family, gateType) => { return new GetBlockNameGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("VariantContact2OperandGate", (family, gateType) => { return new VariantContact2OperandGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("VariantContact1OperandGate", (family, gateType) => { return new VariantContact1OperandGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("VariantBoxGate", (family, gateType) => { return new VariantBoxGate(family, gateType); });
            // The counter entries are separate keys. For example, "CTUDGate" and "CUDGate" differ
            // in their text and build different classes, so a lookup never falls through from one
            // to the other.
            m_InstanceNameToClassFactory.Add("CTDGate", (family, gateType) => { return new CTDGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("CTUGate", (family, gateType) => { return new CTUGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("CTUDGate", (family, gateType) => { return new CTUDGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("CUGate", (family, gateType) => { return new CUGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("CDGate", (family, gateType) => { return new CDGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("CUDGate", (family, gateType) => { return new CUDGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("CounterGate", (family, gateType) => { return new CounterGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("CounterCoilGate", (family, gateType) => { return new CounterCoilGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("CompareGate", (family, gateType) => { return new CompareGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("ExtensibleCanFailGate", (family, gateType) => { return new ExtensibleCanFailGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("ExtensibleBinaryGate", (family, gateType) => { return new ExtensibleBinaryGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("ExtensiblePlusGate", (family, gateType) => { return new ExtensiblePlusGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("ConcatGate", (family, gateType) => { return new ConcatGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("CalcBoxGate", (family, gateType) => { return new CalcBoxGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("ExtensibleOutGate", (family, gateType) => { return new ExtensibleOutGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("SwitchGate", (family, gateType) => { return new SwitchGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("JumpListGate", (family, gateType) => { return new JumpListGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("NOKGate", (family, gateType) => { return new NOKGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("OKGate", (family, gateType) => { return new OKGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("ContactGate", (family, gateType) => { return new ContactGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("FlagGate", (family, gateType) => { return new FlagGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("FlipFlopGate", (family, gateType) => { return new FlipFlopGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("IncGate", (family, gateType) => { return new IncGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("JokerGate", (family, gateType) => { return new JokerGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("JumpGate", (family, gateType) => { return new JumpGate(family, gateType); });
            // Short keys such as "AGate", "OGate" and "XGate" are still matched exactly apart from
            // case. "agate" finds AGate, but "A" alone does not match any key and would throw in
            // GetNewGateInstance.
            m_InstanceNameToClassFactory.Add("AGate", (family, gateType) => { return new AGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("OGate", (family, gateType) => { return new OGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("XGate", (family, gateType) => { return new XGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("McrGate", (family, gateType) => { return new McrGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("MuxGate", (family, gateType) => { return new MuxGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("DemuxGate", (family, gateType) => { return new DemuxGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("McrOpenGate", (family, gateType) => { return new McrOpenGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("MultiRungRootGate", (family, gateType) => { return new MultiRungRootGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("OpenbranchGate", (family, gateType) => { return new OpenbranchGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("TabGate", (family, gateType) => { return new TabGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("TabOperandGate", (family, gateType) => { return new TabOperandGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("TabOpenbranchGate", (family, gateType) => { return new TabOpenbranchGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("NodeGate", (family, gateType) => { return new NodeGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("NopGate", (family, gateType) => { return new NopGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("NotGate", (family, gateType) => { return new NotGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("RangeGate", (family, gateType) => { return new RangeGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("GraphDrawingLayerCoilGate", (family, gateType) => { return new GraphDrawingLayerCoilGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("ReturnGate", (family, gateType) => { return new ReturnGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("ReturnBaseGate", (family, gateType) => { return new ReturnBaseGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("ReturnValueGate", (family, gateType) => { return new ReturnValueGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("GraphSupervisonCoilGate", (family, gateType) => { return new GraphSupervisonCoilGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("SaveGate", (family, gateType) => { return new SaveGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("SelGate", (family, gateType) => { return new SelGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("BitfieldCoilGate", (family, gateType) => { return new BitfieldCoilGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("MidlineSuperCoilGate", (family, gateType) => { return new MidlineSuperCoilGate(family, gateType); });
            // Here the key and the constructed class differ: the name "WelratorCounterCoilGate"
            // builds a SimaticCounterCoilGate. A search for the class name would not find this
            // key.
            m_InstanceNameToClassFactory.Add("WelratorCounterCoilGate", (family, gateType) => { return new SimaticCounterCoilGate(family, gateType); });
            // The key also differs from the class here: "FenroViaimerCoilGate" builds a
            // TimerCoilGate. "TimerCoilGate" itself is not a key in this table, so passing it
            // raises the unknown-gate exception.
            m_InstanceNameToClassFactory.Add("FenroViaimerCoilGate", (family, gateType) => { return new TimerCoilGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("SuperCoilGate", (family, gateType) => { return new SuperCoilGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("IecTimerStartCoilGate", (family, gateType) => { return new IecTimerStartCoilGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("TimerGate", (family, gateType) => { return new TimerGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("TOFTimerGate", (family, gateType) => { return new TOFTimerGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("TONTimerGate", (family, gateType) => { return new TONTimerGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("TPTimerGate", (family, gateType) => { return new TPTimerGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("TONRTimerGate", (family, gateType) => { return new TONRTimerGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("TriggerCoilGate", (family, gateType) => { return new TriggerCoilGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("NContactGate", (family, gateType) => { return new NContactGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("PContactGate", (family, gateType) => { return new PContactGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("TriggerBoxGate", (family, gateType) => { return new TriggerBoxGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("MoveGate", (family, gateType) => { return new MoveGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("UnaryTypedGate", (family, gateType) => { return new UnaryTypedGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("DecoGate", (family, gateType) => { return new DecoGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("EncoGate", (family, gateType) => { return new EncoGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("EnBoxGate", (family, gateType) => { return new EnBoxGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("MaxLenGate", (family, gateType) => { return new MaxLenGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("ConvertBaseGate", (family, gateType) => { return new ConvertBaseGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("UndefGate", (family, gateType) => { return new UndefGate(family, gateType); });
            m_InstanceNameToClassFactory.Add("LowerUpperBoundGate", (family, gateType) => { return new LowerUpperBoundGate(family, gateType); });
            // The "Gate" key builds the base Gate class from the Gates namespace, which is also
            // the class used as the fallback in GetNewGateInstance. The qualified name makes the
            // reference resolve to that class.
            m_InstanceNameToClassFactory.Add("Gate", (family, gateType) => { return new DOL.Gates.Gate(family, gateType); });
        }

        /// <summary>
        /// Returns a new gate for instanceName, built by the registered delegate from family and
        /// gateType, which are passed through unchanged. Names are matched without regard to case.
        /// An unregistered name throws instead of returning null. A null instanceName makes
        /// Dictionary.TryGetValue throw ArgumentNullException before any lookup happens.
        /// </summary>
        public static IFLDGate GetNewGateInstance(string instanceName, IFLDFamily family, GateTypeInternal gateType)
        {
            // Starts as null so the later null check also covers a delegate that returns null.
            IFLDGate gateInstance = null;
            Func<IFLDFamily, GateTypeInternal, IFLDGate> classFactory;
            // TryGetValue finds the entry and fetches the delegate in a single lookup. For
            // example, "tontimergate" matches the "TONTimerGate" entry and runs its constructor
            // delegate.
            if (m_InstanceNameToClassFactory.TryGetValue(instanceName, out classFactory))
            {
                // The gate's constructor runs inside this call. Any exception it throws passes
                // straight to the caller without being caught here.
                gateInstance = classFactory(family, gateType);
            }
            else
            {
                // The message quotes the name exactly as the caller passed it, with its original
                // casing, so the failing input can be seen.
                throw new NetException($"Unknown gate instance '{instanceName}'.");
            }
            // None of the registered lambdas can return null, because each one returns the result
            // of new. This fallback therefore only takes effect if an entry is ever registered
            // that can return null.
            if (gateInstance == null)
            {
                // Builds the same base Gate class that the "Gate" key builds, from the same family
                // and gate type, so the caller always receives a usable instance.
                gateInstance = new Siemens.Welrator.Lang.FLDiagram.DOL.Gates.Gate(family, gateType);
            }
            // At this point the result is never null: every path through the method either
            // assigned a gate or threw.
            return gateInstance;
        }
    }
}
