using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Dependency;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.Compiler;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.FLDiagram.Compiler
{
    /// <summary>
    /// This helper class automatically insert convert statements for unmatched I/O type.
    /// </summary>
    internal class ICImplicitConvertHelper : ICImplicitConvertHelperBase
    {
        #region Protected Members

        /// <summary>
        /// This member is used to generate instruction compiler statements e.g.convert operation based on control operation specification.
        /// </summary>
        protected readonly IPlusStatementsGenerator m_PlusStatementsGenerator;

        #endregion Protected Members

        #region Public Constructors

        /// <summary>
        /// Create instance of ICImplicitConvertHelper.
        /// </summary>
        /// <param name="dependency">Including prerequisites to create type converter</param>
        /// <param name="plusStatementsGenerator">a generator 
        /// that is used to create instruction compiler statement object</param>
        public ICImplicitConvertHelper(IConvertHelperBaseDependency dependency,
                                       IPlusStatementsGenerator plusStatementsGenerator)
            : base(dependency)
        {
            // The generator is required because every emitted statement is created through it.
            if (plusStatementsGenerator == null)
            {
                throw new ArgumentNullException("plusStatementsGenerator");
            }

            m_PlusStatementsGenerator = plusStatementsGenerator;
        }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// Generate convert statement if input type and parameter type not match
        /// </summary>
        /// <param name="InstructionCompilerStatementList">use for add generated convert statement</param>
        /// <param name="generateEN">flag show if convert statement need EN check</param>
        /// <param name="enIdent">EN ident</param>
        /// <param name="generateENO">flag show if convert statement need generate ENO</param>
        /// <param name="enoIdent">ENO ident</param>
        /// <param name="srcRef">source reference</param>
        /// <param name="destRef">destination reference</param>
        /// <param name="compileType">the actual hw type (used for L type of STL)</param>
        /// <param name="convertInfo">convert info</param>
        /// <param name="languageElementId">LanguageElementId of enclosing FLD instruction.</param>
        public void GenerateImplicitInputConvert(IList<IInstructionCompilerStatement> InstructionCompilerStatementList,
            bool generateEN, IReference enIdent, bool generateENO, IReference enoIdent, IReference srcRef,
            IReference destRef, TypeClass compileType, out IConvertInfo convertInfo, int languageElementId)
        {
            // For inputs the source type comes from the operand and the target type from the
            // hardware compile type; the output variant swaps these.
            TypeClass srcTyp = CompilerUtility.BaseTypeFromIdentForInstructionCompiler(srcRef.Operand);
            TypeClass destTyp = HWOperandTypeMapping.HWTypeToBaseType(compileType);

            m_hasEN = generateEN;
            m_hasENO = generateENO;

            GenImplictConvertCommon(InstructionCompilerStatementList, srcRef,
                destRef, srcTyp, destTyp, out convertInfo, languageElementId);
        }

        /// <summary>
        /// Generate convert statement if output type and parameter type not match
        /// </summary>
        /// <param name="InstructionCompilerStatementList">use for add generated convert statement</param>
        /// <param name="generateEN">flag show if convert statement need EN check</param>
        /// <param name="enIdent">EN ident</param>
        /// <param name="generateENO">flag show if convert statement need generate ENO</param>
        /// <param name="enoIdent">ENO ident</param>
        /// <param name="srcRef">source reference</param>
        /// <param name="destRef">destination reference</param>
        /// <param name="compileType">the actual hw type (used for L type of STL)</param>
        /// <param name="convertInfo">convert info</param>
        /// <param name="languageElementId">LanguageElementId of enclosing FLD instruction.</param>
        public void GenerateImplicitOutputConvert(IList<IInstructionCompilerStatement> InstructionCompilerStatementList,
            bool generateEN, IReference enIdent, bool generateENO, IReference enoIdent, IReference srcRef,
            IReference destRef, TypeClass compileType, out IConvertInfo convertInfo, int languageElementId)
        {
            TypeClass srcTyp = HWOperandTypeMapping.HWTypeToBaseType(compileType);
            TypeClass destTyp = CompilerUtility.BaseTypeFromIdentForInstructionCompiler(destRef.Operand);

            m_hasEN = generateEN;
            m_hasENO = generateENO;

            // Each output convert decrements the counter, so the flag is true only on the call
            // that brings it to zero, i.e. the last output convert of the instruction.
            OutputConverts--;
            m_lastOutputConvert = OutputConverts == 0;

            GenImplictConvertCommon(InstructionCompilerStatementList, srcRef,
                destRef, srcTyp, destTyp, out convertInfo, languageElementId);
        }
        
        private void GenImplictConvertCommon(IList<IInstructionCompilerStatement> instructionCompilerStatementList,
            IReference srcReference, IReference destReference, TypeClass srcType, TypeClass destTyp,
            out IConvertInfo convertiblePair, int languageElementId)
        {
            var srcTypeClassification = srcType;
            var destTypeClassification = destTyp;
            var srcIdent = srcReference.Operand;
            var destIdent = destReference.Operand;

            // Check directly supported convert.
            var convertiblePairD = GetPairConverter(srcTypeClassification, destTypeClassification);
            convertiblePair = convertiblePairD;

            IPlusStatement enAndNfStatement = null;

            // The EN/NF assignment is emitted once: only when EN is requested, on the first input
            // convert, and while no NF has been taken yet; later converts reuse m_EnNF.
            if (m_hasEN && m_firstInputConvert && m_EnNF == null)
            {
                m_EnNF = GetNF();

                enAndNfStatement = CreateImplicitInstructionGenerator(languageElementId).Generates(
                    PlusOperator.AssignENStar, m_EnNF);
            }

            // If it is a convertable pair create (maybe multiple) instruction compiler statements.
            var plusStatementList = Convert(convertiblePairD, srcIdent, destIdent, languageElementId,
                (convertInfo, src, dest, ps) => { return Enumerable.Empty<IPlusStatement>(); });

            if (enAndNfStatement != null)
            {
                // The EN assignment goes to index 0 so it precedes every convert statement that
                // may depend on m_EnNF.
                plusStatementList.Insert(0, enAndNfStatement);
            }

            foreach (var ps in plusStatementList)
            {
                IReference destRef;
                if (ps.Operation == PlusOperator.AssignValue)
                {
                    // A constant assigned as a value gets a separate destination reference with
                    // debug requests cleared; other assignments keep the shared destination
                    // reference.
                    if (((IBaseStatement)ps).Operands[1].Operand is IConstant)
                    {
                        IReference newDestRef = CreateNewInstructionCompilerReference(destReference);
                        newDestRef.DebugRequest = DebugRequestFlags.none;

                        destRef = newDestRef;
                    }
                    else
                    {
                        destRef = destReference;
                    }
                }
                else
                {
                    destRef = destReference;
                }

                var icStatement = ICStatementFromPlusStatement(ps, srcReference, destRef);

                instructionCompilerStatementList.Add(icStatement);
            }
        }

        /// <summary>
        /// Create instruction compiler statement from plus statement.
        /// </summary>
        /// <param name="ps">The corresponding plus statement.</param>
        /// <param name="srcReference">reference used as src</param>
        /// <param name="destReference">The reference used as destination.</param>
        /// <returns> return the instruction compiler statement.</returns>
        private IInstructionCompilerStatement ICStatementFromPlusStatement(IPlusStatement ps,
            IReference srcReference, IReference destReference)
        {
            // Create instruction compiler statement.
            var icStatement = m_PlusStatementsGenerator.CreateInstructionCompilerStatement(ps.Operation);

            // Set execution condition.
            icStatement.Cond = ps.Cond;
            icStatement.Condition = ((IBaseStatement)ps).StatementCondition;
            icStatement.Eno = ps.Eno;

            icStatement.Types = ps.Types;

            // Add operands; operands matching the destination or source operand
            // are replaced by the actual destination or source reference.
            foreach (IReference reference in (((IBaseStatement)ps).Operands))
            {
                // Operands are matched by identity of the operand object, and the destination is
                // checked first, so if source and destination share an operand the destination
                // reference wins.
                if (reference.Operand == destReference.Operand)
                {
                    icStatement.AddReference(destReference);
                }
                else if (reference.Operand == srcReference.Operand)
                {
                    icStatement.AddReference(srcReference);
                }
                else
                {
                    icStatement.AddReference(reference);
                }
            }

            //Set Lifetime Used information to false.
            if (ps.LifetimeStarts != null)
            {
                // Idents whose lifetime starts at this statement are marked unused.
                foreach (IIdent ident in ps.LifetimeStarts)
                {
                    ident.Used = false;
                }
            }

            return icStatement;
        }
        #endregion Public Methods
    }
}
