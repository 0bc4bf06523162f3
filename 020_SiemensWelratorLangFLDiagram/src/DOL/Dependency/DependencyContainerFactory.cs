using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Gates;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PlusExpandService;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Dependency
{
  /// <summary>
  /// Offers various methods to create a specialized version of <see cref="IFLDNetDependency"/>
  /// </summary>
  internal static class DependencyContainerFactory
  {
    /// <summary>
    /// Creates a new instance of <see cref="IFLDNetDependency"/> for NetObjects. This version
    /// directly binds the given <see cref="ICompileUnit"/>.
    /// 
    /// Use <see cref="SetNewErrorLogger"/> to replace the errorlogger. Because the error logger
    /// can be bound to different compile-units it must be not replaced directly by the current dependency
    /// 
    /// </summary>
    /// <param name="compileUnit">The current compile-unit</param>
    /// <param name="errorLogger">The error-logger to be used. If null a new error-logger
    /// is fetched using the given compile-unit (use <see cref="SetNewErrorLogger"/> in this case)</param>
    /// <param name="feedbackContext">Optional: An additional feedback context needed 
    /// when the feedback service creates a new feedback queue for storing the errors. 
    /// Each feedback must have a unique feedback context to prevent errors in the errorservice.</param>
    /// <returns>A new instance of the dependency container</returns>
    public static IFLDNetDependency Create(ICompileUnit compileUnit, IErrorLogger errorLogger = null, IFeedbackContext feedbackContext = null)
    {
      if (compileUnit == null)
      {
        throw new ArgumentNullException(nameof(compileUnit));
      }

      // Only delegates are built here; nothing is resolved until a delegate is first invoked. The
      // order of these lines follows the delegate dependencies: each provider receives the earlier
      // ones it calls into, so a provider must be created before any provider that captures it.
      var controllerendControllerTargetProvider = GetNewControllerTargetProvider(compileUnit);
      var parentProvider = GetNewParentProvider(compileUnit);
      var workingContextProvider = GetNewWorkingContextProvider(parentProvider);
      var identManagerProvider = GetNewIdentManagerProvider(parentProvider);
      var blockLogicInstanceProvider = GetNewBlockLogicInstanceProvider(workingContextProvider);
      // The logger provider is created here so that the syntax-check container below captures this
      // exact delegate; a later SetNewErrorLogger replaces the container's provider but not the
      // one captured by that lambda.
      var errorLoggerProvider = GetNewErrorLoggerProvider(parentProvider, blockLogicInstanceProvider, errorLogger, feedbackContext);
      var stringConverterProvider = GetNewStringConverterProvider(controllerendControllerTargetProvider, blockLogicInstanceProvider);
      var identInfoProvider = GetNewIdentInfoProvider(blockLogicInstanceProvider);
      var plusExpandUtilitiesProvider = GetNewPlusExpandUtilitiesProvider(blockLogicInstanceProvider);
      var compilerUtilityProvider = GetNewCompilerUtilityProvider(blockLogicInstanceProvider);
      var instructionInfoManagerProvider = GetNewInstructionInfoManagerProvider(blockLogicInstanceProvider);
      var awlAccessExtensionProvider = GetNewAwlAccessExtensionProvider(blockLogicInstanceProvider);
      var identFactoryExtensionsProvider = GetNewIdentFactoryExtensionsProvider(identManagerProvider,blockLogicInstanceProvider);

      // Lambdas that create a new object on each call (syntax-check container, type converter
      // factory) and the feedback and debug lookups are not cached, unlike the Get...Provider
      // delegates, which memoize their first non-null result.
      return new DependencyContainer(() => compileUnit,
        stringConverterProvider,
        identManagerProvider,
        parentProvider,
        workingContextProvider,
        () => GateLib.Instance,
        errorLoggerProvider,
        () => ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<IFeedbackService>(workingContextProvider.Invoke()),
        () => (parentProvider.Invoke() as ICodeBlock)?.DebugBlockInformation,
        () => new FLDNetSyntaxCheckAndParserContainer(compileUnit, identManagerProvider.Invoke(), errorLoggerProvider.Invoke()),
        () => new TypeConverterFactory(),
        GetNewPartLibProxyProvider(controllerendControllerTargetProvider, workingContextProvider),
        GetNewFeatureSetProvider(parentProvider),
        blockLogicInstanceProvider,
        identInfoProvider,
        plusExpandUtilitiesProvider,
        compilerUtilityProvider,
        instructionInfoManagerProvider,
        awlAccessExtensionProvider,
        identFactoryExtensionsProvider);
    }

    /// <summary>
    /// Replaces the current <see cref="IErrorLogger"/>
    /// </summary>
    /// <param name="dependency">The current dependency</param>
    /// <param name="errorLogger">The error-logger to be used. If null a new error-logger
    /// is fetched using the given compile-unit</param>
    /// <param name="feedbackContext">Optional: An additional feedback context needed 
    /// when the feedback service creates a new feedback queue for storing the errors. 
    /// Each feedback must have a unique feedback context to prevent errors in the errorservice.</param>
    public static void SetNewErrorLogger(this IFLDNetDependency dependency, IErrorLogger errorLogger = null, IFeedbackContext feedbackContext = null)
    {
      if (dependency == null)
      {
        throw new ArgumentNullException(nameof(dependency));
      }

      ((IFLDNetDependencyUpdate)dependency).ReplaceErrorLogger(GetNewErrorLoggerProvider(() => dependency.Parent, () => dependency.BlockLogicExtractionInterface, errorLogger, feedbackContext));
    }

    // return the current PartLibProxy
    private static IFLDPartLibProxy GetNewFLDPartLibProxy(Func<VELVOTROInfo> controllerTargetProvider, Func<IWorkingContext> workingContextProvider)
    {
      // The cast fails with an InvalidCastException if the loaded dlc does not implement
      // IPartLibProxyFactoryProvider; a null result is reported below as a NetException.
      var fldPartLibProxyFactoryProvider = (IPartLibProxyFactoryProvider)workingContextProvider.Invoke().DlcManager
        .LoadByDlcId<IDlc>(DlcIds.Iecpl.BlockLogic.FLDiagram.FLDServiceProviderDlc);
      if (fldPartLibProxyFactoryProvider == null)
      {
        throw new NetException("Can't load 'IPartLibProxyFactoryProvider'-dlc.");
      }

      var fldPartLibProxyFactory = fldPartLibProxyFactoryProvider.GetFactory();
      if (fldPartLibProxyFactory == null)
      {
        throw new NetException("Can't load 'IFLDPartLibProxyFactory' as 'IPartLibProxyFactoryProvider'-dlc.");
      }

      return fldPartLibProxyFactory.GetFLDPartLibProxy(controllerTargetProvider.Invoke());
    }

    // return a memoized instance of PartLibProxy
    private static Func<IFLDPartLibProxy> GetNewPartLibProxyProvider(
    Func<VELVOTROInfo> controllerTargetProvider,
    Func<IWorkingContext> workingContextProvider)
    {
      IFLDPartLibProxy fLDPartLibProxy = null;

      return delegate
      {
        // A thrown exception leaves the cache empty, so the next call tries the load again. The
        // proxy is built for the controller target resolved on first use and is then reused even
        // if the parent's PLC changes.
        return fLDPartLibProxy ?? (fLDPartLibProxy = GetNewFLDPartLibProxy(controllerTargetProvider, workingContextProvider));
      };
    }

    // return the current FLGFeatureSet
    private static IFLGFeatureSet GetNewFLGFeatureSet(Func<IBlock> parentProvider)
    {
      // The parent block must implement ITargetInfoProvider; otherwise the cast throws.
      return ((ITargetInfoProvider)parentProvider.Invoke()).PLC.GetFeatureSet<IFLGFeatureSet>();
    }

    // return a memoized instance of FLGFeatureSet
    private static Func<IFLGFeatureSet> GetNewFeatureSetProvider(Func<IBlock> parentProvider)
    {
      IFLGFeatureSet fLGFeatureSet = null;

      return delegate
      {
        // A null feature set is never cached, so it is requested again on every call.
        return fLGFeatureSet ?? (fLGFeatureSet = GetNewFLGFeatureSet(parentProvider));
      };
    }

    // return the current error-logger
    private static IErrorLogger GetNewErrorLogger(IErrorLogger errorLogger, IFeedbackContext feedbackContext,
      Func<IBlock> parentProvider, Func<IBlockLogicExtractionInterface> blockLogicInstanceProvider)
    {
      IErrorLogger errorLogger2;
      if (errorLogger == null)
      {
        errorLogger2 = blockLogicInstanceProvider.Invoke().CreateErrorLogger();
      }
      else
      {
        errorLogger2 = errorLogger;
      }

      // These three settings are applied to a caller-supplied logger as well as to a created one,
      // so any service id, display strategy or feedback context the caller set beforehand is
      // overwritten.
      errorLogger2.ServicId = "FeedbackBlocklogic";
      errorLogger2.ErrorDisplayStrategy = DisplayStrategy.AcceptedWithError;
      // A missing feedback context falls back to the context of the compile unit's parent block,
      // read at the moment the logger is first requested.
      errorLogger2.FeedbackContext = feedbackContext ?? parentProvider.Invoke().FeedbackContext;
      return errorLogger2;
    }

    // return a memoized provider for the error-logger
    private static Func<IErrorLogger> GetNewErrorLoggerProvider(Func<IBlock> parentProvider, Func<IBlockLogicExtractionInterface> blockLogicInstanceProvider, IErrorLogger errorLogger, IFeedbackContext feedbackContext)
    {
      // Each provider owns its own cache slot, so every call to this method yields an independent
      // logger; the first invocation of the returned delegate builds the logger and later
      // invocations return that same instance.
      IErrorLogger realErrorLogger = null;
      // This check runs eagerly, at provider creation, not on first use, so Create and
      // SetNewErrorLogger fail immediately when both are passed. A supplied logger keeps only the
      // given context, and a created one takes the block's context, so both together are rejected.
      if (errorLogger != null && feedbackContext != null)
      {
        throw new ArgumentException("errorLogger and feedbackContext are both provided, but only one can be used", nameof(feedbackContext));
      }

      return delegate
      {
        // Only a non-null logger is stored, so a failed or null creation is retried on the next
        // call.
        return realErrorLogger ?? (realErrorLogger = GetNewErrorLogger(errorLogger, feedbackContext, parentProvider, blockLogicInstanceProvider));
      };
    }

    /// return the current IdentManager
    private static Func<IIdentManager> GetNewIdentManagerProvider(Func<IBlock> parentProvider)
    {
      IIdentManager identManager = null;

      // The parent must implement IIECPLObject. Once resolved, the ident manager stays fixed for
      // this container.
      return () => identManager ?? (identManager =(IIdentManager)((IIECPLObject)(parentProvider.Invoke())).IdentManager);
    }

    // return the current workingcontext
    private static Func<IWorkingContext> GetNewWorkingContextProvider(Func<IBlock> parentProvider)
    {
      IWorkingContext workingContext = null;
     
      // The working context is taken from the parent's dlc locator on first use and kept
      // afterwards.
      return ()=> workingContext ?? (workingContext = ((IIECPLObject)parentProvider.Invoke()).DlcLocater().WorkingContext);
    }

    // returns the parent of the compile unit
    private static Func<IBlock> GetNewParentProvider(ICompileUnit compileUnit)
    {
      // Not cached: every call reads compileUnit.Parent again, so a changed parent is seen here,
      // while the cached providers built on it keep their first result.
      return () => compileUnit.Parent;
    }

    // returns the curern plc of the compile unit
    private static Func<VELVOTROInfo> GetNewControllerTargetProvider(ICompileUnit compileUnit)
    {
      // Not cached either; the PLC is read from the current parent on every call, which must
      // implement ITargetInfoProvider.
      return () => ((ITargetInfoProvider)compileUnit.Parent).PLC;
    }

    // returns the operand string converter
    private static Func<IOperandTypeStringConverter> GetNewStringConverterProvider(Func<VELVOTROInfo> controllerTargetProvider, Func<IBlockLogicExtractionInterface> blockLogicInstanceProvider)
    {
      IOperandTypeStringConverter stringConverter = null;
      return () => stringConverter ?? (stringConverter = blockLogicInstanceProvider.Invoke().CreateOperandTypeStringConverter(controllerTargetProvider.Invoke()));
     }

    // returns the current blocklogic extraction interface
    private static Func<IBlockLogicExtractionInterface> GetNewBlockLogicInstanceProvider(Func<IWorkingContext> workingContextProvider)
    {
      IBlockLogicExtractionInterface instanceProvider = null;
      // Every Create... provider below builds its object from this one cached extraction
      // interface, resolved from the working context's dlc resolver.
      return () => instanceProvider ?? (instanceProvider = workingContextProvider.Invoke().DlcResolver.Get<IBlockLogicExtractionInterface>());
    }
    
    // returns the current ident info
    private static Func<IIdentInfo> GetNewIdentInfoProvider(Func<IBlockLogicExtractionInterface> blockLogicInstanceProvider)
    {
      IIdentInfo identInfo = null;
      return () => identInfo ?? (identInfo = blockLogicInstanceProvider.Invoke().CreateIdentInfo());
    }

    // returns the current plus expand utilities
    private static Func<IPlusExpandUtilities> GetNewPlusExpandUtilitiesProvider(Func<IBlockLogicExtractionInterface> blockLogicInstanceProvider)
    {
      IPlusExpandUtilities plusExpandUtilities = null;
      return () => plusExpandUtilities ?? (plusExpandUtilities = blockLogicInstanceProvider.Invoke().CreatePlusExpandUtilities());
    }

    // returns the current compiler utility
    private static Func<ICompilerUtility> GetNewCompilerUtilityProvider(Func<IBlockLogicExtractionInterface> blockLogicInstanceProvider)
    {
      ICompilerUtility compilerUtility = null;
      return () => compilerUtility ?? (compilerUtility = blockLogicInstanceProvider.Invoke().CreateCompilerUtility());
    }

    // returns the current instruction info manager
    private static Func<IInstructionInfoManagerInternal> GetNewInstructionInfoManagerProvider(Func<IBlockLogicExtractionInterface> blockLogicInstanceProvider)
    {
      IInstructionInfoManagerInternal instructionInfoManager = null;
      return () => instructionInfoManager ?? (instructionInfoManager = blockLogicInstanceProvider.Invoke().CreateInstructionInfoManager());
    }

    // returns the awl access extension
    private static Func<IAwlAccessExtension> GetNewAwlAccessExtensionProvider(Func<IBlockLogicExtractionInterface> blockLogicInstanceProvider)
    {
      IAwlAccessExtension awlAccessExtension = null;
      return () => awlAccessExtension ?? (awlAccessExtension = blockLogicInstanceProvider.Invoke().CreateAwlAccessExtension());
    }

    // returns the ident factory extensions
    private static Func<IIdentFactoryExtensions> GetNewIdentFactoryExtensionsProvider(Func<IIdentManager> identManagerProvider, Func<IBlockLogicExtractionInterface> blockLogicInstanceProvider)
    {
      IIdentFactoryExtensions identFactoryExtensions = null;
      // Combines two cached sources; the ident manager's IdentFactory must be an IIdentFactory or
      // the cast throws.
      return () => identFactoryExtensions ?? (identFactoryExtensions =blockLogicInstanceProvider.Invoke().CreateIIdentFactoryExtensions((IIdentFactory)identManagerProvider.Invoke().IdentFactory));
    }
  }
}
