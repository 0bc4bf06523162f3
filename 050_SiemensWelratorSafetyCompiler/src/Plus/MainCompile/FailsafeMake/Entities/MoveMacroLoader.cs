/*
 * Caches the macros that the instruction factory returns for move-related operations, so that each
 * kind of macro is fetched at most once per loader instance. Macros that need no type binding sit
 * in single fields, which are filled on first use with the null-coalescing operator.
 * Type-dependent macros sit in dictionaries keyed by operand type class, or by a type pair for the
 * Dcorr variant. Every factory call passes the coded tree's MacroTargetInformation, so each macro
 * returned matches that tree's target.
 */
#region Using

using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using TypeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;
using MacroLookupIds = Siemens.Welrator.Safety.Interface.CodeGeneration.MacroLookupIds;

#endregion

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    internal class MoveMacroLoader : IMoveMacroLoader
    {
        readonly ICodedTree m_CodedTree;
        readonly IInstructionFactory m_InstructionFactory;
        /// <summary>
        /// Null until LoadPlainMove runs; if the factory returns null, nothing is cached and the
        /// next call asks again. The next three fields work the same way.
        /// </summary>
        IFCompilerIntrinsicInstruction m_PlainMove;
        IFCompilerIntrinsicInstruction m_ReadFromFpiMacro;
        IFCompilerIntrinsicInstruction m_WriteToFpiMacro;
        IFCompilerIntrinsicInstruction m_ReadFromTwoDWordsMacro;
        /// <summary>
        /// The macro depends on both the Dcorr type and the variable type, so both form the key;
        /// cache hits depend on how TypeClassPair defines equality.
        /// </summary>
        readonly Dictionary<TypeClassPair, IFCompilerIntrinsicInstruction> m_CodedMovesWithDcorr;
        readonly Dictionary<TypeClass, IFCompilerIntrinsicInstruction> m_CodedMoves;
        readonly Dictionary<TypeClass, IFCompilerIntrinsicInstruction> m_CodedMovesWithNegBI;
        readonly Dictionary<TypeClass, IFCompilerIntrinsicInstruction> m_StdToFConverters;

        public MoveMacroLoader(ICodedTree codedTree, IInstructionFactory instructionFactory)
        {
            // Only the factory is null-checked; the coded tree is stored as given and first
            // dereferenced when a macro is loaded.
            if (instructionFactory == null)
                throw new ArgumentNullException("instructionFactory");

            this.m_CodedTree = codedTree;
            this.m_InstructionFactory = instructionFactory;

            this.m_CodedMoves = new Dictionary<TypeClass, IFCompilerIntrinsicInstruction>();
            this.m_CodedMovesWithNegBI = new Dictionary<TypeClass, IFCompilerIntrinsicInstruction>();
            this.m_StdToFConverters = new Dictionary<TypeClass, IFCompilerIntrinsicInstruction>();
            this.m_CodedMovesWithDcorr = new Dictionary<TypeClassPair, IFCompilerIntrinsicInstruction>();
        }

        public IFCompilerIntrinsicInstruction LoadPlainMove()
        {
            // Invalid in both type slots requests the type-independent plain standard move.
            return m_PlainMove
                   ?? (m_PlainMove =
                       m_InstructionFactory.GetMacroById(m_CodedTree.MacroTargetInformation, MacroLookupIds.T_Move_PlainSTD,
                                                    TypeClass.Invalid, TypeClass.Invalid));
        }

        public IFCompilerIntrinsicInstruction LoadCodedMove(TypeClass codedOperandType)
        {
            // Check-then-add caching: a null macro from the factory is stored too and returned on
            // later calls without asking the factory again.
            if(false == m_CodedMoves.ContainsKey(codedOperandType))
            {
                // The same type class fills both the source and target slots, because a coded move
                // keeps its operand type.
                var codedMoveMacro = m_InstructionFactory.GetMacroById(m_CodedTree.MacroTargetInformation, MacroLookupIds.T_Move, codedOperandType, codedOperandType);
                m_CodedMoves.Add(codedOperandType, codedMoveMacro);
            }

            return m_CodedMoves[codedOperandType];
        }

        public IFCompilerIntrinsicInstruction LoadCodedMoveWithNegBI(TypeClass codedOperandType)
        {
            if(false == m_CodedMovesWithNegBI.ContainsKey(codedOperandType))
            {
                // Same as LoadCodedMove, but it looks up the T_Move_NegBi variant and keeps it in
                // a separate cache, so both variants of one type can coexist.
                var codedMoveMacro = m_InstructionFactory.GetMacroById(m_CodedTree.MacroTargetInformation,
                    MacroLookupIds.T_Move_NegBi, codedOperandType, codedOperandType);
                m_CodedMovesWithNegBI.Add(codedOperandType, codedMoveMacro);
            }

            return m_CodedMovesWithNegBI[codedOperandType];
        }

        public IFCompilerIntrinsicInstruction LoadStdToFConverter(TypeClass plainOperandType)
        {
            if (!m_StdToFConverters.ContainsKey(plainOperandType))
            {
                // The plain operand type is passed as both the source and target type of the
                // convert macro, so each cache entry depends on one type only.
                var macro = m_InstructionFactory.GetConvertMacro(m_CodedTree.MacroTargetInformation, plainOperandType,
                                              plainOperandType);
                m_StdToFConverters.Add(plainOperandType, macro);
            }

            return m_StdToFConverters[plainOperandType];
        }

        public IFCompilerIntrinsicInstruction LoadCodedMoveWithDcorr(TypeClass dCorrType, TypeClass variableType)
        {
            var dcorrTypeVariableType = new TypeClassPair(dCorrType, variableType);
            if (!m_CodedMovesWithDcorr.ContainsKey(dcorrTypeVariableType))
            {
                var macroID = MacroLookupIds.T_Move_Cr_S_Static;
                // TimeOfDay_static is looked up as TimeOfDay_better, but the cache key keeps the
                // original type, so (TimeOfDay_static, X) and (TimeOfDay_better, X) become two
                // entries that may hold equal macros.
                var codedMoveMacro = m_InstructionFactory.GetMacroById(m_CodedTree.MacroTargetInformation, macroID,
                                                                       (dCorrType == TypeClass.TimeOfDay_static ? TypeClass.TimeOfDay_better : dCorrType), variableType );
                m_CodedMovesWithDcorr.Add(dcorrTypeVariableType, codedMoveMacro);
            }

            return m_CodedMovesWithDcorr[dcorrTypeVariableType];
        }

        public IFCompilerIntrinsicInstruction LoadWriteToFpiMacro()
        {
            return m_WriteToFpiMacro
                   ?? (m_WriteToFpiMacro =
                       m_InstructionFactory.GetMacroById(m_CodedTree.MacroTargetInformation,
                                                    MacroLookupIds.T_WriteToFPI_Const_Complex,
                                                    TypeClass.Invalid, TypeClass.Invalid));
        }

        public IFCompilerIntrinsicInstruction LoadReadFromFpiMacro()
        {
            return m_ReadFromFpiMacro
                   ?? (m_ReadFromFpiMacro =
                       m_InstructionFactory.GetMacroById(m_CodedTree.MacroTargetInformation,
                                                    MacroLookupIds.T_ReadFromFpi,
                                                    TypeClass.Invalid, TypeClass.Invalid));
        }

        public IFCompilerIntrinsicInstruction LoadReadFromTwoDWordsMacro()
        {
            // Unlike the other single-field macros, this lookup binds the type slots to Any and
            // VariantShort instead of Invalid.
            return m_ReadFromTwoDWordsMacro
                   ?? (m_ReadFromTwoDWordsMacro =
                       m_InstructionFactory.GetMacroById(m_CodedTree.MacroTargetInformation,
                                                    MacroLookupIds.T_Read_From_TwoDWords,
                                                    TypeClass.Any, TypeClass.VariantShort));
        }
    }
}
