/*
 * Acts as a factory for safety user actions and user functions. Each Create method builds a new
 * action object around the given CPU, blocks or passwords and hands it the services it needs.
 * OnPostAttach registers the service dependencies. The factory methods and the private properties
 * fetch those services through Resolve at the moment each action is built, so nothing is kept
 * between calls. Passwords and feedback contexts go straight through to the actions they
 * configure, and the factory does no work beyond construction.
 */
using System.Collections.Generic;
using System.Security;
using Siemens.Automation.CommonServices.Undo;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.PLTypes;
using Siemens.Welrator.Safety.Core.UserActions.KnowHowProtection;
using Siemens.Welrator.Safety.Core.UserActions.SafetyLoadType;
using Siemens.Welrator.Safety.FLX;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.SafetyClient;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.UserAction;
using Siemens.Welrator.Safety.Interface.UserAction.UserFunctions;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Core.UserActions
{
  class CoreUserActionService : AbstractDlc, ICoreUserActionService
  {
    #region Constructor

    /// <summary>
    /// The constructor is private, so no code outside this class can create an instance with new.
    /// </summary>
    private CoreUserActionService()
    {
    }

    #endregion

    /// <summary>
    /// Registers each service interface under its service identifier; the Resolve calls in this
    /// class look up the interfaces registered here.
    /// </summary>
    protected override void OnPostAttach()
    {
      Register<IFailsafeKnowHowProtection>(Dlcs.FailsafeKnowHowProtectionService);
      Register<IOverallSignatureEvent>(Dlcs.ConsistencyCheckService);
      Register<IFailsafeSignatureService>(Dlcs.FailsafeSignatureService);
      Register<ICompileLoadTypeService>(Dlcs.LoadTypeService);
      Register<ITreeBuilder>(Dlcs.TreeBuilderService);
      Register<ISafetyClientService>(Dlcs.SafetyClientService);
      Register<Automation.CommonServices.IFeedbackService>(Dlcs.FeedbackService);
      Register<Automation.CommonServices.ICommandProcessor>(Dlcs.CommandProcessor);
      Register<IFailsafeDevSetting>(Dlcs.DevSettingDispatch);
      Register<IUserKnowHowProtectionStorageService>(Dlcs.UserKnowHowProtectionStorageService);
      Register<IUndoManager>(Dlcs.UndoManager);
    }

    #region Local Properties

    /// <summary>
    /// Resolved anew on every read rather than kept in a field; the same holds for the property
    /// below.
    /// </summary>
    IFailsafeKnowHowProtection FailsafeKnowHowProtection
    {
      get { return Resolve<IFailsafeKnowHowProtection>(); }
    }

    IOverallSignatureEvent OverallSignatureEvent
    {
      get { return Resolve<IOverallSignatureEvent>(); }
    }

    /// <summary>
    /// Each read calls the common factory again instead of reusing an earlier result.
    /// </summary>
    IPlainCodedLinkLogic PlainCodedLinkLogic
    {
      get { return Resolve<IInterfaceCommonFactory>().CreatePlainCodedLinkLogic(); }
    }

    #endregion

    public IUserAction CreateRegisterSafetyLoadTypeUserAction(IFCpu fCpu)
    {
      return new RegisterSafetyLoadTypeUserAction(fCpu, Resolve<ICompileLoadTypeService>());
    }

    public IUserAction CreateUnRegisterSafetyLoadTypeUserAction(IFCpu fCpu)
    {
      return new UnRegisterSafetyLoadTypeUserAction(fCpu, Resolve<ICompileLoadTypeService>());
    }

    /// <summary>
    /// Composes two actions. The default-range action is built around a main-block-range action
    /// from the factory method below, so each call gets its own inner action for the same CPU.
    /// </summary>
    public IUserAction CreateCalculateDefaultBlockRangesUserAction(IFCpu fCpu)
    {
      return new CalculateBlockRangesUserAction(fCpu, Resolve<ISafetyClientService>(), CreateCalculateSafetyMainBlockRangesUserAction(fCpu));
    }

    public IUserAction CreateCalculateSafetyMainBlockRangesUserAction(IFCpu fCpu)
    {
      return new CalculateSafetyMainBlockRangesUserAction(fCpu, Resolve<ISafetyClientService>());
    }

    /// <summary>
    /// This is the only builder here that takes the caller's feedback context, the tree builder and
    /// the development settings. It returns a user function with a bool result rather than a plain
    /// action.
    /// </summary>
    public IUserFunction<bool> CreateKnowHowProtectionPreExecutionAction(IEnumerable<IFBlock> fBlocks, Automation.CommonServices.IFeedbackContext feedbackContext, KnowHowProtectionInvokeType invokeType)
    {
      return new KnowHowProtectionPreExecutionUserFunction(fBlocks, 
        FailsafeKnowHowProtection,
        OverallSignatureEvent, 
        Resolve<ITreeBuilder>(), 
        feedbackContext,
        invokeType,
        Resolve<Automation.CommonServices.ICommandProcessor>(),
        Resolve<IUserKnowHowProtectionStorageService>(),
        Resolve<IFailsafeDevSetting>(), Resolve<IUndoManager>());
    }

    /// <summary>
    /// The post-execution counterpart takes the same blocks and invoke type but no feedback
    /// context, tree builder or development settings.
    /// </summary>
    public IUserAction CreateKnowHowProtectionPostExecutionAction(IEnumerable<IFBlock> fBlocks, KnowHowProtectionInvokeType invokeType)
    {
      return new KnowHowProtectionPostExecutionUserAction(fBlocks, FailsafeKnowHowProtection, OverallSignatureEvent, Resolve<Automation.CommonServices.ICommandProcessor>(),
        Resolve<IUndoManager>(),
        Resolve<IUserKnowHowProtectionStorageService>(),
        invokeType);
    }

    /// <summary>
    /// The password goes to the action as given, together with the storage service.
    /// </summary>
    public IUserAction CreateKnowHowProtectionProtectAction(SecureString password, IFBlock fBlock)
    {
      return new KnowHowProtectionProtectUserAction(fBlock, password, FailsafeKnowHowProtection, OverallSignatureEvent,
        Resolve<Automation.CommonServices.ICommandProcessor>(), Resolve<IUndoManager>(), Resolve<IUserKnowHowProtectionStorageService>());
    }

    /// <summary>
    /// Unprotect and temporary unlock return user functions with a bool result, while protect,
    /// change password and lock return plain actions.
    /// </summary>
    public IUserFunction<bool> CreateKnowHowProtectionUnprotectAction(SecureString password, IFBlock fBlock)
    {
      return new KnowHowProtectionUnprotectUserFunction(fBlock, password, FailsafeKnowHowProtection, OverallSignatureEvent,
        PlainCodedLinkLogic,
        Resolve<Automation.CommonServices.IFeedbackService>(),
        Resolve<IFailsafeSignatureService>(),
        Resolve<Automation.CommonServices.ICommandProcessor>(),
        Resolve<IUserKnowHowProtectionStorageService>(),
        Resolve<IUndoManager>());
    }

    public IUserAction CreateKnowHowProtectionChangePasswordAction(SecureString oldPassword, SecureString newPassword, IFBlock fBlock)
    {
      return new KnowHowProtectionChangePasswordUserAction(fBlock, oldPassword, newPassword, FailsafeKnowHowProtection, OverallSignatureEvent,
        Resolve<Automation.CommonServices.ICommandProcessor>(), Resolve<IUndoManager>());
    }

    /// <summary>
    /// Lock and temporary unlock receive only the storage service's BlockChangeListener, not the
    /// storage service itself.
    /// </summary>
    public IUserAction CreateKnowHowProtectionLockUserAction(IFBlock block)
    {
      return new KnowHowProtectionLockUserAction(block, FailsafeKnowHowProtection, OverallSignatureEvent, Resolve<Automation.CommonServices.ICommandProcessor>(), Resolve<IUserKnowHowProtectionStorageService>().BlockChangeListener, Resolve<IUndoManager>());
    }

    public IUserFunction<bool> CreateKnowHowProtectionTemporaryUnlockUserAction(IFBlock block, SecureString password)
    {
      return new KnowHowProtectionTemporaryUnlockUserAction(
        block,
        password,
        FailsafeKnowHowProtection,
        OverallSignatureEvent,
        Resolve<Automation.CommonServices.IFeedbackService>(),
        Resolve<IFailsafeSignatureService>(),
        Resolve<Automation.CommonServices.ICommandProcessor>(),
        Resolve<IUserKnowHowProtectionStorageService>().BlockChangeListener,
        Resolve<IUndoManager>());
    }

    /// <summary>
    /// Takes no services; the action works only on the CPU it is given.
    /// </summary>
    public IUserAction CreateResetSignatureForNotFUsedBlocksUserAction(IFCpu fCpu)
    {
      return new ResetSignatureForNotFUsedBlocksUserAction(fCpu);
    }
  }
}
