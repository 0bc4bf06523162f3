/*
 * Generates the implicit type-conversion statements placed around a block call's input and output
 * parameters, and keeps one shared ENO flag for them. Call SetEnEno before any conversion, because
 * m_hasENO decides whether a flag is ever allocated. Then ConvertInIfNeeded and ConvertOutIfNeeded
 * run per parameter, each returning null when nothing is generated. ConvertListEnoLogic overrides
 * the base's per-statement ENO hook and folds every can-fail conversion into m_EnoNF. The
 * m_firstInputConvert and m_firstOutputConvert flags make the first contributor start the flag and
 * later ones AND into it. FinalizeCall runs last and emits the assignment of the accumulated flag.
 */
namespace Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl
{
	using System;
	using System.Collections.Generic;
	using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
	using Siemens.Welrator.Lang.CrossReference.DOLExternal;
	using Siemens.Welrator.Lang.FLDiagram.Compiler.Exceptions;
	using Siemens.Welrator.Lang.FLDiagram.Compiler.Exceptions.ExceptionsWithIdentHint;
	using Siemens.Welrator.Lang.FLDiagram.Compiler.Exceptions.ConvertExceptions;
	using Siemens.Welrator.Lang.FLDiagram.Compiler.Exceptions.MC7Exceptions;
	using Siemens.Welrator.Lang.FLDiagram.Compiler.Exceptions.MiscExceptions;
	using Siemens.Welrator.Lang.FLDiagram.Compiler.GenerateCode.Common.FBHandling.TextBlocks;
	using Siemens.Welrator.Lang.FLDiagram.Compiler.TextBlocks;
	using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Dependency;
	using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.PairConverters;
	using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
	using Siemens.Welrator.Lang.IdentHandling.CommonIdent;
	using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
	using Siemens.Welrator.Lang.Platform.DOLExternal;
	using Siemens.Welrator.Lang.SwTarget;
	using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
	using Siemens.Welrator.Lang.Types.External;
	using Siemens.Welrator.Lang.BlockLogic.DOLExternal.IncludeInterfaces.Plus;
    using Siemens.Welrator.Lang.BlockLogic.DOLExternal.Statement;
    using Siemens.Welrator.Lang.IdentHandling.LADIdentHandling.SetupBlockInterface;
	using Siemens.Welrator.Lang.CLConnection;
    using Siemens.Welrator.Lang.TextLad.DOLExternal.ConstAbstractSyntaxTree;
    using System.Linq;
    using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
	/// <summary>
	/// Call-expansion variant of the list-oriented helper: EN never conditions the conversion
	/// statements here, and ENO is collected into one NF ident that lives across all parameters of
	/// the call.
	/// </summary>
	internal class CallExpandImplicitConvertHelper : ListOrientedImplicitConvertHelper, ICallExpandImplicitConvertHelper
	{
		public CallExpandImplicitConvertHelper(IConvertHelperBaseDependency dependency) : base(dependency) { }
		
		
		#region ICallExpandImplicitConvertHelper Members
		
		/// <summary>
		/// Returns null when no conversion ever allocated an ENO flag, so the caller must tolerate
		/// a missing final statement.
		/// </summary>
		IPlusStatement ICallExpandImplicitConvertHelper.FinalizeCall(int languageElementId)
		{
            IPlusStatement res = null;

			if (m_EnoNF != null)
			{
                res = CreateImplicitInstructionGenerator(languageElementId).Generates(PlusOperator.ASSIGN, m_EnoNF);
			}
			return res;
		}
		
		/// <summary>
		/// True until the first output conversion that needs a converter has emitted its ENO/EN
		/// preparation statements; after that, later output conversions skip that preparation.
		/// </summary>
		protected bool m_firstOutputConvert = true; 
		
		void ICallExpandImplicitConvertHelper.SetEnEno(bool hasEn, bool hasEno)
		{
			// m_hasEN is forced to false regardless of hasEn, so every Cond set from it in this
			// class ends up false.
			m_hasEN = false; //no cond
			m_hasENO = hasEno;
		}
		
