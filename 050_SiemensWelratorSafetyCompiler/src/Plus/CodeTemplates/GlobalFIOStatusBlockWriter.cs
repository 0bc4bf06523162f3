                /*
                 * Writes the interface and the generated code body of a global F-IO status block
                 * for one runtimegroup. Write first declares two static bool members in an edit
                 * session: a group passivation flag and a qualifier flag. It then builds the code
                 * text and records the hardware signature. The generated code starts with the flag
                 * false and the qualifier true. For each used F-module, ordered by input base
                 * address, it ORs in the module's QBAD unless the module is disabled. For
                 * PROFIsafe V2 modules in RIO mode with activated subchannels, it ANDs the
                 * qualifier input bits into the qualifier flag. A final line ORs in NOT qualifier.
                 * A per-call CodeGenerationState carries the padding table, the variable names and
                 * a per-module text buffer.
                 */
                namespace Siemens.Welrator.Safety.Compiler.Plus.CodeTemplates
                {
                    using System;
                    using System.Collections.Generic;
                    using System.Linq;
                    using System.Text;
                    using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
                    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
                    using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;
                    using Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Trees.Coded;
                    using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities;
                    using Siemens.Welrator.Safety.Flx.Tia.KnowHow;
                    using Siemens.Welrator.Safety.Interface;
                    using Siemens.Welrator.Safety.Interface.CompileInterface;
                    using Siemens.Welrator.Safety.Interface.Compiler;
                    using Siemens.Welrator.Safety.Interface.FOM;
                    using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
                    using Siemens.Welrator.Safety.Interface.FOM.Supplements.F_Cover;
                    using Siemens.Welrator.Safety.Interface.SignatureService;
                    using Siemens.Welrator.Safety.Interface.TreeBuilder;
                    using Siemens.Welrator.Safety.Interface.Trees.Coded;
                    using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

                    internal class GlobalFIOStatusBlockWriter : IGlobalFIOStatusBlockWriter
                    {
                        /// <summary>
                        /// Plain tree of the runtimegroup being written; it supplies the used
                        /// F-modules and the F-CPU for the signature.
                        /// </summary>
                        private readonly IPlainTree m_PlainTree;
                        /// <summary>
                        /// Plain trees of all runtimegroups; used only as input to the hardware
                        /// signature calculation.
                        /// </summary>
                        private readonly ITreeEnumeration m_PlainTrees;
                        private readonly IGlobalFIOStatusBlock m_GlobalFIOStatusBlock;
                        private readonly ICodeGenerator m_CodeGenerator;
                        private readonly IMacroConvert m_MacroConvert;
                        private readonly IInterfaceValueFactory m_ValueFactory;
                        private readonly ISimpleAdressing m_SimpleAddressing;
                        private readonly IHardwareSignatureService m_SignatureServiceService;
                        /// <summary>
                        /// Set by GenerateInterfaceMembers and read by GenerateCode, so it is valid
                        /// only during a Write call.
                        /// </summary>
                        private ICompileInterfaceMember m_GlobalQBadVariable;
                        /// <summary>
                        /// Qualifier member, set and read in the same order as the QBAD member
                        /// above.
                        /// </summary>
                        private ICompileInterfaceMember m_QualifiersVariable;

                        public GlobalFIOStatusBlockWriter(ITreeEnumeration plainTrees, IPlainTree plainTree, IGlobalFIOStatusBlock globalFIOStatusBlock, ICodeGenerator codeGenerator,
                            IMacroConvert macroConvert, IInterfaceValueFactory valueFactory, ISimpleAdressing simpleAddressing, IHardwareSignatureService signatureServiceService)
                        {
                            m_PlainTrees = plainTrees;
                            m_GlobalFIOStatusBlock = globalFIOStatusBlock;
                            m_CodeGenerator = codeGenerator;
                            m_MacroConvert = macroConvert;
                            m_ValueFactory = valueFactory;
                            m_SimpleAddressing = simpleAddressing;
                            m_SignatureServiceService = signatureServiceService;
                            m_PlainTree = plainTree;
                        }

                        /// <summary>
                        /// The order matters: the members must exist before GenerateCode turns them
                        /// into variable names, and the signature is recorded only after the code
                        /// has been written.
                        /// </summary>
                        public void Write()
                        {
                            try
                            {
                                // Both members are declared through one edit session, which is
                                // disposed before the interface is used further.
                                using (ICompileInterfaceEditSession editSession = m_GlobalFIOStatusBlock.CompileInterface.CreateEditSession())
                                {
                                    GenerateInterfaceMembers(editSession);
                                }

                                // Interface cleanup runs between declaring the two members and
                                // generating the code that refers to them.
                                m_GlobalFIOStatusBlock.CompileInterface.RemoveUnusedVariables();

                                GenerateCode();
                                m_GlobalFIOStatusBlock.HardwareSignatureType = HardwareSignatureTypes.FRuntimegroup;
                                // The signature is computed from the F-CPU and from the plain
                                // trees of all runtimegroups, not only from this one.
                                m_GlobalFIOStatusBlock.HardwareSignatureDuringGeneration = m_SignatureServiceService.CalculateGenerationHardwareSignatureForFIOStatus(m_PlainTree.Runtimegroup.FCpu, m_PlainTrees);
                            }
                            finally
                            {
                                // The finally block runs even when generation throws, clearing the
                                // stored QBAD member and ending editing of the compile interface.
                                m_GlobalQBadVariable = null;
                                m_GlobalFIOStatusBlock.CompileInterface.EndEdit();
                            }
                        }

                        private void GenerateInterfaceMembers(ICompileInterfaceEditSession editSession)
                        {
                            // Declares the group QBAD flag as a static BOOL with input, hardwired
                            // address and read-only settings; the qualifier member below uses the
                            // same settings.
                            IVariableDefinition definitionGlobalQBadVariable = VariableDefinition.Create(LibraryDriverNames.QBADgen, TypeClass.BOOL, Section.STATIC,
                                VariableSettings.Input | VariableSettings.HardwiredAddress | VariableSettings.SaveReadOnly);

                            // GetOrCreate returns the member that GenerateCode references; the
                            // result is kept in a field for that step.
                            m_GlobalQBadVariable = editSession.GetOrCreate(definitionGlobalQBadVariable);

                            IVariableDefinition definitionQualifiersVariable = VariableDefinition.Create(LibraryDriverNames.QUALIFIERSgen, TypeClass.BOOL, Section.STATIC,
                                VariableSettings.Input | VariableSettings.HardwiredAddress | VariableSettings.SaveReadOnly);

                            m_QualifiersVariable = editSession.GetOrCreate(definitionQualifiersVariable);
                        }

                        private void GenerateCode()
                        {
                            StringBuilder code = new StringBuilder();
                            // The state lives only for this call; LocalCode is one buffer that is
                            // reused and cleared for each module.
                            CodeGenerationState currentState = new CodeGenerationState() { LocalCode = new StringBuilder() };

                            StandardInstructionParameter globalQBadparameter = CreateParameter(m_GlobalQBadVariable);
                            StandardInstructionParameter qualifier = CreateParameter(m_QualifiersVariable);

                            // Modules are sorted by input base address, which fixes the order of
                            // the per-module lines in the generated code.
                            List<IFModule> modules =
                                m_PlainTree.UsedFModules.Select(t => t.FModule).OrderBy(t => t.ModuleInformation.InputBaseAddress).ToList();
                            // DefaultIfEmpty keeps Max from throwing when the runtimegroup uses no
                            // F-modules; the maximum is then 0.
                            int maxModuleNameLength =
                                modules.Select(x => x.Name.Length).DefaultIfEmpty(0).Max();
                            // Index n holds (max - n) spaces, so a name of length n is
                            // right-aligned. For example, names "F1" and "DI_16" give max 5 and
                            // six entries, and "F1" gets entry 2, which is three spaces.
                            currentState.ModuleNamePaddings = Enumerable.Range(0, maxModuleNameLength + 1).
                                Select(x => new string(' ', maxModuleNameLength - x)).ToArray();

                            // The macro converter turns each interface member into the variable
                            // text used in the generated statements.
                            currentState.GlobalFIOStatusVariableName = m_MacroConvert.GetValue(globalQBadparameter, null);
                            currentState.QualifiersVariableName = m_MacroConvert.GetValue(qualifier, null);
                            // Initial values: no passivation and all qualifiers set; the module
                            // statements can only raise the flag and clear the qualifier.
                            code.AppendLine(currentState.GlobalFIOStatusVariableName + " := false;");
                            code.AppendLine(currentState.QualifiersVariableName + " := true;");
                            // Each module rewrites LocalCode from scratch, and its text is copied
                            // into the overall code before the next module clears the buffer.
                            foreach (IFModule fModule in modules)
                            {
                                GetModuleData(fModule, ref currentState);
                                code.Append(currentState.LocalCode);
                            }

                            // Final statement: passivation is also signalled when any qualifier
                            // checked above was false.
                            code.AppendLine(currentState.GlobalFIOStatusVariableName + " := " + currentState.GlobalFIOStatusVariableName + " OR NOT " + currentState.QualifiersVariableName + ";");
                            // The assembled text is handed to the code generator as the body of
                            // the block.
                            m_CodeGenerator.WriteStandardBlock(m_GlobalFIOStatusBlock, code.ToString());
                        }

                        /// <summary>
                        /// The state variables for the code generation
                        /// </summary>
                        private struct CodeGenerationState
                        {
                            /// <summary>
                            /// Gets or sets the module name paddings
                            /// </summary>
                            public string[] ModuleNamePaddings { get; set; }

                            /// <summary>
                            /// Gets or sets the local code
                            /// </summary>
                            public StringBuilder LocalCode { get; set; }

                            /// <summary>
                            /// Gets or sets the name of the global F-IO status variable
                            /// </summary>
                            public string GlobalFIOStatusVariableName { get; set; }

                            /// <summary>
                            /// Gets or sets the name of the qualifier variable
                            /// </summary>
                            public string QualifiersVariableName { get; set; }
                        }

                        /// <summary>
                        /// The state is passed by ref where the struct itself is used and by value
                        /// to the predicate methods. Those methods still append to the same buffer,
                        /// because LocalCode is a reference to one StringBuilder.
                        /// </summary>
                        private void GetModuleData(IFModule fModule, ref CodeGenerationState state)
                        {
                            state.LocalCode.Clear();
                            GenerateModuleHead(fModule, ref state);
                            DefineModulePredicateForQBad(state, fModule);
                            DefineModulePredicateForQualifiers(state, fModule);
                        }

                        /// <summary>
                        /// Generates the module head combining local state with code generation.
                        /// </summary>
                        /// <remarks>
                        /// This is done for alignment of generated code.
                        /// </remarks>
                        /// <param name="fModule">The module for which module head should be generated</param>
                        /// <param name="state">State and code of the module head</param>
                        private void GenerateModuleHead(IFModule fModule, ref CodeGenerationState state)
                        {
                            // The head ends with a space and no line break, so the comment shares
                            // a line with the QBAD statement that follows it.
                            state.LocalCode.Append("(* ");
                            state.LocalCode.Append(state.ModuleNamePaddings[fModule.Name.Length]);
                            state.LocalCode.Append(fModule.Name);
                            state.LocalCode.Append(" *) ");
                        }

                        /// <summary>
                        /// Emits either "G := G OR (qbad);" or, if the module has a DISABLED
                        /// member, "G := G OR ((NOT disabled) AND (qbad));", so a disabled module
                        /// does not raise the flag.
                        /// </summary>
                        private void DefineModulePredicateForQBad(CodeGenerationState state, IFModule fModule)
                        {
                            ICompileInterface interfaceMemberCollection =
                                fModule.GetDriverConceptModule<ICoverModule>().UserRelevantInstance.Block.CompileInterface;

                            // QBAD is looked up with GetChildByName, so the code relies on every
                            // module instance having it; DISABLED is optional and may be null.
                            ICompileInterfaceMember globalQBadInterfaceMemberAdr = interfaceMemberCollection.GetChildByName(LibraryDriverNames.QBAD);
                            ICompileInterfaceMember disabledFModuleInterfaceMember = interfaceMemberCollection.GetChildByNameOrDefault(LibraryDriverNames.DISABLED);

                            // One closing parenthesis matches "OR (". The disabled case opens one
                            // more for "AND (" and therefore needs two.
                            string closingParenthesesOfParenthesesExpressions = ")";
                            state.LocalCode.Append(state.GlobalFIOStatusVariableName + " := " + state.GlobalFIOStatusVariableName + " OR (");
                            if (disabledFModuleInterfaceMember != null)
                            {
                                closingParenthesesOfParenthesesExpressions = "))";
                                state.LocalCode.Append("(NOT ");
                                state.LocalCode.Append(m_MacroConvert.GetValue(CreateParameter(disabledFModuleInterfaceMember), null));
                                state.LocalCode.Append(") AND (");
                            }

                            StandardInstructionParameter cgqBadgen = CreateParameter(globalQBadInterfaceMemberAdr);
                            state.LocalCode.Append(m_MacroConvert.GetValue(cgqBadgen, null));
                            state.LocalCode.Append(closingParenthesesOfParenthesesExpressions);
                            state.LocalCode.AppendLine(";");
                        }

                        private void DefineModulePredicateForQualifiers(CodeGenerationState state, IFModule fModule)
                        {
                            ICoverModule driverConceptBase = fModule.GetDriverConceptModule<ICoverModule>();
                            IDriverCoverInstance userRelevantInstance = driverConceptBase.UserRelevantInstance;
                            ICoverCriteria userRelevantInstanceSchemaCoverCriteria = userRelevantInstance.Schema.CoverCriteria;
                            // Qualifier checks are generated only for modules whose cover criteria
                            // show PROFIsafe V2 together with RIO mode; other modules get no
                            // qualifier line.
                            if (userRelevantInstanceSchemaCoverCriteria.PsMode == ProfisafeMode.ProfisafeV2 && userRelevantInstanceSchemaCoverCriteria.RioMode)
                            {
                                DefineModulePredicateForQualifiers(state, userRelevantInstance, driverConceptBase);
                            }
                        }

                        private void DefineModulePredicateForQualifiers(CodeGenerationState state, IDriverCoverInstance userRelevantInstance, ICoverModule coverModule)
                        {
                            // Without at least one activated subchannel, the loop would add no
                            // operand and leave "Q := Q AND;", so no statement is emitted.
                            if (!IsAnySubChannelActivated(coverModule))
                            {
                                return;
                            }

                            ICompileInterfaceMember disabledFModuleInterfaceMember =
                                userRelevantInstance.Block.CompileInterface.GetChildByNameOrDefault(
                                    LibraryDriverNames.DISABLED);

                            // Stays empty when there is no DISABLED member, since then no
                            // parentheses are opened.
                            string closingBracket = string.Empty;
                            // No trailing space is appended here, because every operand and every
                            // "(" that follows begins or is joined without one, e.g. "Q := Q AND
                            // I1.5 AND I1.6;".
                            state.LocalCode.Append(state.QualifiersVariableName + " := " + state.QualifiersVariableName + " AND");

                            if (disabledFModuleInterfaceMember != null)
                            {
                                closingBracket = "))";
                                state.LocalCode.Append("(");
                                state.LocalCode.Append(m_MacroConvert.GetValue(CreateParameter(disabledFModuleInterfaceMember), null));
                                state.LocalCode.Append(" OR (");
                            }

                            bool isFirstQualifier = true;

                            // Walks every channel and every subchannel index, skipping subchannels
                            // that are not activated.
                            foreach (var channel in coverModule.Channels.Select(t => t.Channel))
                            {
                                for (uint s = 0; s < channel.SubChannelCount; s++)
                                {
                                    if (channel.SubChannelIsActivated(s))
                                    {
                                        // The qualifier bits are consecutive from the channel's
                                        // start bit. For example, start 10 and subchannel 3 give
                                        // bit 13, written as prefix, byte 1, bit 5.
                                        uint inputAddr = channel.QualifierBitStartAddress + s;
                                        // " AND" goes between operands only, never before the
                                        // first one.
                                        if (!isFirstQualifier)
                                        {
                                            state.LocalCode.Append(" AND");
                                        }

                                        isFirstQualifier = false;
                                        state.LocalCode.Append(
                                            string.Format(" {0}{1}.{2}", m_SimpleAddressing.InputPrefix, inputAddr / 8, inputAddr % 8));
                                    }
                                }
                            }

                            state.LocalCode.Append(closingBracket);
                            state.LocalCode.AppendLine(";");
                        }

                        /// <summary>
                        /// Shared guard for the qualifier statement; true when at least one channel
                        /// of the module reports an activated subchannel.
                        /// </summary>
                        private static bool IsAnySubChannelActivated(ICoverModule coverModule)
                        {
                            return coverModule.Channels.Select(t => t.Channel).Any(c => c.AnySubChannelsIsActivated);
                        }

                        /// <summary>
                        /// Wraps an interface member in a standard-value parameter so the macro
                        /// converter can render it as variable text.
                        /// </summary>
                        private StandardInstructionParameter CreateParameter(ICompileInterfaceMember member)
                        {
                            return new StandardInstructionParameter { Value = m_ValueFactory.CreateInterfaceValueForStandard(member) };
                        }

                        /// <summary>
                        /// Parameter carrier whose name is fixed and whose type is always Input;
                        /// only its Value is read by the converter here.
                        /// </summary>
                        private class StandardInstructionParameter : InstructionParameterBase<IValue>
                        {
                            public StandardInstructionParameter()
                                : base("NotRelevant", InstructionParameterType.Input)
                            {
                            }
                        }
                    }
                }
