/*
 * Emits MC7Plus statements for function-diagram connections into a statement compiler and keeps
 * the debug and status information in step with the code it emits. Generates and Generate append a
 * new statement, give it a UID built from the compile unit's RefID and a language element id, and
 * set its operation; AddOperands then resolves each operand from an operand source, an ident, a
 * pin or a reference into consecutive operand slots. Logic helpers such as LoadNegated and Not
 * update the shared DebugRlo in the debug logic calculator, and the CreateDebugInfoFor... methods
 * either hand that RLO to the language-convert creator or attach it to the wire, saving it at tab
 * wires so later leaves can read it back. The constructor resolves the block-logic extraction
 * interface that IdentInfo, IdentFactoryExtensions and the language level depend on. A static
 * constructor fills the gate-operator and conversion tables once.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Fragment;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.IdentCreation;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.Interfaces.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Condition = Siemens.Welrator.PlcLanguages.PLInterface.Condition;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator
{
    /// <summary>
    /// stellt Methoden zur Generierung des MC7-Codes zur Verfügung
    /// </summary>
    class PlusFragment : CodeFragment, IFLDPlusFragment
    {
        #region Konstanten, Attribute und Klasseninitialisierungen

        /// <summary>
        /// Maps a gate type, then the operand's type class, to the operator; filled once by
        /// InitCommandHash, and a type class with no entry has no key in the inner map.
        /// </summary>
        private static readonly IDictionary<GateTypeInternal, IDictionary<TypeClass, PlusOperator>> m_CommandHash =
            new Dictionary<GateTypeInternal, IDictionary<TypeClass, PlusOperator>>();

        /// <summary>
        /// Maps a source type name to a target type name to the ordered list of conversion step
        /// names between them; filled once by InitConversionHash.
        /// </summary>
        private static readonly IDictionary<string, IDictionary<string, object>> m_ConversionHash =
            new Dictionary<string, IDictionary<string, object>>();

        /// <summary>
        /// Supplies RefID for every UID, cross-reference location and call-store key, and Parent
        /// for the ident manager and the language level.
        /// </summary>
        private readonly ICompileUnit m_CompileUnit;

        /// <summary>
        /// Every debug-related property of this class forwards to this object; nothing is cached
        /// here.
        /// </summary>
        private readonly IFldDebugInfoServices m_DebugInfoServices;

        /// <summary>
        /// Set once in the constructor by InitLanguageLevel and left at 0 when the compile unit's
        /// parent is not an ICodeBlock.
        /// </summary>
        private uint m_LanguageLevel;
        
        private IDebugOperand m_LogicDebugOperand;

		/// <summary>
		/// Re-types the base compiler with an as cast, so it yields null if the base compiler is
		/// not an IPlusStatementCompiler; the constructor always stores one.
		/// </summary>
		public IPlusStatementCompiler Compiler
        {
            get
            {
                return base.Compiler as IPlusStatementCompiler;
            }
        }

        /// <summary>
        /// Null when there is no compiler or when the last statement is not an IPlusStatement.
        /// </summary>
        public IPlusStatement LastStatement
        {
            get
            {
                if (this.Compiler != null)
                {
                    return Compiler.GetLastStatement() as IPlusStatement;
                }
                return null;
            }
        }

        /// <summary>
        /// Der Debugoperand an der Logik (Or, und...), aber nicht die RLO-Berechnung.
        /// Im Gegensatz zu den anderen DebugRlo-Properties, wird diese vor dem Schreiben
        /// des letzten Statements erfasst. Damit kann aus der letzten Logik, der
        /// dazugehörige debugOperand erfasst werden.
        /// Momentan nur von der Tabverarbeitung benutzt zu bestimmen, was der 
        /// RLO-Wert hat.
        /// </summary>
        public IDebugOperand LogicDebugOperand
        {
            get
            {
                return m_LogicDebugOperand;
            }
            set
            {
                m_LogicDebugOperand = value;
            }
        }

        /// <summary>
        /// Marks a uid whose logic debug result is to be read from the PLC; because the set is a
        /// HashSet, storing the same uid twice still leaves one entry.
        /// </summary>
        public void StoreReadLogicDebugResultFromPlc(int uid)
        {
            m_ReadLogicDebugResultFromPlc.Add(uid);
        }

        /// <summary>
        /// Returns true and removes the mark only for a uid stored before, so a second call for the
        /// same uid, or a uid never stored, returns false.
        /// </summary>
        public bool ConsumeReadLogicDebugResultFromPlc(int uid)
        {
            return m_ReadLogicDebugResultFromPlc.Remove(uid);
        }

        /// <summary>
        /// Backing set for the store/consume pair above; uids are held until consumed.
        /// </summary>
        private HashSet<int> m_ReadLogicDebugResultFromPlc = new HashSet<int>();

        public uint LanguageLevel
        {
            get
            {
                return m_LanguageLevel;
            }
        }

        /// <summary>
        /// This and the following debug properties read m_DebugInfoServices on every access, so
        /// they reflect whatever object the services return at that moment.
        /// </summary>
        public IPartStatusCalculator PartStatusCalculator
        {
            get
            {
                return m_DebugInfoServices.PartStatusCalculator;
            }
        }

        public IICPartStatusCalculator IcPartStatusCalculator
        {
            get
            {
                return m_DebugInfoServices.ICPartStatusCalculator;
            }
        }

        public IDebugOperandSource DebugInfo
        {
            get
            {
                return m_DebugInfoServices.OperandSource;
            }
        }

        private ILanguageConvertDebugInfoCreator LangConvertDebugInfo
        {
            get
            {
                return m_DebugInfoServices.LangConvertDebugInfo;
            }
        }

        private ICallStore CallStore
        {
            get
            {
                return m_DebugInfoServices.CallStore;
            }
        }

        public ILogicCalculator DebugLogic
        {
            get
            {
                return m_DebugInfoServices.LogicCalculator;
            }
        }

        /// <summary>
        /// The current RLO debug operand, held in the shared logic calculator rather than here;
        /// LoadNegated, Not, ReadAndCreateDebugInfoForLeaf and CreateDebugInfoForPowerrail all
        /// overwrite it, and CreateDebugInfoForLeaf and CreateDebugInfoForConnectedLineOut read it.
        /// </summary>
        public IDebugOperand DebugRlo
        {
            get
            {
                return DebugLogic.Rlo;
            }
            set
            {
                DebugLogic.Rlo = value;
            }
        }

        /// <summary>
        /// Forwards to LadLogicRloWithouPowerFlowIn of the same logic calculator.
        /// </summary>
        public IDebugOperand DebugLadLogicRlo
        {
            get
            {
                return DebugLogic.LadLogicRloWithouPowerFlowIn;
            }
            set
            {
                DebugLogic.LadLogicRloWithouPowerFlowIn = value;
            }
        }

        /// <summary>
        /// Created in the constructor from the block-logic extraction interface; used for type
        /// widths, base types and local slots.
        /// </summary>
        public IIdentInfo IdentInfo { get; private set; }

        /// <summary>
        /// Resolved once in the constructor; also creates init infos, compiler references and the
        /// language level.
        /// </summary>
        private IBlockLogicExtractionInterface BlockLogicExtractionInterface { get; set; }

        /// <summary>
        /// Wraps the compile unit parent's ident factory; created in the constructor and handed to
        /// each new convert-helper dependency.
        /// </summary>
        public IIdentFactoryExtensions IdentFactoryExtensions { get; private set; }

        #endregion Konstanten, Attribute und Klasseninitialisierungen

        #region constructor
        /// <summary>
        /// intern: für internen Gebrauch (Bausteintests)
        /// </summary>
        /// <param name="compiler"></param>
        /// <param name="compileUnit"></param>
        /// <param name="debugInfoServices"></param>
        internal PlusFragment(IPlusStatementCompiler compiler, ICompileUnit compileUnit, IFldDebugInfoServices debugInfoServices)
        {
            // All three arguments are checked before any of them is dereferenced, so a null
            // argument fails with ArgumentNullException and leaves no partial state in the
            // services.
            if (compiler == null)
                throw new ArgumentNullException("compiler");
            if (compileUnit == null)
                throw new ArgumentNullException("compileUnit");
            if (debugInfoServices == null)
                throw new ArgumentNullException("debugInfoServices");

            Type = FragmentType.MC7Plus;
            base.Compiler = compiler;
            m_CompileUnit = compileUnit;
            m_DebugInfoServices = debugInfoServices;

            // The extraction interface has to be resolved first because IdentInfo,
            // IdentFactoryExtensions and InitLanguageLevel all call into it.
            var workingContext = compileUnit.Parent.DlcLocater().WorkingContext;
            BlockLogicExtractionInterface = workingContext.DlcResolver.Get<IBlockLogicExtractionInterface>();
            IdentInfo = BlockLogicExtractionInterface.CreateIdentInfo();
            IdentFactoryExtensions = BlockLogicExtractionInterface.CreateIIdentFactoryExtensions(m_CompileUnit.Parent.IdentManager.IdentFactory);

            // Runs only after BlockLogicExtractionInterface is set, since it calls
            // GetLanguageLevel on it.
            InitLanguageLevel();
            // Registers the leaf actions of the language-convert creator in the call store under
            // this compile unit's RefID.
            CallStore.StoreLeafActions(compileUnit.RefID, LangConvertDebugInfo.GetLeafActions());
        }
        #endregion

        #region Klasseninitialisierungen
        /// <summary>
        /// Runs once before the class is first used, so both static tables are complete before any
        /// instance exists.
        /// </summary>
        static PlusFragment()
        {
            InitCommandHash();
            InitConversionHash();
        }
        #endregion Klasseninitialisierungen

        #region Methoden

        /// <summary>
        /// Bundles this fragment's services into a new dependency; CreateMc7PlusUid is passed as a
        /// method group, so UIDs created through the dependency are keyed to this fragment's
        /// compile unit, and the two exception factories wrap messages in PlusExpandException and
        /// InstructionCompilerException.
        /// </summary>
        public IConvertHelperBaseDependency GetNewConvertHelperBaseDependency(Func<ICompilerTempIdentProvider> compilerTempIdentProviderFactory, ICompilerUtility compilerUtility, IInstructionInfoManagerInternal instructionInfoManager)
        {
            return new ConvertHelperBaseDependency(source => BlockLogicExtractionInterface.CreateInstructionCompilerReference(source), 
                IdentInfo, 
                (IIdentManager)m_CompileUnit.Parent.IdentManager, 
                m_CompileUnit.Parent, 
                CreateMc7PlusUid, 
                compilerTempIdentProviderFactory, 
                compilerUtility, 
                instructionInfoManager,
                message => new PlusExpandException(message),
                message => new InstructionCompilerException(message),
                IdentFactoryExtensions);
        }

        /// <summary>
        /// Emits an operand-less statement by passing a null operand to the overload below.
        /// </summary>
        public IPlusStatement Generate(PlusOperator op, int languageElementId)
        {
            return Generate(op, null, languageElementId);
        }

        /// <summary>
        /// Appends the statement, then requests UIDs from the same language element id twice, once
        /// for the statement and once for operand slot 0; with a null operand no slot is set.
        /// </summary>
        public IPlusStatement Generate(PlusOperator op, IIdent operand, int languageElementId)
        {
            var st = Compiler.AppendNewStatement();
            st.UId = CreateMc7PlusUid(languageElementId);
            st.Operation = op;
            if (operand != null)
            {
                st.SetOperand(0, CreateMc7PlusUid(languageElementId), operand);
            }
            return st;
        }

        /// <summary>
        /// Looks up the pin by number with PinNames.None; when the part has no connection there,
        /// Negated stays false and null is returned.
        /// </summary>
        public  IFLDReference GetOperandReferenceFromPart(IFLDPart part, int pinNumber, out bool Negated)
        {
            if (part == null)
                throw new ArgumentNullException("part");

            IFLDReference reference = null;
            Negated = false;
            PinID pinID = new NumberedPinID(PinNames.None, pinNumber);
            IFLDPartConnection connection;
            if (part.AccessHelper.TryGetConnection(pinID, out connection) && connection != null)
            {
                Negated = connection.Negated;
                // Negated is taken from the connection before the reference lookup, so it can be
                // true even when no reference is found and null is returned.
                part.AccessHelper.TryGetReference(pinID, out reference);
                
            }
            return reference;
        }

        /// <summary>
        /// Fügt hinter der bereits vorhandenen letzen Operanden-Adresse
        /// noch die von den op-Operanden adressierten ein.
        /// </summary>
        /// <param name="operands">Operanden, deren Adressen am Statement eingetragen werden sollen</param>
        public void AddOperands(IPlusStatement st, IFLDPartConnection con, int opIndex, params object[] operands)
        {
            // Both checks run before any operand is touched; a null operands array adds nothing
            // and is not an error.
            if (con == null)
                throw new ArgumentNullException("con");
            if (st == null)
                throw new ArgumentNullException("st");

            if (operands != null)
            {
                // Each operand takes the next slot from opIndex up; with opIndex 0 and two
                // operands, slots 0 and 1 are set in that order.
                foreach (object operand in operands)
                {
                    IReference reference = null;
                    IIdent ident = null;
                    int languageElementId = 0;
                    //wird ein OperandSource übergeben, wird der Operand bestimmt und gesetzt
                    if (operand is OperandSource)
                    {
                        // Operand sources and idents have no UID of their own, so the connection's
                        // language element id is used for the slot UID.
                        ident = GetOperandFromOperandSource(st, con, (OperandSource)operand);
                        languageElementId = con.GetLanguageElementId();
                    }
                    else if (operand is IIdent)
                    {
                        ident = (IIdent) operand;
                        languageElementId = con.GetLanguageElementId();
                    }
                        //wird ein Pin ID übergeben wird auf die Netzdaten der PartConnection zugegriffen
                    else if (operand is PinID)
                    {
                        // Pin IDs and pin names are resolved through the connection's part; if the
                        // pin has no reference, the result stays null and reaches the exception
                        // below.
                        reference = (IReference)GetOperandReferenceFromPinID(con, (PinID)operand);
                    }
                    else if (operand is PinNames)
                    {
                        reference = (IReference)GetOperandReferenceFromPinID(con, PinID.Get((PinNames)operand));
                    }
                    //wird ein Operand übergeben, so wird dieser gesetzt
                    else if (operand is IReference)
                    {
                        reference = (IReference)operand;
                    }

                    // A reference provides both the ident and its own UId, which replaces the
                    // language element id for the slot UID.
                    if (reference != null)
                    {
                        ident = reference.Operand;
                        languageElementId = reference.UId;
                    }

                    // Reached with a null ident for OperandSource.None, a wire without a usable
                    // operand, an unresolved pin or any operand of another type, so each of these
                    // throws NetException instead of leaving an empty slot.
                    if(ident == null)
                    {
                        throw new NetException("Calling SetOperand() with null is never correct.");
                    }
                    
                    // The post-increment only advances the local copy; the caller's index is not
                    // changed.
                    st.SetOperand(opIndex++, CreateMc7PlusUid(languageElementId), ident);
                }
            }
        }

        private IIdent GetOperandFromOperandSource(IPlusStatement st, IFLDPartConnection con, OperandSource operandSource)
        {
            IIdent operand = null;
            //wird der Operand über die Wire bestimmt
            switch (operandSource)
            {
                case OperandSource.Wire:
                    // Prefers the wire reference's resolved Operand and falls back to its Ident
                    // only when that ident has local scope; in any other case null is returned and
                    // AddOperands throws.
                    IPlusGeneratorWireData wireData = con.Wire.PlusGeneratorWireData();
                    operand = wireData.Reference.Operand;
                    if (operand == null && wireData.Reference.Ident != null && wireData.Reference.Ident.Scope == OperandScope.Local)
                    {
                        operand = wireData.Reference.Ident;
                    }
                    break;
                //wird der Text des FupLabels als Operand gesetzt
                case OperandSource.FupLabel:
                    // Uses the part's FupLabel ident as the operand.
                    operand = con.Part.FupLabel;
                    break;
                //Wenn MaxInt gefordert ist wird ein spezielles IntegerConstant genutzt
                case OperandSource.MaxInt:
                    // 0x7FFF is 32767, the largest short value.
                    operand = CreateIntegerConstantForJump(st, (short)0x7FFF);
                    break;
                //Wenn MinInt gefordert ist wird ein spezielles IntegerConstant genutzt
                case OperandSource.MinInt:
                    // -0x7FFF is -32767.
                    operand = CreateIntegerConstantForJump(st, (short)-0x7FFF);
                    break;
                //bei "OperandSource.None" wird kein Operand gesetzt
                //und weiterer Source nicht ermittelt
                default:
                    break;

            }
            return operand;
        }

        private IIdent CreateIntegerConstantForJump(IPlusStatement st, short constantValue)
        {
            // The cross-reference location reads the statement's UId and Operation, so both must
            // be set before operands are added, as Generates does; the net id is the compile
            // unit's RefID.
            CrossRefLocation location = new CrossRefLocation();
            location.UId = st.UId;
            location.OperationId = (int)st.Operation;
            location.AccessKind = CrossRefAccessKind.Constant;
            location.NetId = m_CompileUnit.RefID;

            
            // The constant is typed as integer with its value in LIntVal, whatever its use in the
            // jump statement.
            IInitInfo initInfo = BlockLogicExtractionInterface.CreateInitInfo();
            initInfo.DataType = TypeClass.IntegerType;
            initInfo.LIntVal = constantValue;
            initInfo.ConstantFormat = Format.Default;

            // The constant's name is "L#" followed by the value, e.g. "L#32767" for MaxInt and
            // "L#-32767" for MinInt; FormatFlags.NoError is passed to the ident factory.
            return m_CompileUnit.Parent.IdentManager.IdentFactory.CreateConstant(location, "L#" + constantValue, initInfo, FormatFlags.NoError);
        }

        /// <summary>
        /// liefert die entsprechende Wire- oder Connection-Datenklasse zurück
        /// </summary>
        /// <param name="con"></param>
        /// <param name="pid"></param>
        /// <returns></returns>
        public static IFLDWire GetWireFromPinID(IFLDPartConnection con, IFLDPartConnectionInternalUId pid)
        {
            // A null connection returns null rather than throwing.
            if (con == null)
                return null; //wird für No-Connections angewendet
            return con.Part.AccessHelper.GetWire(pid);
        }

        /// <summary>
        /// liefert die entsprechende Wire- oder Connection-Datenklasse zurück
        /// </summary>
        /// <param name="con"></param>
        /// <param name="pid"></param>
        /// <returns></returns>
        public static IFLDReference GetOperandReferenceFromPinID(IFLDPartConnection con, IFLDPartConnectionInternalUId pid)
        {
            // A null connection returns null rather than throwing.
            if (con == null)
                return null; //wird für No-Connections angewendet
            IFLDReference reference;
            // The Boolean result of TryGetReference is not checked; whatever the out parameter
            // holds is returned.
            con.Part.AccessHelper.TryGetReference(pid, out reference);
            return reference;
        }

        /// <summary>
        /// liefert die entsprechende Wire- oder Connection-Datenklasse zurück
        /// </summary>
        /// <param name="con"></param>
        /// <param name="pid"></param>
        /// <returns></returns>
        public IIdent GetOperandFromPinID(IFLDPartConnection con, IFLDPartConnectionInternalUId pid)
        {
            // A null connection returns null rather than throwing.
            if (con == null)
                return null; //wird für No-Connections angewendet
            IIdent operand = null;
            var reference = GetOperandReferenceFromPinID(con, pid);
            // Null when the pin has no reference, otherwise the reference's resolved Operand.
            if (reference != null) operand = reference.Operand;
            return operand;
        }

        /// <summary>
        /// liefert das letzte gerade erzeugte Statement
        /// </summary>
        /// <returns></returns>
        /// <param name="offset"></param>
        public IPlusStatement GetLastStatementPlusOffset(int offset)
        {
            // Offset 0 selects the last statement and negative offsets count back from it; with 5
            // statements, offset -2 gives index 2, offset 1 gives index 5 and returns null, and
            // with no statements offset 0 gives -1 and returns null.
            IPlusStatementCompiler comp = Compiler;
            if (comp == null)
                return null;
            int index = comp.StatementCount - 1 + offset;
            if (index < 0 || index > comp.StatementCount - 1)
                return null;
            return comp.GetStatement(index) as IPlusStatement;
        }

        /// <summary>
        /// erzeugt einen Konstantenoperanden
        /// </summary>
        /// <param name="con"></param>
        /// <param name="st"></param>
        /// <param name="opIndex"></param>
        /// <param name="constant"></param>
        /// <param name="oTyp"></param>
        /// <param name="oWidth"></param>
        public void GenerateConstantOperand(IFLDPartConnection con, IBaseStatement st, int opIndex, int constant,
            TypeClass oTyp, OperandWidth oWidth)
        {
            // Both checks run before the constant is created, so no ident is made for a call that
            // then fails.
            if (con == null)
                throw new ArgumentNullException("con");
            if (st == null)
                throw new ArgumentNullException("st");
            // The constant comes from the connection net's ident manager through
            // CreateConstantRef, which takes the width from oTyp.
            IIdent ident = CreateConstantRef(oTyp, con.Net.Dependency.IdentManager, constant, "");
            st.SetOperand(opIndex, CreateMc7PlusUid(con), ident);
        }

        public IPlusStatement Generates(PlusOperator op, IFLDPartConnection con, params object[] operands)
        {
            // UNDEF is rejected before a statement is appended, so the call leaves the compiler
            // unchanged.
            if (op == PlusOperator.UNDEF)
                throw new ArgumentException("op is PlusOperator.UNDEF", "op");
            if (con == null)
                throw new ArgumentNullException("con");

            // UId and Operation are set before AddOperands because CreateIntegerConstantForJump
            // reads both for the MaxInt and MinInt sources.
            IPlusStatement x = Compiler.AppendNewStatement();
            x.UId = CreateMc7PlusUid(con);
            x.Operation = op;
            // Shift, rotate and INVI statements get word type in slot 0 before operands are added;
            // GeneratesWithType and GeneratesINV overwrite Types[0] afterwards.
            if ((op == PlusOperator.SHL_B) || (op == PlusOperator.SHR_B) || (op == PlusOperator.RLD) ||
                (op == PlusOperator.RRD) || (op == PlusOperator.INVI))
                x.Types[0] = TypeClass.WordType;
            AddOperands(x, con, 0, operands);
            return x;
        }

        /// <summary>
        /// erzeugt ein INV-Statement und setzt die Maske für den Breitenvergleich
        /// </summary>
        /// <param name="oTyp"></param>
        /// <param name="op"></param>
        /// <param name="con"></param>
        /// <param name="operands"></param>
        public IPlusStatement GeneratesINV(TypeClass oTyp, PlusOperator op, IFLDPartConnection con, params object[] operands)
        {
            // Unlike Generates, a null connection returns null here instead of throwing.
            if (con == null)
                return null;
            IPlusStatement x = Generates(op, con, operands);
            // The type is replaced by the unordered type of the same width, so the XOR mask and
            // the statement type share one width.
            OperandWidth oWidth = IdentInfo.WidthFromType(oTyp);
            oTyp = IdentInfo.UnorderedTypeFromWidth(oWidth);            
            x.Types[0] = oTyp;
            // The mask fills operand slot 2, so the caller's operands are expected in slots 0 and
            // 1; the mask's lifetime ends at this statement.
            IIdent y = GenXORMask(oTyp, oWidth, con.Part.Net);
            x.SetOperand(2, CreateMc7PlusUid(con), y);
            x.AddEndLifetime(y);
            return x;
        }

        public IPlusStatement GeneratesWithType(TypeClass oTyp, PlusOperator op, IFLDPartConnection con, params object[] operands)
        {
            IPlusStatement x = Generates(op, con, operands);
            // For an Unknown type, the base type of the ident in operand slot 1 is used, but only
            // when the operand array has more than one entry in its first dimension; otherwise
            // Unknown is stored.
            if (oTyp == TypeClass.Unknown && x.Operands.GetLength(0) > 1)
                oTyp = IdentInfo.BaseTypeFromIdent(x.Operands[1].Operand);
            x.Types[0] = oTyp;
            return x;
        }

        public IPlusStatement GeneratesWithCondition(Condition relation, TypeClass oTyp, PlusOperator op, IFLDPartConnection con, params object[] operands)
        {
            IPlusStatement st = GeneratesWithType(oTyp, op, con, operands);
            // The condition is set after the type, so it applies to the statement already typed
            // and filled with operands.
            st.StatementCondition = relation;
            return st;
        }

        public IPlusStatement LoadNegated(IFLDPartConnection c)
        {
            if (c == null)
                throw new ArgumentNullException("c");
            IPlusStatement result = null;
            // Short wires, commutative or split connections and long simple assigns need no load
            // here; only a NOT is emitted for a negated connection, otherwise the result is null.
            if (c.Wire.PlusGeneratorWireData().Short ||
                c.PlusGeneratorConnectionData().Commutative ||
                c.PlusGeneratorConnectionData().Split ||
                c.Wire.PlusGeneratorWireData().LongSimpleAssign)
            {
                if (c.Negated)
                {
                    result = Not(c);
                }
            }
            else if (c.Pin.Type != TypeClass.BooleanType)
            {
                //sollte nicht vorkommen
                System.Diagnostics.Debugger.Break();
                result = Generates(PlusOperator.UNDEF, c, OperandSource.Wire);
            }
            else if (!c.Wire.Powerline)
            {         
                    
                PlusOperator poePlus;

                // Parts of the BE family take their operator from the connection's own command or
                // negated command; all others use SAVE when negated and NOP_0_bool otherwise.
                if (c.Part.GateFacade.FamilyFacade.FamilyType == FamilyType.BE)
                {
                    poePlus = (PlusOperator)c.CommandOrNegated(FragmentType.MC7Plus);
                }
                else
                    poePlus = c.Negated ? PlusOperator.SAVE : PlusOperator.NOP_0_bool;

                // The debug RLO is combined from the operator, the previous RLO and the wire
                // operand before the statement is generated; the operand is then linked to the
                // real statement emitted for it.
                var operand = this.DebugInfo.ReadBoolOperand(c.Wire);
                DebugRlo = this.PartStatusCalculator.CalculateLogic(poePlus, DebugRlo, operand);

                result = Generates(poePlus, c, OperandSource.Wire);
                operand.LinkInputOperandToRealStatement(result.ToRealStatement());
            }

            // Null for a powerline wire and for a connection in the first group that is not
            // negated, since no statement is emitted in those cases.
            return result;
        }

        public IPlusStatement Not(IFLDPartConnection c)
        {
            // The debug RLO is negated before the NOT statement is appended, so it matches the
            // code after this statement.
            DebugRlo = this.PartStatusCalculator.Negate(DebugRlo);
            return Generate(PlusOperator.NOT_bool, c.GetLanguageElementId());
        }

        /// <summary>
        /// beantragt einen neuen temporären nativen Ident in der Lifetime des gegebenen Schaltungsteils
        /// </summary>
        /// <param name="con"></param>
        /// <param name="ot">der benötigte Typ</param>
        /// <returns></returns>
        public INativeIdent GetNativeIdent(IFLDPartConnection con, TypeClass ot)
        {
            // A null connection returns null; otherwise the slot belongs to the net of the
            // connection's part.
            if (con == null) return null;
            IFLDNet vn = con.Part.Net;
            return GetNativeIdent(ot, vn);

        }

        public INativeIdent GetNativeIdent(TypeClass ot, IFLDNet net)
        {
            // Without a net or without an ident manager on its dependency, no slot is requested
            // and null is returned.
            var idm = net != null ? net.Dependency.IdentManager : null;
            if (idm != null)
            {
                INativeIdent native = this.IdentInfo.GetLocalSlot(idm, ot);
                // Registered in the net's CompilerNatives container so that it is tracked with
                // that net; its lifetime ends only through ReleaseNativeIdent.
                net.TempIdentContainer.CompilerNatives.Add(native);
                return native;
            }
            return null;
        }

        /// <summary>
        /// Wird ein Native nicht mehr benötigt so sollte man es mit dieser Methode wieder freigeben
        /// </summary>
        /// <param name="ni">das frei zu gebende Native</param>
        /// <param name="statement">der Statementhandle der das Native benutzt</param>
        public void ReleaseNativeIdent(INativeIdent ni, IPlusStatement statement)
        {
            INativeIdent native = ni;

            // The statement is checked first, so a null statement throws even when the native is
            // null; a null native is then a no-op.
            if (statement == null)
                throw new ArgumentNullException("statement");

            if (native == null)
                return;

            // Marks the native's lifetime as ending at this statement.
            statement.AddEndLifetime(native);
        }

        public int CreateMc7PlusUid(IFLDPartConnection connection)
        {
            // Uses the connection's language element id; the connection must not be null.
            return CreateMc7PlusUid(connection.GetLanguageElementId());
        }
        
        public int CreateMc7PlusUid(int languageElementId)
        {
            // Every UID of this fragment combines the compile unit's RefID with the given language
            // element id.
            return m_DebugInfoServices.DebugInfoCreator.CreateMc7PlusUid(m_CompileUnit.RefID, languageElementId);
        }

        public void CreateDebugInfoForPowerrail()
        {
            // A power rail always delivers true, so the RLO is reset to the calculator's true
            // value before the power-rail debug info is created.
            DebugRlo = PartStatusCalculator.GetTrue();
            LangConvertDebugInfo.CreatePowerrailDebugInfo();
        }

        /// <summary>
        /// Liest die Leaf-Informationen vom Signal der inputConnection (xor, und...).
        /// (Am rechten Pin wird nicht verdrahtet, aber ermittelt...)
        /// Prüft, ob zu der Ident-BlockNummer eine Konvertierungsinformation vorliegt (debug->plus) 
        /// Legt, falls vorhanden, diese Information ab.
        /// Aktulisiert außerdem die LadLogicRloWithouPowerFlowIn
        /// Erzeugt DebugOperand, die auch zurückgegeben werden.
        /// </summary>
        /// <param name="inputConnection"></param>
        /// <returns></returns>
        public IDebugOperand ReadAndCreateDebugInfoForLeaf(IFLDPartConnection inputConnection)
        {
            // No wire means there is nothing to read; a NullDebugOperand is returned and DebugRlo
            // is left unchanged.
            if (inputConnection.Wire == null)
            {
                //0 anliegend auf dem Eingang (praktisch nur durch LAD-PrintScript möglich).
                //oder wenn NC, dann anliegende 1 auf dem Eingang.
                return new NullDebugOperand();
            }

            IDebugOperand debugOperand;
            // A tab wire has no operand to read, so the RLO saved under the same wire UId by
            // SaveRloAtTab is used instead.
            if (inputConnection.Wire.IsTab())
            {
                debugOperand = DebugLogic.GetRloAtTab(inputConnection.Wire.UId);
            }
            else
            {
                debugOperand = DebugInfo.ReadBoolOperand(inputConnection.Wire);
            }

            // DebugRlo gets the raw value and is negated for a negated input, while the returned
            // operand stays raw; for a negated input reading X, DebugRlo becomes Negate(X) and X
            // is returned.
            DebugRlo = debugOperand;
            
            if (inputConnection.Negated)
            {
                DebugRlo = PartStatusCalculator.Negate(DebugRlo);
            }

            // Receives the raw leaf value and reads the possibly negated DebugRlo, so the negation
            // above must come first.
            CreateDebugInfoForLeaf(inputConnection, debugOperand);
            
            return debugOperand;
        }
		
        public void CreateDebugInfoForLeaf(IFLDPartConnection inputConnection, IDebugOperand leafValue)
        {
            // With a convert action for the wire's reference, the leaf info gets the reference
            // UID, the negation flag, the raw leaf value and the current DebugRlo; otherwise the
            // value is attached to a non-tab wire as Boolean, and a tab wire gets nothing.
            if (HasLanguageConvertActionInfoForLeaf(inputConnection))
            {
                IFLDReference fldReference = inputConnection.Wire.GetReference();
                LangConvertDebugInfo.CreateLeafDebugInfo(fldReference.UId, inputConnection.Negated, leafValue, DebugRlo);
            }
            else if (!inputConnection.Wire.IsTab())
            {
                leafValue.Attach(inputConnection.Wire, TypeClass.BooleanType, null);
            }
        }

        /// <summary>
        /// Erwartet einen erzeugten PreGate (=ungetesteter Contact). Nachdem der PreGate erzeugt wurde,
        /// ist die Rlo=preRlo. Nach der Verarbeitung des PreGates ist die Rlo=postRlo.
        /// Die Methode schaut, ob der PreGate eine DebugConvertInfo hat. 
        /// Wenn nicht ist es einfach weiterzugeben.
        /// Wenn doch, wird die Information erzeugt.
        /// Außerdem wird die Debug-Logic aktualisiert und beendet neue Debuginfo-Logic-Folge.
        /// </summary>
        /// <param name="preGate"></param>
        /// <param name="rloAfterPreGate"></param>
        /// <param name="logicRlo"></param>
        public void CreateDebugInfoForPreGateOut(IFLDPart preGate, IDebugOperand rloAfterPreGate, IDebugOperand logicRlo)
        {
            // With a convert action for the part of the pregate's line-out connection, the logic
            // RLO goes to the non-leaf info under the pregate's UID; otherwise the post-pregate
            // RLO is attached to the output wire.
            IFLDPartConnection preGateOutConnection = preGate.AccessHelper.GetLineOutConnection();
            if (LangConvertDebugInfo.ContainsLanguageConvertActionForElement(preGateOutConnection.Part.UId))
            {
                LangConvertDebugInfo.CreateNonLeafDebugInfo(preGate.UId, preGateOutConnection, logicRlo);
            }
            else
            {
                rloAfterPreGate.Attach(preGateOutConnection.Wire);
            }

            // Only the wire UId is passed; ReadAndCreateDebugInfoForLeaf reads the saved RLO back
            // with GetRloAtTab for the same UId.
            if (preGateOutConnection.Wire.IsTab())
            {
                DebugLogic.SaveRloAtTab(preGateOutConnection.Wire.UId);
            }
        }

        /// <summary>
        /// Uses the same test as CreateDebugInfoForPreGateOut: a convert action registered for the
        /// part of the pregate's line-out connection.
        /// </summary>
        public bool IsPreGateInLad(IFLDPart preGate)
        {
            IFLDPartConnection preGateOutConnection = preGate.AccessHelper.GetLineOutConnection();
            return LangConvertDebugInfo.ContainsLanguageConvertActionForElement(preGateOutConnection.Part.UId);
        }

        public void CreateDebugInfoForConnectedLineOut(IFLDPartConnection lineOutConnection)
        {
            // Same pattern as for a pregate output, but it uses the current DebugRlo and the
            // line-out part's UId, so DebugRlo must already hold the part's result.
            if (LangConvertDebugInfo.ContainsLanguageConvertActionForElement(lineOutConnection.Part.UId))
            {
                LangConvertDebugInfo.CreateNonLeafDebugInfo(lineOutConnection.Part.UId, lineOutConnection, DebugRlo);
            }
            else
            {
                DebugRlo.Attach(lineOutConnection.Wire);
            }

            if (lineOutConnection.Wire.IsTab())
            {
                DebugLogic.SaveRloAtTab(lineOutConnection.Wire.UId);
            }
        }

        /// <summary>
        /// Only records the parameter connection in the call store; no statement is emitted.
        /// </summary>
        public void CreateDebugInfoForCallParameter(IFLDPartConnection callParameter)
        {
            CallStore.StoreCallParameter(callParameter);
        }

        public void CreateDebugInfoForDisabledEnoCall(ICallInfo callInfo)
        {
            // Keyed by this compile unit's RefID and the call's UId, as is the disabled-EN entry
            // below.
            CallStore.StoreDisabledEno(m_CompileUnit.RefID, callInfo.UId);
        }

        public void CreateDebugInfoForDisabledEnCall(ICallInfo callInfo)
        {
            CallStore.StoreDisabledEn(m_CompileUnit.RefID, callInfo.UId);
        }

        private bool HasLanguageConvertActionInfoForLeaf(IFLDWireConnection inputConnection)
        {
            // Returns false when the wire has no reference, so only referenced leaves can have a
            // convert action.
            IFLDReference fldReference = inputConnection.Wire.GetReference();

            return fldReference != null  && LangConvertDebugInfo.ContainsLanguageConvertActionForElement(fldReference.UId);
        }
        #endregion Methoden

        #region private_members
        /// <summary>
        /// ermittelt das Language-Level des Bausteins der Compile-Unit
        /// </summary>
        private void InitLanguageLevel()
        {
            // Leaves m_LanguageLevel at 0 when the compile unit's parent is not an ICodeBlock.
            if (m_CompileUnit != null)
            {
                ICodeBlock codeBlock = m_CompileUnit.Parent as ICodeBlock;
                if (codeBlock != null)
                {
                    m_LanguageLevel = BlockLogicExtractionInterface.GetLanguageLevel(codeBlock);
                }
            }
        }

        /// <summary>
        /// intialisiert das Befehlshasch
        /// </summary>
        static private void InitCommandHash()
        {
            // The variable a is reused, and each new map is stored in the table before it is
            // filled; add, sub, mul, div and neg map integer, long and real to one operator each,
            // shifts cover integer, long, word and double word, rotates only double word,
            // and/or/xor word and double word, and inv integer and long.
            Dictionary<TypeClass, PlusOperator> a = new Dictionary<TypeClass, PlusOperator>();
            a[TypeClass.IntegerType] = PlusOperator.ADD_I;
            a[TypeClass.LongType] = PlusOperator.ADD_I;
            a[TypeClass.RealType] = PlusOperator.ADD_I;
            m_CommandHash[GateTypeInternal.Add] = a;

            m_CommandHash[GateTypeInternal.Sub] = a = new Dictionary<TypeClass, PlusOperator>();
            a[TypeClass.IntegerType] = PlusOperator.SUB_I;
            a[TypeClass.LongType] = PlusOperator.SUB_I;
            a[TypeClass.RealType] = PlusOperator.SUB_I;

            m_CommandHash[GateTypeInternal.Mul] = a = new Dictionary<TypeClass, PlusOperator>();
            a[TypeClass.IntegerType] = PlusOperator.MUL_I;
            a[TypeClass.LongType] = PlusOperator.MUL_I;
            a[TypeClass.RealType] = PlusOperator.MUL_I;

            m_CommandHash[GateTypeInternal.Div] = a = new Dictionary<TypeClass, PlusOperator>();
            a[TypeClass.IntegerType] = PlusOperator.DIV_I;
            a[TypeClass.LongType] = PlusOperator.DIV_I;
            a[TypeClass.RealType] = PlusOperator.DIV_I;

            m_CommandHash[GateTypeInternal.Shl] = a = new Dictionary<TypeClass, PlusOperator>();
            a[TypeClass.IntegerType] = PlusOperator.SHL_B;
            a[TypeClass.LongType] = PlusOperator.SHL_B;
            a[TypeClass.WordType] = PlusOperator.SHL_B;
            a[TypeClass.D_WordType] = PlusOperator.SHL_B;

            m_CommandHash[GateTypeInternal.Shr] = a = new Dictionary<TypeClass, PlusOperator>();
            a[TypeClass.WordType] = PlusOperator.SHR_B;
            a[TypeClass.D_WordType] = PlusOperator.SHR_B;
            a[TypeClass.IntegerType] = PlusOperator.SHR_B;
            a[TypeClass.LongType] = PlusOperator.SHR_B;

            m_CommandHash[GateTypeInternal.Rl] = a = new Dictionary<TypeClass, PlusOperator>();
            a[TypeClass.D_WordType] = PlusOperator.RLD;

            m_CommandHash[GateTypeInternal.Rr] = a = new Dictionary<TypeClass, PlusOperator>();
            a[TypeClass.D_WordType] = PlusOperator.RRD;

            m_CommandHash[GateTypeInternal.And] = a = new Dictionary<TypeClass, PlusOperator>();
            a[TypeClass.WordType] = PlusOperator.AW;
            a[TypeClass.D_WordType] = PlusOperator.AW;

            m_CommandHash[GateTypeInternal.Or] = a = new Dictionary<TypeClass, PlusOperator>();
            a[TypeClass.WordType] = PlusOperator.OW;
            a[TypeClass.D_WordType] = PlusOperator.OW;

            m_CommandHash[GateTypeInternal.Xor] = a = new Dictionary<TypeClass, PlusOperator>();
            a[TypeClass.WordType] = PlusOperator.XOW;
            a[TypeClass.D_WordType] = PlusOperator.XOW;

            m_CommandHash[GateTypeInternal.Neg] = a = new Dictionary<TypeClass, PlusOperator>();
            a[TypeClass.IntegerType] = PlusOperator.NEG_I;
            a[TypeClass.LongType] = PlusOperator.NEG_I;
            a[TypeClass.RealType] = PlusOperator.NEG_I;

            m_CommandHash[GateTypeInternal.Inv] = a = new Dictionary<TypeClass, PlusOperator>();
            a[TypeClass.IntegerType] = PlusOperator.XOW;
            a[TypeClass.LongType] = PlusOperator.XOW;

        }

        /// <summary>
        /// intialisiert das Konvertierungshasch
        /// </summary>
        static private void InitConversionHash()
        {
            // Each entry is the ordered list of steps from source to target, and identical types
            // map to empty arrays; for example real to bcd16 is "RND", "DTI", "ITB", three steps
            // in that order.
            Dictionary<string, object> d;
            
            m_ConversionHash["int"] = d = new Dictionary<string, object>();
            d["int"] = new PlusOperator[] {};
            d["dint"] = new string[] { "ITD" };
            d["bcd16"] = new string[] { "ITB" };
            d["bcd32"] = new string[] { "ITD", "DTB" };
            d["real"] = new string[] { "ITD", "DTR" };

            m_ConversionHash["dint"] = d = new Dictionary<string, object>();
            d["int"] = new string[] { "DTI" };
            d["dint"] = new string[] {  };
            d["bcd16"] = new string[] { "DTI", "ITB" };
            d["bcd32"] = new string[] { "DTB" };
            d["real"] = new string[] { "DTR" };

            m_ConversionHash["bcd16"] = d = new Dictionary<string, object>();
            d["int"] = new string[] { "BTI" };
            d["dint"] = new string[] { "BTI", "ITD" };
            d["bcd16"] = new string[] {  };
            d["bcd32"] = new string[] { "BTI", "ITD", "DTB" };
            d["real"] = new string[] { "BTI", "ITD", "DTR" };

            m_ConversionHash["bcd32"] = d = new Dictionary<string, object>();
            d["int"] = new string[] { "BTD", "DTI" };
            d["dint"] = new string[] { "BTD" };
            d["bcd16"] = new string[] { "BTD", "DTI", "ITB" };
            d["bcd32"] = new string[] { };
            d["real"] = new string[] { "BTD", "DTR" };

            m_ConversionHash["real"] = d = new Dictionary<string, object>();
            d["int"] = new string[] { "RND", "DTI" };
            d["dint"] = new string[] { "RND" };
            d["bcd16"] = new string[] { "RND", "DTI", "ITB" };
            d["bcd32"] = new string[] { "RND", "DTB" };
            d["real"] = new string[] {  };
        }

        /// <summary>
        /// erzeugt die XOR-Maske für INV
        /// </summary>
        /// <param name="oTyp"></param>
        /// <param name="maskWidth"></param>
        /// <param name="net"></param>
        /// <returns></returns>
        private IIdent GenXORMask(TypeClass oTyp, OperandWidth maskWidth, IFLDNet net)
        {
            // The mask has all bits set for the width: 0xff for byte, 0xffff for word, 0xffffffff
            // for double word and all 64 bits for quad word; any other width leaves it 0.
            ulong mask = 0;
            switch (maskWidth)
            {
                case OperandWidth.Byte:
                    mask = 0xff;
                    break;
                case OperandWidth.Word:
                    mask = 0xffff;
                    break;
                case OperandWidth.DWord:
                    mask = 0xffffffff;
                    break;
                case OperandWidth.QWord:
                    mask = 0xffffffffffffffff;
                    break;
            }
            return CreateConstantRef(oTyp, net.Dependency.IdentManager, (int)mask, "mask");
        }

        public static IIdent CreateConstantRef(TypeClass oTyp, IIdentManager identManager, long value, string constName)
        {
            // Static, so it cannot use the instance IdentInfo; it resolves its own IIdentInfo from
            // the ident manager's working context, and a null manager throws
            // ArgumentNullException.
            if (identManager == null)
                throw new ArgumentNullException("identManager");

            IIdentInfo identInfo = identManager.WorkingContext.DlcResolver.Get<IBlockLogicExtractionInterface>().CreateIdentInfo();

            // The constant's width comes from the type, so the same value gives constants of
            // different widths for different type classes.
            var width = identInfo.WidthFromType(oTyp);
            return identInfo.GetConstant(identManager, oTyp, width, value);
        }

        /// <summary>
        /// The explicit interface member forwards unchanged to the static method, so callers
        /// through the interface and direct static callers get the same constant.
        /// </summary>
        IIdent IFLDPlusFragment.CreateConstantRef(TypeClass oTyp, IIdentManager identManager, long value, string constName)
        {
            return CreateConstantRef(oTyp, identManager, value, constName);
        }
        #endregion // private_members
    }

}
