/*
 * Exposes the code generator as a registered service. On attach it registers the block factory and
 * string factory, then takes the implementation object from the factory. Every interface call is
 * forwarded to that object, cast to the interface needed. After each safety compile it clears the
 * string factory.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Plus.Datas;
using Siemens.Welrator.Safety.Compiler.Plus.MemoryManagement;
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;
using Siemens.Welrator.Safety.Compiler.Interfaces.Feedback;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration
{
    /// <summary>
    /// All work is done by the object read from the factory in OnPostAttach; this class only
    /// forwards calls and reacts to compile notifications.
    /// </summary>
    internal class CodeGeneratorService
        : AbstractDlc // registers the service on attach
        , ICodeGenerator // Compiler interface
        , IMacroCodeGenerator // compile workflow addin interface
        , ICodedTreeWriter // Compiler interface
        , ICodeBlockCleaner // addin interface
        , IMacroInformationService // workflow addin interface
        , IFCompileNotifications // safety compile notifications for clearing strings
    {
        /// <summary>
        /// Stays null until OnPostAttach runs, so any call before attach throws
        /// NullReferenceException.
        /// </summary>
        private ICodeGenerator m_Implementation;

        /// <summary>
        /// The constructor is private, so no code outside this class can create an instance with
        /// new.
        /// </summary>
        private CodeGeneratorService()
        {
        }

        /// <summary>
        /// Both registrations must happen before the Resolve call, because the factory type is
        /// resolved from them.
        /// </summary>
        protected override void OnPostAttach()
        {
            Register<IFCodeGenerationBlFactory, FCodeGenerationBlFactory>();
            Register<IStringFactory, StringFactory>();
            m_Implementation = Resolve<IFCodeGenerationBlFactory>().CodeGeneratorImplementation;
        }

        /// <summary>
        /// m_Implementation is declared only as ICodeGenerator, so each cast below throws
        /// InvalidCastException if the resolved object lacks that interface.
        /// </summary>
        public HashSet<GateDataTypeData> GetEnoEnabledMacros()
        {
            return ((IMacroInformationService)m_Implementation).GetEnoEnabledMacros();
        }

        public bool EnoIsEnabled(GateDataTypeData gateType)
        {
            return ((IMacroInformationService)m_Implementation).EnoIsEnabled(gateType);
        }

        public IFailsafeCodeElement GetTopLevelCodeElement(IFCodeBlock codeBlock)
        {
            return m_Implementation.GetTopLevelCodeElement(codeBlock);
        }

        public void WriteFailsafeBlock(IFCodeBlock codeBlock, string code)
        {
            m_Implementation.WriteFailsafeBlock(codeBlock, code);
        }

        public void WriteStandardBlock(ICodeBlockBase codeBlock, string code)
        {
            m_Implementation.WriteStandardBlock(codeBlock, code);
        }

        public void WriteTree(Siemens.Welrator.Safety.Interface.Trees.Coded.ICodedTree codedTree, IProgressFeedback progressFeedback, IFCompileData fCompileData)
        {
            ((ICodedTreeWriter)m_Implementation).WriteTree(codedTree, progressFeedback, fCompileData);
        }

        public void WriteDatablocks(Siemens.Welrator.Safety.Interface.Trees.Coded.ICodedTree codedTree, IProgressFeedback progressFeedback)
        {
            ((ICodedTreeWriter)m_Implementation).WriteDatablocks(codedTree, progressFeedback);
        }

        public void UpdateBlockInterface(Siemens.Welrator.Safety.Interface.Trees.Coded.ICodedTree codedTree, IProgressFeedback progressFeedback)
        {
            ((ICodedTreeWriter)m_Implementation).UpdateBlockInterface(codedTree, progressFeedback);
        }

        public IQualifierIdentifierFactory QualifierIdentifierFactory
        {
            get
            {
                return m_Implementation.QualifierIdentifierFactory;
            }
        }

        public void DeleteCode(IFCodeBlock codeBlock)
        {
            ((ICodeBlockCleaner)m_Implementation).DeleteCode(codeBlock);
        }

        public IFCompilerIntrinsicInstruction GetMacro(ICompilerMacroInformation macroInformation)
        {
            return ((IMacroCodeGenerator)m_Implementation).GetMacro(macroInformation);
        }

        public ICompilerMacroTargetInformation GetTargetInfo(IFCpu fCpu)
        {
            return ((IMacroCodeGenerator)m_Implementation).GetTargetInfo(fCpu);
        }

        /// <summary>
        /// Clears the string factory after each safety compile for any CPU, so strings from one
        /// compile are not carried into the next.
        /// </summary>
        void IFCompileNotifications.NotifyAfterSafetyCompile(IFCpu fCpu)
        {
            Resolve<IStringFactory>().Clear();
        }

        /// <summary>
        /// Nothing needs to be done before a compile.
        /// </summary>
        void IFCompileNotifications.NotifyBeforeSafetyCompile(IFCpu fCpu)
        {
        }
    }
}
