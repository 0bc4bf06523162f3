/*
 * Bundles the services a diagram network works with behind one object and resolves each of them
 * lazily from a provider delegate given at construction. Every property reads its cached field and
 * calls the matching provider only while that field is null. It keeps the result and throws
 * MissingDependencyException when the provider yields null, so a later read tries the provider
 * again. Once a service is cached it is returned unchanged for the life of the container, with one
 * exception: ReplaceErrorLogger swaps the error logger provider and clears the cached logger. The
 * static Create hands construction to DependencyContainerFactory.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PlusExpandService;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Dependency
{
    // HM-STYLEWARNING-WAIVED --> MULTI-INHERITANCE-WAIVED <--
    internal class DependencyContainer : IFLDNetDependency, IFLDNetDependencyUpdate
    {
        /// <summary>
        /// Cached service instances, each null until its property is first read successfully; a
        /// non-null value here means the matching provider is not called again.
        /// </summary>
        private ICompileUnit                        m_CompileUnit;
        private IOperandTypeStringConverter         m_OperandTypeConverter;
        private IIdentManager                       m_IdentManager;
        private IBlock                              m_Parent;
        private IWorkingContext                     m_WorkingContext;
        private IFLDGateLib                         m_GateLib;
        /// <summary>
        /// The only cached field that is reset after construction, by ReplaceErrorLogger, so its
        /// value can change over the container's life.
        /// </summary>
        private IErrorLogger                        m_ErrorLogger;
        private IFeedbackService                    m_FeedbackService;
        private IDebugBlockInformation              m_DebugBlockInformation;
        private IFLDNetSyntaxCheckAndParserContainer m_SyntaxCheckAndParserContainer;
        private ITypeConverterFactory               m_TypeConverterFactory;
        private IFLDPartLibProxy                    m_FLDPartLibProxy;
        private IFLGFeatureSet                      m_FLGFeatureSet;
        private IBlockLogicExtractionInterface      m_BlockLogicInstance;
        private IIdentInfo                          m_IdentInfo;
        private IPlusExpandUtilities                m_PlusExpandUtilities;
        private ICompilerUtility                    m_CompilerUtility;
        private IInstructionInfoManagerInternal     m_InstructionInfoManager;
        private IAwlAccessExtension                 m_AwlAccessExtension;
        private IIdentFactoryExtensions             m_IdentFactoryExtensions;

        /// <summary>
        /// Provider delegates, checked non-null during construction and invoked by the properties
        /// only on demand. A service that does not exist yet when the container is built can
        /// therefore still be supplied, as long as its provider can return it by the time of the
        /// first read.
        /// </summary>
        private readonly Func<ICompileUnit>                     m_CompileUnitProvider;
        private readonly Func<IOperandTypeStringConverter>      m_OperandTypeConverterProvider;
        private readonly Func<IIdentManager>                    m_IdentManagerProvider;
        private readonly Func<IBlock>                           m_ParentProvider;
        private readonly Func<IWorkingContext>                  m_WorkingContextProvider;
        private readonly Func<IFLDGateLib>                      m_GateLibProvider;
        /// <summary>
        /// Not readonly, unlike its neighbours, because ReplaceErrorLogger assigns it after
        /// construction as well as during it.
        /// </summary>
        private          Func<IErrorLogger>                     m_ErrorLoggerProvider;
        private readonly Func<IFeedbackService>                 m_FeedbackServiceProvider;
        private readonly Func<IDebugBlockInformation>           m_DebugBlockInformationProvider;
        private readonly Func<IFLDNetSyntaxCheckAndParserContainer> m_SyntaxCheckAndParserContainerProvider;
        private readonly Func<ITypeConverterFactory>            m_TypeConverterFactoryProvider;
        private readonly Func<IFLDPartLibProxy>                 m_FLDPartLibProxyProvider;
        private readonly Func<IFLGFeatureSet>                   m_FLGFeatureSetProvider;
        private readonly Func<IBlockLogicExtractionInterface>   m_BlockLogicInstanceProvider;
        private readonly Func<IIdentInfo>                       m_IdentInfoProvider;
        private readonly Func<IPlusExpandUtilities>             m_PlusExpandUtilitiesProvider;
        private readonly Func<ICompilerUtility>                 m_CompilerUtilityProvider;
        private readonly Func<IInstructionInfoManagerInternal>  m_InstructionInfoManagerProvider;
        private readonly Func<IAwlAccessExtension>              m_AwlAccessExtensionProvider;
        private readonly Func<IIdentFactoryExtensions>          m_IdentFactoryExtensionsProvider;

        /// <summary>
        /// Only stores the delegates and invokes none of them. Building the container fails only on
        /// null delegates, never on a service that is currently unavailable; such a failure
        /// surfaces later, at the first read of that property.
        /// </summary>
        public DependencyContainer(Func<ICompileUnit> compileUnitProvider,
                                   Func<IOperandTypeStringConverter> operandTypeConverterProvider,
                                   Func<IIdentManager> identManagerProvider,
                                   Func<IBlock> parentProvider,
                                   Func<IWorkingContext> workingContextProvider,
                                   Func<IFLDGateLib> gateLibProvider,
                                   Func<IErrorLogger> errorLoggerProvider,
                                   Func<IFeedbackService> feedbackServiceProvider,
                                   Func<IDebugBlockInformation> debugBlockInformationProvider,
                                   Func<IFLDNetSyntaxCheckAndParserContainer> syntaxCheckAndParserContainerProvider,
                                   Func<ITypeConverterFactory> typeConverterFactoryProvider,
                                   Func<IFLDPartLibProxy> fLDPartLibProxyProvider,
                                   Func<IFLGFeatureSet> fLGFeatureSetProvider,
                                   Func<IBlockLogicExtractionInterface> blockLogicInstanceProvider,
                                   Func<IIdentInfo> identInfoProvider,
                                   Func<IPlusExpandUtilities> plusExpandUtilitiesProvider,
                                   Func<ICompilerUtility> compilerUtilityProvider,
                                   Func<IInstructionInfoManagerInternal> instructionInfoManagerProvider,
                                   Func<IAwlAccessExtension> awlAccessExtensionProvider,
                                   Func<IIdentFactoryExtensions> identFactoryExtensionsProvider)
        {
            // Each provider except the error logger's is checked here. That one is checked inside
            // ReplaceErrorLogger, which the constructor calls below, so a null error logger
            // provider still throws ArgumentNullException before construction completes.
            if (compileUnitProvider == null)
                throw new ArgumentNullException(nameof(compileUnitProvider));
            if (operandTypeConverterProvider == null)
                throw new ArgumentNullException(nameof(operandTypeConverterProvider));
            if (identManagerProvider == null)
                throw new ArgumentNullException(nameof(identManagerProvider));
            if (parentProvider == null)
                throw new ArgumentNullException(nameof(parentProvider));
            if (workingContextProvider == null)
                throw new ArgumentNullException(nameof(workingContextProvider));
            if (gateLibProvider == null)
                throw new ArgumentNullException(nameof(gateLibProvider));
            if (feedbackServiceProvider == null)
                throw new ArgumentNullException(nameof(feedbackServiceProvider));
            if (debugBlockInformationProvider == null)
                throw new ArgumentNullException(nameof(debugBlockInformationProvider));
            if (syntaxCheckAndParserContainerProvider == null)
                throw new ArgumentNullException(nameof(syntaxCheckAndParserContainerProvider));
            if (typeConverterFactoryProvider == null)
                throw new ArgumentNullException(nameof(typeConverterFactoryProvider));
            if (fLDPartLibProxyProvider == null)
                throw new ArgumentNullException(nameof(fLDPartLibProxyProvider));
            if (fLGFeatureSetProvider == null)
                throw new ArgumentNullException(nameof(fLGFeatureSetProvider));
            if (blockLogicInstanceProvider == null)
                throw new ArgumentNullException(nameof(blockLogicInstanceProvider));
            if (identInfoProvider == null)
                throw new ArgumentNullException(nameof(identInfoProvider));
            if (plusExpandUtilitiesProvider == null)
                throw new ArgumentNullException(nameof(plusExpandUtilitiesProvider));
            if (compilerUtilityProvider == null)
                throw new ArgumentNullException(nameof(compilerUtilityProvider));
            if (instructionInfoManagerProvider == null)
                throw new ArgumentNullException(nameof(instructionInfoManagerProvider));
            if (awlAccessExtensionProvider == null)
                throw new ArgumentNullException(nameof(awlAccessExtensionProvider));
            if (identFactoryExtensionsProvider == null)
                throw new ArgumentNullException(nameof(identFactoryExtensionsProvider));

            #region Initialize members
            // Plain stores of the delegates; the provider fields other than the error logger's are
            // readonly, so these assignments are the only ones they ever receive.
            m_CompileUnitProvider                   = compileUnitProvider;
            m_OperandTypeConverterProvider          = operandTypeConverterProvider;
            m_IdentManagerProvider                  = identManagerProvider;
            m_ParentProvider                        = parentProvider;
            m_WorkingContextProvider                = workingContextProvider;
            m_GateLibProvider                       = gateLibProvider;
            // Routed through ReplaceErrorLogger rather than a plain assignment so the null check
            // and the reset of the cached logger live in one place; the reset has no effect here
            // because m_ErrorLogger is still null at this point.
            ReplaceErrorLogger(errorLoggerProvider);
            m_FeedbackServiceProvider               = feedbackServiceProvider;
            m_DebugBlockInformationProvider         = debugBlockInformationProvider;
            m_SyntaxCheckAndParserContainerProvider = syntaxCheckAndParserContainerProvider;
            m_TypeConverterFactoryProvider          = typeConverterFactoryProvider;
            m_FLDPartLibProxyProvider               = fLDPartLibProxyProvider;
            m_FLGFeatureSetProvider                 = fLGFeatureSetProvider;
            m_BlockLogicInstanceProvider            = blockLogicInstanceProvider;
            m_IdentInfoProvider                     = identInfoProvider;
            m_PlusExpandUtilitiesProvider           = plusExpandUtilitiesProvider;
            m_CompilerUtilityProvider               = compilerUtilityProvider;
            m_InstructionInfoManagerProvider        = instructionInfoManagerProvider;
            m_AwlAccessExtensionProvider            = awlAccessExtensionProvider;
            m_IdentFactoryExtensionsProvider        = identFactoryExtensionsProvider;

            #endregion
        }

        #region IFLDNetRuleDependency, IFLDNetSemanticDependency

        /// <summary>
        /// On the first read the provider runs and its result is stored; every later read returns
        /// that same stored instance without calling the provider.
        /// </summary>
        public ICompileUnit CompileUnit
        {
            get
            {
                // Null doubles as the "not yet resolved" marker, so a null provider result is
                // never cached as a valid value; the check below turns it into an exception
                // instead.
                if (m_CompileUnit == null)
                {
                    m_CompileUnit = m_CompileUnitProvider();
                    // The null result stays in the field, so this failure does not stick: the next
                    // read calls the provider again and succeeds if it then returns an instance.
                    // The exception text names the constructor parameter, which points to the
                    // delegate that failed.
                    if (m_CompileUnit == null)
                        throw MissingDependencyException.Create("compileUnitProvider");
                }
                return m_CompileUnit;
            }
        }

        public IIdentManager IdentManager
        {
            get
            {
                if (m_IdentManager == null)
                {
                    m_IdentManager = m_IdentManagerProvider();
                    if (m_IdentManager == null)
                        throw MissingDependencyException.Create("identManagerProvider");
                }
                return m_IdentManager;
            }
        }

        /// <summary>
        /// The parent block is fixed after the first successful read; a provider that would later
        /// return a different block is never consulted again.
        /// </summary>
        public IBlock Parent
        {
            get
            {
                if (m_Parent == null)
                {
                    m_Parent = m_ParentProvider();
                    if (m_Parent == null)
                        throw MissingDependencyException.Create("parentProvider");
                }
                return m_Parent;
            }
        }

        public IWorkingContext WorkingContext
        {
            get
            {
                if (m_WorkingContext == null)
                {
                    m_WorkingContext = m_WorkingContextProvider();
                    if (m_WorkingContext == null)
                        throw MissingDependencyException.Create("workingContextProvider");
                }
                return m_WorkingContext;
            }
        }

        public IFLDGateLib GateLib
        {
            get
            {
                if (m_GateLib == null)
                {
                    m_GateLib = m_GateLibProvider();
                    if (m_GateLib == null)
                        throw MissingDependencyException.Create("gateLibProvider");
                }
                return m_GateLib;
            }
        }

        /// <summary>
        /// Unlike the other services, the cached logger can be discarded by ReplaceErrorLogger, so
        /// the instance returned here may differ between reads: after a replacement, the next read
        /// calls the new provider.
        /// </summary>
        public IErrorLogger ErrorLogger
        {
            get
            {
                if (m_ErrorLogger == null)
                {
                    // Calls whichever provider is current at this moment. After ReplaceErrorLogger
                    // this is the replacement delegate, not the one given to the constructor.
                    m_ErrorLogger = m_ErrorLoggerProvider();
                    if (m_ErrorLogger == null)
                        throw MissingDependencyException.Create("errorLoggerProvider");
                }
                return m_ErrorLogger;
            }
        }

        public IFeedbackService FeedbackService
        {
            get
            {
                if (m_FeedbackService == null)
                {
                    m_FeedbackService = m_FeedbackServiceProvider();
                    if (m_FeedbackService == null)
                        throw MissingDependencyException.Create("feedbackServiceProvider");
                }
                return m_FeedbackService;
            }
        }

        public IDebugBlockInformation DebugBlockInformation
        {
            get
            {
                if (m_DebugBlockInformation == null)
                {
                    m_DebugBlockInformation = m_DebugBlockInformationProvider();
                    if (m_DebugBlockInformation == null)
                        throw MissingDependencyException.Create("debugBlockInformationProvider");
                }
                return m_DebugBlockInformation;
            }
        }

        public IFLDNetSyntaxCheckAndParserContainer SyntaxCheckAndParserContainer
        {
            get
            {
                if (m_SyntaxCheckAndParserContainer == null)
                {
                    m_SyntaxCheckAndParserContainer = m_SyntaxCheckAndParserContainerProvider();
                    if (m_SyntaxCheckAndParserContainer == null)
                        throw MissingDependencyException.Create("syntaxCheckAndParserContainerProvider");
                }
                return m_SyntaxCheckAndParserContainer;
            }
        }

        public IOperandTypeStringConverter OperandTypeConverter
        {
            get
            {
                if (m_OperandTypeConverter == null)
                {
                    m_OperandTypeConverter = m_OperandTypeConverterProvider();
                    if (m_OperandTypeConverter == null)
                        throw MissingDependencyException.Create("operandTypeConverterProvider");
                }
                return m_OperandTypeConverter;
            }
        }

        public ITypeConverterFactory TypeConverterFactory
        {
            get
            {
                if (m_TypeConverterFactory == null)
                {
                    m_TypeConverterFactory = m_TypeConverterFactoryProvider();
                    if (m_TypeConverterFactory == null)
                        throw MissingDependencyException.Create("typeConverterFactoryProvider");
                }
                return m_TypeConverterFactory;
            }
        }

        public IFLDPartLibProxy FLDPartLibProxy
        {
            get
            {
                if (m_FLDPartLibProxy == null)
                {
                    m_FLDPartLibProxy = m_FLDPartLibProxyProvider();
                    if (m_FLDPartLibProxy == null)
                        throw MissingDependencyException.Create("fLDPartLibProxyProvider");
                }
                return m_FLDPartLibProxy;
            }
        }

        public IFLGFeatureSet FLGFeatureSet
        {
            get
            {
                if (m_FLGFeatureSet == null)
                {
                    m_FLGFeatureSet = m_FLGFeatureSetProvider();
                    if (m_FLGFeatureSet == null)
                        throw MissingDependencyException.Create("fLGFeatureSetProvider");
                }
                return m_FLGFeatureSet;
            }
        }

        /// <summary>
        /// Backed by m_BlockLogicInstance and m_BlockLogicInstanceProvider, whose names differ from
        /// the property's; the exception below carries the text "blockLogicExtractionInterface"
        /// rather than the constructor parameter name.
        /// </summary>
        public IBlockLogicExtractionInterface BlockLogicExtractionInterface
        {
            get
            {
                if (m_BlockLogicInstance == null)
                {
                    m_BlockLogicInstance = m_BlockLogicInstanceProvider();
                    if (m_BlockLogicInstance == null)
                        throw MissingDependencyException.Create("blockLogicExtractionInterface");
                }
                return m_BlockLogicInstance;
            }
        }

        /// <summary>
        /// Same lazy resolution, with the null test placed after the fetch block instead of inside
        /// it. The outcome matches the other properties, because the test can only fail right after
        /// a provider call that returned null; with a cached value it simply passes.
        /// </summary>
        public IIdentInfo IdentInfo
        {
            get
            {
                if (m_IdentInfo == null)
                {
                    m_IdentInfo = m_IdentInfoProvider();
                }
                if (m_IdentInfo == null)
                    throw MissingDependencyException.Create("identInfo");

                return m_IdentInfo;
            }
        }

        public IPlusExpandUtilities PlusExpandUtilities
        {
            get
            {
                if (m_PlusExpandUtilities == null)
                {
                    m_PlusExpandUtilities = m_PlusExpandUtilitiesProvider();
                    if (m_PlusExpandUtilities == null)
                        throw MissingDependencyException.Create("plusExpandUtilitiesProvider");
                }
                return m_PlusExpandUtilities;
            }
        }

        public ICompilerUtility CompilerUtility
        {
            get
            {
                if (m_CompilerUtility == null)
                {
                    m_CompilerUtility = m_CompilerUtilityProvider();
                    if (m_CompilerUtility == null)
                        throw MissingDependencyException.Create("compilerUtilityProvider");
                }
                return m_CompilerUtility;
            }
        }

        public IInstructionInfoManagerInternal InstructionInfoManager
        {
            get
            {
                if (m_InstructionInfoManager == null)
                {
                    m_InstructionInfoManager = m_InstructionInfoManagerProvider();
                    if (m_InstructionInfoManager == null)
                        throw MissingDependencyException.Create("instructionInfoManagerProvider");
                }
                return m_InstructionInfoManager;
            }
        }

        public IAwlAccessExtension AwlAccessExtension
        {
            get
            {
                if (m_AwlAccessExtension == null)
                {
                    m_AwlAccessExtension = m_AwlAccessExtensionProvider();
                    if (m_AwlAccessExtension == null)
                        throw MissingDependencyException.Create("awlAccessExtensionProvider");
                }
                return m_AwlAccessExtension;
            }
        }

        public IIdentFactoryExtensions IdentFactoryExtensions 
        {
            get
            {
                if (m_IdentFactoryExtensions == null)
                {
                    // As with every property here, a provider that throws lets its exception
                    // propagate unchanged and leaves the field null, so the next read calls the
                    // provider again.
                    m_IdentFactoryExtensions = m_IdentFactoryExtensionsProvider();
                    if (m_IdentFactoryExtensions == null)
                        throw MissingDependencyException.Create("identFactoryExtensionsProvider");
                }
                return m_IdentFactoryExtensions;
            }
        }
        #endregion IFLDNetRuleDependency, IFLDNetSemanticDependency

        #region Create

        /// <summary>
        /// Convenience entry point that returns the container through its interface. The optional
        /// logger and feedback context default to null and are handed on as received, with
        /// construction left to DependencyContainerFactory.Create.
        /// </summary>
        public static IFLDNetDependency Create(ICompileUnit compileUnit, IErrorLogger errorLogger = null, IFeedbackContext feedbackContext = null)
        {
            return DependencyContainerFactory.Create(compileUnit, errorLogger, feedbackContext);
        }
        #endregion Create

        /// <summary>
        /// Function to replace ErrorLogger for compileunit containing part
        /// This function is required for RW editor where ErrorLogger for each EMS is different
        /// </summary>
        /// <param name="errorLoggerProvider"></param>
        public void ReplaceErrorLogger(Func<IErrorLogger> errorLoggerProvider)
        {
            // Rejecting null here means m_ErrorLoggerProvider always holds a delegate for the
            // ErrorLogger getter to call, since this method is its only writer and the constructor
            // goes through it.
            if (errorLoggerProvider == null)
                throw new ArgumentNullException(nameof(errorLoggerProvider));

            // Only the delegate is stored; the new provider is not called until the next read of
            // ErrorLogger, so a provider whose logger is not ready yet can be installed early.
            m_ErrorLoggerProvider = errorLoggerProvider;
            // Clearing the cache is what makes the swap take effect; without it the getter would
            // keep returning the logger from the old provider. Example: logger A is cached from
            // the first provider, then ReplaceErrorLogger installs a provider returning B. The
            // next ErrorLogger read finds null, calls the new provider, caches B and returns it.
            m_ErrorLogger = null;
        }
    }
}
