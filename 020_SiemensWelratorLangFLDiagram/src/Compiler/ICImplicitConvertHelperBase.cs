using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Dependency;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Tables;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.DOLInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Types;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.Compiler
{
    /// <summary>
    /// Base helper that emits implicit input and output conversions for one instruction call and
    /// threads the EN/ENO flag logic through them; state is per instruction and cleared by
    /// ResetInitState.
    /// </summary>
    internal class ICImplicitConvertHelperBase : CallExpandImplicitConvertHelper
    {
        /// <summary>
        /// Counts output conversions still to be generated for the current instruction; each output
        /// convert decrements it, so callers must set it beforehand to the total number of output
        /// converts.
        /// </summary>
        protected int m_outputConverts;
        /// <summary>
        /// True only while the final output convert of the instruction is being generated (counter
        /// reached zero), which switches the ENO logic to load the accumulated flag instead of
        /// storing it.
        /// </summary>
        protected bool m_lastOutputConvert;

        public ICImplicitConvertHelperBase(IConvertHelperBaseDependency dependency)
            : base(dependency)
        {
        }

        /// <summary>
        /// Resets all members used for the implicit convert to the initial state after compiling an instruction.
        /// </summary>
        protected override void ResetInitState()
        {
            // Base state is reset first so the output counters below start clean for the next
            // instruction.
            base.ResetInitState();
            m_lastOutputConvert = false;
            m_outputConverts = 0;
        }

        /// <summary>
        /// Number of outgoing implicit convert statements.
        /// </summary>
        public int OutputConverts
        {
            get
            {
                return m_outputConverts;
            }
            set
            {
                m_outputConverts = value;
            }
        }

        /// <summary>
        /// Generates an input convert and if needed EN flag statement logic.
        /// </summary>
        /// <param name="IPlusStatementList">DOL statements generated for the instruction incl. convert statements. Generated statements are appended to the Iplus statement list.</param>
        /// <param name="generateEN">Indicates if the call must be generated with an EN flag.</param>
        /// <param name="enIdent">Flags to control the convert statements, for the EN input.</param>
        /// <param name="generateENO">Indicates if the call must be generated with an ENO flag.</param>
        /// <param name="enoIdent">Flags to control the convert statements, for the ENO output.</param>
        /// <param name="srcRef">Ident which must be converted.</param>
        /// <param name="destRef">Destination ident of the source ident to be converted.</param>
        /// <param name="compileType">Type to which the source ident must be converted,</param>
        /// <param name="convertInfo">Info about convert statements or null if no convert was necessary.</param>
        /// <param name="wireForDebugInformation"></param>
        /// <param name="convertCallback">Action to perform after conversion with convert data.</param>
        public void GenerateImplicitInputConvert(IList<IPlusStatement> IPlusStatementList
                                , bool generateEN, IReference enIdent
                                , bool generateENO, IReference enoIdent
                                , IReference srcRef, IReference destRef
                                , TypeClass compileType
                                , out IConvertInfo convertInfo
                                , IFLDWire wireForDebugInformation
                                , AfterConvertCallback convertCallback)
        {
            // For inputs the source type comes from the user operand and the target from the
            // parameter type; the output method swaps these roles.
            TypeClass srcOpBaseType = CompilerUtility.BaseTypeFromIdentForInstructionCompiler(srcRef.Operand);
            TypeClass destBaseType = HWOperandTypeMapping.HWTypeToBaseType(compileType);

            m_hasEN = generateEN;
            m_hasENO = generateENO;

            // Remembers where this call's statements begin, so the search below only looks at
            // statements appended by this convert.
            int genCountBeforeConvertStatement = IPlusStatementList.Count;

            GenImplictConvertCommon(IPlusStatementList
                                    , srcRef, destRef
                                    , srcOpBaseType, destBaseType
                                    , out convertInfo
                                    , wireForDebugInformation.GetReverseLookupUId());

            IPlusStatement convertStatement = null;

            // Scans forward and keeps the last statement that reads the source, because the break
            // only leaves the inner operand loop; matching is by reference identity or by the same
            // underlying operand.
            for (int i = genCountBeforeConvertStatement; i < IPlusStatementList.Count; ++i)
            {
                IPlusStatement statement = IPlusStatementList[i];
                if (statement != null && statement.Operands != null)
                {
                    for (int operandIndex = 0; operandIndex < statement.Operands.Length; operandIndex++)
                    {
                        IReference reference = statement.Operands[operandIndex];
                        if (reference == srcRef ||
                            (reference != null && srcRef != null && reference.Operand == srcRef.Operand))
                        {
                            convertStatement = statement;
                            break;
                        }
                    }
                }
            }

            if (convertCallback != null)
            {
                if (convertStatement != null)
                {
                    // The callback always runs when given; with no matching statement it gets the
                    // no-convert form, whose destination is also the source operand.
                    convertCallback(ConvertCallbackData.ForConvert(convertInfo, srcRef.Operand, destRef.Operand, convertStatement));
                }
                else
                {
                    convertCallback(ConvertCallbackData.ForNoConvert(srcRef.Operand, srcRef.Operand));
                }
            }
        }

        /// <summary>
        /// Generates an output convert and if needed ENO flag statement logic.
        /// </summary>
        /// <param name="IPlusStatementList">DOL statements generated for the instruction incl. convert statements. Generated statements are appended to the Iplus statement list.</param>
        /// <param name="generateEN">Indicates if the call must be generated with an EN flag.</param>
        /// <param name="enIdent">Flags to control the convert statements, for the EN input.</param>
        /// <param name="generateENO">Indicates if the call must be generated with an ENO flag.</param>
        /// <param name="enoIdent">Flags to control the convert statements, for the ENO output.</param>
        /// <param name="srcRef">Ident which must be converted.</param>
        /// <param name="destRef">Destination ident of the source ident to be converted.</param>
        /// <param name="compileType">Type to which the source ident must be converted,</param>
        /// <param name="convertInfo">Info about convert statements or null if no convert was necessary.</param>
        /// <param name="wireForDebugInformation"></param>
        /// <param name="convertCallback">Action to perform after conversion with convert data.</param>
        public void GenerateImplicitOutputConvert(IList<IPlusStatement> IPlusStatementList
                                , bool generateEN, IReference enIdent
                                , bool generateENO, IReference enoIdent
                                , IReference srcRef, IReference destRef
                                , TypeClass compileType
                                , out IConvertInfo convertInfo
                                , IFLDWire wireForDebugInformation
                                , AfterConvertCallback convertCallback)
        {
            // Output direction: the value leaves the instruction with the parameter type and must
            // reach the destination operand's type.
            TypeClass srcOpBaseType = HWOperandTypeMapping.HWTypeToBaseType(compileType);
            TypeClass destBaseType = CompilerUtility.BaseTypeFromIdentForInstructionCompiler(destRef.Operand);

            m_hasEN = generateEN;
            m_hasENO = generateENO;
            // Decrement happens before the convert is generated so the ENO logic inside sees the
            // last-convert state; for example with 2 outputs the second call sets the counter to 0
            // and the flag true.
            OutputConverts--;
            m_lastOutputConvert = (OutputConverts == 0);

            int genCountBeforeConvertStatement = IPlusStatementList.Count;

            GenImplictConvertCommon(IPlusStatementList
                                    , srcRef, destRef
                                    , srcOpBaseType, destBaseType
                                    , out convertInfo
                                    , wireForDebugInformation.GetReverseLookupUId());

            IPlusStatement convertStatement = null;

            // Searches backwards, but because only the inner loop breaks, the statement kept is
            // the earliest one in the new range that writes the destination.
            for (int i = IPlusStatementList.Count - 1; i >= genCountBeforeConvertStatement; --i)
            {
                IPlusStatement statement = IPlusStatementList[i];
                if (statement != null && statement.Operands != null)
                {
                    for (int operandIndex = statement.Operands.Length - 1; operandIndex >= 0; --operandIndex)
                    {
                        IReference reference = statement.Operands[operandIndex];
                        if (reference == destRef ||
                            (reference != null && destRef != null && reference.Operand == destRef.Operand))
                        {
                            convertStatement = statement;
                            break;
                        }
                    }
                }
            }

            if (convertCallback != null)
            {
                if (convertStatement != null)
                {
                    convertCallback(ConvertCallbackData.ForConvert(convertInfo, srcRef.Operand, destRef.Operand, convertStatement));
                }
                else
                {
                    // As with inputs, the no-convert form passes the source operand twice.
                    convertCallback(ConvertCallbackData.ForNoConvert(srcRef.Operand, srcRef.Operand));
                }
            }
        }

        /// <summary>
        /// Determines if an implicit conversion is needed for an operand to be used as input for an instruction.
        /// Rules:
        /// The type must be a base type.
        /// The supplied operand to be checked it the one provided by the user (not a temp variable) and is a native type there is no convert from any type.
        /// Other types in argument positions is a convert from REAL to BOOL or WORD. But only if param type is BOOL or WORD.
        /// If converted to BOOL or WORD the operand may have any type.
        /// </summary>
        /// <param name="scrOperand">The operand from which to convert.</param>
        /// <param name="destOpType">The target type for the conversion.</param>
        /// <returns>True if a conversion is possible.</returns>
        public override bool NeedsInputConversion(IOperand scrOperand, TypeClass destOpType)
        {
            // Null operand is a caller error; a null target type is never tolerated either.
            if (scrOperand == null)
            {
                throw new ArgumentNullException("scrOperand");
            }

            if (destOpType == TypeClass.dntTYPECLASSINVALID || destOpType == TypeClass.dntTYPECLASSBOTTOM)
            {
                throw CreateNewInstructionCompilerException("Destination type must be defined!");
            }

            //if the operand is the NULL constant and the target is an pointer-type we do not convert
            if (IdentInfo.IsOperandNULLConstant(scrOperand))
            {
                // The NULL constant fits pointer-like and generic targets as it is, so no
                // conversion is inserted for them.
                switch (destOpType)
                {
                    case TypeClass.dntANY:
                    case TypeClass.dntPOINTERANY:
                    case TypeClass.dntVARIANT:
                    case TypeClass.dntVOID:
                        return false;
                }
            }

            TypeClass basisDestType = HWOperandTypeMapping.HWTypeToBaseType(destOpType);

            var srcOpBaseType = HWOperandTypeMapping.HWTypeToBaseType(scrOperand.Type.TypeClass);

            // Without a table entry for this base-type pair no conversion can be generated, so
            // none is requested.
            if (GetPairConverter(srcOpBaseType, basisDestType) == null)
            {
                return false;
            }

            bool isArrayOfChar, isStringLongVariant;
            bool mustConvert = NeedsInputConversion(scrOperand, basisDestType, out isArrayOfChar, out isStringLongVariant);

            // These special cases override the base result: CHAR to BOOL, WORD to DWORD and
            // anything to LREAL always convert, compared against the unmapped destination type.
            if ((srcOpBaseType == TypeClass.dntCHAR) && (TypeClass.dntBOOL == destOpType))
            {
                return true;
            }

            if (srcOpBaseType == TypeClass.dntWORD && TypeClass.dntDWORD == destOpType)
            {
                //convert from word to direct dword
                return true;
            }

            if (TypeClass.dntLREAL == destOpType)
            {
                //we always need to convert to LREAL
                return true;
            }

            // Structured destination types never get an implicit convert here, even if the base
            // check asked for one.
            mustConvert = CheckDisallowedConvertsOfStructuredTypes(basisDestType, mustConvert);

            return mustConvert;
        }

        /// <summary>
        /// Adapts the result of the base implicit recheck for structured types.
        /// Caveat:(wg. correct type names in IL-file)Make sure that the method that uses this method is never used with BaseTypes only (since these types do not have expanded details)
        /// </summary>
        /// <param name="basisDestType"></param>
        /// <param name="mustConvert"></param>
        /// <returns></returns>
        protected virtual bool CheckDisallowedConvertsOfStructuredTypes(TypeClass basisDestType, bool mustConvert)
        {
            // Only narrows the result: true can become false, false never becomes true.
            mustConvert &= (!IdentInfo.IsStructuredType(basisDestType));
            return mustConvert;
        }

        /// <summary>
        /// Checks if the conversion check goes from or to 'A'.
        /// </summary>
        /// <param name="input">Ident to check.</param>
        /// <param name="desiredType">Indicates the target type.</param>
        /// <returns>True if convert checks can be performed otherwise false.</returns>
        protected override bool ConvertFlagsOk(IOperand input, TypeClass desiredType)
        {
            if (input == null)
            {
                return false;
            }

            // converting a string with length 1 to char is supported
            if (desiredType == TypeClass.dntCHAR)
            {
                // A one-character string constant passed to a CHAR target counts as needing no
                // convert check.
                if (IsStringConstantWithSingleChar(input))
                {
                    return false;
                }
            }

            // Flags are checked only when the declared type differs from the target type.
            return desiredType != input.Type.TypeClass;
        }

        /// <summary>
        /// Adds EN/ENO logic to the implicit convert statements.
        /// Rules:
        /// 1. By default all non can-fail statements copies EN to ENO if the call is generated with ENO.
        /// 2. If the first implicit input convert is can-fail, the EN/ENO logic must be added.
        /// 3. Subsequent implicit can-fail does UND(ENO, NOT(ENO), ENnot) and the EN/ENO logic results from the first one.
        /// 4. If implicit convert and conditional generate then the outgoing copy statement of ENO must be added.
        /// 5. If an implicit convert is generated, the ENO copy to the call generation is skiped and generated additionally.
        /// </summary>
        /// <param name="convertStatements">DOL statements generated for the call statement and the associated implicit convert statements.</param>
        /// <param name="isCanFailConvert">Indicates if the conversion is can fail.</param>
        /// <param name="ConvertIndex">Index of the current convert statement.</param>
        /// <param name="languageElementId">For diagnostic messages.</param>
        protected override void ConvertListEnoLogic(List<IPlusStatement> convertStatements, bool isCanFailConvert, int ConvertIndex, int languageElementId)
        {
            if (convertStatements == null)
            {
                return;
            }

            //if the input conversion was conditional generate, the ENO gets copied
            convertStatements[ConvertIndex].Cond = m_hasEN;

            if (m_hasENO)
            {
                IInstructionGenerator instructionGenerator = CreateImplicitInstructionGenerator(languageElementId);

                //set can-fail flags. if can-fail is set, overnext statements Eno-flags are accumulated.
                if (isCanFailConvert)
                {
                    //skip ENO statement, but not when it is the first one. For the first guarded statement the start flag is reset.
                    convertStatements[ConvertIndex].Eno = (convertStatements[ConvertIndex].Operation != PlusOperator.CLR);

                    // The accumulated ENO flag is allocated once per instruction and shared by all
                    // later converts.
                    if (m_EnoNF == null)
                    {
                        m_EnoNF = GetNF();
                    }

                    // The first can-fail convert initialises the accumulator: from the saved EN
                    // when it exists, otherwise by saving the current result; the last output
                    // convert instead loads the accumulator.
                    if (m_firstInputConvert)
                    {
                        m_firstInputConvert = false;    //reset for this instruction

                        if (m_lastOutputConvert)
                        {
                            convertStatements.Add(instructionGenerator.Generates(PlusOperator.ld, m_EnoNF));
                        }
                        else if (m_EnNF != null)
                        {
                            convertStatements.Add(instructionGenerator.Generates(PlusOperator.UNDN, m_EnoNF, m_EnNF));
                        }
                        else
                        {
                            convertStatements.Add(instructionGenerator.Generates(PlusOperator.SAVE, m_EnoNF));
                        }
                    }
                    else                        //inc. instruction (or first pair conversion of it) were generated or (possible first convert conversion has alread been generated).
                    {
                        if (m_lastOutputConvert)
                        {
                            convertStatements.Add(instructionGenerator.Generates(PlusOperator.ld, m_EnoNF));
                        }
                        else if (m_EnNF != null)
                        {
                            // Later can-fail converts AND their result into the accumulator
                            // together with the saved EN flag.
                            convertStatements.Add(instructionGenerator.Generates(PlusOperator.AND_, m_EnoNF, m_EnoNF, m_EnNF));
                        }
                        else
                        {
                            GenerateAndStore(convertStatements, m_EnoNF, instructionGenerator);
                        }
                    }
                }
                //if input conversion was not can-fail andResult all previous generated statements were non can-fail we can copy the initial EN, but if the convert is the first and we are doing an output convert
                //we can use the EN directly there if the instruction is not surrounded by convert.
                //else if we have an ENO-flag an the next non can-fail convert is generated, this should be appended to the result of the last can-fail flag.
                else
                {
                    // A non can-fail last output convert still has to combine with the ENO
                    // accumulated by earlier can-fail converts.
                    if (m_EnoNF != null && m_EnNF != null && m_lastOutputConvert)
                    {
                        convertStatements.Add(instructionGenerator.Generates(PlusOperator.UND, m_EnoNF));
                    }
                }
            }
        }

        /// <summary>
        /// Adds EN/ENO logic to after function convert statements.
        /// Rules:
        /// Indirect and direct conversion must be supported for the after call convert, thus always two cases may occur
        /// and for both cases two cases may occur ENO required or not.
        /// </summary>
        /// <param name="convertStatements">Generated DOL statements for the after call convert.</param>
        /// <param name="generateEN">Must generate EN for the after function convert statements.</param>
        /// <param name="generateENO">Must generate ENO for the after function convert statements.</param>
        /// <param name="isENORelevant">Enables the switch off if isENORelevant/hasENO is true.</param>
        /// <param name="languageElementId">For diagnostic messages.</param>
        public void AfterFunctionEnoLogic(IList<IPlusStatement> convertStatements, bool generateEN, bool generateENO, bool isENORelevant, int languageElementId)
        {
            // Call after the instruction itself; with pending output converts the instruction
            // result is folded into the ENO accumulator, using the same first/subsequent scheme as
            // the input converts.
            if (OutputConverts > 0)
            {
                m_hasEN = generateEN;
                m_hasENO = generateENO;

                if (m_hasENO)
                {
                    //set can-fail flag. if can-fail is set, overnext statements Eno-flags are accumulated.
                    if (m_EnoNF == null)
                    {
                        m_EnoNF = GetNF();
                    }

                    IInstructionGenerator instructionGenerator = CreateImplicitInstructionGenerator(languageElementId);

                    if (m_firstInputConvert)
                    {
                        //only AFTER instruction
                        m_firstInputConvert = false;

                        if (m_EnNF != null)
                        {
                            convertStatements.Add(instructionGenerator.Generates(PlusOperator.UNDN, m_EnoNF, m_EnNF));
                        }
                        else
                        {
                            convertStatements.Add(instructionGenerator.Generates(PlusOperator.SAVE, m_EnoNF));
                        }
                    }
                    else
                    {
                        if (m_EnNF != null)
                        {
                            convertStatements.Add(instructionGenerator.Generates(PlusOperator.AND_, m_EnoNF, m_EnoNF, m_EnNF));
                        }
                        else
                        {
                            GenerateAndStore(convertStatements, m_EnoNF, instructionGenerator);
                        }
                    }
                }
            }
            //no implicit convert had been performed
            else if ((generateENO && !m_firstInputConvert && m_EnoNF != null) & isENORelevant)
            {
                convertStatements.Add(CreateImplicitInstructionGenerator(languageElementId).Generates(PlusOperator.ld, m_EnoNF));
            }
        }

        /// <summary>
        /// Stores the so far accumulated ENO flag. The default methode uses the formular ENO = (first input convert NOT ENO] UND (accumulated ENO).
        /// Some instructions need another logic based on the method I_GET_ENO.
        /// </summary>
        /// <param name="convertStatements">Convert statements list to add the instructions.</param>
        /// <param name="flag">The flag to store the accumulated value in.</param>
        /// <param name="generator">Creation of DOL statements.</param>
        protected virtual void GenerateAndStore(IList<IPlusStatement> convertStatements, IIdent flag, IInstructionGenerator generator)
        {
            // Default: load the accumulated flag, then store the current result back into it;
            // overridden for instructions with other ENO rules.
            convertStatements.Add(generator.Generates(PlusOperator.ld, flag));
            convertStatements.Add(generator.Generates(PlusOperator.SAVE, flag));
        }

        private void GenImplictConvertCommon(IList<IPlusStatement> IPlusStatementList
                                , IReference srcReference, IReference destReference
                                , TypeClass srcType, TypeClass destTyp
                                , out IConvertInfo convertiblePair
                                , int languageElementId)
        {
            TypeClass sourceType = srcType;
            TypeClass destType = destTyp;
            IIdent source = srcReference.Operand;
            IIdent destination = destReference.Operand;
            var pairConverter = GetPairConverter(sourceType, destType);
            convertiblePair = pairConverter;

            // initialize before use statement. Takes always place for the first cat even if the TYPE or TYPE+STRING convert is without EN+ENO logic
            IPlusStatement beforeConvertStatement = null;

            // EN is saved into its own flag only once per instruction, before the first convert,
            // and only when both EN and ENO are generated.
            if (m_hasEN && m_firstInputConvert && m_EnNF == null && m_hasENO)
            {
                m_EnNF = GetNF();
                beforeConvertStatement = CreateImplicitInstructionGenerator(languageElementId).Generates(PlusOperator.SAVE, m_EnNF);
            }

            // The callback passed here adds no statements, so only the converter's own output is
            // used.
            var convertStatements = Convert(pairConverter, source, destination, languageElementId,
                new ConvertCallback((convertInfo, convertSource, convertDestination, convertStatement) => Enumerable.Empty<IPlusStatement>()));

            // add before convert statements
            if (beforeConvertStatement != null)
            {
                // The EN save must precede the convert statements so they read the original EN
                // value.
                convertStatements.Insert(0, beforeConvertStatement);    // add set EN flag
            }

            foreach (IPlusStatement ifStatement in convertStatements)  // add all generated statements to the main list.
            {
                IPlusStatementList.Add(ifStatement);
            }
        }
    }
}
