using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus.Internal.Implementation;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.Internal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary>
    /// Base class to allow access to PEEK (_BYTE, _WORD, _DWORD) andto POKE (_BYTE, _WORD, _DWORD) instructions
    /// </summary>
    internal abstract class PeekPokeBase : BaseInstruction
    {
    
        /// <summary>
        /// These constant references are created lazily on first use and then reused, so each
        /// instance emits each constant only once.
        /// </summary>
        private IReference m_irC0 = null;
        private IReference m_irC1 = null;
        private IReference m_irC7 = null;

        /// <summary>
        /// A 0 constant.
        /// </summary>
        public IReference IrC0
        {
            get 
            {
                if (m_irC0 == null)
                {
                    IIdent identC0 = CreateTempConstantForNumber(0, TypeClass.UINT);
                    m_irC0 = new InstructionCompilerReference(0, identC0);
                }
                return m_irC0;
            }
        }
        
        /// <summary>
        ///  A 1 constant.
        /// </summary>
        protected IReference IrC1
        {
            get
            {
                if (m_irC1 == null)
                {
                    IIdent identC1 = CreateTempConstantForNumber(1, TypeClass.UINT);
                    m_irC1 = new InstructionCompilerReference(0, identC1);
                }
                return m_irC1;
            }
        }
        
        /// <summary>
        /// A 7 constant.
        /// </summary>
        public IReference IrC7
        {
            get
            {
                if (m_irC7 == null)
                {
                    IIdent identC7 = CreateTempConstantForNumber(7, TypeClass.UINT);
                    m_irC7 = new InstructionCompilerReference(0, identC7);
                }
                return m_irC7;
            }
        }
   
        /// <summary>
        /// IrB1 and IrB2 are separate BOOL temps. Both are requested with uid 0, and the range
        /// check uses both as flags.
        /// </summary>
        private IReference m_irB1 = null;
        /// <summary>
        /// Temp Bool.
        /// </summary>
        public IReference IrB1 
        {
            get 
            {
                if (m_irB1 == null)
                {
                    m_irB1 = CompilerTempIdentProvider.GetNativeRef(0, TypeClass.BOOL);
                }
                return m_irB1;
            }
        }

        private IReference m_irB2 = null;
        /// <summary>
        /// Temp Bool.
        /// </summary>
        public IReference IrB2
        {
            get 
            {
                if (m_irB2 == null)
                {
                    m_irB2 = CompilerTempIdentProvider.GetNativeRef(0, TypeClass.BOOL);
                }
                return m_irB2;
            }
        }

        
        internal PeekPokeBase( BaseInstructionDependency dependency )
            : base( dependency )
        {
        }
        
        /// <summary>
        /// checks the Template Type and set the return type
        /// and sets the Invalid Operand Exception 
        /// </summary>
        /// <param name="paramAssociatedWithType">associated Instruction Template Parameter</param>
        /// <returns>typeclass</returns>
        protected TypeClass CheckTemplatesAndReturnRetValType( string paramAssociatedWithType )
        {
            string tmplType = GetTemplateTypeName( paramAssociatedWithType ); 
            // The template count must be 1 or 2, and the named template must map to an operand
            // type; otherwise InvalidOperationException is thrown.
            if( InstructionTemplates.TemplateValueCount == 0 ||
                InstructionTemplates.TemplateValueCount > 2 ||
                tmplType == null ||
                !InstructionTemplates.OperandTypeDict.ContainsKey( tmplType ) )
            {
                throw new System.InvalidOperationException( "Incorrect template parameters" );
            }

            string dbNumTmplType = "dbNumber";
            string tempDBnumType = GetTemplateTypeName( dbNumTmplType );

            // A dbNumber template is optional; when present, it must also map to a known operand
            // type.
            if (tempDBnumType != null)
            {
                // Condition Value(dbnumber -> null) and dbnumber is not null is true, when template methods are used
                // Template methods are used, when instruction is used inside FC/FB

                if ( !InstructionTemplates.OperandTypeDict.ContainsKey( tempDBnumType ) )
                {
                    throw new System.InvalidOperationException( "Incorrect template parameters" );
                }
            }

            // Indexing cannot fail here, because the presence of the key was checked above.
            TypeClass retValTmp = InstructionTemplates.OperandTypeDict[ tmplType ];
            return retValTmp;
        }
    
        /// <summary>
        /// Common Range Check for PEEK and POKE Instructions
        /// </summary>
        /// <param name="instructionCompilerStatementList"></param>
        /// <param name="byteoffset"></param>
        /// <param name="area"></param>
        /// <param name="dbnumber"></param>
        /// <param name="firstStatement"></param>
        /// <param name="peripheryRange"></param>
        /// <param name="peripheryAllowed"></param>
        /// <param name="tmpOffsetResult"></param>
        protected IReference CommonRangeCheck(IList<IInstructionCompilerStatement> instructionCompilerStatementList,
            IReference byteoffset, IReference area, IReference dbnumber, bool firstStatement, OperandRange peripheryRange, bool peripheryAllowed,
            out IReference tmpOffsetResult)
        {
            // The offset result gets its own DINT temp, so the sum below cannot overflow a
            // narrower source type.
            tmpOffsetResult = CompilerTempIdentProvider.GetNativeRef(byteoffset.UId, TypeClass.DINT);

            TypeClass dbNumberType = CompilerUtility.BaseTypeFromIdentForInstructionCompiler(dbnumber.Operand);
            // The upper bound 65535 is made twice: once in the db number's own type for its range
            // check, and once as DINT for the offset addition.
            IIdent identC65535 = CreateTempConstantForNumber(65535, dbNumberType);
            IReference irC65535dbnumbertype = new InstructionCompilerReference(dbnumber.UId, identC65535);

            IIdent identC65535_DINT = CreateTempConstantForNumber(65535, TypeClass.DINT);
            IReference irC65535_DINT = new InstructionCompilerReference(byteoffset.UId, identC65535_DINT); 

            IInstructionCompilerStatement icsAdd = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ADD);
            icsAdd.Types = new TypeClass[] { TypeClass.DINT};
            icsAdd.AddReference(tmpOffsetResult);
            icsAdd.AddReference(byteoffset);
            icsAdd.AddReference(irC65535_DINT);
            instructionCompilerStatementList.Add(icsAdd);

            IInstructionCompilerStatement icsCLR = null;
            // When EN is generated, or this is not the first statement, IrB1 starts cleared.
            // Otherwise EN was not materialized and IrB1 is set instead.
            if (GenerateEn || !firstStatement)
            {
            	icsCLR = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CLR);
                icsCLR.AddReference(IrB1);
                instructionCompilerStatementList.Add(icsCLR);
            }
            else
            {
                // EN was not materialized
                icsCLR = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SET);
                icsCLR.AddReference(IrB1);
                instructionCompilerStatementList.Add(icsCLR);
            }
            //==============
            // if DEST_AREA == 132 then 
            //==============
            // extra ref of area with constant 132
            IReference area132 = new InstructionCompilerReference(area, false);
            IReference irC132 = new InstructionCompilerReference(area.UId, CreateTempConstantForNumber(132, TypeClass.AREA));
            
            // The first statement uses the CMP_EQ_I form; later ones use plain CMP_EQ because EN
            // already exists.
            if (firstStatement)
            {   // EN was materialized
                icsCLR = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CMP_EQ_I);
            }
            else
            {   // EN was materialized before and therefore OS operator is used
                icsCLR = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CMP_EQ);
            }
            icsCLR.Condition = Condition.EN;
            icsCLR.Types = new TypeClass[] { TypeClass.AREA };
            icsCLR.AddReference(area132);
            icsCLR.AddReference(irC132);
            instructionCompilerStatementList.Add(icsCLR);
       
            // check the range of the dbnumber (1 .. 65535)
            IReference irdbnumber = new InstructionCompilerReference(dbnumber, false);
            // The explicit 1..65535 range check is emitted only for constants or for db number
            // types wider than 16 bits. A 16-bit variable is not checked here.
            if (irdbnumber.Operand is IConstant || IdentInfo.BitLength(dbNumberType) > 16)
            {
                IInstructionCompilerStatement icsRangeDb = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.OUT_RANGE);
                icsRangeDb.Types = new TypeClass[] { dbNumberType };
                icsRangeDb.AddReference(IrC1);
                icsRangeDb.AddReference(irdbnumber);
                icsRangeDb.AddReference(irC65535dbnumbertype);
                instructionCompilerStatementList.Add(icsRangeDb);
            }

            // IrB1 is ORed into IrB2 after the area and db number checks.
            icsAdd = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.OR);
            icsAdd.AddReference(IrB2);
            icsAdd.AddReference(IrB1);
            instructionCompilerStatementList.Add(icsAdd);
            
            //==============
            // if DEST_AREA != 129 and DEST_AREA != 131 and DEST_AREA != 1 then
            //==============
            // extra refs of area with constants 129, 131 and either 1 or 2
            IReference irC129 = new InstructionCompilerReference(area.UId, CreateTempConstantForNumber(129, TypeClass.AREA));
            IReference irC131 = new InstructionCompilerReference(area.UId, CreateTempConstantForNumber(131, TypeClass.AREA));
            // OUT_RANGE with 129 and 131 as bounds flags any area outside that range.
            IInstructionCompilerStatement icsCMP_NE = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.OUT_RANGE);
            icsCMP_NE.Types = new TypeClass[] { TypeClass.AREA };
            icsCMP_NE.AddReference(irC129);
            icsCMP_NE.AddReference(area);
            icsCMP_NE.AddReference(irC131);
            instructionCompilerStatementList.Add(icsCMP_NE);

            if (peripheryAllowed)
            {
                long peripheryValue = (long) (OperandRange.PERIPHERYWHENREAD == peripheryRange ? 1 : 2);
                IReference irCPeriphery = new InstructionCompilerReference(area.UId, CreateTempConstantForNumber(peripheryValue, TypeClass.AREA));
                icsCMP_NE = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CMP_NE_I2I);
                icsCMP_NE.Condition = Condition.EN;
                icsCMP_NE.Types = new TypeClass[] { TypeClass.AREA };
                icsCMP_NE.AddReference(new InstructionCompilerReference(area, false));
                icsCMP_NE.AddReference(irCPeriphery);
                instructionCompilerStatementList.Add(icsCMP_NE);
            }

            // convert CMP_EQ to the unsigned type.
            TypeClass cmpType = IdentInfo.UnsignedTypeFromType(dbNumberType);
            IInstructionCompilerStatement icsCMP_EQ = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CMP_EQ);
            icsCMP_EQ.Condition = Condition.EN;
            icsCMP_EQ.Types = new TypeClass[] { cmpType };
            icsCMP_EQ.AddReference(dbnumber);
            icsCMP_EQ.AddReference(IrC0);
            instructionCompilerStatementList.Add(icsCMP_EQ);

            // IrB2 is negated last, after all checks. The returned IrB2 is what the caller tests
            // to raise the out-of-bounds error.
            icsAdd = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.NEG_BOOL);
            icsAdd.AddReference(IrB2);
            instructionCompilerStatementList.Add(icsAdd);

            // return the temporary variable that can be checked by the IF to generate the index out of bounds error.
            return IrB2;
        }

        /// <summary>
        /// Helper function to generate the JUMP_NIO for out of bounds handling.
        /// </summary>
        /// <param name="instructionCompilerStatementList"></param>
        /// <returns></returns>
        protected IReference GenJumpOnRangeError(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // A fresh label is created for the error jump; the caller must place it where
            // execution resumes.
            IReference irLabel = new InstructionCompilerReference(0, CompileUnit.Parent.IdentManager.IdentFactory.CreateIdent(null, null, OperandScope.Label) as ILabel);

            GenJumpToLabelOnRangeError(instructionCompilerStatementList, irLabel);
            return irLabel;
        }

        /// <summary>
        /// Helper function to generate the JUMP_NIO for out of bounds handling.
        /// </summary>
        /// <param name="instructionCompilerStatementList"></param>
        /// <param name="irLabel">Info about the Label</param>
        /// <returns></returns>
        protected void GenJumpToLabelOnRangeError(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference irLabel)
        {
            IInstructionCompilerStatement ics = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.JUMP_NIO);

            // Together, Negated and Cond make the jump conditional on the negated result.
            ics.Negated = true;
            ics.Cond = true;

            ics.AddReference(irLabel);
            instructionCompilerStatementList.Add(ics);
        }

        /// <summary>
        /// Convert DBNumber if needed.
        /// </summary>
        /// <param name="instructionCompilerStatementList"></param>
        /// <param name="dbnumber"></param>
        /// <returns></returns>
        protected IReference ConvertDBNumberIfNeeded(IList<IInstructionCompilerStatement> instructionCompilerStatementList,
            IReference dbnumber)
        {
            IReference ret = dbnumber;
            // If there is no ident defined for the argument, we need to
            // declare one of the required base type.
            TypeClass dbNumberType = CompilerUtility.BaseTypeFromIdentForInstructionCompiler(dbnumber.Operand);
            // Constants and 16-bit db numbers pass through unchanged. Any other variable width is
            // converted into a DWORD temp.
            if (!(dbnumber.Operand is IConstant) && IdentInfo.BitLength(dbNumberType) != 16)
            {
                ret = CompilerTempIdentProvider.GetNativeRef(dbnumber.UId, TypeClass.DWORD);
                GenerateConvert(instructionCompilerStatementList, TypeClass.DWORD, dbNumberType, ret, dbnumber, false, false);
                // The ENO of the generated conversion is switched off, so the conversion does not
                // affect the enable output.
                instructionCompilerStatementList[instructionCompilerStatementList.Count - 1].Eno = false;
            }

            return ret;
        }

        protected IReference ConvertDBNumberIfNeeded(IReference dbnumber)
        {
            // A data block operand is replaced by its block number as a DWORD constant. The
            // dependency on that number is logged first.
            if (dbnumber.Operand is IDBBlock)
            {
            	LogNumberBlockingIdent(dbnumber.Operand);
                IConstant newConst = CompilerTempIdentProvider.CreateTempConstant((ulong)(dbnumber.Operand as IDBBlock).Number, TypeClass.DWORD);
                return new InstructionCompilerReference(dbnumber.UId, newConst);
            }

            return dbnumber;
        }

        /// <summary>
        /// Convert Input if needed.
        /// </summary>
        /// <param name="instructionCompilerStatementList"></param>
        /// <param name="input"></param>
        /// <param name="desiredType"></param>
        protected IReference ConvertInputIfNeeded(IList<IInstructionCompilerStatement> instructionCompilerStatementList,
            IReference input, TypeClass desiredType)
        {
            IReference ret = input;
            // If there is no ident defined for the argument, we need to
            // declare one of the required base type.
            TypeClass inputType = CompilerUtility.BaseTypeFromIdentForInstructionCompiler(input.Operand);
            // A non-constant input whose bit width differs from the desired type is converted into
            // a temp of that type. Constants and inputs of equal width are returned as they are.
            if (!(input.Operand is IConstant) && IdentInfo.BitLength(inputType) != IdentInfo.BitLength(desiredType))
            {
                ret = CompilerTempIdentProvider.GetNativeRef(input.UId, desiredType);
                GenerateConvert(instructionCompilerStatementList, desiredType, inputType, ret, input, false, false);
                instructionCompilerStatementList[instructionCompilerStatementList.Count - 1].Eno = false;
            }

            return ret;
        }


        /// <summary>
        /// Process the grants for the Peek instructions.
        /// </summary>
        /// <param name="instructionCompilerStatementList"></param>
        /// <param name="operandType"></param>
        /// <param name="area"></param>
        /// <param name="dbnumber"></param>
        /// <param name="offset"></param>
        /// <param name="peripheryRange"></param>
        /// <param name="writeAccess"></param>
        /// <param name="peripheryAllowed"></param>
        /// <returns>IReference to the native structure pointing to the extended area info.</returns>
        protected IReference GetGrantedPtr(IList<IInstructionCompilerStatement> instructionCompilerStatementList,
            TypeClass operandType, IReference area, IReference dbnumber, IReference offset,
            OperandRange peripheryRange, bool writeAccess, bool peripheryAllowed)
        {
            // The db number and area arguments are passed in swapped order, because the internal
            // signature puts dbnumber before area.
            return GetGrantedPtrInternal(instructionCompilerStatementList, operandType, dbnumber, area,
                offset, null, null, peripheryRange, writeAccess, peripheryAllowed);
        }

        /// <summary>
        /// Process the grants for the Peek instructions.
        /// </summary>
        /// <param name="instructionCompilerStatementList"></param>
        /// <param name="operandType"></param>
        /// <param name="area"></param>
        /// <param name="dbnumber"></param>
        /// <param name="offset"></param>
        /// <param name="count"></param>
        /// <param name="peripheryRange"></param>
        /// <param name="writeAccess"></param>
        /// <param name="peripheryAllowed"></param>
        /// <returns>IReference to the native structure pointing to the extended area info.</returns>
        protected IReference GetGrantedPtrWithCount(IList<IInstructionCompilerStatement> instructionCompilerStatementList,
            TypeClass operandType, IReference area, IReference dbnumber, IReference offset, IReference count,
            OperandRange peripheryRange, bool writeAccess, bool peripheryAllowed)
        {
            return GetGrantedPtrInternal(instructionCompilerStatementList, operandType, dbnumber, area,
                offset, null, count, peripheryRange, writeAccess, peripheryAllowed);
        }

                /// <summary>
        /// Process the grants for the Peek instructions.
        /// </summary>
        /// <param name="instructionCompilerStatementList"></param>
        /// <param name="operandType"></param>
        /// <param name="area"></param>
        /// <param name="dbnumber"></param>
        /// <param name="offset"></param>
        /// <param name="bitoffset"></param>
        /// <param name="peripheryRange"></param>
        /// <param name="writeAccess"></param>
        /// <param name="peripheryAllowed"></param>
        /// <returns>IReference to the native structure pointing to the extended area info.</returns>
        protected IReference GetGrantedPtrBitOffset(IList<IInstructionCompilerStatement> instructionCompilerStatementList,
            TypeClass operandType, IReference area, IReference dbnumber, IReference offset, IReference bitoffset,
            OperandRange peripheryRange, bool writeAccess, bool peripheryAllowed)
        {
            return GetGrantedPtrInternal(instructionCompilerStatementList, operandType, dbnumber, area,
                offset, bitoffset, null, peripheryRange, writeAccess, peripheryAllowed);
        }
       
        /// <summary>
        /// Process the grants for the Peek instructions.
        /// </summary>
        /// <param name="instructionCompilerStatementList"></param>
        /// <param name="operandType"></param>
        /// <param name="dbnumber"></param>
        /// <param name="area"></param>
        /// <param name="offset"></param>
        /// <param name="bitOffset"></param>
        /// <param name="count"></param>
        /// <param name="peripheryRange"></param>
        /// <param name="writeAccess"></param>
        /// <param name="peripheryAllowed"></param>
        /// <returns>IReference to the native structure pointing to the extended area info.</returns>
        private IReference GetGrantedPtrInternal(IList<IInstructionCompilerStatement> instructionCompilerStatementList,
            TypeClass operandType, IReference dbnumber, IReference area, IReference offset,
            IReference bitOffset, IReference count, OperandRange peripheryRange, bool writeAccess, bool peripheryAllowed)
        {
            // Whole bytes of the operand type; a BOOL has fewer than 8 bits and gives 0, so it is
            // raised to 1 below. For example, a 32-bit type gives 4 and a 16-bit type gives 2.
            long byteLength = IdentInfo.BitLength(operandType) / 8;
            // Done for bool type Only
            if (byteLength == 0)
            {
                byteLength ++;  // temporary
            }

            IReference irC = null;
            IReference irPointer = CompilerTempIdentProvider.GetTempPtrRef(0, OperandScope.STACK);
            IReference ptrDbNumToUse = ConvertDBNumberIfNeeded(instructionCompilerStatementList, dbnumber);
            IInstructionCompilerStatement icsGrant = null;

            // In case of NT, we do not want to know the grant alemgth. In case of FL we have to check it.
            PlusOperator grantOp = PlusOperator.RTOR_FL;

            //==============
            // GRANT six_bytes, handle_ptr5 dbnumber, DEST_AREA, TMP_OFFSET;
            //==============
            if (count == null)
            {
                // All native implementations expect the number of bytes to grant
                irC = new InstructionCompilerReference(0, CreateTempConstantForNumber(byteLength, TypeClass.UINT));
                // Without a count the length is the fixed operand size, so the grant is emitted as
                // RTOR_NT; with a count the RTOR_FL form set above stays in force.
                grantOp = PlusOperator.RTOR_NT;     // Grant No Test
            }
            else if (1 == byteLength)
            {
                // For single-byte operands the count already equals the number of bytes, so it is
                // passed through without a multiply.
                irC = count;
            }
            else
            {
                IIdent identC8 = CreateTempConstantForNumber(byteLength, TypeClass.UDINT);
                IReference irC8 = new InstructionCompilerReference(count.UId, identC8);
                irC = CompilerTempIdentProvider.GetNativeRef(count.UId, TypeClass.UDINT);

                // The grant length is count times operand size in UDINT. For example, a count of
                // 10 with a 4-byte type gives 40 bytes.
                IInstructionCompilerStatement mulComp = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MUL);
                mulComp.Types = new TypeClass[] { TypeClass.UDINT};
                mulComp.AddReference(irC);
                mulComp.AddReference(irC8);
                mulComp.AddReference(count);
                instructionCompilerStatementList.Add(mulComp);
            }

            // Operand order differs by grant operator, so the emitted sequence depends on grantOp;
            // GenGrant keeps both orders in one place.
            icsGrant = GenGrant(instructionCompilerStatementList, area, offset, writeAccess, irC, irPointer, ptrDbNumToUse, grantOp);

            //==============
            // TAR1         P##handle_ptr5;
            //==============
            icsGrant = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.TAR_NT);
            icsGrant.AddReference(irPointer);
            instructionCompilerStatementList.Add(icsGrant);
            
            // This adds a second compare under EN against the periphery area code. The value is 1
            // when peripheryRange is PERIPHERYWHENREAD and 2 otherwise, the same choice as in
            // CommonRangeCheck.
            if (peripheryAllowed)
            {
                long peripheryValue = (long)(OperandRange.PERIPHERYWHENREAD == peripheryRange ? 1 : 2);
                IReference irCPeriphery = new InstructionCompilerReference(area.UId, CreateTempConstantForNumber(peripheryValue, TypeClass.AREA));
    
                //==============
                // if  DEST_AREA != (PW=1|PWW=2) then
                //==============
                icsGrant = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CMP_NE_I2I);
                icsGrant.Condition = Condition.EN;
                icsGrant.Types = new TypeClass[] {TypeClass.AREA};
                icsGrant.AddReference(new InstructionCompilerReference(area, false));
                icsGrant.AddReference(irCPeriphery);
                instructionCompilerStatementList.Add(icsGrant);
            }
    
            bool temporary = false;
    
            INativeIdent indirectIdent;
            // Without a bit offset, the indirect ident is built on the pointer at bit 0. With one,
            // the bit offset is read as a native ident, so it must be given as an INativeIdent.
            if (bitOffset == null)
            {
                indirectIdent = (CompileUnit.Parent.IdentManager.IdentFactory as INativeIdentFactory).CreateNativeIndirect(irPointer.Operand.RefId, 0, temporary, false);
            }
            else
            {
                INativeIdent bitOffsetIdent = bitOffset.Operand as INativeIdent;
                indirectIdent = (CompileUnit.Parent.IdentManager.IdentFactory as INativeIdentFactory).CreateNativeIndirect(
                    irPointer.Operand.RefId, bitOffsetIdent.Location, bitOffsetIdent.Scope, (int)bitOffsetIdent.Number, temporary, false);
            }
            // The indirect ident is registered with the temp provider so it is freed together with
            // the other temporaries.
            CompilerTempIdentProvider.AddIdentToBeFreed(indirectIdent);
            IReference irIndirectRef = new InstructionCompilerReference(0, indirectIdent);
            return irIndirectRef;
        }
        
        /// <summary>
        /// Generates the grant statement.
        /// </summary>
        /// <param name="instructionCompilerStatementList"></param>
        /// <param name="area"></param>
        /// <param name="offset"></param>
        /// <param name="writeAccess"></param>
        /// <param name="grantlen"></param>
        /// <param name="ptr"></param>
        /// <param name="dbNumToUse"></param>
        /// <param name="grantOp"></param>
        /// <returns>The generated grant statement.</returns>
        private IInstructionCompilerStatement GenGrant(IList<IInstructionCompilerStatement> instructionCompilerStatementList,
            IReference area,
            IReference offset,
            bool writeAccess,
            IReference grantlen,
            IReference ptr,
            IReference dbNumToUse,
            PlusOperator grantOp)
        {
            IInstructionCompilerStatement icsGrant = PlusStatementsGenerator.CreateInstructionCompilerStatement(grantOp);
            icsGrant.Write = writeAccess;
            // RTOR_FL takes the length last; every other grant operator takes it first.
            if (grantOp.CompareTo(PlusOperator.RTOR_FL) == 0)
            {
                icsGrant.AddReference(ptr);
                icsGrant.AddReference(dbNumToUse);
                icsGrant.AddReference(area);
                icsGrant.AddReference(offset);
                icsGrant.AddReference(grantlen);
            }
            else
            {
                icsGrant.AddReference(grantlen);
                icsGrant.AddReference(ptr);
                icsGrant.AddReference(dbNumToUse);
                icsGrant.AddReference(area);
                icsGrant.AddReference(offset);
            }
            instructionCompilerStatementList.Add(icsGrant);
            return icsGrant;
        }
        
        /// <summary>
        /// Common ByteOffset to shift
        /// </summary>
        /// <param name="instructionCompilerStatementList"></param>
        /// <param name="byteoffset"></param>
        /// <returns></returns>
        protected IReference CommonByteOffsetGenerate(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference byteoffset )
        {
            // 
            // L P##BYTEOFFSET;
            // SHR_I 3;
            // T DEST_OFFS1;
            // 
            
            IReference irOffsetResult = CompilerTempIdentProvider.GetNativeRef(byteoffset.UId, TypeClass.WORD);
            // Shifting right by 3 divides by 8. For example, an offset of 80 gives 10.
            IReference irC3 = new InstructionCompilerReference(byteoffset.UId, CreateTempConstantForNumber(3, TypeClass.AREA));
            IInstructionCompilerStatement icsShr_i = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SHR_I);
            icsShr_i.Types = new TypeClass[] { TypeClass.DINT, TypeClass.AREA};
            icsShr_i.AddReference(irOffsetResult);
            icsShr_i.AddReference(byteoffset);
            icsShr_i.AddReference(irC3);
            instructionCompilerStatementList.Add(icsShr_i);
            return irOffsetResult;
        }

        
    }
}
