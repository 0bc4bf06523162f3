/*
 * Serves as the base for implicit conversion helpers that produce conversions as lists of
 * statements. NeedsConvert decides from the operand and the two type classes whether conversion
 * code is required, and it hands back the pair converter it looked up. Convert builds the
 * statement list from that converter, routing TOD pairs through a move followed by an optional
 * check. It then lets the subclass add ENO logic and appends statements from an optional callback.
 * EN/ENO state comes from the inherited m_hasEN, m_hasENO, m_disableENO and m_firstInputConvert
 * fields.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Dependency;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.PairConverters;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Pairs;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl {
    internal abstract class ListOrientedImplicitConvertHelper : ImplicitConvertHelper {
        public ListOrientedImplicitConvertHelper(IConvertHelperBaseDependency dependency) : base(dependency) {
        }

        /// <summary>
        /// Subclasses add ENO handling here. ConvertIndex points at the statement that performs the
        /// conversion, and the list is null when no pair converter existed.
        /// </summary>
        protected abstract void ConvertListEnoLogic(List<IPlusStatement> convertStatements, bool isCanFailConvert, int ConvertIndex, int languageElementId);

        /// <summary>
        /// pairCvtr is set on every path, even when the result is false. The method returns false
        /// for a castable constant, for a MoveCastPair, or when no pair exists but the types are
        /// castable, and true in every other case.
        /// </summary>
        protected bool NeedsConvert(IsCastableLanguageSpecificCallback isCastableLanguageSpecificCallback, IOperand leftOperand, TypeClass leftType, TypeClass rightType, out IConvertiblePair pairCvtr) {
            bool ret = true;

            pairCvtr = this.GetPairConverter(leftType, rightType);
            if(IsCastableConstant(isCastableLanguageSpecificCallback, leftOperand, rightType)) {
                ret = false;
            }
            else if(pairCvtr != null && pairCvtr is MoveCastPair) {
                ret = false;
            }
            else if(pairCvtr == null && this.IdentInfo.IsTypeCastable(leftType, rightType)) {
                ret = false;
            }
            return ret;
        }

        protected List<IPlusStatement> Convert(IConvertiblePair pairCvtr, IIdent leftIdent, IIdent rightIdent, int languageElementId, ConvertCallback convertCallback) {
            List<IPlusStatement> convertStatements = null;
            bool isCanFailConvert = pairCvtr != null && pairCvtr.CanFail();
            int convertIndex = 0;

            if(pairCvtr != null) {
                try {
                    if(pairCvtr is TODPair) {
                        TODPair todConvertPair = pairCvtr as TODPair;
                        convertStatements = this.ConvertTODPair(leftIdent, rightIdent, isCanFailConvert, todConvertPair, languageElementId);
                    }
                    else {
                        // This index selects which generated statement the ENO logic and the
                        // callback refer to: 1 for a guarded convert into a temporary, otherwise
                        // 0.
                        convertIndex = pairCvtr.IsGuardedConvert && this.IdentInfo.IsTemporaryIdent(rightIdent) ? 1 : 0;
                        // ENO code is requested only when the block has ENO, ENO is not disabled
                        // and the pair can fail.
                        convertStatements = pairCvtr.GenerateList(CreateImplicitInstructionGenerator(languageElementId), this.IdentManager, leftIdent, rightIdent, this.m_hasEN, this.m_hasENO && !this.m_disableENO && pairCvtr.CanFail());
                    }
                }
                catch(Exception ex) {
                    // The exception is written to the trace and rethrown unchanged, so callers
                    // still see the original failure.
                    Trace.WriteLine(ex.ToString());
                    throw;
                }
            }
            this.ConvertListEnoLogic(convertStatements, isCanFailConvert, convertIndex, languageElementId);
            if(convertCallback != null && convertStatements != null) {
                // The callback's statements go after all generated and ENO statements, and it
                // receives the statement at convertIndex as its reference.
                convertStatements.AddRange(convertCallback(pairCvtr, leftIdent, rightIdent, convertStatements[convertIndex]));
            }
            return convertStatements;
        }

        /// <summary>
        /// Returns the move, followed by the 24-hour check only when the conversion can fail and
        /// the block has ENO.
        /// </summary>
        private List<IPlusStatement> ConvertTODPair(IIdent leftIdent, IIdent rightIdent, bool isCanFailConvert, TODPair todPair, int languageElementId) {
            bool needsEnoLogicMove = isCanFailConvert && this.m_hasENO;
            List<IPlusStatement> pairStatements = new List<IPlusStatement>();
            IPlusStatement moveStatement = null;

            moveStatement = todPair.GenerateMove(CreateImplicitInstructionGenerator(languageElementId), this.IdentManager, leftIdent, rightIdent, this.m_hasEN, needsEnoLogicMove);
            pairStatements.Add(moveStatement);
            if(needsEnoLogicMove) {
                // This is true only for the first input conversion of a block without an EN input.
                bool isConvertSetupOutputFromENO = this.m_firstInputConvert && !this.m_hasEN;
                IPlusStatement checkStatement = todPair.Gen24hourCheck(CreateImplicitInstructionGenerator(languageElementId), this.IdentManager, rightIdent, isConvertSetupOutputFromENO);

                pairStatements.Add(checkStatement);
            }
            return pairStatements;
        }
    }
}