		/// <summary>
		/// Produces statements that bring an actual input into the parameter's desired type,
		/// possibly in two stages: first unpack a char-in-string or rewrite a string/WString
		/// operand into a temp, then type-convert that temp into newParam. newParam is created on
		/// demand and handed back through the ref.
		/// </summary>
		List<IPlusStatement> ICallExpandImplicitConvertHelper.ConvertInIfNeeded(IIdent input, TypeClass inputType, TypeClass desiredType, ref IIdent newParam, ConvertCallback convertCallback, int languageElementId)
		{
			IIdent newInputIdent = input;
            IOperand inOp = input as IOperand;
			List<IPlusStatement> convertStatements = new List<IPlusStatement>();
			if (IdentInfo.IsCharInString(input)) //in case of input char of string we have to convert hidden to real bytevalue first
			{
				ConvertiblePair convert = new SGetCharInStringPair(ConvertiblePairDependency, inputType, inputType);
				IIdent temp = newParam;
				// A fresh temp is taken when a second conversion will follow, so newParam stays
				// free to receive the final value. Example: a Char inside a String passed to an
				// Int parameter is first extracted into a Char temp, then converted from that temp
				// into newParam.
				if ((inOp != null && inputType != desiredType) || newParam == null)
				{
					temp = GetTemp(inputType);
				}
	            List<IPlusStatement> generatedListAssigns = Convert(convert, input, temp, languageElementId, convertCallback);
				newInputIdent = temp;
				convertStatements.AddRange(generatedListAssigns);
				// The extraction counts as an operation on the ENO chain, so the ENO is stored and
				// EN restored before any later statement.
				StoreEnoRestoreEn(true, languageElementId);
			}
            else if ((inOp != null && inputType == desiredType) && (desiredType == TypeClass.WString || desiredType == TypeClass.String))
            {
                // Input and desired type are both String or both WString here, so the check below
                // only takes a temp when newParam is null; otherwise the rewrite writes straight
                // into the caller's parameter.
                TypeClass hiddenType = inOp.Type.TypeClass;
                ConvertiblePair convert = new WStringStringPair(ConvertiblePairDependency, inputType, inputType);
                IIdent temp = newParam;
                if ((inOp != null && inputType != desiredType) || newParam == null)
                {
                    temp = GetTemp(inputType);
                }
                List<IPlusStatement> generatedListAssigns = Convert(convert, input, temp, languageElementId, convertCallback);
                newInputIdent = temp;
                convertStatements.AddRange(generatedListAssigns);
                StoreEnoRestoreEn(true, languageElementId);
            }
			// Runs after the pre-step, so it converts from newInputIdent (the temp, if one was
			// made) rather than from the raw input.
			if (inOp != null && inputType != desiredType)
			{
				TypeClass fromType = inputType;
				TypeClass toType =  desiredType;
				IConvertiblePair convertToUse;
                if (NeedsConvert(this.m_IsCastableLanguageSpecificCallback, inOp, fromType, toType, out convertToUse))
				{
					if (newParam == null)
					{
						newParam = GetTemp(desiredType);
					}
					IIdent convertInputIdent = newInputIdent;
					IIdent convertOutputIdent = newParam;

                    List<IPlusStatement> convert1Statements = Convert(convertToUse, convertInputIdent, convertOutputIdent, languageElementId, convertCallback);
					convertStatements.AddRange(convert1Statements);
				}
			}
			// An empty list is mapped to null, which tells the caller no conversion statements are
			// needed.
			if (convertStatements.Count > 0) return convertStatements; //more than just assign
			return null;
		}

