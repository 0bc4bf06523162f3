/*
 * Holds what an instruction is built with: the statement generator, the EN and ENO flags and
 * idents, the instance, templates, actual values and optional services. Plain values are fixed in
 * the constructor. The target language level, ES language version, Is1500PLC flag and several
 * service objects are supplied as factories, which run on first read and whose results are then
 * cached. Of the public properties, only AutomaticalEnoGeneration is reassigned after
 * construction. An optional factory left null makes its property return null or the type's default
 * value.
 */
using Siemens.Welrator.Lang.FLDiagram.Compiler;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Platform.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Compiler.Instructions;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    class BaseInstructionDependency
    {
        /// <summary>
        /// Factory arguments are stored here and not called. A null actualValues becomes an empty
        /// list, while a null preConvertActualValues stays null.
        /// </summary>
        public BaseInstructionDependency(IPlusStatementsGenerator plusStatementsGenerator,
                                         bool generateEn, IReference enIdent,
                                         bool generateEno, IReference enoIdent,
                                         IReference instance,
                                         IInstructionTemplates instructionTemplates,
                                         IList<IReference> actualValues = null,
                                         Func<PlcLanguageLevel> targetLanguageLevel = null,
                                         Func<int> esLanguageVersionOfPLC = null,
                                         Func<bool> is1500PLC = null,
                                         IDebugInfoCreator debugInfoCreator = null,
                                         Func<IConstArrayPointerReferenceCreator> constArrayPointerReferenceCreator = null,
                                         Func<ITSLStatementProvider> tSLStatementProvider = null,
                                         bool automaticalEnoGeneration = false,
                                         IIdent localENOIdent = null,
                                         Func<ICImplicitConvertHelper> implicitConverter = null,
                                         ICalleeListIndexRetriever calleeListIndexRetriever = null,
                                         IList<IReference> preConvertActualValues = null,
                                         Func<IIdentDepository> identDepositoryFactory = null)
        {
            PlusStatementsGenerator = plusStatementsGenerator;

            GenerateEn = generateEn;
            GenerateEno = generateEno;

            EnIdent = enIdent;
            EnoIdent = enoIdent;

            Instance = instance;

            InstructionTemplates = instructionTemplates;
            ActualValues = actualValues ?? new List<IReference>(0);
            DebugInfoCreator = debugInfoCreator;
            LocalENOIdent = localENOIdent;
            AutomaticalEnoGeneration = automaticalEnoGeneration;
            m_TargetLanguageLevelFactory = targetLanguageLevel;
            m_ESLanguageVersionOfPLCFactory = esLanguageVersionOfPLC;
            m_Is1500PLCFactory = is1500PLC;
            m_ConstArrayPointerReferenceCreatorFactory = constArrayPointerReferenceCreator;
            m_TSLStatementProviderFactory = tSLStatementProvider;
            m_ImplicitConverterFactory = implicitConverter;
            m_CalleeListEntryRetriever = calleeListIndexRetriever;
            PreConvertActualValues = preConvertActualValues;
            m_IdentDepositoryFactory = identDepositoryFactory;
        }

        public IPlusStatementsGenerator PlusStatementsGenerator { get; private set; }

        public bool GenerateEn { get; private set; }

        public IReference EnIdent { get; private set; }

        public bool GenerateEno { get; private set; }

        public IReference EnoIdent { get; private set; }

        public IReference Instance { get; private set; }

        public IInstructionTemplates InstructionTemplates { get; private set; }

        public IList<IReference> ActualValues { get; private set; }

        public IList<IReference> PreConvertActualValues { get; private set; }

        private Func<PlcLanguageLevel> m_TargetLanguageLevelFactory;
        /// <summary>
        /// The nullable cache means the factory runs once, on the first read; without a factory the
        /// getter returns default(PlcLanguageLevel).
        /// </summary>
        private PlcLanguageLevel? m_TargetLanguageLevel;
        public PlcLanguageLevel TargetLanguageLevel
        {
            get
            {
                if (!m_TargetLanguageLevel.HasValue && (m_TargetLanguageLevelFactory != null))
                {
                    m_TargetLanguageLevel = m_TargetLanguageLevelFactory();
                }

                return m_TargetLanguageLevel.GetValueOrDefault();
            }
        }

        private Func<int> m_ESLanguageVersionOfPLCFactory;
        private int? m_ESLanguageVersionOfPLC;
        public int ESLanguageVersionOfPLC
        {
            get
            {
                if (!m_ESLanguageVersionOfPLC.HasValue && (m_ESLanguageVersionOfPLCFactory != null))
                {
                    m_ESLanguageVersionOfPLC = m_ESLanguageVersionOfPLCFactory();
                }

                // Returns 0 when no factory was given.
                return m_ESLanguageVersionOfPLC.GetValueOrDefault();
            }
        }

        private Func<bool> m_Is1500PLCFactory;
        private bool? m_Is1500PLC;
        public bool Is1500PLC
        {
            get
            {
                if (!m_Is1500PLC.HasValue && (m_Is1500PLCFactory != null))
                {
                    m_Is1500PLC = m_Is1500PLCFactory();
                }

                // Returns false when no factory was given.
                return m_Is1500PLC.GetValueOrDefault();
            }
        }

        public IDebugInfoCreator DebugInfoCreator { get; private set; }

        private Func<IConstArrayPointerReferenceCreator> m_ConstArrayPointerReferenceCreatorFactory;
        private IConstArrayPointerReferenceCreator m_ConstArrayPointerReferenceCreator;
        public IConstArrayPointerReferenceCreator ConstArrayPointerReferenceCreator
        {
            get
            {
                // These caches are checked against null, so a factory that returns null is called
                // again on every read.
                if ((m_ConstArrayPointerReferenceCreator == null)
                    && (m_ConstArrayPointerReferenceCreatorFactory != null))
                {
                    m_ConstArrayPointerReferenceCreator = m_ConstArrayPointerReferenceCreatorFactory();
                }

                return m_ConstArrayPointerReferenceCreator;
            }
        }

        private Func<ITSLStatementProvider> m_TSLStatementProviderFactory;
        private ITSLStatementProvider m_TSLStatementProvider;
        public ITSLStatementProvider TSLStatementProvider
        {
            get
            {
                if ((m_TSLStatementProvider == null) && (m_TSLStatementProviderFactory != null))
                {
                    m_TSLStatementProvider = m_TSLStatementProviderFactory();
                }

                return m_TSLStatementProvider;
            }
        }

        /// <summary>
        /// Starts from the constructor argument and can only be switched off, through
        /// SetAutomaticalEnoGenerationFalse.
        /// </summary>
        public bool AutomaticalEnoGeneration { get; private set; }
        public IIdent LocalENOIdent { get; private set; }

        private Func<ICImplicitConvertHelper> m_ImplicitConverterFactory;
        private ICImplicitConvertHelper m_ImplicitConverter;
        public ICImplicitConvertHelper implicitConverter
        {
            get
            {
                if ((m_ImplicitConverter == null) && (m_ImplicitConverterFactory != null))
                {
                    m_ImplicitConverter = m_ImplicitConverterFactory();
                }

                return m_ImplicitConverter;
            }
        }

        /// <summary>
        /// Switches automatic ENO generation off for every later reader of this object; no member
        /// switches it back on.
        /// </summary>
        public void SetAutomaticalEnoGenerationFalse()
        {
            AutomaticalEnoGeneration = false;
        }

        private ICalleeListIndexRetriever m_CalleeListEntryRetriever;
        public ICalleeListIndexRetriever CalleeListIndexRetriever
        {
            get
            {
                // When no retriever was supplied, a default CalleeListIndexRetriever is created on
                // the first read and kept.
                if (m_CalleeListEntryRetriever == null)
                {
                    m_CalleeListEntryRetriever = new CalleeListIndexRetriever();
                }

                return m_CalleeListEntryRetriever;
            }
        }

        private Func<IIdentDepository> m_IdentDepositoryFactory;
        private IIdentDepository m_IdentDepository;
        public IIdentDepository IdentDepository
        {
            get
            {
                // The factory is called without a null check, so identDepositoryFactory must be
                // passed whenever this property is read; GetDTLCompareOperand reads it for
                // absolute global accesses.
                if (m_IdentDepository == null)
                {
                    m_IdentDepository = m_IdentDepositoryFactory();
                }

                return m_IdentDepository;
            }
        }
    }
}
