/*
 * Generates the data flow that connects block interface members during frame construction. Each
 * entry point resolves the two ends of a wire through InterfaceMapper. It then either assigns a
 * value straight to a parameter of the current call instruction, or has MacroInserter insert a
 * move, converter or process-image macro. Entry points that receive a WiringStateElementContainer
 * call Init first, which stores the call info, the call instruction and a new WiringCoverSupply.
 * Entry points that take only a Wire rely on that stored state, as Wire does when it calls Init
 * and then runs the delegate from WiringAlgorithmFactory. Across the file the wire's out member is
 * the source and its in member the destination. The ack-op set, the coded default cache and the
 * call-number counter persist across Init calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages;
using Siemens.Welrator.Safety.Compiler.Interfaces;
using Siemens.Welrator.Safety.Compiler.ParameterAssignment.FrameMake.Common;
using Siemens.Welrator.Safety.Compiler.SourceConversion;
using Siemens.Welrator.Safety.Compiler.SourceConversion.SourcePostProcessing;
using Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using InterfaceParameterDefinitions = global::Siemens.Welrator.Safety.Interface.InterfaceParameterDefinitions;
namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
    internal class WiringSupply : IWiringSupply, IWiringAlgorithm
    {
        /// <summary>
        /// Counter behind the "IDBCallNumber" formula input. It starts at 0, grows by one per
        /// request and is not reset by Init.
        /// </summary>
        private int m_CtrlRtNumber;

        /// <summary>
        /// Decides per member whether DataByteValueWiring and FromMultiCoded take the code-value
        /// path instead of the coded-copy path.
        /// </summary>
        private readonly ICodedIdentificationRelevanceDeterminer m_CodedIdentification;

        private readonly ICodedTree m_CodedTree;

        /// <summary>
        /// Coded default values keyed by (operand type, isInput). Each key builds its converter or
        /// VKE value once per instance, and later requests reuse that same value regardless of the
        /// macro that asks.
        /// </summary>
        private readonly Dictionary<Tuple<TypeClass, bool>, Siemens.Welrator.Safety.Interface.Trees.Coded.IInterfaceValue> m_CodedDefaultValueMacroCache = new Dictionary<Tuple<TypeClass, bool>, Siemens.Welrator.Safety.Interface.Trees.Coded.IInterfaceValue>();

        /// <summary>
        /// Assigned only by the constructor that takes a plain tree and left null by the other one.
        /// SystemAckOpCodedWiring and AckOpWiring read it.
        /// </summary>
        private readonly IPlainTree m_PlainTree;

        /// <summary>
        /// Ack-op blocks that AckOpWiring has already wired. Being a set, it stops a block from
        /// receiving a second converter. Like the plain tree, it is created only by the constructor
        /// that takes a plain tree.
        /// </summary>
        private readonly ICollection<IBlockEvtalinble> m_AlreadyWiredAckOp;

        private readonly IEnumerable<IDslExtension> m_DslModuleExtensions;

        /// <summary>
        /// Used by DiffCodedWiring to wrap coded interfaces. Only the constructor that takes it
        /// assigns it.
        /// </summary>
        private readonly ICompileCommonFactory m_CompileCommonFactory;

        /// <summary>
        /// Maps a ScopeFunc to the translation from a scope element to the member actually wired in
        /// TryGrabValue.
        /// </summary>
        private readonly Dictionary<ScopeFunc, Func<ICompileInterfaceMember, ICompileInterfaceMember>> m_ScopeFuncs;

        /// <summary>
        /// Array index strategies keyed by constraint. Each takes a member, an offset and a pack
        /// group and returns the child index into a block's array parameter.
        /// </summary>
        private Dictionary<ArrayContainerStrategyConstraint, Func<ICompileInterfaceMember, uint, uint, uint>> m_ArrayContainerIndexCalculationStrategies;

        /// <summary>
        /// Set by Init and replaced on each call.
        /// </summary>
        private WiringStateElementContainer m_WiringState;

        private ICallable m_CallInfo;

        private IGenericInstruction m_CallInstruction;

        /// <summary>
        /// Rebuilt by every Init, so cover lookups and constraint checks always use the most
        /// recently passed wiring state.
        /// </summary>
        private IWiringCoverSupply m_CoverSupply;

        public InterfaceMapper InterfaceMapper { get; }

        public ISystemMacroInserter MacroInserter { get; }

        /// <summary>
        /// Chains to the other constructor with the factory's variable conventions, then adds the
        /// plain tree, the factory, an empty ack-op set and a counter at 0.
        /// </summary>
        public WiringSupply(IPlainTree plainTree, ICodedTree codedTree, ISystemMacroInserter macroInserter, ICodedIdentificationRelevanceDeterminer codedIdentification, InterfaceMapper interfaceMapper, ICompileCommonFactory compileCommonFactory, IBlockInterfaceMemberInformations blockInterfaceMemberInformations, IEnumerable<IDslExtension> dslModuleExtensions)
            : this(codedTree, macroInserter, codedIdentification, interfaceMapper, compileCommonFactory.PlainCodedVariableConventions, blockInterfaceMemberInformations, dslModuleExtensions)
        {
            // Throws ArgumentNullException when the factory is null.
            m_CompileCommonFactory = compileCommonFactory ?? throw new ArgumentNullException("compileCommonFactory");
            m_PlainTree = plainTree;
            m_AlreadyWiredAckOp = new HashSet<IBlockEvtalinble>();
            m_CtrlRtNumber = 0;
        }

        /// <summary>
        /// Validates the coded tree, macro inserter, identification determiner and interface
        /// mapper. It builds the scope and array-index tables and merges the index strategies
        /// supplied by the DSL extensions.
        /// </summary>
        public WiringSupply(ICodedTree codedTree, ISystemMacroInserter macroInserter, ICodedIdentificationRelevanceDeterminer codedIdentification, InterfaceMapper interfaceMapper, IPlainCodedVariableConventions plainCodedVariableConventions, IBlockInterfaceMemberInformations blockInterfaceMemberInformations, IEnumerable<IDslExtension> dslModuleExtensions)
        {
            m_CodedTree = codedTree ?? throw new ArgumentNullException("codedTree");
            MacroInserter = macroInserter ?? throw new ArgumentNullException("macroInserter");
            m_CodedIdentification = codedIdentification ?? throw new ArgumentNullException("codedIdentification");
            InterfaceMapper = interfaceMapper ?? throw new ArgumentNullException("interfaceMapper");
            // Lazy, so the subvalue UDT member is searched only when an Element scope is first
            // used, reading MacroInserter.ParentBlock at that moment rather than at construction.
            Lazy<ICompileInterfaceMember> subValueUdt = new Lazy<ICompileInterfaceMember>(() => GetSubValuesUdt(blockInterfaceMemberInformations));
            Lazy<ICompileInterfaceMember> subValueUdtCoded = new Lazy<ICompileInterfaceMember>(() => GetSubValuesUdtCoded(blockInterfaceMemberInformations));
            // Value passes the member through unchanged. Coded finds its coded partner among the
            // parent block's interface members. ElementValue looks up the same name under the
            // subvalue UDT member. ElementCoded looks up the coded variable name under the coded
            // subvalue member.
            m_ScopeFuncs = new Dictionary<ScopeFunc, Func<ICompileInterfaceMember, ICompileInterfaceMember>> {
                {
                    ScopeFunc.Value,
                    (ICompileInterfaceMember t) => t
                },
                {
                    ScopeFunc.Coded,
                    delegate(ICompileInterfaceMember t)
                    {
                        ICompileInterfaceMember value;
                        // The conventions search the parent block's own interface members, so a
                        // member without a coded partner there stops wiring with an
                        // InvalidOperationException.
                        if (!plainCodedVariableConventions.TryGetCodedDataMember(MacroInserter.ParentBlock.Block.CompileInterface.Children, t, out value))
                        {
                            throw new InvalidOperationException("Did not find coded for member " + t.Name + ".");
                        }
                        return value;
                    }
                },
                {
                    ScopeFunc.ElementValue,
                    (ICompileInterfaceMember t) => subValueUdt.Value.GetChildByName(t.Name)
                },
                {
                    ScopeFunc.ElementCoded,
                    (ICompileInterfaceMember t) => subValueUdtCoded.Value.GetChildByName(plainCodedVariableConventions.GetCodedVariableName(t.Name, false))
                }
            };
            // ProfiSafe is always registered; extensions can only add further constraints.
            m_ArrayContainerIndexCalculationStrategies = new Dictionary<ArrayContainerStrategyConstraint, Func<ICompileInterfaceMember, uint, uint, uint>> {
                { ArrayContainerStrategyConstraint.ProfiSafe, GetProfiSafeArrayIndex }
            };
            // Copied into a list so the extensions are enumerated once here and later reads see
            // the same set.
            m_DslModuleExtensions = dslModuleExtensions.ToList();
            // Dictionary.Add throws ArgumentException if an extension supplies ProfiSafe again, or
            // if two extensions return the same constraint.
            foreach (KeyValuePair<ArrayContainerStrategyConstraint, Func<ICompileInterfaceMember, uint, uint, uint>> keyValuePair in m_DslModuleExtensions.SelectMany((IDslExtension t) => t.GetArrayContainerIndexCalculationStrategies()))
            {
                m_ArrayContainerIndexCalculationStrategies.Add(keyValuePair.Key, keyValuePair.Value);
            }
        }

        /// <summary>
        /// Throws on null, then overwrites the call info, call instruction and cover supply from
        /// the given state. Fields not taken from the state keep their values.
        /// </summary>
        public void Init(WiringStateElementContainer wiringState)
        {
            if (wiringState == null)
            {
                throw new ArgumentNullException("wiringState");
            }
            m_WiringState = wiringState;
            m_CallInfo = wiringState.CallInfo;
            m_CallInstruction = wiringState.CallInstruction;
            // The cover supply is bound to the coded tree, this state and the mapper, so it must
            // be recreated whenever the state changes.
            m_CoverSupply = new WiringCoverSupply(m_CodedTree, wiringState, InterfaceMapper);
        }

        private ICompileInterfaceMember GetSubValuesUdtCoded(IBlockInterfaceMemberInformations blockInterfaceMemberInformations)
        {
            // Single throws unless exactly one member info of the parent block carries the coded
            // reference attribute. The member with that name is then taken from the block's
            // compile interface.
            IMemberInfo memberInfo = blockInterfaceMemberInformations.GetMemberInfosFor(MacroInserter.ParentBlock.Block).Single((IMemberInfo t) => t.AlgorithmAttribute?.Type == AlgorithmAttributeType.SafetyDataMemberCodedReference);
            return MacroInserter.ParentBlock.Block.CompileInterface.GetChildByName(memberInfo.Name);
        }

        private ICompileInterfaceMember GetSubValuesUdt(IBlockInterfaceMemberInformations blockInterfaceMemberInformations)
        {
            // Same lookup as the coded variant, but for the attribute that references the safety
            // UDT.
            IMemberInfo memberInfo = blockInterfaceMemberInformations.GetMemberInfosFor(MacroInserter.ParentBlock.Block).Single((IMemberInfo t) => t.AlgorithmAttribute?.Type == AlgorithmAttributeType.SafetyDataMemberReferenceToSafetyUdt);
            return MacroInserter.ParentBlock.Block.CompileInterface.GetChildByName(memberInfo.Name);
        }

        /// <summary>
        /// When the cover constraints reject the wire nothing is inserted. Otherwise the factory
        /// chooses the wiring method that handles the wire.
        /// </summary>
        public void Wire(WiringStateElementContainer wiringState, Wire wire)
        {
            Init(wiringState);
            if (!m_CoverSupply.CheckConstraints(wire))
            {
                return;
            }
            WiringAlgorithmFactory.CreateFunc(this, wire)(wire);
        }

        /// <summary>
        /// Links a member to the process image at the channel's bit start address, but only when
        /// the channel direction and the called state differ. An input channel on a called block
        /// writes into the Input area, and an output channel on a block that is not called reads
        /// from the Output area. When both match, nothing is inserted.
        /// </summary>
        public void FromProcessImageValue(WiringStateElementContainer wiringState, WireFunc wireFunc)
        {
            Init(wiringState);
            ICompileInterfaceMember compileInterfaceMember = GetCompileInterfaceMember(wireFunc.InBlock, wireFunc.InParameter);
            IFChannelCore channel = m_CoverSupply.GetCoverChannel(compileInterfaceMember, m_CallInfo).Channel;
            if (channel.IsOutput != wiringState.IsCalled)
            {
                Siemens.Welrator.Safety.Interface.Trees.Coded.IInterfaceValue interfaceValue = MacroInserter.Factory.CreateInterfaceValueForStandard(compileInterfaceMember);
                // The address becomes a constant typed like the member's operand so the macro sees
                // matching operand types.
                Siemens.Welrator.Safety.Interface.Trees.Coded.IValue value = CreateConstantValue(channel.BitStartAddress, interfaceValue.OperandType);
                if (wiringState.IsCalled)
                {
                    MacroInserter.InsertWriteToFpi(value, interfaceValue, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Area.Input);
                }
                else
                {
                    MacroInserter.InsertReadFromFpi(value, interfaceValue, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Area.Output);
                }
            }
        }

        /// <summary>
        /// Writes the channel's qualifier bit start address into the Input area.
        /// </summary>
        public void FromProcessImageQualifier(WiringStateElementContainer wiringState, WireFunc wireFunc)
        {
            Init(wiringState);
            ICompileInterfaceMember compileInterfaceMember2 = GetCompileInterfaceMember(wireFunc.InBlock, wireFunc.InParameter);
            ICoverChannel coverChannel = m_CoverSupply.GetCoverChannel(compileInterfaceMember2, m_CallInfo);
            NeedsDslWiringDependsOnQualifierMode needsDslWiringDependsOnQualifierMode = new NeedsDslWiringDependsOnQualifierMode();
            // Without a RIO constraint the qualifier is always wired. With one, the qualifier-mode
            // check decides using only the first cover criteria of the module, and First throws if
            // the module has none.
            if (wireFunc.RioConstraint == null || needsDslWiringDependsOnQualifierMode.NeedsDslWiring(coverChannel.CoverModule.CoverCriterias.First(), wireFunc.RioConstraint))
            {
                Siemens.Welrator.Safety.Interface.Trees.Coded.IInterfaceValue interfaceValue = MacroInserter.Factory.CreateInterfaceValueForStandard(compileInterfaceMember2);
                Siemens.Welrator.Safety.Interface.Trees.Coded.IValue value = CreateConstantValue(coverChannel.Channel.QualifierBitStartAddress, interfaceValue.OperandType);
                MacroInserter.InsertWriteToFpi(value, interfaceValue, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Area.Input);
            }
        }

        /// <summary>
        /// Routes one member to one channel of a QAnalog block chosen from the member's position on
        /// the QAnalog.
        /// </summary>
        public void FromOneQualifierConverter(WiringStateElementContainer wiringState, WireFunc wireFunc)
        {
            Init(wiringState);
            if (!m_CoverSupply.CheckConstraints(wireFunc))
            {
                return;
            }
            ICompileInterfaceMember inMember = GetCompileInterfaceMember(wireFunc.InBlock, wireFunc.InParameter);
            // The overall index is split into a block index and a channel index; for example 11
            // gives block 1, channel 3.
            uint indexOfChannelOnQAnalog = m_CoverSupply.GetIndexOfChannelOnQAnalog(inMember);
            // Single requires exactly one Allowed entry whose OutParameter text contains the
            // channel index digits; zero or several matches throw.
            Allowed current = wireFunc.Allowed.Single((Allowed t) => t.OutParameter.Contains(GetQAnalogChannelIndex(indexOfChannelOnQAnalog).ToString()));
            Block block = DslEnumUtil.Parse<Block>(current.OutBlockName);
            // The block index goes to the mapper as its index argument, selecting which QAnalog
            // block instance the parameter belongs to.
            ICompileInterfaceMember compileInterfaceMemberForQAnalog = GetCompileInterfaceMemberForQAnalog(block, current.OutParameter, GetQAnalogBlockIndex(indexOfChannelOnQAnalog));
            InsertWiring(wireFunc, inMember, compileInterfaceMemberForQAnalog);
        }

        /// <summary>
        /// Walks the FOB block's channels CH_0, CH_1 and so on. For every Allowed entry naming a
        /// channel's multi-instance block, it pairs the next child of the in-parameter with that
        /// channel's out parameter.
        /// </summary>
        public void FromMulti(WiringStateElementContainer wiringState, WireFunc wireFunc)
        {
            Init(wiringState);
            // Shared across all channels, so children are consumed in order over the whole walk.
            // Two channels with one matching entry each take children 0 and 1.
            int channelIndex = 0;
            ICompileInterface compileInterface = MacroInserter.FobBlock.CompileInterface;
            foreach (ICompileInterfaceMember member in ChannelsOf(compileInterface))
            {
                foreach (Allowed allowed in from p in wireFunc.Allowed
                    where p.OutBlockName == member.MultiInstanceBlock.Name
                    select p)
                {
                    // The counter advances even when the constraint check below fails, so a
                    // skipped pair still uses up its child. ElementAt throws once the children run
                    // out.
                    ICompileInterfaceMember inMember = GetCompileInterfaceMember(wireFunc.InBlock, wireFunc.InParameter).Children.ElementAt(channelIndex++);
                    ICompileInterfaceMember outMember = member.GetChildByName(allowed.OutParameter);
                    // Constraints are checked per pair, so some channels can be wired while others
                    // are skipped.
                    if (m_CoverSupply.CheckConstraints(wireFunc))
                    {
                        if (wireFunc.IsCoded)
                        {
                            FromMultiCoded(inMember, outMember, isXP: false);
                        }
                        else
                        {
                            InsertWiring(wireFunc, inMember, outMember);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same pairing walk as FromMulti. Coded pairs are marked as XP dynamic array values, and
        /// plain pairs go through WirePlainXP.
        /// </summary>
        public void FromMultiXP(WiringStateElementContainer wiringState, WireFunc wireFunc)
        {
            Init(wiringState);
            int channelIndex = 0;
            ICompileInterface compileInterface = MacroInserter.FobBlock.CompileInterface;
            foreach (ICompileInterfaceMember member in ChannelsOf(compileInterface))
            {
                foreach (Allowed allowed in from p in wireFunc.Allowed
                    where p.OutBlockName == member.MultiInstanceBlock.Name
                    select p)
                {
                    ICompileInterfaceMember inMember = GetCompileInterfaceMember(wireFunc.InBlock, wireFunc.InParameter).Children.ElementAt(channelIndex++);
                    ICompileInterfaceMember outMember = member.GetChildByName(allowed.OutParameter);
                    if (m_CoverSupply.CheckConstraints(wireFunc))
                    {
                        if (wireFunc.IsCoded)
                        {
                            FromMultiCoded(inMember, outMember, isXP: true);
                        }
                        else
                        {
                            WirePlainXP(inMember, outMember);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills the in-parameter from the two double words dwBASE_ID_L and dwBASE_ID_H of the
        /// state's block. Both are resolved by name on that block, in low-then-high order.
        /// </summary>
        public void FromTwoDWordsToOneLWord(WiringStateElementContainer wiringState, WireFunc wireFunc)
        {
            Init(wiringState);
            if (m_CoverSupply.CheckConstraints(wireFunc))
            {
                Siemens.Welrator.Safety.Interface.Trees.Coded.IInterfaceValue interfaceValue = MacroInserter.Factory.CreateInterfaceValueForStandard(GetCompileInterfaceMember(wireFunc.InBlock, wireFunc.InParameter));
                Siemens.Welrator.Safety.Interface.Trees.Coded.IInterfaceValue interfaceValue2 = MacroInserter.Factory.CreateInterfaceValueForStandard(GetCompileInterfaceMember(wiringState.Block, "dwBASE_ID_L"));
                Siemens.Welrator.Safety.Interface.Trees.Coded.IInterfaceValue interfaceValue3 = MacroInserter.Factory.CreateInterfaceValueForStandard(GetCompileInterfaceMember(wiringState.Block, "dwBASE_ID_H"));
                MacroInserter.InsertReadFromTwoDWordsMacro(interfaceValue, interfaceValue2, interfaceValue3);
            }
        }

        /// <summary>
        /// Delegates to the macro inserter so wiring algorithms can load macros without holding it
        /// themselves.
        /// </summary>
        public IMacroInstruction CreateMacroInstruction(MacroLookupIds macroLookupIds, TypeClass srcType, TypeClass destClass)
        {
            return MacroInserter.LoadMacro(macroLookupIds, srcType, destClass);
        }

        public IInstructionBlock Block => MacroInserter.ParentBlock;

        /// <summary>
        /// Assigns one named macro parameter from a block member. The value type is chosen by
        /// GetInterfaceValueType.
        /// </summary>
        public void PlaceValue(WiringStateElementContainer wiringState, IMacroInstruction currentMacro, MacroWireToBlock macroWireToBlock)
        {
            if (currentMacro == null)
            {
                throw new ArgumentNullException("currentMacro");
            }
            if (macroWireToBlock == null)
            {
                throw new ArgumentNullException("macroWireToBlock");
            }
            Init(wiringState);
            ICompileInterfaceMember blockMember = GetCompileInterfaceMember(macroWireToBlock.Block, macroWireToBlock.BlockParameter);
            // Single throws unless the macro has exactly one parameter with that name.
            currentMacro.InterfaceParameters.Single((IInterfaceParameter t) => t.Name.Equals(macroWireToBlock.MacroParameterName)).Value = CreateInterfaceValue(macroWireToBlock, blockMember);
        }

        /// <summary>
        /// Assigns a macro parameter from one element of a block's array parameter. The element is
        /// picked by the strategy registered for the wire's constraint.
        /// </summary>
        public void PlaceValue(WiringStateElementContainer wiringState, IMacroInstruction currentMacro, MacroContainerBasedIndexArrayWireToBlock macroWireToBlock, IEnumerable<ICompileInterfaceMember> member, uint packGroup = 0u)
        {
            Init(wiringState);
            // Only the first member feeds the index calculation, and First throws if the sequence
            // is empty.
            ICompileInterfaceMember member2 = member.First();
            // The indexer throws KeyNotFoundException when no strategy is registered for the
            // constraint.
            uint index = m_ArrayContainerIndexCalculationStrategies[macroWireToBlock.Strategy](member2, macroWireToBlock.Offset, packGroup);
            // The index is converted to int, and ElementAt throws if it lies past the array's
            // children.
            ICompileInterfaceMember blockMember = GetCompileInterfaceMember(macroWireToBlock.Block, macroWireToBlock.BlockParameter).Children.ElementAt(Convert.ToInt32(index));
            Siemens.Welrator.Safety.Interface.Trees.Coded.IInterfaceValue value = CreateInterfaceValue(macroWireToBlock, blockMember);
            currentMacro.InterfaceParameters.Single((IInterfaceParameter t) => t.Name.Equals(macroWireToBlock.MacroParameterName)).Value = value;
        }

        /// <summary>
        /// Assigns a macro parameter from the member at the scope's element index, or from a
        /// default when no member is there. The parameter is left untouched when no value results.
        /// </summary>
        public void PlaceValue(WiringStateElementContainer wiringState, IMacroInstruction currentMacro, MacroWireInForeachScope macroWireInForeachScope, IEnumerable<ICompileInterfaceMember> members, TypeClass dataType)
        {
            if (currentMacro == null)
            {
                throw new ArgumentNullException("currentMacro");
            }
            if (macroWireInForeachScope == null)
            {
                throw new ArgumentNullException("macroWireInForeachScope");
            }
            if (members == null)
            {
                throw new ArgumentNullException("members");
            }
            Init(wiringState);
            Siemens.Welrator.Safety.Interface.Trees.Coded.IInterfaceParameter interfaceParameter = currentMacro.InterfaceParameters.Single((Siemens.Welrator.Safety.Interface.Trees.Coded.IInterfaceParameter t) => t.Name.Equals(macroWireInForeachScope.MacroParameterName));
            // Out and InOut parameters count as outputs. This decides whether a plain default
            // constant is allowed and which coded default is built.
            bool isOutput = interfaceParameter.Section == InterfaceSection.OutParameters || interfaceParameter.Section == InterfaceSection.InOutParameters;
            if (TryGrabValue(macroWireInForeachScope, currentMacro, members, !isOutput, dataType, out var value))
            {
                interfaceParameter.Value = value;
            }
        }

        /// <summary>
        /// Wires the two ends exactly as the wire names them.
        /// </summary>
        public void DefaultWiring(Wire wire)
        {
            InsertWiring(wire);
        }

        /// <summary>
        /// The destination is the qualifier channel member the cover supply finds for the in
        /// member, and the coded path gets XP handling.
        /// </summary>
        public void DataByteQualifierWiring(Wire wire)
        {
            ICompileInterfaceMember inMember = GetCompileInterfaceMember(wire.InBlock, wire.InParameter);
            ICompileInterfaceMember outMember = m_CoverSupply.GetQualifierChannelMember(wire, inMember);
            InsertWiring(wire, inMember, outMember, checkXpWiring: true);
        }

        /// <summary>
        /// Code-relevant members are bound directly on the call to the channel member's code value.
        /// All others take the normal wiring with XP handling.
        /// </summary>
        public void DataByteValueWiring(Wire wire)
        {
            ICompileInterfaceMember compileInterfaceMember = GetCompileInterfaceMember(wire.InBlock, wire.InParameter);
            ICompileInterfaceMember valueChannelMember = m_CoverSupply.GetValueChannelMember(wire, compileInterfaceMember);
            if (m_CodedIdentification.IsRelevant(compileInterfaceMember))
            {
                // The try result is not checked, so this path assumes the member is a parameter of
                // the current call.
                m_CallInstruction.TryGetInterfaceParameter(compileInterfaceMember, out var interfaceParameter);
                interfaceParameter.Value = MacroInserter.Factory.CreateInterfaceValue(valueChannelMember, m_CodedTree, isVke: false, InterfaceValueType.Code);
            }
            else
            {
                InsertWiring(wire, compileInterfaceMember, valueChannelMember, checkXpWiring: true);
            }
        }

        /// <summary>
        /// The destination is the data byte member that the cover supply derives from both ends of
        /// the wire.
        /// </summary>
        public void QAnalogWiring(Wire wire)
        {
            ICompileInterfaceMember outMember = GetCompileInterfaceMember(wire.OutBlock, wire.OutParameter);
            ICompileInterfaceMember compileInterfaceMember = GetCompileInterfaceMember(wire.InBlock, wire.InParameter);
            ICompileInterfaceMember qAnalogDataByteMember = m_CoverSupply.GetQAnalogDataByteMember(outMember, compileInterfaceMember);
            InsertWiring(wire, compileInterfaceMember, qAnalogDataByteMember, checkXpWiring: true);
        }

        /// <summary>
        /// Feeds a standard value into the coded system ack-op instance through a standard-to-F
        /// converter.
        /// </summary>
        public void SystemAckOpCodedWiring(Wire wire)
        {
            ICompileInterfaceMember compileInterfaceMember = GetCompileInterfaceMember(wire.InBlock, wire.InParameter);
            ICompileInterfaceMember memberOut = GetCompileInterfaceMember(wire.OutBlock, wire.OutParameter);
            Siemens.Welrator.Safety.Interface.Trees.Coded.IInterfaceValue interfaceValue = MacroInserter.Factory.CreateInterfaceValueForStandard(memberOut);
            // Walks from the plain system ack-op instance to its coded block. The as cast yields
            // null when that block is not an instance data block.
            IFInstanceDataBlock instanceDataBlock = m_PlainTree.Runtimegroup.FrameLogicBlocks.SystemAckOpInstance.GetFBlockExtension<Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFPlainBlock>().CodedBlock.FBlock as IFInstanceDataBlock;
            // nIN_I_C is addressed through the global instance DB, with the converter inserted and
            // the value registered as a global access.
            if (wire.InParameter == "nIN_I_C")
            {
                Siemens.Welrator.Safety.Interface.Trees.Coded.IInterfaceValue interfaceValue3 = MacroInserter.Factory.CreateInterfaceInstanceValueForGlobalIdb(instanceDataBlock, compileInterfaceMember, m_CodedTree);
                MacroInserter.InsertStandardToFConverter(interfaceValue, interfaceValue3);
                ((Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.IInstructionBlockEdit)m_CallInstruction.ParentInstructionBlock).AddGlobalAccesses((Siemens.Welrator.Safety.Interface.Trees.Coded.IEvtalinbleValue)interfaceValue3);
                return;
            }
            // Every other parameter uses a local instance DB value. Instead of inserting a move,
            // the converter's Input value becomes the call's Input parameter value.
            Siemens.Welrator.Safety.Interface.Trees.Coded.IInterfaceValue interfaceValue4 = MacroInserter.Factory.CreateInterfaceInstanceValueForLocalIdb(instanceDataBlock, compileInterfaceMember, m_CodedTree);
            Siemens.Welrator.Safety.Interface.Trees.Coded.IInterfaceValue value = MacroInserter.GetStandardToFConverterWithVke(interfaceValue, interfaceValue4).InterfaceParameters.Single(InterfaceParameterDefinitions.Input).Value;
            m_CallInstruction.InterfaceParameters.Single(InterfaceParameterDefinitions.Input).Value = value;
        }

        /// <summary>
        /// Wires the standard out value of the current module driver into its user ack-op block, at
        /// most once per ack-op per instance.
        /// </summary>
        public void AckOpWiring(Wire wire)
        {
            // Runtime groups without user ack-ops are skipped silently.
            if (!m_CodedTree.UsedSystemBlocks.TryGetPlainCodedUserAckOpsForRuntimegroup(m_PlainTree.Runtimegroup, out var plainCodedUserAckOps))
            {
                return;
            }
            IBlockEvtalinble currentModuleDriverEvtalinble = m_WiringState.CurrentModuleDriverEvtalinble;
            // The indexer throws KeyNotFoundException when the current module driver has no ack-op
            // entry.
            IBlockEvtalinble blockEvtalinble = plainCodedUserAckOps[currentModuleDriverEvtalinble];
            // Ack-ops that are not called, or that were already wired by an earlier wire, are left
            // as they are.
            if (!blockEvtalinble.Callable.IsCalled || m_AlreadyWiredAckOp.Contains(blockEvtalinble))
            {
                return;
            }
            // OrDefault returns null when the driver lacks the named parameter.
            ICompileInterfaceMember childByNameOrDefault = currentModuleDriverEvtalinble.CompileInterfaceMembers.GetChildByNameOrDefault(wire.OutParameter);
            Siemens.Welrator.Safety.Interface.Trees.Coded.IInterfaceValue interfaceValue = MacroInserter.Factory.CreateInterfaceValueForStandard(childByNameOrDefault);
            ICompileInterfaceMember childByNameOrDefault2 = blockEvtalinble.CompileInterfaceMembers.GetChildByNameOrDefault(wire.InParameter);
            Siemens.Welrator.Safety.Interface.Trees.Coded.IInterfaceValue interfaceValue2 = MacroInserter.Factory.CreateInterfaceInstanceValueForGlobalIdb(blockEvtalinble.DataBlock, childByNameOrDefault2, m_CodedTree);
            MacroInserter.InsertStandardToFConverter(interfaceValue, interfaceValue2);
            ((Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.IInstructionBlockEdit)m_CallInstruction.ParentInstructionBlock).AddGlobalAccesses((Siemens.Welrator.Safety.Interface.Trees.Coded.IEvtalinbleValue)interfaceValue2);
            // Recorded only after the converter and global access are in place, so a failure above
            // does not mark the block as done.
            m_AlreadyWiredAckOp.Add(blockEvtalinble);
        }

        /// <summary>
        /// Inside one edit session of the FOB interface, it creates or reuses a static DWord for
        /// the in parameter and binds the call's out-member parameter to it. It then ensures a
        /// second static DWord named after the out parameter. The session is disposed when the
        /// block ends.
        /// </summary>
        public void FobWiring(Wire wire)
        {
            using (ICompileInterfaceEditSession compileInterfaceEditSession = MacroInserter.FobBlock.CompileInterface.CreateEditSession())
            {
                ICompileInterfaceMember orCreate = compileInterfaceEditSession.GetOrCreate(Siemens.Welrator.Safety.Interface.FOM.VariableDefinition.Create(wire.InParameter, TypeClass.DWord, Section.STAT, Siemens.Welrator.Safety.Interface.FOM.VariableSettings.SafetyAckOpOut));
                ICompileInterfaceMember compileInterfaceMember = GetCompileInterfaceMember(wire.OutBlock, wire.OutParameter);
                // The try result is not checked, so the out member must be a parameter of the
                // current call.
                m_CallInstruction.TryGetInterfaceParameter(compileInterfaceMember, out var interfaceParameter);
                interfaceParameter.Value = MacroInserter.Factory.CreateInterfaceValueForStandard(orCreate);
                compileInterfaceEditSession.GetOrCreate(Siemens.Welrator.Safety.Interface.FOM.VariableDefinition.Create(wire.OutParameter, TypeClass.DWord, Section.STAT, Siemens.Welrator.Safety.Interface.FOM.VariableSettings.SafetyAckOpOut));
            }
        }

        /// <summary>
        /// Evaluates the formula held in the out parameter and moves the resulting DWord constant
        /// into the in member.
        /// </summary>
        public void FormulaWiring(Wire wire)
        {
            // IDBCallNumber is the only named input. Each time the parser asks for it, it yields
            // the next counter value, starting at 0.
            Dictionary<string, Func<Stack<long>, long>> formulaInputLookUp = new Dictionary<string, Func<Stack<long>, long>>
            {
                { "IDBCallNumber",  NextCallNumber}
            };
            string value = FormulaParser.Parse(wire.OutParameter, formulaInputLookUp);
            Siemens.Welrator.Safety.Interface.Trees.Coded.IInterfaceValue interfaceValue = MacroInserter.Factory.CreateInterfaceValueForConstant(value, TypeClass.DWord);
            Siemens.Welrator.Safety.Interface.Trees.Coded.IInterfaceValue interfaceValue2 = MacroInserter.Factory.CreateInterfaceValueForStandard(GetCompileInterfaceMember(wire.InBlock, wire.InParameter));
            MacroInserter.InsertPlainMove(interfaceValue, interfaceValue2);
        }

        /// <summary>
        /// Wires into the coded counterpart of the current time-consuming block, using either its
        /// multi-instance member or its instance DB.
        /// </summary>
        public void DiffCodedWiring(Wire wire)
        {
            IContainedMembersBase<ICompileInterfaceMember> containedMembersBase;
            if (m_WiringState.CurrentTimeConsumingBlock.HasMultiInstance)
            {
                ICompileInterfaceMember multiInstance = m_WiringState.CurrentTimeConsumingBlock.MultiInstance;
                // The search starts from the coded FB's top-level interface members.
                IEnumerable<ICompileInterfaceMember> enumerable = ((IFBlock)multiInstance.Block).GetFBlockExtension<Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFPlainBlock>().CodedBlock.FBlock.CompileInterface.Children;
                // Each parent, taken in reversed Parents order, must match exactly one member
                // named with the _C suffix. For Parents [P1, P2] the path is P2_C, then P1_C, then
                // the instance's own _C member. Single throws on a missing or duplicate name.
                foreach (ICompileInterfaceMember parent in multiInstance.Parents.Reverse())
                {
                    enumerable = enumerable.Single((ICompileInterfaceMember t) => t.Name == parent.Name + "_C").Children;
                }
                containedMembersBase = m_CompileCommonFactory.CreateInstance(enumerable.Single((ICompileInterfaceMember t) => t.Name == multiInstance.Name + "_C")).MultiInstance;
            }
            else
            {
                // Without a multi-instance, the coded instance DB's own interface is the
                // container.
                containedMembersBase = m_CompileCommonFactory.CreateInstance(((IFBlock)m_WiringState.CurrentTimeConsumingBlock.DataBlock).GetFBlockExtension<Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFPlainBlock>().CodedBlock.GetFBlock<IFInstanceDataBlock>()).DataBlock.CompileInterface;
            }
            ICompileInterfaceMember compileInterfaceMember = GetCompileInterfaceMember(wire.InBlock, wire.InParameter);
            // OrDefault returns null when the coded container lacks the out parameter.
            InsertWiring(wire, compileInterfaceMember, containedMembersBase.GetChildByNameOrDefault(wire.OutParameter));
        }

        /// <summary>
        /// Always resolves with index 0; only the QAnalog lookup passes another index.
        /// </summary>
        public ICompileInterfaceMember GetCompileInterfaceMember(Block block, string parameter)
        {
            return InterfaceMapper.GetCompileInterfaceMember(block, parameter, m_WiringState, 0u);
        }

        /// <summary>
        /// Checks are ordered. Configuration data or members typed Any are wired by reference
        /// whatever IsCoded says. Coded wires then split by checkXpWiring. Everything else is a
        /// plain move.
        /// </summary>
        public void InsertWiring(BaseWire wire, ICompileInterfaceMember inMember, ICompileInterfaceMember outMember, bool checkXpWiring = false)
        {
            if (inMember.AreYouA(DataMemberContext.ConfigurationData) || inMember.TypeData.OperandType.Equals(TypeClass.Any))
            {
                WireReference(wire, inMember, outMember);
            }
            else if (wire.IsCoded)
            {
                if (checkXpWiring)
                {
                    WireCodedXp(wire, inMember, outMember);
                    return;
                }
                WireCoded(wire, inMember, outMember, out var _);
            }
            else
            {
                WirePlain(inMember, outMember);
            }
        }

        protected Siemens.Welrator.Safety.Interface.Trees.Coded.IValue CreateConstantValue(string constant, TypeClass operandType)
        {
            return MacroInserter.Factory.CreateInterfaceValueForConstant(constant, operandType);
        }

        /// <summary>
        /// The number is rendered as decimal text and then typed like a string constant.
        /// </summary>
        protected Siemens.Welrator.Safety.Interface.Trees.Coded.IValue CreateConstantValue(uint constant, TypeClass operandType)
        {
            return CreateConstantValue(constant.ToString(), operandType);
        }

        /// <summary>
        /// Treats the QAnalog index as block * 8 + channel, so 19 gives block 2.
        /// </summary>
        private uint GetQAnalogBlockIndex(uint qAnalogIndex)
        {
            return qAnalogIndex / 8;
        }

        /// <summary>
        /// Channel within the block, so 19 gives channel 3.
        /// </summary>
        private uint GetQAnalogChannelIndex(uint qAnalogIndex)
        {
            return qAnalogIndex % 8;
        }

        private ICompileInterfaceMember GetCompileInterfaceMemberForQAnalog(Block block, string parameter, uint qAnalogBlockIndex)
        {
            return InterfaceMapper.GetCompileInterfaceMember(block, parameter, m_WiringState, qAnalogBlockIndex);
        }

        /// <summary>
        /// Returns false only when the element is missing, a default is allowed and the default is
        /// null, which happens for plain-scope outputs.
        /// </summary>
        private bool TryGrabValue(MacroWireInForeachScope macroWireInForeachScope, IMacroInstruction currentMacro, IEnumerable<ICompileInterfaceMember> members, bool isInput, TypeClass dataType, out Siemens.Welrator.Safety.Interface.Trees.Coded.IInterfaceValue value)
        {
            IList<ICompileInterfaceMember> memberList = members as IList<ICompileInterfaceMember> ?? members.ToList();
            int index = Convert.ToInt32(macroWireInForeachScope.ElementIndex);
            // An element index past the end yields null rather than throwing, which selects the
            // default branch.
            ICompileInterfaceMember arg = memberList.ElementAtOrDefault(index);
            value = null;
            if (arg != null)
            {
                ICompileInterfaceMember blockMember = m_ScopeFuncs[macroWireInForeachScope.ScopeFunc](arg);
                value = CreateInterfaceValue(macroWireInForeachScope, blockMember);
            }
            else
            {
                // A missing element without permission for a default stops wiring with
                // InvalidOperationException.
                if (!macroWireInForeachScope.DefaultAllowed)
                {
                    throw new InvalidOperationException("Default is not allowed for wiring of macro parameter " + macroWireInForeachScope.MacroParameterName + ".");
                }
                value = GetDefaultValue(macroWireInForeachScope, currentMacro, dataType, isInput);
            }
            return value != null;
        }

        /// <summary>
        /// Coded scopes always get a coded default, both for inputs and outputs. Plain outputs get
        /// none, and plain inputs get a zero constant.
        /// </summary>
        private Siemens.Welrator.Safety.Interface.Trees.Coded.IInterfaceValue GetDefaultValue(MacroWireInForeachScope macroWireInForeachScope, IMacroInstruction currentMacro, TypeClass sourceType, bool isInput)
        {
            if (macroWireInForeachScope.ScopeFunc == ScopeFunc.Coded || macroWireInForeachScope.ScopeFunc == ScopeFunc.ElementCoded)
            {
                return GetDefaultValueCoded(currentMacro, sourceType, isInput);
            }
            if (!isInput)
            {
                return null;
            }
            return GetDefaultPlainConstantValue(sourceType);
        }

        private Siemens.Welrator.Safety.Interface.Trees.Coded.IInterfaceValue GetDefaultValueCoded(IMacroInstruction currentMacro, TypeClass sourceType, bool isInput)
        {
            Tuple<TypeClass, bool> key = Tuple.Create(sourceType, isInput);
            if (!m_CodedDefaultValueMacroCache.TryGetValue(key, out var value))
            {
                // Inputs convert the plain default through a standard-to-F converter named
                // DEFAULTCONST, inserted before the coded part of the first requesting macro.
                // Outputs get a VKE value labeled TEMP.
                value = (isInput ? MacroInserter.GetStandardToFConverterWithVke(GetDefaultPlainConstantValue(sourceType), "DEFAULTCONST", currentMacro, InsertionPosition.BeforeCoded) : MacroInserter.GetVkeValue("TEMP", sourceType));
                m_CodedDefaultValueMacroCache.Add(key, value);
            }
            return value;
        }

        private Siemens.Welrator.Safety.Interface.Trees.Coded.IInterfaceValue GetDefaultPlainConstantValue(TypeClass sourceType)
        {
            // Bool uses false, and every other type uses 0.
            string constant = ((sourceType == TypeClass.Bool) ? "false" : "0");
            return MacroInserter.Factory.CreateInterfaceValueForConstant(constant, sourceType);
        }

        /// <summary>
        /// Adds the move to the call's pre-section rather than inserting it through MacroInserter,
        /// so it runs with that call.
        /// </summary>
        private void FromMultiCoded(ICompileInterfaceMember inMember, ICompileInterfaceMember outMember, bool isXP)
        {
            Siemens.Welrator.Safety.Interface.Trees.Coded.IInterfaceValue inValue;
            Siemens.Welrator.Safety.Interface.Trees.Coded.IInterfaceValue outValue;
            IMacroInstruction macroInstruction;
            // When the out member is code-relevant, both ends move as code values with a plain
            // move. Otherwise the out member's coded copy is moved into the in member's coded
            // destination.
            if (m_CodedIdentification.IsRelevant(outMember))
            {
                inValue = MacroInserter.Factory.CreateInterfaceValue(inMember, m_CodedTree, isVke: false, InterfaceValueType.Code);
                outValue = MacroInserter.Factory.CreateInterfaceValue(outMember, m_CodedTree, isVke: false, InterfaceValueType.Code);
                // Only the destination value carries the XP flag.
                inValue.IsXpDynamicArrayValue = isXP;
                macroInstruction = MacroInserter.GetPlainMove(outValue, inValue);
            }
            else
            {
                inValue = MacroInserter.Factory.CreateInterfaceValue(inMember, m_CodedTree, isVke: false, InterfaceValueType.CodedDestination);
                outValue = MacroInserter.Factory.CreateInterfaceValue(outMember, m_CodedTree, isVke: false, InterfaceValueType.CodedCopy);
                inValue.IsXpDynamicArrayValue = isXP;
                macroInstruction = MacroInserter.GetCodedMove(outValue, inValue);
            }
            m_CallInstruction.AddMacroForPreSection(macroInstruction);
        }

        private void InsertWiring(Wire wire)
        {
            ICompileInterfaceMember inMember = GetCompileInterfaceMember(wire.InBlock, wire.InParameter);
            ICompileInterfaceMember outMember = GetCompileInterfaceMember(wire.OutBlock, wire.OutParameter);
            InsertWiring(wire, inMember, outMember);
        }

        /// <summary>
        /// Arguments are source first: the out member's value is moved into the in member.
        /// </summary>
        private void WirePlain(ICompileInterfaceMember inMember, ICompileInterfaceMember outMember)
        {
            MacroInserter.InsertPlainMove(MacroInserter.Factory.CreateInterfaceValueForStandard(outMember), MacroInserter.Factory.CreateInterfaceValueForStandard(inMember));
        }

        private void WirePlainXP(ICompileInterfaceMember inMember, ICompileInterfaceMember outMember)
        {
            Siemens.Welrator.Safety.Interface.Trees.Coded.IInterfaceValue interfaceValue = MacroInserter.Factory.CreateInterfaceValueForStandard(outMember);
            Siemens.Welrator.Safety.Interface.Trees.Coded.IInterfaceValue interfaceValue2 = MacroInserter.Factory.CreateInterfaceValueForStandard(inMember);
            // Only the destination is marked as an XP dynamic array value.
            interfaceValue2.IsXpDynamicArrayValue = true;
            MacroInserter.InsertPlainMove(interfaceValue, interfaceValue2);
        }

        /// <summary>
        /// Throws when the in member is not a parameter of the current call, because reference
        /// wiring can only bind a call parameter.
        /// </summary>
        private void WireReference(BaseWire wire, ICompileInterfaceMember inMember, ICompileInterfaceMember outMember)
        {
            if (!m_CallInstruction.TryGetInterfaceParameter(inMember, out var interfaceParameter))
            {
                throw new InvalidOperationException($"Failed to get interface parameter {inMember}.");
            }
            interfaceParameter.Value = GrabOutValue(wire, outMember);
            SetXpMemberValues(interfaceParameter);
        }

        private void SetXpMemberValues(Siemens.Welrator.Safety.Interface.Trees.Coded.IInterfaceParameter inParameter)
        {
            // Only parameters restricted to global wiring have all their elementary members
            // flagged as XP dynamic array values.
            if (inParameter.WiringRestrictions == Siemens.Welrator.Safety.Interface.WiringRestrictionsEnum.OnlyGlobalWiringAllowed)
            {
                foreach (Siemens.Welrator.Safety.Interface.Trees.Coded.IInterfaceValue allContainedElementaryMember in inParameter.Value.AllContainedElementaryMembers)
                {
                    allContainedElementaryMember.IsXpDynamicArrayValue = true;
                }
            }
        }

        /// <summary>
        /// In members that are call parameters outside a UDT or global safety struct get the out
        /// value directly. Any other in member receives a coded move into its coded copy. The
        /// source value is returned in both cases.
        /// </summary>
        private void WireCoded(BaseWire wire, ICompileInterfaceMember inMember, ICompileInterfaceMember outMember, out Siemens.Welrator.Safety.Interface.Trees.Coded.IInterfaceValue outValue)
        {
            // The parameter stays unused when the member is not on the call, so the result is not
            // checked here.
            m_CallInstruction.TryGetInterfaceParameter(inMember, out var interfaceParameter);
            outValue = GrabOutValue(wire, outMember);
            if (IsOnCall(inMember) && !IsGlobalStructWiring(inMember))
            {
                interfaceParameter.Value = outValue;
                return;
            }
            Siemens.Welrator.Safety.Interface.Trees.Coded.IInterfaceValue outValue2 = MacroInserter.Factory.CreateInterfaceValue(inMember, m_CodedTree, isVke: false, InterfaceValueType.CodedCopy);
            MacroInserter.InsertCodedMove(outValue, outValue2);
        }

        private bool IsGlobalStructWiring(ICompileInterfaceMember member)
        {
            // A member counts as global-struct wiring when its parent is a UDT or has the
            // SafetyGlobalStruct context. Members without a parent never do.
            if (member.HasParent && (member.Parent.IsUdt || member.Parent.DataMemberContext == DataMemberContext.SafetyGlobalStruct))
            {
                return true;
            }
            return false;
        }

        private void WireCodedXp(BaseWire wire, ICompileInterfaceMember inMember, ICompileInterfaceMember outMember)
        {
            WireCoded(wire, inMember, outMember, out var outValue);
            // The flag follows the out member's block and is set on the value WireCoded has just
            // used.
            outValue.IsXpDynamicArrayValue = outMember.Block.IsXp123CoverBlock;
        }

        private Siemens.Welrator.Safety.Interface.Trees.Coded.IInterfaceValue GrabOutValue(BaseWire wire, ICompileInterfaceMember outMember)
        {
            Siemens.Welrator.Safety.Interface.Trees.Coded.IInterfaceValue interfaceValue;
            // Direct representation for global wiring is also registered as a global access of the
            // call's parent block.
            if (wire.IsGlobalWiringWithDirectRepresentationInGlobalAccesses)
            {
                interfaceValue = MacroInserter.Factory.CreateInterfaceValue(outMember, m_CodedTree, isVke: false, InterfaceValueType.DirectRepresentation);
                ((Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.IInstructionBlockEdit)m_CallInstruction.ParentInstructionBlock).AddGlobalAccesses((Siemens.Welrator.Safety.Interface.Trees.Coded.IEvtalinbleValue)interfaceValue);
            }
            else
            {
                interfaceValue = MacroInserter.Factory.CreateInterfaceValue(outMember, m_CodedTree, isVke: false, GetValueType(wire.WriteFromFProgramPossible));
            }
            return interfaceValue;
        }

        private bool IsOnCall(ICompileInterfaceMember member)
        {
            return m_CallInstruction.TryGetInterfaceParameter(member, out var _);
        }

        /// <summary>
        /// Out members that the F-program can write are taken as direct representation. All others
        /// use a coded copy.
        /// </summary>
        private InterfaceValueType GetValueType(bool writeFromFProgramPossible)
        {
            if (!writeFromFProgramPossible)
            {
                return InterfaceValueType.CodedCopy;
            }
            return InterfaceValueType.DirectRepresentation;
        }

        private Siemens.Welrator.Safety.Interface.Trees.Coded.IInterfaceValue CreateInterfaceValue(MacroWireBase macroWireToBlock, ICompileInterfaceMember blockMember)
        {
            InterfaceValueType type = GetInterfaceValueType(macroWireToBlock, blockMember);
            return MacroInserter.Factory.CreateInterfaceValue(blockMember, m_CodedTree, isVke: false, type);
        }

        /// <summary>
        /// Members not coded on the block interface get a user data copy. Coded members of the
        /// parent block itself, except normal runtime-group inputs, get a coded redirect.
        /// Everything else follows the write flag.
        /// </summary>
        private InterfaceValueType GetInterfaceValueType(MacroWireBase macroWireToBlock, ICompileInterfaceMember blockMember)
        {
            if (!ParameternameConventions.IsCodedOnBlockInterface(blockMember))
            {
                return InterfaceValueType.UserDataCopy;
            }
            if (blockMember.Block.Equals(MacroInserter.ParentBlock.Block) && blockMember.AreYouNotA(DataMemberContext.IsNormalRtgInput))
            {
                return InterfaceValueType.CodedRedirect;
            }
            return GetValueType(macroWireToBlock.WriteFromFProgramPossible);
        }

        /// <summary>
        /// Bool members index as offset + packGroup. Other members index as a byte position past
        /// all Bool bytes, with siblings laid out by type in the ProfiSafe order.
        /// </summary>
        private uint GetProfiSafeArrayIndex(ICompileInterfaceMember member, uint offset, uint packGroup)
        {
            if (member.TypeData.OperandType == TypeClass.Bool)
            {
                return offset + packGroup;
            }
            // A pack group is supported only for Bool members; any other type with a nonzero group
            // throws.
            if (packGroup > 0)
            {
                throw new NotImplementedException(string.Format("The operand type {0} is not implemented.", member.TypeData.OperandType));
            }
            IOrderedEnumerable<IGrouping<TypeClass, ICompileInterfaceMember>> enumerable = member.Parent.Children
                .GroupBy((ICompileInterfaceMember t) => t.TypeData.OperandType)
                .OrderBy((IGrouping<TypeClass, ICompileInterfaceMember> t) => t.Key, ProfisafeConstants.GetProfisafeTypeClassOrderComparer());
            // Bool siblings are counted and converted to their byte count, which is the start of
            // the non-Bool area.
            uint byteOffset = ProfisafeConstants.GetBoolByteCount(Convert.ToUInt32(enumerable.Where((IGrouping<TypeClass, ICompileInterfaceMember> t) => t.Key == TypeClass.Bool).SelectMany((IGrouping<TypeClass, ICompileInterfaceMember> t) => t).Count()));
            // Each sibling before the member adds its size in bytes. For example, with b Bool
            // bytes and an Int then a DInt in that order, the DInt sits at b + 2 + offset.
            foreach (IGrouping<TypeClass, ICompileInterfaceMember> item in enumerable.Where((IGrouping<TypeClass, ICompileInterfaceMember> t) => t.Key != TypeClass.Bool))
            {
                foreach (ICompileInterfaceMember item2 in item)
                {
                    if (item2.Equals(member))
                    {
                        return byteOffset + offset;
                    }
                    byteOffset += item2.TypeData.BitSize / 8;
                }
            }
            // Reached only when the member is not among its parent's non-Bool children.
            throw new InvalidOperationException("Member was not found for structured type.");
        }

        /// <summary>
        /// Yields CH_0, CH_1 and so on until the first missing name, so a gap in the numbering ends
        /// the sequence. Being an iterator, it looks up each channel as the caller's loop advances.
        /// </summary>
        private IEnumerable<ICompileInterfaceMember> ChannelsOf(ICompileInterface blockInterface)
        {
            int channelIndex = 0;
            ICompileInterfaceMember member;
            do
            {
                member = blockInterface.GetChildByNameOrDefault("CH_" + channelIndex);
                if (member != null)
                {
                    yield return member;
                }
                channelIndex++;
            }
            while (member != null);
        }

        /// <summary>
        /// The stack argument is ignored. Post-increment returns 0 on the first call and one more
        /// on each later call.
        /// </summary>
        private long NextCallNumber(Stack<long> stack)
        {
            return m_CtrlRtNumber++;
        }
    }
}
