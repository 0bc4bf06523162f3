/*
 * Answers whether blocks of a controller target need compiling, for a whole target or for a single
 * block, and resets compile attributes afterwards. Attach must run first, because both queries
 * load the make service through the stored working context. GetMandatoryCompileBlocks wraps each
 * item the make service returns. GetIsConsistent runs checks in order: time stamps and hierarchy,
 * then the block interface, then identifiers and dependent blocks. The first check that fails
 * returns an item whose action is Consistent, with the matching reason. If every check passes, it
 * returns a MakeSingle item when the first check chose that action, otherwise null.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockConsistency;
using Siemens.Welrator.PlcLanguages.Core;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef.Make
{
  internal sealed class MakeConsistencyInfoService : IDlc, IMakeConsistencyInfoService
  {
    #region Private member

    /// <summary>
    /// Set only by Attach; stays null until then, so calling either query before Attach fails when
    /// loading the make service.
    /// </summary>
    private IWorkingContext m_WorkingContext;

    #endregion

    #region Private MakeConsistencyInfoItem class

    private sealed class MakeConsistencyInfoItem : IMakeConsistencyInfoItem
    {
      private readonly ICoreObject m_BlockCoreObject;
      private readonly MakeAction m_Action;
      private MakeReason m_MakeReason;

      /// <summary>
      /// A call with exactly two arguments binds to this overload instead of the optional-parameter
      /// one, leaving the reason at the enum's default value.
      /// </summary>
      public MakeConsistencyInfoItem(ICoreObject blockCoreObject, MakeAction action)
      {
        m_BlockCoreObject = blockCoreObject;
        m_Action = action;
      }

      public MakeConsistencyInfoItem(ICoreObject blockCoreObject, MakeAction action, MakeReason reason = MakeReason.Unknown)
      {
        m_BlockCoreObject = blockCoreObject;
        m_Action = action;
        m_MakeReason = reason;
      }

      MakeReason IMakeConsistencyInfoItem.Reason
      {
        get
        {
          return m_MakeReason;
        }
      }

      string IMakeConsistencyInfoItem.BlockName
      {
        get
        {
          return m_BlockCoreObject.GetAttributeSet<ICoreAttributes>().Name;
        }
      }

      ICoreObject IMakeConsistencyInfoItem.BlockObject
      {
        get
        {
          return m_BlockCoreObject;
        }
      }

      MakeAction IMakeConsistencyInfoItem.Action
      {
        get
        {
          return m_Action;
        }
      }
    }

    #endregion

    #region IDlc Members

    bool IDlc.Attach(IWorkingContext workingContext)
    {
      m_WorkingContext = workingContext;
      return true;
    }

    PreDetachResults IDlc.CanUnload
    {
      get
      {
        return default(PreDetachResults);
      }
    }

    string IDlc.ClassName
    {
      get
      {
        return GetType().FullName;
      }
    }

    IDlc IDlc.Clone(IWorkingContext workingContext)
    {
      return null;
    }

    void IDlc.Detach()
    {
    }

    void IDlc.PostAttach()
    {
    }

    void IDlc.PreDetach()
    {
    }

    IWorkingContext IDlc.WorkingContext
    {
      get
      {
        return m_WorkingContext;
      }
    }

    #endregion IDlc Members

    IList<IMakeConsistencyInfoItem> IMakeConsistencyInfoService.GetMandatoryCompileBlocks(ICoreObject controllerTarget)
    {
      if (controllerTarget == null)
      {
        throw new ArgumentNullException("controllerTarget", "A valid, non null controller-target must be sepcified!");
      }
      if (controllerTarget.IsTRef)
      {
        throw new ArgumentException("The controller-target must not be a TRef!", "controllerTarget");
      }
      if (!controllerTarget.IsTypeOf(ControllerTargetData.FullName))
      {
        throw new ArgumentException("The specified core-object is not a controller-target!", "controllerTarget");
      }

      // Stays empty, and the returned read-only list is empty, when the make service reports
      // nothing to compile.
      List<IMakeConsistencyInfoItem> makeConsistencyInfoList = new List<IMakeConsistencyInfoItem>();
      // The make service is disposed when the using block ends. Initialize must be called on it
      // before GetBlocksToCompile.
      using (IMakeService makeService = (IMakeService)m_WorkingContext.DlcManager.Load("Siemens.Welrator.PlcLanguages.PLCrossRef.MakeService"))
      {
        makeService.Initialize(controllerTarget);
        IList<IMakeServiceItem> blocksToCompile = makeService.GetBlocksToCompile(new[] { controllerTarget }, false);
        foreach (IMakeServiceItem item in blocksToCompile)
        {
          makeConsistencyInfoList.Add(new MakeConsistencyInfoItem(item.CoreObject, item.Action));
        }
      }
      return makeConsistencyInfoList.AsReadOnly();
    }

    IMakeConsistencyInfoItem IMakeConsistencyInfoService.GetIsConsistent(ICoreObject coreIecplObject)
    {
      if (coreIecplObject == null)
      {
        throw new ArgumentNullException("coreIecplObject", "A valid, non null controller-target must be sepcified!");
      }
      if (coreIecplObject.IsTRef)
      {
        throw new ArgumentException("The core iecpl object must not be a TRef!", "coreIecplObject");
      }

      if (!coreIecplObject.IsTypeOf(CodeBlockData.FullName) &&
          !coreIecplObject.IsTypeOf(DataBlockData.FullName) &&
          !coreIecplObject.IsTypeOf(UserTypeData.FullName))
      {
        throw new ArgumentException("The specified core-object is not a code or data block nor a user type!", "coreIecplObject");
      }

      // Wraps the block so the consistency check can record its chosen action on it; that action
      // is read back on the item afterwards.
      MakeServiceItem makeServiceItemBlock = new MakeServiceItem(coreIecplObject);
      ICoreObject controllerTargetCore = coreIecplObject.GetTarget();
      if (controllerTargetCore == null)
      {
        throw new System.IO.InvalidDataException("SPL object has no target instance attached!");
      }

      SplObjectConsistency splObjectConsistency = new SplObjectConsistency(controllerTargetCore);
      // Either of the two add bits in the flag result means the check wants the block built. The
      // action it chose is then read from the item.
      MakeService.CheckResult ret = splObjectConsistency.CheckConsistency(makeServiceItemBlock, false, true);
      MakeAction enumActionAdding = MakeAction.None;
      if (((ret & MakeService.CheckResult.AddSingleItem) == MakeService.CheckResult.AddSingleItem)
          || ((ret & MakeService.CheckResult.AddHierarchyWithItem) == MakeService.CheckResult.AddHierarchyWithItem))
      {
        enumActionAdding = makeServiceItemBlock.Action;
        // Any chosen action other than MakeSingle ends the method at once with reason Time. A
        // MakeSingle choice falls through to the later checks and only becomes the result if they
        // all pass.
        if (enumActionAdding != MakeAction.MakeSingle)
        {
          return new MakeConsistencyInfoItem(coreIecplObject, MakeAction.Consistent, MakeReason.Time);
        }
      }

      IIECPLObject iecplObject = coreIecplObject.GetIECPLObject();
      IBLBlockInterfaceInternal iecplInterf = (IBLBlockInterfaceInternal)iecplObject.BlockInterface;
      // A failed interface verification is reported as reason Interface before any identifier work
      // is done.
      if (!iecplInterf.VerifyInterface(true, false, true))
      {
        return new MakeConsistencyInfoItem(coreIecplObject, MakeAction.Consistent, MakeReason.Interface);
      }

      IIdentManager identManager = (IIdentManager)iecplObject.IdentManager;
      // The registration lasts only for the using scope, which covers both the identifier check
      // and the dependency query.
      using (identManager.Register(IdentManagerRegisterMode.Create))
      {
        int errors;
        IList<IdentCheckResult> sameResult = identManager.CheckIdents();
        // Dependent blocks are examined only when the identifier check succeeds. When it fails, no
        // Consistency reason is produced and the method falls through to the final decision.
        if (iecplObject.CheckIdents4Compile((IBaseIdentManager)identManager, sameResult, out errors))
        {
          // Also check if there are other blocks depending on this block.
          using (IMakeService makeService = (IMakeService)m_WorkingContext.DlcManager.Load("Siemens.Welrator.PlcLanguages.PLCrossRef.MakeService"))
          {
            ((MakeService)makeService).ExplicitInitialize(controllerTargetCore, new[] { makeServiceItemBlock.Block }, false);
            // The make service is initialized with just this block, so the returned list holds
            // this block and/or blocks that depend on it.
            IList<IMakeServiceItem> blocksToCompile = ((MakeService)makeService).GetBlocksToCompile(new[] { controllerTargetCore }, false, true);
            switch (blocksToCompile.Count)
            {
              case 0:
                break;
              case 1:
                {
                  MakeServiceItem blockFromList = (MakeServiceItem)blocksToCompile[0];
                  if (ReferenceEquals(blockFromList.Block, makeServiceItemBlock.Block))
                  {
                    // The block itself is only reported when its build reason includes something
                    // besides its time stamps; for example TimeStamps alone passes, TimeStamps combined with another flag
                    // yields Consistency.
                    if ((blockFromList.BuildReason & ~ConsistencyCheckResult.TimeStamps) != ConsistencyCheckResult.None)
                    {
                      return new MakeConsistencyInfoItem(coreIecplObject, MakeAction.Consistent, MakeReason.Consistency);
                    }
                  }
                  else
                  {
                    return new MakeConsistencyInfoItem(coreIecplObject, MakeAction.Consistent, MakeReason.Consistency);
                  }
                }
                break;
              // Two or more entries always include at least one block other than the queried one,
              // which gives reason Consistency.
              default:
                {
                  return new MakeConsistencyInfoItem(coreIecplObject, MakeAction.Consistent, MakeReason.Consistency);
                }
            }
          }
        }
      }

      // This runs only when every later check passed. A MakeSingle choice from the first check
      // yields an item with that action and the default reason; any other case yields null.
      if (enumActionAdding == MakeAction.MakeSingle)
      {
        return new MakeConsistencyInfoItem(coreIecplObject, enumActionAdding);
      }
      else
      {
        return null;
      }
    }

    void IMakeConsistencyInfoService.ResetMakeArtifacts(IEnumerable<IIECPLObject> compiledIecplObjects)
    {
      // Only the collection itself is checked for null, not its elements.
      if (compiledIecplObjects == null)
      {
        throw new ArgumentNullException("compiledIecplObjects");
      }

      foreach (IIECPLObject blockIecpl in compiledIecplObjects)
      {
        IUpdateCompileInformation informationUpdater =
          blockIecpl.GetLanguageService<IUpdateCompileInformation>();
        // Runs for every compiled object in enumeration order, using that object's own
        // compile-information language service.
        informationUpdater.UpdateAttributesAfterCompile(false, true);
      }
    }
  }
}
