/*
 * Compiles one instruction at a time into plus statements. Instructions come either from an
 * instruction enum value or from an instruction reference, and EN and ENO handling is optional.
 * Both entry paths follow the same order: an EN check, input conversions into temporaries, the
 * instruction's own code or a CALL statement, output conversions back into the actual operands,
 * ENO logic, pending debug requests, and finally release of the temporaries recorded on the last
 * statement. Init must run before any Append, because it sets the compile unit, statements
 * generator, implicit converter and compiler provider that every later step reads. Temporary
 * idents, the local ENO ident and the ident depository are created lazily, shared by all calls on
 * one instance, and the depository is unregistered in Detach.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.Compiler;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Dependency;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator.InstructionDecorator;
using Siemens.Welrator.Lang.Compiler.DOLInternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Extensions;
using Siemens.Welrator.Lang.Platform.DOLExternal;
using Siemens.Welrator.Lang.Platform.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockInterface.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.TypeOfCompiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.InstructionInfoConverter;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo;
using Siemens.Welrator.PlcLanguages.BlockServices.Common.Util;
using Siemens.Welrator.PlcLanguages.Compiler;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.Elements;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.BlockLogic.DebugInfo;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
    /// <summary>
    /// One instance serves one compile unit after Init. Each Append call adds statements to the end
    /// of the caller's list and never removes earlier ones. Temporaries are freed against whatever
    /// statement is last in the list after the call.
    /// </summary>
    public class InstructionCompiler : DlcBase, IInstructionCompiler, Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.IInstructionCompilerInternal
    {
        /// <summary>
        /// Comes from Init, either the generator passed in (tests) or one built by the loaded
        /// factory. Every statement in this class is created and expanded through it, and CodeBlock
        /// is derived from its CompileUnit.Parent, so nearly every member fails until Init has set
        /// it.
        /// </summary>
        private IPlusStatementsGenerator m_PlusStatementsGenerator;
        /// <summary>
        /// Gates HandleEN, HandleENO and the automatic ENO statements of the pre-compile step. It
        /// starts as true and no member of this class assigns it afterwards.
        /// </summary>
        private bool m_doEnEnoInThisClass = true;
        /// <summary>
        /// Set in Init from the compiler setting "&lt;language&gt;.SetFlagAutomatically".
        /// bool.TryParse writes false when the setting is missing or unparsable. It is ORed with
        /// the caller's generateEno to decide whether conversions take part in ENO.
        /// </summary>
        private bool m_AutomaticalEnoGeneration = false;
        /// <summary>
        /// Backing field for LocalENOIdent; stays null until that property is first read.
        /// </summary>
        private IIdent m_LocalEnoIdent;

        /// <summary>
        /// Backing field for the lazily created temp ident provider; the setter lets a caller
        /// replace it.
        /// </summary>
        private CompilerTempIdentProvider m_CompilerTempIdentProvider;

        /// <summary>
        /// Created once in the constructor and passed to InstructionTemplates.Create for every
        /// enum-based instruction, so all of them share this factory.
        /// </summary>
        private readonly NonLibraryInstructionInfoFactory m_NonLibraryInstrtuctionInfoFactory;

        /// <summary>
        /// True after a pre-compile step that needed at least one output-conversion temporary;
        /// ResetConvertStates clears it at the start of each pre-compile.
        /// </summary>
        private bool m_HasOutputConverts = false;

        /// <summary>
        /// Stays null when the compile unit offers no ICompileContext or no
        /// IDebugInfoCompilerService. It is still handed to BaseInstructionDependency, and the UID
        /// lambda built in Init dereferences it when invoked.
        /// </summary>
        private IDebugInfoCreator m_DebugInfoCreator;

        /// <summary>
        /// All automatic-ENO statements of this instance that have no loop ENO ident refer to this
        /// single ident. Failed conversions of different instructions are therefore collected in
        /// the same place.
        /// </summary>
        internal IIdent LocalENOIdent
        {
            get
            {
                // Created on first read only; later reads return the same object.
                if (null == m_LocalEnoIdent)
                {
                    // A native ident with location STAT, scope INTERN and number 0.
                    // CreateNativeIdent goes through CodeBlock, so this property must not be read
                    // before Init.
                    m_LocalEnoIdent = CreateNativeIdent(Location.STAT, OperandScope.INTERN, 0);
                }
                return m_LocalEnoIdent;
            }
        }

        /// <summary>
        /// Lazily created provider of temporary idents and references. It is used for conversion
        /// temporaries, native BOOL and DBANY temps, and the temp constants built during parameter
        /// filling.
        /// </summary>
        internal CompilerTempIdentProvider CompilerTempIdentProvider
        {
            get
            {
                if (m_CompilerTempIdentProvider == null)
                {
                    // The explicit cast of CodeBlock.IdentManager throws InvalidCastException if
                    // the manager does not implement the internal workflow interface.
                    m_CompilerTempIdentProvider =
                        new CompilerTempIdentProvider((Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager)CodeBlock.IdentManager);
                }

                return m_CompilerTempIdentProvider;
            }
            set { m_CompilerTempIdentProvider = value; }
        }

        /// <summary>
        /// Read and written only through this property inside the class; ResetConvertStates and the
        /// pre-compile step are its writers.
        /// </summary>
        internal bool HasOutputConverts
        {
            get { return m_HasOutputConverts; }
            set { m_HasOutputConverts = value; }
        }

        /// <summary>
        /// Chosen in Init from the programming language. Pre-compile sets its OutputConverts count,
        /// it decides which conversions are needed, and it frees its natives against the last
        /// statement after every Append.
        /// </summary>
        private ICImplicitConvertHelper m_implicitConverter;
        private ProgrammingLanguage m_ProgrammingLanguage;
        /// <summary>
        /// Asked for the type-of-compiler string in TryToGenerateCall when the instruction usage
        /// supplies no private selector.
        /// </summary>
        private TypeOfCompilerProviderStandard m_TypeOfCompilerProvider;
        /// <summary>
        /// Created by InstructionDumperForTests.CreateDumper in the constructor. Every use calls
        /// IsDumpNeeded on it first, and StopDump sets it to null.
        /// </summary>
        private InstructionDumperForTests Dumper { get; set; }

        /// <summary>
        /// Lazily creates the factory on first access and reuses it afterwards;
        /// GetNonLibBaseInstruction is its only caller.
        /// </summary>
        private InstructionFactory InstructionFactory
        {
            get { return m_InstructionFactory ?? (m_InstructionFactory = new InstructionFactory()); }
        }

        private InstructionFactory m_InstructionFactory;
        /// <summary>
        /// Set by Init. It supplies RefID for the ten-argument Append overload and the language
        /// named in exception messages.
        /// </summary>
        private ICompileUnit m_CompileUnit;
        /// <summary>
        /// Loaded and registered on first use by GetIdentDepository and released in Detach,
        /// together with the cookie below.
        /// </summary>
        private IIdentDepository m_identDepository;
        /// <summary>
        /// Registration handle returned by the depository; Detach needs it to unregister.
        /// </summary>
        private IIdentManagerCookie m_IdentManagerCookie;

        /// <summary>
        /// Constructor.
        /// </summary>
        public InstructionCompiler()
        {
            // Created here rather than in Init so the readonly field is available for every
            // enum-based template creation.
            m_NonLibraryInstrtuctionInfoFactory = new NonLibraryInstructionInfoFactory();
            // The dumper is always created; each later use checks IsDumpNeeded before recording
            // anything.
            Dumper = InstructionDumperForTests.CreateDumper();
        }

        /// <summary>
        /// Init the INstructionCompiler instance.
        /// </summary>
        /// <param name="compileUnit">The compileunit we are working with.</param>
        void IInstructionCompiler.Init(ICompileUnit compileUnit)
        {
            // A new DebugRequestOptimizer is supplied and the generator is left null, so Init
            // loads the statements generator factory.
            Init(compileUnit, new DebugRequestOptimizer(), null);
        }

        /// <summary>
        /// Inits the instruction compiler.
        /// </summary>
        /// <param name="compileUnit">The compile unit.</param>
        /// <param name="debugRequestOptimizer">The debug request optimizer.</param>
        /// <param name="plusStatementsGenerator">Used for tests only, used as mock object.</param>
        void IInstructionCompiler.Init(ICompileUnit compileUnit, IDebugRequestOptimizer debugRequestOptimizer,
            IPlusStatementsGeneratorBase plusStatementsGenerator)
        {
            // Tests use this overload to inject a mock generator; passing null behaves like the
            // single-argument Init.
            Init(compileUnit, debugRequestOptimizer, plusStatementsGenerator);
        }

        /// <summary>
        /// Get a new instance for the parameter pass mechanism.
        /// </summary>
        /// <returns>The new instance.</returns>
        ITemplateValuesForInstructionCompiler IInstructionCompiler.GetNewInstanceForTemplateValues()
        {
            // Each call returns a fresh, independent object, so callers do not share template
            // values.
            return new TemplateValuesForInstructionCompiler();
        }

        /// <summary>
        /// Appends a instruction to the statement list
        /// </summary>
        /// <param name="statementList">The statement list to apppend</param>
        /// <param name="instruction">The instruction</param>
        /// <param name="generateEn">Indicates whether to generate the EN</param>
        /// <param name="enIdent"></param>
        /// <param name="generateEno">Indicates whether to generate the ENO</param>
        /// <param name="enoIdent"></param>
        /// <param name="instance">The instance (if any)</param>
        /// <param name="templateValues">The template values.</param>
        /// <param name="actualValues">The actual values</param>
        /// <param name="elementId">element reference (specified by GCM+)</param>
        void IInstructionCompiler.Append(IList<IPlusStatement> statementList, InstructionEnum instruction,
            bool generateEn, IReference enIdent, bool generateEno, IReference enoIdent,
            IReference instance, ITemplateValuesForInstructionCompiler templateValues,
            IList<IReference> actualValues, int elementId)
        {
            // Builds templates for an enum-based instruction from a fresh operand-type converter
            // and the shared non-library info factory. The parameter infos used for conversion
            // come from these templates.
            IInstructionTemplates instructionTemplates = InstructionTemplates.Create(
                GetNewOperandTypeStringConverter(),
                instruction,
                m_NonLibraryInstrtuctionInfoFactory,
                templateValues);

            Append(statementList, instruction, generateEn, enIdent, generateEno, enoIdent, instance,
                instructionTemplates, actualValues, elementId);
        }

        /// <summary>
        /// Appends a instruction to the statement list
        /// </summary>
        /// <param name="statementList">The statement list to apppend</param>
        /// <param name="instruction">The instruction</param>
        /// <param name="generateEn">Indicates whether to generate the EN</param>
        /// <param name="enIdent">The en ident</param>
        /// <param name="generateEno">Indicates whether to generate the ENO</param>
        /// <param name="enoIdent">The eno ident</param>
        /// <param name="instance">The instance (if any)</param>
        /// <param name="templateValues">Additional template values used for code generation (if any)</param>
        /// <param name="actualValues">The actual values</param>
        /// <param name="elementId">element reference (specified by GCM+)</param>
        void IInstructionCompiler.Append(IList<IPlusStatement> statementList, InstructionEnum instruction,
            bool generateEn, IReference enIdent, bool generateEno, IReference enoIdent,
            IReference instance, IDictionary<string, object> templateValues,
            IList<IReference> actualValues, int elementId)
        {
            // Same as the overload above, except the template values come as a dictionary keyed by
            // name.
            IInstructionTemplates instructionTemplates = InstructionTemplates.Create(
                GetNewOperandTypeStringConverter(),
                instruction,
                m_NonLibraryInstrtuctionInfoFactory,
                templateValues);

            Append(statementList, instruction, generateEn, enIdent, generateEno, enoIdent, instance,
                instructionTemplates, actualValues, elementId);
        }

        /// <summary>
        /// Appends a instruction to the statemnt list
        /// </summary>
        /// <param name="statementList">The statement list to apppend</param>
        /// <param name="instruction">The instruction</param>
        /// <param name="generateEn">Indicates whether to generate the EN</param>
        /// <param name="enIdent">The en ident</param>
        /// <param name="generateEno">Indicates whether to generate the ENO</param>
        /// <param name="enoIdent">The eno ident</param>
        /// <param name="instance">The instance (if any)</param>
        /// <param name="templates">The instruction templates.</param>
        /// <param name="actualValues">The actual values</param>
        /// <param name="elementId">element reference</param>
        private void Append(IList<IPlusStatement> statementList, InstructionEnum instruction,
            bool generateEn, IReference enIdent, bool generateEno, IReference enoIdent,
            IReference instance, IInstructionTemplates templates,
            IList<IReference> actualValues, int elementId)
        {
            // The enum-based path has no library call, so this forwards directly and leaves
            // loopEnoIdent at its default of null.
            AppendForNonLibInstruction(statementList, instruction, generateEn, enIdent, generateEno, enoIdent, instance,
                templates, actualValues, elementId);
        }

        /// <summary>
        /// Appends a instruction to the statemnt list
        /// </summary>
        /// <param name="statementList">The statement list to apppend</param>
        /// <param name="instruction">The instruction</param>
        /// <param name="generateEn">Indicates whether to generate the EN</param>
        /// <param name="enIdent">The en ident</param>
        /// <param name="generateEno">Indicates whether to generate the ENO</param>
        /// <param name="enoIdent">The eno ident</param>
        /// <param name="instance">The instance (if any)</param>
        /// <param name="templates">The instruction templates.</param>
        /// <param name="actualValues">The actual values</param>
        /// <param name="elementId">element reference</param>
        /// <param name="loopEnoIdent">Eno operand for Ident Func (optional parameter)</param>
        private void AppendForNonLibInstruction(IList<IPlusStatement> statementList, InstructionEnum instruction,
            bool generateEn, IReference enIdent, bool generateEno, IReference enoIdent,
            IReference instance, IInstructionTemplates templates,
            IList<IReference> actualValues, int elementId, IReference loopEnoIdent = null)
        {
            // Records the list length and the actual values before anything is added, so the dump
            // at the end can cover only this instruction's statements.
            if (Dumper.IsDumpNeeded())
            {
                Dumper.StoreInputStatementListLength(statementList);
                Dumper.StoreCompileValuesList(actualValues);
            }

            // The EN statement goes first so that it precedes the conversion statements and the
            // instruction code in the list.
            HandleEN(statementList, enIdent, elementId);

            // Conversions take part in ENO when the caller asks for ENO or when automatic ENO is
            // configured, even if generateEno is false.
            bool convertsToGenerateEno = generateEno || m_AutomaticalEnoGeneration;

            IList<IReference> compileValues;
            ILibraryParameterInfo[] paramInfos = templates.LibraryParameterInfosAfterExpand;
            // Conversions run only when every expanded library parameter has an actual value. For
            // example, 3 actual values against 4 parameter infos skip both pre- and
            // post-conversion, and the instruction gets the actual values unchanged.
            if (actualValues.Count == paramInfos.Length)
            {
                compileValues = CheckImplicitConvertsPreCompile(statementList, templates,
                    generateEn, enIdent, convertsToGenerateEno, enoIdent, actualValues, elementId);
            }
            else
            {
                compileValues = actualValues;
            }

            // The instruction is built from the compile values, which may be conversion
            // temporaries. The original actual values are passed as well so it can still reach the
            // real operands.
            BaseInstruction instructionBase = GetNonLibBaseInstruction(instruction, generateEn, enIdent, generateEno, enoIdent,
                instance, templates, compileValues, actualValues);
            // A null instruction (the factory has none for this enum value) adds no code of its
            // own, but the ENO and cleanup steps below still run.
            instructionBase?.Append(statementList, elementId);

            if (actualValues.Count == paramInfos.Length)
            {
                // When no instruction exists, ENO relevance is reported as false to the
                // converter's ENO logic.
                CheckImplicitConvertsPostCompile(statementList, templates,
                    generateEn, enIdent, convertsToGenerateEno, enoIdent, actualValues, compileValues,
                    instructionBase != null && instructionBase.IsENORelevant, elementId);
            }

            // ENO is handled when there is no instruction, or when the instruction is ENO-relevant
            // and does not ignore EN/ENO. An instruction that handles ENO itself (IgnoreEnEno)
            // suppresses this step.
            if (instructionBase == null || (instructionBase.IsENORelevant && !instructionBase.IgnoreEnEno))
            {
                HandleENO(statementList, enoIdent, elementId, loopEnoIdent);
            }
            // Debug requests held back by the instruction are appended after the ENO statements,
            // so they come after all code for this element.
            instructionBase?.AppendPendingDebugRequests(statementList, elementId);

            // Must follow all appends, because temporaries are freed against the statement that is
            // last at this point.
            FreeAllTemps(statementList, instructionBase);

            //free up the native idents for the comparison temps...
            if (statementList.Count > 0)
            {
                // Comparison temporaries held by the implicit converter are released against the
                // same last statement; nothing is freed when the list is still empty.
                m_implicitConverter.FreeUsedNatives(statementList.Last());
            }

            if (Dumper.IsDumpNeeded())
            {
                // No instruction reference exists on this path, so the dump gets null for it and
                // Empty as the code-generation type.
                Dumper.DumpTheSymbols(statementList, generateEn, enIdent, generateEno, enoIdent, instance, templates, instruction, null, TypeOfCodeGeneration.Empty);
            }
        }

        /// <summary>
        /// Appends a instruction to the statement list
        /// </summary>
        /// <param name="statementList">The statement list.</param>
        /// <param name="instructionReference">The instruction reference - "address"</param>
        /// <param name="generateEn">Indicates whether to generate the EN</param>
        /// <param name="enIdent">The en ident</param>
        /// <param name="generateEno">Indicates whether to generate the ENO</param>
        /// <param name="enoIdent">The eno ident</param>
        /// <param name="instance">The instance (if any)</param>
        /// <param name="actualValues">The actual values</param>
        /// <param name="elementId">element reference</param>
        /// <param name="templateValueUId">uId for template values</param>
        void IInstructionCompiler.Append(IList<IPlusStatement> statementList, IReference instructionReference,
            bool generateEn, IReference enIdent, bool generateEno, IReference enoIdent, IReference instance,
            IList<IReference> actualValues, int elementId, int templateValueUId)
        {
            ((IInstructionCompiler)this).Append(statementList, instructionReference, generateEn, enIdent,
                generateEno, enoIdent, instance, actualValues, elementId, templateValueUId, m_CompileUnit.RefID);
        }

        /// <summary>
        /// Compiles the instruction.
        /// </summary>
        /// <param name="statementList">The statement list.</param>
        /// <param name="instructionReference">The instruction reference.</param>
        /// <param name="generateEn">if set to <c>true</c> [generate en].</param>
        /// <param name="enIdent">The en ident.</param>
        /// <param name="generateEno">if set to <c>true</c> [generate eno].</param>
        /// <param name="enoIdent">The eno ident.</param>
        /// <param name="instance">The instance.</param>
        /// <param name="actualValues">The actual values.</param>
        /// <param name="elementId">The element id.</param>
        /// <param name="templateValueUId">The template value u id.</param>
        /// <param name="templateValueNetId">net id for template values</param>
        /// <exception cref="System.InvalidOperationException">Incorrect instructionReference parameter</exception>
        void IInstructionCompiler.Append(IList<IPlusStatement> statementList, IReference instructionReference,
            bool generateEn, IReference enIdent, bool generateEno, IReference enoIdent, IReference instance,
            IList<IReference> actualValues, int elementId, int templateValueUId, int templateValueNetId)
        {
            ((IInstructionCompiler)this).Append(statementList, instructionReference, generateEn, enIdent,
                generateEno, enoIdent, instance, null, actualValues, elementId, templateValueUId, templateValueNetId);
        }

        /// <summary>
        /// Compiles the instruction
        /// </summary>
        /// <param name="statementList">The statement list.</param>
        /// <param name="instructionReference">The instruction reference - "address".</param>
        /// <param name="generateEn">if set to true the EN is generated.</param>
        /// <param name="enIdent">The en ident.</param>
        /// <param name="generateEno">if set to true the ENO is generated.</param>
        /// <param name="enoIdent">The eno ident.</param>
        /// <param name="instance">The instance.</param>
        /// <param name="formalUIds">The formal u ids.</param>
        /// <param name="actualValues">The actual values.</param>
        /// <param name="elementId">element reference.</param>
        /// <param name="templateValueUId">uId for template values.</param>
        /// <param name="templateValueNetId">net id for template values.</param>
        /// <exception cref="System.InvalidOperationException">Incorrect instructionReference parameter.</exception>
        void IInstructionCompiler.Append(IList<IPlusStatement> statementList, IReference instructionReference,
            bool generateEn, IReference enIdent, bool generateEno, IReference enoIdent,IReference instance,
            IList<int> formalUIds, IList<IReference>actualValues, 
            int elementId, int templateValueUId, int templateValueNetId)
        {
            // Same dump bookkeeping as the enum path; it runs before validation, so a failing call
            // may already have recorded its inputs.
            if (Dumper.IsDumpNeeded())
            {
                Dumper.StoreInputStatementListLength(statementList);
                Dumper.StoreCompileValuesList(actualValues);
            }
            
            // The reference must wrap an IInstruction. Otherwise the method throws before any
            // statement, including EN, is added.
            var instruction = instructionReference.Operand as IInstruction;
            if(instruction == null)
                throw new System.InvalidOperationException("Incorrect instructionReference parameter");

            // The EN check is added before templates are created, so a later exception leaves this
            // statement in the list.
            HandleEN(statementList, enIdent, elementId);

            bool convertsToGenerateEno = generateEno || m_AutomaticalEnoGeneration;

            IList<IReference> compileValues;

            // Library templates are keyed by the instruction together with the template value UId
            // and net id, rather than by an enum value and a values object.
            IInstructionTemplates instructionTemplates = InstructionTemplates.Create(
                GetNewOperandTypeStringConverter(),
                instruction,
                templateValueUId,
                templateValueNetId);

            ILibraryParameterInfo[] paramInfos = instructionTemplates.LibraryParameterInfosAfterExpand;
            // Same rule as on the enum path: conversions only when the number of actual values
            // matches the expanded parameter infos.
            if (actualValues.Count == paramInfos.Length)
            {
                compileValues = CheckImplicitConvertsPreCompile(statementList, instructionTemplates,
                    generateEn, enIdent, convertsToGenerateEno, enoIdent, actualValues, elementId);
            }
            else
            {
                compileValues = actualValues;
            }

            // Returns null unless the instruction's name matches an InstructionEnum name.
            // TryToGenerateCall then decides whether a CALL is needed instead.
            var instructionBase = 
                GetLibBaseInstruction(instructionTemplates, 
                                    generateEn, 
                                    enIdent, 
                                    generateEno, 
                                    enoIdent, 
                                    instruction.Name, 
                                    instance, 
                                    compileValues, 
                                    actualValues);

            // May add a CALL, with its parameter statements, to the list. It returns Code when the
            // base instruction should emit inline code and throws for an unknown generation type.
            var tryToGenerateCall = 
                TryToGenerateCall(statementList, instructionReference, instance, instructionTemplates, formalUIds, 
                                compileValues, convertsToGenerateEno, generateEn, elementId, templateValueUId,
                                instructionBase);

            if (tryToGenerateCall == TypeOfCodeGeneration.Code)
            {
                // Only when inline code was chosen does the base instruction append its own
                // statements.
                instructionBase?.Append(statementList, elementId);
            }
            else
            {
                // On the call path the base instruction is dropped. Post-conversion therefore sees
                // isENORelevant as false, HandleENO runs unconditionally, and no pending debug
                // requests or instruction temps are processed.
                instructionBase = null;
            }

            if (actualValues.Count == paramInfos.Length)
            {
                // Output conversions from the temporaries back into the actual operands come after
                // either the inline code or the CALL.
                CheckImplicitConvertsPostCompile(statementList, instructionTemplates,
                    generateEn, enIdent, convertsToGenerateEno, enoIdent, actualValues, compileValues,
                    instructionBase != null && instructionBase.IsENORelevant, elementId);
            }

            if (instructionBase == null || (instructionBase.IsENORelevant && !instructionBase.IgnoreEnEno))
            {
                // No loop ENO ident exists on the library path, so automatic ENO always targets
                // LocalENOIdent.
                HandleENO(statementList, enoIdent, elementId);
            }
            instructionBase?.AppendPendingDebugRequests(statementList, elementId);

            // The base instruction is null on the call path, so only this class's temp provider
            // frees natives then.
            FreeAllTemps(statementList, instructionBase);

            //free up the native idents for the comparison temps...
            if (statementList.Count > 0)
            {
                // Releases the converter's comparison temporaries against the final statement of
                // this instruction.
                m_implicitConverter.FreeUsedNatives(statementList.Last());
            }

            if (Dumper.IsDumpNeeded())
            {
                // The enum argument is INVALID here, and the chosen code-generation type is
                // recorded in the dump instead.
                Dumper.DumpTheSymbols(statementList, generateEn, enIdent, generateEno, enoIdent, instance,
                    instructionTemplates, InstructionEnum.INVALID, instructionReference, tryToGenerateCall);
            }
        }
        /// <summary>
        /// Gets the named type string manager.
        /// </summary>
        /// <returns>An instance of the IOperandTypeStringConverter.</returns>
        private IOperandTypeStringConverter GetNewOperandTypeStringConverter()
        {
            // A new converter bound to the code block's PLC is created on each call; none is
            // cached.
            return new OperandTypeStringConverter(CodeBlock.PLC);
        }

        ICompileUnit IInstructionCompilerInternal.CompileUnit
        {
            // Exposes the compile unit stored by Init; it is null before Init.
            get { return m_CompileUnit; }
        }

        ITypeOfCompilerProvider IInstructionCompilerInternal.TypeOfCompilerProvider
        {
            // Exposes the provider created at the end of Init; it is null before Init.
            get { return m_TypeOfCompilerProvider; }
        }

        /// <summary>
        /// Internal entry that lets a caller pass a loop ENO ident, so automatic ENO is written to
        /// that ident instead of LocalENOIdent.
        /// </summary>
        void IInstructionCompilerInternal.Append(IList<IPlusStatement> statementList, InstructionEnum instruction, bool generateEn, IReference enIdent,
            bool generateEno, IReference enoIdent, IReference instance, ITemplateValuesForInstructionCompiler templateValues, IList<IReference> actualValues,
            int elementId, IReference loopEnoIdent)
        {
            IInstructionTemplates instructionTemplates = InstructionTemplates.Create(
                GetNewOperandTypeStringConverter(),
                instruction,
                m_NonLibraryInstrtuctionInfoFactory,
                templateValues);
            // Shares the non-library pipeline; loopEnoIdent reaches HandleENO only.
            AppendForNonLibInstruction(statementList, instruction, generateEn, enIdent, generateEno, enoIdent, instance, instructionTemplates, actualValues, elementId, loopEnoIdent);
        }

        #region Init

        /// <summary>
        /// Sets up every dependency used by Append. It must be called once before any Append, and
        /// calling it again replaces the generator, converter and provider.
        /// </summary>
        private void Init(ICompileUnit compileUnit, IDebugRequestOptimizer debugRequestOptimizer,
            IPlusStatementsGeneratorBase plusStatementsGenerator)
        {
            if (null == compileUnit)
            {
                // A null compile unit is rejected before any field changes.
                throw new System.ArgumentNullException("compileUnit", "The assigned compile unit is null!");
            }
            if (null == debugRequestOptimizer)
            {
                // The optimizer is only forwarded to the generator factory and the dumper, but a
                // null value is still rejected up front.
                throw new System.ArgumentNullException("debugRequestOptimizer",
                    "The assigned debug request optimizer is null!");
            }

            // The compile unit is stored before the generator is chosen.
            m_CompileUnit = compileUnit;
            // Tests pass a mock here; the factory below is used only when the argument is null.
            m_PlusStatementsGenerator = plusStatementsGenerator as IPlusStatementsGenerator;

            if (null == plusStatementsGenerator)
            {
                // The factory is loaded by its full type name through the DLC manager and cast
                // with as.
                IPlusStatementsGeneratorFactory psgf =
                    WorkingContext.DlcManager.Load("Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PlusStatementsGeneratorFactory")
                        as IPlusStatementsGeneratorFactory;

                // The created generator is bound to this compile unit and optimizer; CodeBlock and
                // all statement creation depend on it.
                m_PlusStatementsGenerator = psgf.CreatePlusStatementsGenerator(compileUnit, debugRequestOptimizer);
            }

            // The compile context is optional; without it the debug info creator stays null.
            ICompileContext compileContext = (ICompileContext)compileUnit.GetLanguageService(typeof(ICompileContext));

            if (null != compileContext)
            {
                IDebugInfoCompilerService debugInfoCompilerService = compileContext.GetService<IDebugInfoCompilerService>();

                if (null != debugInfoCompilerService)
                {
                    // Both the context and its debug info service must be present for a creator to
                    // be set.
                    m_DebugInfoCreator = debugInfoCompilerService.GetDebugInfoCreator();
                }
            }

            // Cached language; it selects the converter below and is passed to every CallInfo.
            m_ProgrammingLanguage = compileUnit.ProgrammingLanguage;

            // Bundles the factories the converter needs: reference creation, ident managers of the
            // parent object, temp provider creation, exception creation and MC7plus UID creation.
            // The UID lambda reads m_DebugInfoCreator when invoked, not here.
            IConvertHelperBaseDependency convertHelperBaseDependency =
                new ConvertHelperBaseDependency(
                    (source) => new InstructionCompilerReference(source), 
                    new IdentInfoAdapter(),
                    ((IIECPLObject)(compileUnit.Parent)).IdentManager as Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager,
                    compileUnit.Parent,
                    (int languageElementId) => m_DebugInfoCreator.CreateMc7PlusUid(compileUnit.RefID, languageElementId),
                    () => new CompilerTempIdentProvider(((IIECPLObject)(compileUnit.Parent)).IdentManager as Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager),
                    new CompilerUtilityAdapter(),
                    new InstructionInfoManager(),
                    (string message) => new PlusExpandException(message),
                    (string message) => new InstructionCompilerException(message),
                    new IdentFactoryExtensionsAdapter(((IIECPLObject)(compileUnit.Parent)).IdentManager.IdentFactory)
                    );


            // BRIVOBEX gets its own converter; every other language uses the default helper.
            switch (m_ProgrammingLanguage)
            {
                default:
                    m_implicitConverter = new ICImplicitConvertHelper(convertHelperBaseDependency,
                        m_PlusStatementsGenerator);
                    break;
                case ProgrammingLanguage.BRIVOBEX:
                    m_implicitConverter = new SCLICImplicitConvertHelper(convertHelperBaseDependency,
                        m_PlusStatementsGenerator);
                    break;
            }

            // Compiler settings may be absent, in which case automatic ENO stays false.
            var settings = compileUnit.Parent.GetCompilerSettings();

            if (settings != null)
            {
                // For language value X the key is "X.SetFlagAutomatically". "true" in any letter
                // case enables automatic ENO; a missing or other value yields false.
                bool.TryParse(settings.Get(compileUnit.ProgrammingLanguage + ".SetFlagAutomatically"),
                              out m_AutomaticalEnoGeneration);
            }

            // The dumper is told the generator, the automatic ENO flag and the operand type
            // derived from the block type of the parent.
            if (Dumper.IsDumpNeeded())
            {
                Dumper.Init(debugRequestOptimizer, m_PlusStatementsGenerator, m_AutomaticalEnoGeneration, 
                    ((IIECPLObject)(compileUnit.Parent)).Blocktype.BlockType2OperandType());
            }

            // Created last; TryToGenerateCall uses it when templates give no compiler selector.
            m_TypeOfCompilerProvider = new TypeOfCompilerProviderStandard(compileUnit, base.WorkingContext);
        }

        #endregion

        /// <summary>
        /// Get BaseInstruction that was compiled
        /// </summary>
        /// <param name="instruction">The instruction</param>
        /// <param name="generateEn">Indicates whether to generate the EN</param>
        /// <param name="enIdent">The en ident</param>
        /// <param name="generateEno">Indicates whether to generate the ENO</param>
        /// <param name="enoIdent">The eno ident</param>
        /// <param name="instance">The instance (if any)</param>
        /// <param name="templates">The templates.</param>
        /// <param name="actualValues">The actual values</param>
        /// <param name="preConvertActualValues"></param>
        /// <returns>The statements needed for compiling</returns>

        private BaseInstruction GetNonLibBaseInstruction(InstructionEnum instruction,
            bool generateEn, IReference enIdent, bool generateEno, IReference enoIdent,
            IReference instance, IInstructionTemplates templates,
            IList<IReference> actualValues, IList<IReference> preConvertActualValues)
        {
            // All inputs are collected into one dependency object so the factory can build any
            // instruction type from it.
            BaseInstructionDependency dependency = GetNewBaseInstructionDependency(generateEn, enIdent,
            generateEno, enoIdent, instance, templates, actualValues, preConvertActualValues);

            // The factory may return null for an enum value it has no instruction for; callers
            // handle null.
            return InstructionFactory.GetInstructionInstance(instruction, dependency);
        }

        /// <summary>
        /// Get BaseInstructionDependency
        /// </summary>
        /// <param name="generateEn">Indicates whether to generate the EN</param>
        /// <param name="enIdent">The en ident</param>
        /// <param name="generateEno">Indicates whether to generate the ENO</param>
        /// <param name="enoIdent">The eno ident</param>
        /// <param name="instance">The instance (if any)</param>
        /// <param name="templates">The templates.</param>
        /// <param name="actualValues">The actual values</param>
        /// <returns>The statements needed for compiling</returns>
        private BaseInstructionDependency GetNewBaseInstructionDependency(bool generateEn, IReference enIdent,
                bool generateEno, IReference enoIdent,
                IReference instance, IInstructionTemplates templates,
                IList<IReference> actualValues, IList<IReference> preConvertActualValues)
        {
            // Most inputs are lambdas, so language level, CPU scope, converter and depository are
            // resolved only when the instruction asks for them. The local ENO ident, however, is
            // read here, which creates it eagerly.
            return new BaseInstructionDependency(m_PlusStatementsGenerator, generateEn, enIdent, generateEno, enoIdent,
                instance, templates, actualValues,
                () => GetTargetLanguageLevel(),
                () => GetESLanguageLevelOfPLC(),
                () => Is1500CPU(),
                m_DebugInfoCreator,
                () =>
                {
                    // Null-conditional access: the creator is built only when the compile unit,
                    // its core object and a target all exist; otherwise the lambda yields null.
                    var target = m_CompileUnit?.CoreObject?.GetTarget();
                    return target != null ? CreateConstArrayPointerReferenceCreatorInstance() : null;
                },
                () => new TSLStatementProvider(CompilerTempIdentProvider),
                m_AutomaticalEnoGeneration,
                LocalENOIdent,
                () => m_implicitConverter,
                null,
                preConvertActualValues,
                () => GetIdentDepository());
        }

        private ICodeBlock CodeBlock
        {
            get
            {
                // Derived from the generator's compile unit, not from m_CompileUnit. The explicit
                // cast throws if the parent is not an ICodeBlock.
                return (ICodeBlock)m_PlusStatementsGenerator.CompileUnit.Parent;
            }
        }

        /// <summary>
        /// Return an instance of ConstArrayPointerReferenceCreator.
        /// </summary>
        /// <returns></returns>
        private IConstArrayPointerReferenceCreator CreateConstArrayPointerReferenceCreatorInstance()
        {
            // The creator gets the code block and a flag taken from the target's LittleEndian
            // attribute.
            IBlock codeBlock = CodeBlock;
            bool is16bitTarget = codeBlock.PLC.MDD.TisAttributes.LittleEndian;
            return new ConstArrayPointerReferenceCreator(codeBlock, is16bitTarget);
        }

        /// <summary>
        /// Gets the language level (Basic, Standard, Advanced) of the target PLC
        /// </summary>
        /// <returns>The language level enum.</returns>
        private PlcLanguageLevel GetTargetLanguageLevel()
        {
            // Read from the PLC's internal feature set on each call; nothing is cached.
            var pc = CodeBlock.PLC.GetFeatureSet<IInternalFeatureSet>();
            return pc.GetTargetLanguageLevel();
        }

        /// <summary>
        /// Gets the IIdentDepository instance.
        /// </summary>
        /// <returns>Instance of IIdentDepository.</returns>
        private IIdentDepository GetIdentDepository()
        {
            // Loads and registers only when both the depository and the cookie are null. Later
            // calls return the same depository without registering again.
            if (m_identDepository == null &&
                m_IdentManagerCookie == null)
            {
                m_identDepository = (IIdentDepository)base.WorkingContext.DlcManager.Load("PlcLanguages.IdentManager.IdentDepository");
                // Registration uses the code block's controller target; the returned cookie is
                // kept for Detach.
                m_IdentManagerCookie = m_identDepository.Register(CodeBlock.ControllerTarget);
            }
            return m_identDepository;
        }

        protected override void Detach()
        {
            // Unregisters only when registration took place, then drops both references so a later
            // use registers afresh.
            if (m_identDepository != null)
            {
                if (m_IdentManagerCookie != null)
                {
                    m_identDepository.UnRegister(m_IdentManagerCookie);
                    m_IdentManagerCookie = null;
                }
                m_identDepository = null;
            }

            // The base Detach runs after the local cleanup.
            base.Detach();
        }

        /// <summary>
        /// Gets the major version of the end-supported language level of the target PLC.
        /// </summary>
        /// <returns>The major version of the  end-supported language level of the target PLC.</returns>
        private int GetESLanguageLevelOfPLC()
        {
            var pc = CodeBlock.PLC.GetFeatureSet<IInternalFeatureSet>();
            // Only the major part of the end-supported language level is returned.
            return pc.GetESLanguageLevel().Major;
        }

        private bool Is1500CPU()
        {
            // True only when the PLC scope is Hardware.
            return (CodeBlock.PLC.PlcScope == PlcScope.Hardware);
        }

        /// <summary>
        /// Get Info for a library instruction.
        /// </summary>
        private BaseInstruction GetLibBaseInstruction(IInstructionTemplates instructionTemplates,
            bool generateEn, IReference enIdent, bool generateEno, IReference enoIdent,
            string lowerStrGate, IReference instance,
            IList<IReference> actualValues, IList<IReference> preConvertActualValues)
        {
            // The name is compared with every InstructionEnum name, ignoring case under the
            // current culture. A library instruction whose name has no enum counterpart gets no
            // base instruction.
            if (!Enum.GetNames(typeof(InstructionEnum)).Any(name => string.Equals(name, lowerStrGate, StringComparison.CurrentCultureIgnoreCase)))
            {
                return null;
            }

            // Parse with ignoreCase true, so a name such as "Add" in any letter case resolves to
            // the matching enum value.
            return GetNonLibBaseInstruction((InstructionEnum)Enum.Parse(typeof(InstructionEnum), lowerStrGate, true),
                                            generateEn, enIdent, generateEno, enoIdent, instance,
                                            instructionTemplates,
                                            actualValues, preConvertActualValues);
        }

        /// <summary>
        /// Clear to compare states between compares...
        /// </summary>
        private void ResetConvertStates()
        {
            // Called at the start of each pre-compile so one instruction's output-conversion flag
            // does not carry over to the next.
            HasOutputConverts = false;
        }

        /// <summary>
        /// This method checks the input parameters and creates converts if needed.
        /// </summary>
        /// <param name="statementList"></param>
        /// <param name="templates"> </param>
        /// <param name="generateEn"></param>
        /// <param name="enIdent"></param>
        /// <param name="generateEno"></param>
        /// <param name="enoIdent"></param>
        /// <param name="actualValues"></param>
        /// <param name="elementId"></param>
        /// <returns>a list of references, represents the converted actual values</returns>
        private List<IReference> CheckImplicitConvertsPreCompile(IList<IPlusStatement> statementList, IInstructionTemplates templates,
            bool generateEn, IReference enIdent, bool generateEno, IReference enoIdent,
            IList<IReference> actualValues, int elementId)
        {
            // Each call starts with the output-conversion flag cleared; the converter's count is
            // overwritten below.
            ResetConvertStates();
            
            // Conversion statements are collected here and expanded into plus statements at once
            // after the loop.
            List<IInstructionCompilerStatement> preInstructionStatements = new List<IInstructionCompilerStatement>();

            // Built in step with actualValues, one entry per position, so it always ends with the
            // same count as the input.
            List<IReference> compileValues = new List<IReference>();

            int paramIndex = 0;
            // Number of outputs that get a conversion temporary; handed to the implicit converter
            // after the loop.
            int nrOutputConvert = 0;
            // Set when any generated input conversion reports that it can fail, which enables the
            // automatic ENO reset statements.
            bool canFail = false;

            foreach (IReference actualValue in actualValues)
            {
                // A null actual value passes through as null and still advances the index, so the
                // remaining positions stay aligned with the parameter infos.
                if (actualValue == null)
                {
                    compileValues.Add(actualValue);
                    paramIndex++;
                    continue;
                }

                // Indexing is valid because callers enter only when the actual value count equals
                // the parameter info count.
                ILibraryParameterInfo libParam = templates.LibraryParameterInfosAfterExpand[paramIndex];

                // Input variable?
                if (IsInput(libParam.Section))
                {
                    TypeClass formalTypedOpType = GetFormalTypeForParam(templates, libParam);
                    // An Empty formal type means no conversion. Otherwise the converter decides
                    // from the actual operand and the formal type.
                    if (formalTypedOpType != TypeClass.Empty && NeedsInputConversion((IOperand)actualValue.Operand, formalTypedOpType))
                    {
                        // The temporary has the formal type, so the instruction sees a value of
                        // exactly the type it declares.
                        IReference tempRef = CompilerTempIdentProvider.GetTempRef(actualValue.UId,
                            formalTypedOpType.AsOperandSoftwareType(), true);

                        // The temporary takes over the actual value's UId so later statements and
                        // debug info stay tied to the same element.
                        tempRef.UId = actualValue.UId;
                        compileValues.Add(tempRef);

                        IReference srcRef = actualValue;
                        // For InOut the source is wrapped in a new reference carrying
                        // DoReadBeforeWrite, so the original reference's debug flags are left
                        // unchanged.
                        if (libParam.Section == Section.InOut)
                        {
                            srcRef = new InstructionCompilerReference(actualValue);
                            srcRef.DebugRequest = DebugRequestFlags.DoReadBeforeWrite;
                        }

                        IConvertInfo convertInfo;
                        // The conversion into the temporary is added to the pending
                        // pre-instruction list, not directly to the statement list.
                        GenerateImplicitInputConvert(preInstructionStatements,
                            generateEn, enIdent, generateEno, enoIdent, srcRef, tempRef, formalTypedOpType, out convertInfo);
                        if (convertInfo != null)
                        {
                            // A conversion without convert info does not affect canFail.
                            canFail |= convertInfo.ConvertCanFail;
                        }
                        
                    }
                    else
                    {
                        compileValues.Add(actualValue);
                    }
                }
                else if (IsOutput(libParam.Section))
                {
                    // Output variable?
                    TypeClass formalTypeOpType = GetFormalTypeForParam(templates, libParam);
                    // Checks conversion from the formal type to the actual operand's type, the
                    // direction the value flows after the instruction runs.
                    if (formalTypeOpType != TypeClass.Empty && NeedsOutputConversion(formalTypeOpType, actualValue.Operand.AsIOperand().Type.TypeClass))
                    {
                        // Only the temporary is created now; the conversion into the actual
                        // operand is emitted by CheckImplicitConvertsPostCompile using this temp.
                        IReference tempRef = CompilerTempIdentProvider.GetTempRef(
                            actualValue.UId, GetSplType(0, formalTypeOpType, formalTypeOpType.ToString()), false);
                        tempRef.UId = actualValue.UId;
                        compileValues.Add(tempRef);
                        // Marks that at least one output will be written through a temporary.
                        HasOutputConverts = true;
                        nrOutputConvert++;
                    }
                    else
                    {
                        compileValues.Add(actualValue);
                    }
                }
                else
                {
                    // Parameters in other sections, neither input nor output, are passed through
                    // without conversion.
                    compileValues.Add(actualValue);
                }

                paramIndex++;
            }

            // The count is overwritten on every call, including 0 when no output needed a
            // temporary.
            m_implicitConverter.OutputConverts = nrOutputConvert;

            // Only with automatic ENO, at least one conversion statement and at least one
            // conversion that can fail, SET_FALSE and then ENO_INIT on the local ENO ident are
            // appended after the conversions.
            if (m_doEnEnoInThisClass && m_AutomaticalEnoGeneration && preInstructionStatements.Count > 0 && canFail)
            {
                {
                    IInstructionCompilerStatement preInstructionStatement =
                        m_PlusStatementsGenerator.CreateInstructionCompilerStatement(
                            PlusOperator.SET_FALSE);
                    preInstructionStatement.AddReference(
                        new InstructionCompilerReference(
                            elementId, LocalENOIdent));
                    preInstructionStatements.Add(preInstructionStatement);
                }

                {
                    IInstructionCompilerStatement preInstructionStatement =
                        m_PlusStatementsGenerator.CreateInstructionCompilerStatement(
                            PlusOperator.ENO_INIT);
                    preInstructionStatement.AddReference(
                        new InstructionCompilerReference(
                            elementId, LocalENOIdent));
                    preInstructionStatements.Add(preInstructionStatement);
                }
            }

            // Expanded even when the pending list is empty; a copy of the actual values is passed
            // so the generator cannot change the caller's list.
            statementList.AddRange(
                m_PlusStatementsGenerator.GeneratePlusStatements(preInstructionStatements,
                    new List<IReference>(actualValues),
                    elementId));
            
            // Positions whose value was replaced hold temporaries; all other positions hold the
            // caller's original references.
            return compileValues;
        }

        private static ISplSwType GetSplType(uint number, TypeClass type, string name)
        {
            // Builds an SPL software type from the type class, the given number and name; the
            // output temp path passes number 0 and the type class name.
            return SplTypes.GetCompatibilityWrapperFactory().CreateType(type, number, name);
        }

        private bool NeedsInputConversion(IOperand srcOperand, TypeClass destOpType)
        {
            // Thin forwarder, so the rule for when a conversion is needed lives entirely in the
            // language-specific converter.
            return m_implicitConverter.NeedsInputConversion(srcOperand, destOpType);
        }

        private bool NeedsOutputConversion(TypeClass srcOpType, TypeClass destOpType)
        {
            // Arguments are source then destination: the formal type and then the type of the
            // actual operand.
            return m_implicitConverter.NeedsOutputConversion(srcOpType, destOpType);
        }

        /// <summary>
        /// Handles the OR logic for the ENO of library instructions.
        /// </summary>
        /// <param name="statementList"></param>
        /// <param name="templates">The templates.</param>
        /// <param name="generateEn"></param>
        /// <param name="enIdent"></param>
        /// <param name="generateEno"></param>
        /// <param name="enoIdent"></param>
        /// <param name="actualValues"></param>
        /// <param name="compileValues"></param>
        /// <param name="isENORelevant"></param>
        /// <param name="elementId"></param>
        private void CheckImplicitConvertsPostCompile(IList<IPlusStatement> statementList, IInstructionTemplates templates,
            bool generateEn, IReference enIdent, bool generateEno, IReference enoIdent,
            IList<IReference> actualValues, IList<IReference> compileValues, bool isENORelevant, int elementId)
        {
            // Output conversions are collected here and expanded at once after the loop.
            List<IInstructionCompilerStatement> postInstructionStatements = new List<IInstructionCompilerStatement>();

            // Compute ENO for library instruction 
            int uidToSearch = enoIdent != null ? enoIdent.UId : elementId;
            
            // ENO logic for the instruction and its input conversions runs before any output
            // conversion statement is added.
            m_implicitConverter.AfterFunctionEnoLogic(statementList, generateEn, generateEno, isENORelevant, uidToSearch);

            int paramIndex = 0;
            foreach (IReference actualValue in actualValues)
            {
                // Null actual values were passed through unchanged by pre-compile, so there is
                // nothing to convert back; the index still advances.
                if (actualValue == null)
                {
                    paramIndex++;
                    continue;
                }

                // Look if there are output converter required. Compile values types
                // might differ. If so the compile value will be a temporary.
                IReference compileValue = compileValues[paramIndex];
                // Same index as in pre-compile, so compileValue is the temporary created there
                // when a conversion was needed.
                ILibraryParameterInfo libParam = templates.LibraryParameterInfosAfterExpand[paramIndex];

                if (IsOutput(libParam.Section))
                {
                    TypeClass formalTypeOpType = GetFormalTypeForParam(templates, libParam);
                    // Unlike pre-compile there is no Empty check here; the converter alone decides
                    // from the two type classes.
                    if (NeedsOutputConversion(formalTypeOpType, actualValue.Operand.AsIOperand().Type.TypeClass))
                    {
                        IReference srcRef = actualValue;
                        // For InOut the destination is a new reference carrying DoWriteAfterRead,
                        // leaving the caller's reference unchanged.
                        if (libParam.Section == Section.InOut)
                        {
                            srcRef = new InstructionCompilerReference(actualValue);
                            srcRef.DebugRequest = DebugRequestFlags.DoWriteAfterRead;
                        }
                        IConvertInfo convertInfo;
                        // The temporary is the source and the actual operand is the destination,
                        // the reverse of the input conversion.
                        GenerateImplicitOutputConvert(postInstructionStatements,
                            generateEn, enIdent, generateEno, enoIdent, compileValue, srcRef, 
                            formalTypeOpType, out convertInfo);
                    }
                }

                paramIndex++;
            }
            // Expanded into plus statements and appended after the ENO logic added above.
            statementList.AddRange(
                m_PlusStatementsGenerator.GeneratePlusStatements(postInstructionStatements,
                    new List<IReference>(actualValues),
                    elementId));
        }

        /// <summary>
        /// Generates an implicit input convert
        /// </summary>
        /// <param name="instructionCompilerStatementList">The minicode list.</param>
        /// <param name="generateEN">Indicates whether to generate an EN or not.</param>
        /// <param name="enIdent">The en ident.</param>
        /// <param name="generateENO">Whether to generate an ENO or not.</param>
        /// <param name="enoIdent">The eno ident.</param>
        /// <param name="srcRef">The source operand.</param>
        /// <param name="destRef">The destination operand.</param>
        /// <param name="templateOperandType">The template operand type.</param>
        private void GenerateImplicitInputConvert(IList<IInstructionCompilerStatement> instructionCompilerStatementList,
            bool generateEN, IReference enIdent, bool generateENO, IReference enoIdent,
            IReference srcRef, IReference destRef, TypeClass templateOperandType, out IConvertInfo convertInfo)
        {
            // The source reference's UId is passed so the conversion statements are tied to the
            // operand being read.
            m_implicitConverter.GenerateImplicitInputConvert(
                instructionCompilerStatementList, generateEN, enIdent, generateENO, enoIdent,
                srcRef, destRef, templateOperandType, out convertInfo, srcRef.UId);
        }

        /// <summary>
        /// Generates an implicit output convert
        /// </summary>
        /// <param name="instructionCompilerStatementList">The minicode list.</param>
        /// <param name="generateEN">Whether to generate an EN or not.</param>
        /// <param name="enIdent">The en ident.</param>
        /// <param name="generateENO">Indicates whether to generate an ENO or not.</param>
        /// <param name="enoIdent">The eno ident.</param>
        /// <param name="srcRef">The source operand.</param>
        /// <param name="destRef">The destination operand.</param>
        /// <param name="compileType">The template operand.</param>
        private void GenerateImplicitOutputConvert(IList<IInstructionCompilerStatement> instructionCompilerStatementList,
            bool generateEN, IReference enIdent, bool generateENO, IReference enoIdent,
            IReference srcRef, IReference destRef, TypeClass compileType, out IConvertInfo convertInfo)
        {
            // The destination reference's UId is passed, so output conversions are tied to the
            // actual operand being written.
            m_implicitConverter.GenerateImplicitOutputConvert(
                instructionCompilerStatementList, generateEN, enIdent, generateENO, enoIdent,
                srcRef, destRef, compileType, out convertInfo, destRef.UId);
        }

        /// <summary>
        /// Adds nothing when enIdent is null or EN/ENO handling is switched off.
        /// </summary>
        private void HandleEN(IList<IPlusStatement> statementList, IReference enIdent, int elementId)
        {
            if (m_doEnEnoInThisClass && enIdent != null)
            {
                List<IInstructionCompilerStatement> instructionList = new List<IInstructionCompilerStatement>();

                // A single BIE statement on the EN ident, expanded with the EN ident as its only
                // actual value.
                IInstructionCompilerStatement instructionCompilerStatement
                    = m_PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.BIE);

                instructionCompilerStatement.AddReference(enIdent);
                instructionList.Add(instructionCompilerStatement);

                statementList.AddRange(m_PlusStatementsGenerator.GeneratePlusStatements(instructionList,
                    new List<IReference>()
                    {
                        enIdent
                    }, elementId));
            }
        }

        /// <summary>
        /// With EN/ENO handling on, builds up to five statements: ENO_INIT on the caller's ENO
        /// ident, then, for automatic ENO, ENO_INIT on a BOOL temp, SET_FALSE and ENO_INIT on the
        /// target ENO ident, and BIE on the temp.
        /// </summary>
        private void HandleENO(IList<IPlusStatement> statementList, IReference enoIdent, int elementId,
            IReference loopEnoIdent = null)
        {
            // When EN/ENO handling is off, no ENO statement is added at all.
            if (m_doEnEnoInThisClass == false)
            {
                return;
            }

            List<IInstructionCompilerStatement> instructionList = new List<IInstructionCompilerStatement>();

            // The caller's ENO ident is initialized only when one is given.
            if (enoIdent != null)
            {
                IInstructionCompilerStatement calleeEnoInitStatement
                    = m_PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ENO_INIT);
                calleeEnoInitStatement.AddReference(enoIdent);
                instructionList.Add(calleeEnoInitStatement);
            }

            if (m_AutomaticalEnoGeneration)
            {
                // A fresh native BOOL temporary holds the state; it is released later by
                // FreeAllTemps against the last statement.
                INativeIdent enoState = CompilerTempIdentProvider.GetNativeIdent(TypeClass.BOOL);

                IInstructionCompilerStatement initLocalENOStatement =
                    m_PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ENO_INIT);
                initLocalENOStatement.AddReference(new InstructionCompilerReference(elementId, enoState));
                instructionList.Add(initLocalENOStatement);

                IInstructionCompilerStatement orLocalStatement =
                    m_PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SET_FALSE);
                // in case of inline ident FB/FUNC eno should be set in callee loop eno
                if (loopEnoIdent != null)
                {
                    // With a loop ENO ident, SET_FALSE and the following ENO_INIT target the
                    // loop's operand instead of the local ENO ident.
                    orLocalStatement.AddReference(new InstructionCompilerReference(elementId, loopEnoIdent.Operand));
                    instructionList.Add(orLocalStatement);

                    var resetEnoStatement = m_PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ENO_INIT);
                    resetEnoStatement.AddReference(new InstructionCompilerReference(elementId, loopEnoIdent.Operand));
                    instructionList.Add(resetEnoStatement);
                }
                else
                {
                    // Without a loop ENO ident, the shared LocalENOIdent is the target.
                    orLocalStatement.AddReference(new InstructionCompilerReference(elementId, LocalENOIdent));
                    instructionList.Add(orLocalStatement);

                    var resetEnoStatement = m_PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ENO_INIT);
                    resetEnoStatement.AddReference(new InstructionCompilerReference(elementId, LocalENOIdent));
                    instructionList.Add(resetEnoStatement);
                }


                // The final BIE reads the BOOL temporary set by the first ENO_INIT of this block.
                IInstructionCompilerStatement toCalleeEnoStatement
                    = m_PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.BIE);
                toCalleeEnoStatement.AddReference(new InstructionCompilerReference(elementId, enoState));
                instructionList.Add(toCalleeEnoStatement);
            }

            // Expanded even when the list is empty; the actual value list always holds the ENO
            // ident, which may be null.
            statementList.AddRange(m_PlusStatementsGenerator.GeneratePlusStatements(instructionList,
                new List<IReference>()
                {
                        enoIdent
                }, elementId));
        }

        internal INativeIdent CreateNativeIdent(Location location, OperandScope scope, int number)
        {
            // Creates the ident through the code block's ident factory, which must implement
            // INativeIdentFactory for the cast to succeed.
            return ((INativeIdentFactory)((IIECPLObject)(CodeBlock)).IdentManager.IdentFactory).CreateNativeIdent(location, scope, number);
        }

        /// <summary>
        /// Tries to generate a call/native code.
        /// </summary>
        /// <param name="statementList">The statement list.</param>
        /// <param name="instructionReference">The instruction reference.</param>
        /// <param name="instance">The instance.</param>
        /// <param name="instructionTemplates">The templates.</param>
        /// <param name="formalUIds">The formal u ids.</param>
        /// <param name="actualValues">The actual values.</param>
        /// <param name="generateConvertEno"></param>
        /// <param name="generateEn"></param>
        /// <param name="elementId">The element id.</param>
        /// <param name="templateValueUId">The template value u id.</param>
        /// <param name="baseInstruction"></param>
        /// <exception cref="System.InvalidOperationException"></exception>
        private TypeOfCodeGeneration TryToGenerateCall(IList<IPlusStatement> statementList,
            IReference instructionReference, IReference instance,
            IInstructionTemplates instructionTemplates,
            IList<int> formalUIds, IList<IReference> actualValues, 
            bool generateConvertEno, bool generateEn,
            int elementId, int templateValueUId,
            BaseInstruction baseInstruction)
        {
            // The caller has already checked that the operand is an IInstruction.
            IInstruction instruction = instructionReference.Operand as IInstruction;

            List<IInstructionCompilerStatement> callInstructionStatements = new List<IInstructionCompilerStatement>();
            // A private selector from the instruction usage takes precedence; without an
            // InstructionUsage the result is null.
            string typeOfCompiler = instructionTemplates.InstructionUsage?.PrivateCompilerSelector.GetPrivateCompilerSelector();
            if (string.IsNullOrWhiteSpace(typeOfCompiler))
            {
                // With no usable selector, the provider decides from the instruction and, if
                // present, the instance operand.
                typeOfCompiler =
                    m_TypeOfCompilerProvider.GetTypeOfCompiler(instruction, instance != null ? instance.Operand : null);
            }

            // Combines the base instruction (possibly null), templates and compiler type into one
            // decision.
            TypeOfCodeGeneration typeOfCodeGeneration =
                BaseInstruction.GetTypeOfCodeGeneration(baseInstruction, instructionTemplates, typeOfCompiler, instruction);

            if(typeOfCodeGeneration == TypeOfCodeGeneration.Empty)
            {
                // Empty is treated as an unknown decision; the message names the instruction,
                // language, version id and compiler type.
                throw new InvalidOperationException(string.Format("Unknown type of code generation. Instruction name: '{0}', CompileUnit language: '{1}', VGUID: '{2}', TypeOfCompiler: '{3}'"
                    , instruction.Display(), m_CompileUnit == null ? ProgrammingLanguage.Undefined : m_CompileUnit.ProgrammingLanguage, instruction.VersionId.ToString(), typeOfCompiler ?? string.Empty));
            }

            if (typeOfCodeGeneration == TypeOfCodeGeneration.Code)
            {
                // For inline code nothing is added here; the caller lets the base instruction
                // append.
                return typeOfCodeGeneration;
            }
            else if (typeOfCodeGeneration == TypeOfCodeGeneration.Call)
            {
                // The block interface info describes the callee's parameters for the chosen
                // compiler type; without it no call can be built.
                var blockInterfaceInfo = instructionTemplates.CreateBlockInterfaceInfo(typeOfCompiler);

                if (blockInterfaceInfo == null)
                {
                    throw new InvalidOperationException(string.Format("Can't create IBlockInterfaceInfo ident. Instruction name: '{0}', CompileUnit language: '{1}', VGUID: '{2}', TypeOfCompiler: '{3}'"
                        , instruction.Display(), m_CompileUnit == null ? ProgrammingLanguage.Undefined : m_CompileUnit.ProgrammingLanguage, instruction.VersionId, typeOfCompiler ?? string.Empty));
                }

                // The call info carries ENO connection, ident manager, compile unit, interface,
                // callee and optional instance DB for the CALL statement.
                ICallInfoInternal callInfo = new CallInfo(m_ProgrammingLanguage);
                callInfo.ENOConnected = generateConvertEno;
                callInfo.IdentManager = CodeBlock.IdentManager as Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager;
                callInfo.CompileUnit = m_PlusStatementsGenerator.CompileUnit;
                callInfo.BlockInterfaceInfo = blockInterfaceInfo;
                // Maps the call info's UId to the template value UId through a decorator around
                // the instruction.
                callInfo.GenericInterface = new InstructionDecoratorUIdMapper((Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IInstructionInternal)instruction).AddUIdMapping(callInfo.UId, templateValueUId);
                callInfo.Callee = instruction;
                
                if (instance != null)
                {
                    callInfo.IDB = instance.Operand;
                }

                // Fills actual parameters and may add MOVE statements to the call list, which then
                // come before the CALL.
                FillParameters(callInfo, instructionTemplates.LibraryParameterInfosAfterExpand, formalUIds, actualValues, callInstructionStatements);

                IInstructionCompilerStatement callStatement =
                    m_PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CALL);
                callStatement.CallInfo = callInfo;
                // The CALL is conditional exactly when EN is generated.
                callStatement.Cond = generateEn;
                // The first reference is the callee, tied to the instruction reference's UId; the
                // instance follows as a second reference if given.
                callStatement.AddReference(new InstructionCompilerReference(instructionReference.UId, instruction));
                if (instance != null)
                {
                    callStatement.AddReference(instance);
                }

                callInstructionStatements.Add(callStatement);

                // All statements for the call are expanded together with a copy of the actual
                // values.
                statementList.AddRange(
                    m_PlusStatementsGenerator.GeneratePlusStatements(callInstructionStatements,
                        new List<IReference>(actualValues),
                        elementId));
            }

            // Returns Call after emitting. Any other non-Empty value is returned without
            // statements from this method.
            return typeOfCodeGeneration;
        }

        private void FillParameters(ICallInfo callInfo, ILibraryParameterInfo[] libraryParameterInfos, IList<int> formalUIds,
            IList<IReference> actualValues, IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // Library parameter names are lowercased once, so block parameters can be matched by
            // position without case sensitivity.
            IList<string> libParameterNames = new List<string>(libraryParameterInfos.Length);

            foreach (ILibraryParameterInfo parameterInfo in libraryParameterInfos)
            {
                libParameterNames.Add(parameterInfo.Name.ToLowerInvariant());
            }

            var codeBlock = CodeBlock as IPlusCodeBlock;

            // Symbol information is wanted when the code block is a plus code block and requests
            // either symbol info or a symbol info path.
            bool hasSymbolInfo = codeBlock != null && (codeBlock.SymbolInformationRequested > 0 || codeBlock.SymbolInformationPathRequested > 0);

            int formalParamIndex = 0;
            // formalParamIndex is incremented before use, so the first block parameter is index 1
            // and the indices are 1-based.
            foreach (IBlockParameterInfo blockParameterInfo in callInfo.BlockInterfaceInfo.BlockParameterInfos)
            {
                formalParamIndex++;
                // The generic name is preferred; the plain name is used only when the generic name
                // is null or empty.
                string paramName = blockParameterInfo.GenericName;
                if (String.IsNullOrEmpty(paramName))
                {
                    paramName = blockParameterInfo.Name;
                }
                // IndexOf returns -1 when no library parameter has this name; that case goes to
                // the default-value branch.
                int libParamIndexPos =
                    libParameterNames.IndexOf(paramName.ToLower(CultureInfo.InvariantCulture));

                bool canUseDefaultValue = CanUseDefaultValue(actualValues, libParamIndexPos, blockParameterInfo);

                // The formal UId is 0 when there is no match, formalUIds is null or it is too
                // short. For example, a match at index 2 with two formal UIds gives 0.
                int formalUId = libParamIndexPos >= 0 && formalUIds != null &&
                                formalUIds.Count > libParamIndexPos
                    ? formalUIds[libParamIndexPos]
                    : 0;

                callInfo.SetFormalUId(formalParamIndex, formalUId);

                // An actual value is used only for a matched parameter that does not fall back to
                // its default.
                if (libParamIndexPos >= 0 && !canUseDefaultValue)
                {
                    IReference actualValue = actualValues[libParamIndexPos];
                    // A matched but null actual value leaves the parameter unset.
                    if (actualValue != null)
                    {
                        // For POINTER parameters the callee receives the call parameter index of
                        // the referenced member as a constant, not the operand itself.
                        if (libraryParameterInfos[libParamIndexPos].Type.TypeClass == TypeClass.POINTER)
                        {
                            IMember member = (actualValue.Operand as IInterfaceAccess).GetMember();
                            int index = member.GetCallParameterIndex();
                            // A member without a call parameter index stops compilation with the
                            // interface and parameter name.
                            if (-1 == index)
                            {
                                throw new InstructionCompilerException(
                                    "Bad parameter number for "
                                    + callInfo.BlockInterfaceInfo.Name + " " + paramName);
                            }
                            // The constant gets the block parameter's type class, and its
                            // reference uses element id 0.
                            IReference parameterReference = new InstructionCompilerReference(0,
                                CompilerTempIdentProvider.CreateTempConstant((ulong)index,
                                    blockParameterInfo.Type.TypeClass));
                            callInfo.SetActPara(formalParamIndex, parameterReference);
                        }
                        else
                        {
                            callInfo.SetActPara(formalParamIndex, actualValue);
                        }
                    }
                }
                else
                {
                    // Reached for unmatched parameters and for matched ones whose default is used.
                    string defaultValue = GetDefaultValue(blockParameterInfo);
                    int opElementId = callInfo.GetUId(formalParamIndex);
                    // The literal "NIL" default means no constant; such parameters can still get
                    // symbol info pointers only when there is no default at all.
                    if (blockParameterInfo.HasDefault && "NIL" != defaultValue)
                    {
                        // The default text is converted to an unsigned constant of the parameter's
                        // type class.
                        ulong constValue = IdentInfo.StringToUlongVal(defaultValue);
                        IIdent constGp = CompilerTempIdentProvider.CreateTempConstant(constValue, blockParameterInfo.Type.TypeClass);
                        IIdent refOp;
                        // An input default is passed directly as the constant.
                        if (blockParameterInfo.Section == Section.Input)
                        {
                            refOp = constGp;
                            IReference reference = new InstructionCompilerReference(0, refOp);
                            callInfo.SetActPara(formalParamIndex, reference);
                        }
                        else
                        {
                            // Output and InOut defaults get a DBANY native temporary. Only for
                            // InOut is the constant moved into it first, using the unordered form
                            // of the type and no ENO.
                            IIdent tempDb = CompilerTempIdentProvider.GetNativeIdent(TypeClass.DBANY);
                            refOp = tempDb;
                            if (blockParameterInfo.Section == Section.InOut)
                            {
                                var typeClass = IdentInfo.UnorderedTypeFromType(blockParameterInfo.Type.TypeClass);

                                IInstructionCompilerStatement convert = m_PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MOVE);
                                convert.Eno = false;
                                convert.Types = new[] { typeClass };
                                convert.AddReference(new InstructionCompilerReference(opElementId, tempDb));
                                convert.AddReference(new InstructionCompilerReference(opElementId, constGp));
                                instructionCompilerStatementList.Add(convert);
                            }
                            IReference reference = new InstructionCompilerReference(opElementId, refOp);
                            callInfo.SetActPara(formalParamIndex, reference);
                            // The temp is marked unused and removed from the call's lifetime
                            // starts.
                            refOp.Used = false;
                            ((ICallInfoInternal)callInfo).LifetimeStarts.Remove(refOp);
                        }
                    }
                    else if (hasSymbolInfo)
                    {
                        // Symbol info pointers apply only to defaultless parameters whose member
                        // has internal parameter attributes.
                        IMember member = blockParameterInfo.GetMember();
                        if (null != member)
                        {
                            IParameterAttributesInternal attributesInternal =
                                (IParameterAttributesInternal)member.GetService(typeof(IParameterAttributesInternal));

                            if (null != attributesInternal)
                            {
                                IBlockMemoryLayout memoryLayout = CodeBlock.BlockInterface.BlockMemoryLayout;
                                // SymbolInfoRequired is checked first, so a parameter asking for
                                // both gets only the symbol info pointer.
                                if (attributesInternal.SymbolInfoRequired)
                                {
                                    int symbolInfoPointerOffset = memoryLayout.SymbolInfoPointer;
                                    // A pointer into the instance DB at the offset given by the
                                    // block memory layout is passed as the actual parameter.
                                    IReference symbolInfoPointer = this.CompilerTempIdentProvider.GetTempPtrRef(opElementId, OperandScope.IDB, symbolInfoPointerOffset);
                                    callInfo.SetActPara(formalParamIndex, symbolInfoPointer);
                                }
                                else if (attributesInternal.SymbolInfoPathRequired)
                                {
                                    int symbolInfoPathPointerOffset = memoryLayout.SymbolInfoPathPointer;
                                    IReference symbolInfoPathPointer = this.CompilerTempIdentProvider.GetTempPtrRef(opElementId, OperandScope.IDB, symbolInfoPathPointerOffset);
                                    callInfo.SetActPara(formalParamIndex, symbolInfoPathPointer);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Temporaries are freed against the last statement, so their lifetime ends after all code
        /// of this instruction. An empty list frees nothing.
        /// </summary>
        private void FreeAllTemps(IList<IPlusStatement> statementList, BaseInstruction baseInstruction)
        {
            if (statementList.Count > 0)
            {
                IPlusStatement item = statementList[statementList.Count - 1];
                // The base instruction's own provider is freed first, then this class's.
                baseInstruction?.CompilerTempIdentProvider.FreeUsedNatives(item);
                CompilerTempIdentProvider.FreeUsedNatives(item);
            }
        }

        /// <summary>
        /// True only for an in-range index on a parameter with a default whose actual value is null
        /// or has a null operand. For example, index 5 with 3 actual values gives false, so no
        /// actual value is read.
        /// </summary>
        private static bool CanUseDefaultValue(IList<IReference> actualValues, int libParamIndexPos, IBlockParameterInfo blockParameterInfo)
        {
            if (libParamIndexPos < 0 || libParamIndexPos >= actualValues.Count)
            {
                return false;
            }

            if (blockParameterInfo.HasDefault)
            {
                return actualValues[libParamIndexPos]?.Operand == null;
            }
            return false;
        }

        private static string GetDefaultValue(IBlockParameterInfo param)
        {
            // A null parameter throws rather than yielding a null default.
            if (param == null)
            {
                throw new ArgumentNullException("param");
            }
            return param.DefaultValue;
        }

        /// <summary>
        /// An explicit type class on the library parameter wins. Otherwise the template reference
        /// type is looked up in the templates' operand type dictionary. If neither applies, the
        /// default type class is returned, which can be Empty.
        /// </summary>
        private static TypeClass GetFormalTypeForParam(IInstructionTemplates templates, ILibraryParameterInfo libraryParameterInfo)
        {
            TypeClass opType;
            if (libraryParameterInfo.Type.TypeClass != default(TypeClass))
            {
                opType = libraryParameterInfo.Type.TypeClass;
            }
            else
            {
                if (libraryParameterInfo.TemplateReferenceType != null &&
                     templates.OperandTypeDict.ContainsKey(libraryParameterInfo.TemplateReferenceType))
                {
                    opType = templates.OperandTypeDict[libraryParameterInfo.TemplateReferenceType];
                }
                else
                {
                    opType = libraryParameterInfo.Type.TypeClass;
                }
            }
            return opType;
        }

        /// <summary>
        /// InOut counts as input as well as output.
        /// </summary>
        private static bool IsInput(Section sec)
        {
            if (sec == Section.Input || sec == Section.InOut)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Output, InOut and Return all receive values from the instruction and so count as
        /// outputs.
        /// </summary>
        private static bool IsOutput(Section sec)
        {
            if (sec == Section.Output || sec == Section.InOut || sec == Section.Return)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Drops the dumper; every later IsDumpNeeded check goes through this property.
        /// </summary>
        public void StopDump()
        {
            Dumper = null;
        }
    }
}