        /// <summary>
        /// Mirror of the input path: the callee writes into newParam in the desired type, and the
        /// generated statements move that value back into the actual output. For a char-in-string
        /// output this goes through an optional temp and a final set-char step.
        /// </summary>
        List<IPlusStatement> ICallExpandImplicitConvertHelper.ConvertOutIfNeeded(IIdent output, TypeClass outputType, TypeClass desiredType, ref IIdent newParam, ConvertCallback convertCallback, int languageElementId)
		{
            List<IPlusStatement> convertStatements = new List<IPlusStatement>();
            bool needsToConvert = false;
            // A char-in-string output can't be converted into directly; it needs a temp plus a
            // write-back at the end.
            bool needsTempVar = true && IdentInfo.IsCharInString(output);
            bool needsConvert = (outputType == desiredType) && (desiredType == TypeClass.WString || desiredType == TypeClass.String);
            IOperand methOutputIOperand = output as IOperand;
            TypeClass inConvertTypeClass = outputType;
            TypeClass outConvertTypeClass = desiredType;
            IConvertiblePair convertToUse = null ;
            if (methOutputIOperand != null && outputType != desiredType)
            {
                
                // The arguments are reversed compared with the input path (desired type first),
                // because the data flows from the parameter back into the output.
                needsToConvert = NeedsConvert(this.m_IsCastableLanguageSpecificCallback, methOutputIOperand, outConvertTypeClass, inConvertTypeClass, out convertToUse);
            }
            else if (needsConvert && methOutputIOperand != null)
            {
                needsToConvert = true;
                convertToUse = new WStringStringPair(ConvertiblePairDependency, outputType, desiredType);
            }
            IIdent tempOutIdent = output;
			// The temp is only needed when a converter runs. Without one, the write-back below
			// reads newParam directly.
			if (needsTempVar && needsToConvert)
			{
                tempOutIdent = this.GetTemp(outputType);
			}

			if ((methOutputIOperand != null && outputType != desiredType) || needsConvert)
			{
                if (needsToConvert && convertToUse != null)
                {
                    IPlusStatement clearEnoInstruction = null;
                    IPlusStatement clearEnInstruction = null;
                    //begin : Convert hiddentype on string-type => store ENOs
                    if (m_firstOutputConvert)
                    {
                        IInstructionGenerator plusStatementGenerator = this.CreateImplicitInstructionGenerator(languageElementId);
                        // True only when no ENO or EN flag exists yet and the chosen converter can
                        // fail, i.e. the conversion itself must start the ENO flag.
                        bool needENOFromConvert = (m_EnoNF == null) && (m_EnNF == null) && convertToUse.CanFail();

                        // With both flags present, the existing ENO is ANDed with EN; with only
                        // ENO it is ANDed with its own check; a new flag is allocated only when
                        // none exists and the block has ENO.
                        if ((m_EnoNF != null) && m_EnNF != null)
                        {
                            if (needENOFromConvert)
                            {
                                clearEnoInstruction = plusStatementGenerator.Generates(PlusOperator.SET_OR_RESET_NF, m_EnoNF, m_EnNF);
                            }
                            else
                            {
                                clearEnoInstruction = plusStatementGenerator.Generates(PlusOperator.AND_NF, m_EnoNF, m_EnoNF, m_EnNF);
                            }
                        }
                        else
                        {
                            if (m_EnoNF != null)
                            {
                                if (needENOFromConvert)
                                {
                                    clearEnoInstruction = plusStatementGenerator.Generates(PlusOperator.SET_NF, m_EnoNF);
                                }
                                else
                                {
                                    clearEnoInstruction = plusStatementGenerator.Generates(PlusOperator.AND_CHECK_NF, m_EnoNF, m_EnoNF);
                                }
                            }
                            else if (needENOFromConvert && m_hasENO)
                            { 
                                m_EnoNF = this.GetNF();
                                clearEnoInstruction = plusStatementGenerator.Generates(PlusOperator.SET_NF, m_EnoNF);
                                // Clearing the input flag makes later ConvertListEnoLogic calls
                                // AND into this freshly set flag instead of initialising it again.
                                m_firstInputConvert = false;
                            }
                            if (m_EnNF != null)
                            {
                                // With EN known but no ENO flag to combine into, EN is reset
                                // before the output conversion.
                                clearEnInstruction = plusStatementGenerator.Generates(PlusOperator.RESET_NF, m_EnNF);
                            }
                        }
                        this.m_firstOutputConvert = false;
                    }
                    //end : Convert hiddentype on string-type => store ENOs

                    if (newParam == null)
                    {
                        newParam = this.GetTemp(desiredType);
                    }
                    IIdent convertInputIdent = newParam;
                    IIdent convertOutputIdent = tempOutIdent;
                    if (convertToUse is SSetPair)
                    {
                        // SSetPair targets get a length-set instruction first; it is unconditional
                        // with respect to ENO (Eno false) and is added ahead of the conversion
                        // statements.
                        IPlusStatement clearLenInstr = (convertToUse as SSetPair).GenerateSetLenToOne(this, m_CompilerTempIdentProvider, convertOutputIdent, languageElementId);
                        clearLenInstr.Cond = m_hasEN ;
                        clearLenInstr.Eno = false;
                        convertStatements.Add(clearLenInstr);
                    }

                    // The conversion runs from newParam into the output or its temp, the reverse
                    // of the input direction.
                    List<IPlusStatement> convert1Statements = Convert(convertToUse, convertInputIdent, convertOutputIdent, languageElementId, convertCallback);
                    //add enos
                    if (convert1Statements != null)
                    {
                        if (clearEnInstruction != null)
                        {
                            convert1Statements.Insert(0, clearEnInstruction);
                        }
                        if (clearEnoInstruction != null)
                        {
                            // Both inserts go to index 0, so the final order is the ENO
                            // preparation, then the EN reset, then the conversion statements, all
                            // after any length-set instruction.
                            convert1Statements.Insert(0, clearEnoInstruction);
                        }
                    }
                    convertStatements.AddRange(convert1Statements);
                }
            }
            if (needsTempVar)
            {
                //convert back setchar => convert in posinstring on original ident
            	ConvertiblePair convertBack = new SSetCharInStringPair(ConvertiblePairDependency, outputType, desiredType);
                // Reads the converted temp when a conversion happened; otherwise it reads the
                // callee's raw value from newParam.
                IIdent convertInputIdent = needsToConvert ? tempOutIdent : newParam;
                List<IPlusStatement> convert2Statements = Convert(convertBack, convertInputIdent, output, languageElementId, convertCallback);
				convertStatements.AddRange(convert2Statements);
				StoreEnoRestoreEn(true, languageElementId);
			}
			if (convertStatements.Count > 0) return convertStatements; //more than just assign
			return null;
		}
		
