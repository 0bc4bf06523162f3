/*
 * Implements the code-generation, coded-tree-writing, block-cleaning and macro-information
 * interfaces on one object. Block writes and deletes each get a new writer from the
 * IFCodeGenerationBlFactory: a failsafe writer or a standard writer, chosen by the method. Tree
 * operations are handed to the injected ICodedTreeWriter, macros to the IMacroIntrinsicBuilder,
 * and ENO queries to the IMacroDescriptionLookupTable.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Macros;
using Siemens.Welrator.Safety.Compiler.Plus.Datas;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities;
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;
using Siemens.Welrator.Safety.Compiler.Interfaces.Feedback;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration
{
    /// <summary>
    /// One instance serves every interface listed below, so callers can cast between them.
    /// </summary>
    internal class CodeGeneratorImplementation
        : ICodeGenerator // Compiler interface
        , IMacroCodeGenerator // compile workflow addin interface
        , ICodedTreeWriter // Compiler interface
        , ICodeBlockCleaner // addin interface
        , IMacroInformationService // workflow addin interface
    {
        private readonly IFCodeGenerationBlFactory m_BlFactory;
        private readonly ICodedTreeWriter m_CodedTreeWriter;
        private readonly IMacroIntrinsicBuilder m_MacroIntrinsicBuilder;
        private readonly IMacroDescriptionLookupTable m_MacroDescriptionLookupTable;

        /// <summary>
        /// blFactory, qualifierIdentifierFactory and macroDescriptionLookupTable throw
        /// ArgumentNullException when null; codedTreeWriter and macroIntrinsicBuilder are stored as
        /// given.
        /// </summary>
        public CodeGeneratorImplementation(IFCodeGenerationBlFactory blFactory,
                                           IQualifierIdentifierFactory qualifierIdentifierFactory,
                                           ICodedTreeWriter codedTreeWriter,
                                           IMacroIntrinsicBuilder macroIntrinsicBuilder,
                                           IMacroDescriptionLookupTable macroDescriptionLookupTable)
        {
            if (blFactory == null) { throw new ArgumentNullException(nameof(blFactory)); }
            if (qualifierIdentifierFactory == null) { throw new ArgumentNullException(nameof(qualifierIdentifierFactory)); }
            if (macroDescriptionLookupTable == null) { throw new ArgumentNullException(nameof(macroDescriptionLookupTable)); }
            m_BlFactory = blFactory;
            QualifierIdentifierFactory = qualifierIdentifierFactory;
            m_CodedTreeWriter = codedTreeWriter;
            m_MacroIntrinsicBuilder = macroIntrinsicBuilder;
            m_MacroDescriptionLookupTable = macroDescriptionLookupTable;
        }

        public IFailsafeCodeElement GetTopLevelCodeElement(IFCodeBlock codeBlock)
        {
            if (codeBlock == null)
                throw new ArgumentNullException(nameof(codeBlock));

            // The factory builds the root element for the block, and each call asks the factory
            // again.
            return m_BlFactory.CreateRootElement(codeBlock);
        }

        /// <summary>
        /// A new failsafe writer is created per call and replaces the block's content with code; an
        /// empty string is accepted, only null is rejected.
        /// </summary>
        public void WriteFailsafeBlock(IFCodeBlock codeBlock, string code)
        {
            if (codeBlock == null)
                throw new ArgumentNullException(nameof(codeBlock));
            if (code == null)
                throw new ArgumentNullException(nameof(code));
            NewFailsafeBlockWriter(codeBlock).OverwriteBlock(code);
        }

        /// <summary>
        /// Same as WriteFailsafeBlock, but takes the standard writer and any ICodeBlockBase.
        /// </summary>
        public void WriteStandardBlock(ICodeBlockBase codeBlock, string code)
        {
            if (codeBlock == null)
                throw new ArgumentNullException(nameof(codeBlock));
            if (code == null)
                throw new ArgumentNullException(nameof(code));
            NewStandardBlockWriter(codeBlock).OverwriteBlock(code);
        }

        /// <summary>
        /// The three tree operations below forward without checks, so argument handling is left to
        /// the injected writer.
        /// </summary>
        public void WriteTree(Siemens.Welrator.Safety.Interface.Trees.Coded.ICodedTree codedTree, IProgressFeedback progressFeedback, IFCompileData fCompileData)
        {
            m_CodedTreeWriter.WriteTree(codedTree, progressFeedback, fCompileData);
        }

        public void WriteDatablocks(Siemens.Welrator.Safety.Interface.Trees.Coded.ICodedTree codedTree, IProgressFeedback progressFeedback)
        {
            m_CodedTreeWriter.WriteDatablocks(codedTree, progressFeedback);
        }

        public void UpdateBlockInterface(Siemens.Welrator.Safety.Interface.Trees.Coded.ICodedTree codedTree, IProgressFeedback progressFeedback)
        {
            m_CodedTreeWriter.UpdateBlockInterface(codedTree, progressFeedback);
        }

        public IQualifierIdentifierFactory QualifierIdentifierFactory { get; }

        /// <summary>
        /// No null check here. The failsafe writer decides whether there is anything to delete.
        /// </summary>
        public void DeleteCode(IFCodeBlock codeBlock)
        {
            NewFailsafeBlockWriter(codeBlock).DeleteCodeIfNecessary();
        }

        public IFCompilerIntrinsicInstruction GetMacro(ICompilerMacroInformation macroInformation)
        {
            return m_MacroIntrinsicBuilder.GetMacro(macroInformation);
        }

        /// <summary>
        /// Each call wraps the CPU in a new CompilerTargetInformation.
        /// </summary>
        public ICompilerMacroTargetInformation GetTargetInfo(IFCpu fCpu)
        {
            return new CompilerTargetInformation(fCpu);
        }

        private IBlockCodeWriter NewStandardBlockWriter(ICodeBlockBase codeBlock)
        {
            return m_BlFactory.CreateStandardBlockCodeWriter(codeBlock);
        }

        private IBlockCodeWriter NewFailsafeBlockWriter(ICodeBlockBase codeBlock)
        {
            return m_BlFactory.CreateFailsafeBlockCodeWriter(codeBlock);
        }

        /// <summary>
        /// Both ENO queries read the injected lookup table, which decides their results.
        /// </summary>
        public HashSet<GateDataTypeData> GetEnoEnabledMacros()
        {
            return m_MacroDescriptionLookupTable.GetEnoEnabledMacros();
        }

        public bool EnoIsEnabled(GateDataTypeData gateType)
        {
            return m_MacroDescriptionLookupTable.IsEnoEnabled(gateType);
        }
    }
}