		#endregion
		
		#region former base members
		
		/// <summary>
		/// Called per converted statement. It sets Cond from m_hasEN, and for a can-fail conversion
		/// in a block with ENO it marks the statement as producing ENO and appends one statement
		/// that merges that result into m_EnoNF.
		/// </summary>
		protected override void ConvertListEnoLogic(List<IPlusStatement> convertStatements, bool isCanFailConvert, int ConvertIndex, int languageElementId)
		{
			//ENO is alwas independent from EN			
			convertStatements[ConvertIndex].Cond = m_hasEN;
			if (isCanFailConvert && m_hasENO)
			{
				// A NOP produces no status, so it is not flagged as an ENO source even though it
				// counts toward the total.
				convertStatements[ConvertIndex].Eno = !(convertStatements[ConvertIndex].Operation == PlusOperator.NOP);
				this.m_countOfGeneratedENOs++;
				// The flag is allocated lazily, so blocks with no can-fail conversion never get
				// one and FinalizeCall returns null for them.
				if (m_EnoNF == null)
				{
					m_EnoNF = this.GetNF();
				}
				//then also create assignment statements to store the ENO to ENO store
                IInstructionGenerator plusStatementGenerator = this.CreateImplicitInstructionGenerator(languageElementId);
				// The first contribution initialises the flag (combined with EN when an EN flag
				// exists); every later one ANDs into it, so a single failed conversion clears the
				// result. The merge statement is appended at the end of the list, not directly
				// after ConvertIndex.
				if (this.m_firstInputConvert)
				{ 
					m_firstInputConvert = false;
					if (m_EnNF != null)
					{
						convertStatements.Add(plusStatementGenerator.Generates(PlusOperator.SET_OR_RESET_NF, m_EnoNF, m_EnNF));
					}
					else
					{
						convertStatements.Add(plusStatementGenerator.Generates(PlusOperator.SET_NF, m_EnoNF));
					}
				}
				else
				{
					if (m_EnNF != null)
					{
						convertStatements.Add(plusStatementGenerator.Generates(PlusOperator.AND_NF, m_EnoNF, m_EnoNF, m_EnNF));
					}
					else
					{
						convertStatements.Add(plusStatementGenerator.Generates(PlusOperator.AND_CHECK_NF, m_EnoNF, m_EnoNF));
					}
				}
			}
		}
		#endregion
		
	}
}
