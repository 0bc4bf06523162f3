/*
 * Checks one failsafe runtime group for consistency. It logs a hint that may open a feedback
 * context and reports an error when the group's main safety block belongs to another group or has
 * several callers. It then hands each user data block and each proxy block to the block checker,
 * and warns about every used driver that is not reintegrated unless the group uses the global
 * acknowledgement block. Failsafe data is loaded once and reused, and BlocksWithAckGl is cleared
 * at the start of each Check.
 */
using FlxModule;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Compiler.Properties;
using Siemens.Welrator.Safety.CompilerEvents;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Properties;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
  internal class FAlgConsistencyChecker
  {
    private const string GlobalReintegration = "F_ACK_GL";
    private readonly FBlockConsistencyChecker m_BlockChecker;
    private readonly FConsistencyCheck m_ConsistencyCheck;
    private IFailsafeData _FailsafeData;
    /// <summary>
    /// Loads the failsafe data through the compile factory on first access and caches it; a null
    /// result is loaded again on the next access.
    /// </summary>
    private IFailsafeData FailsafeData
    {
      get
      {
        if (this._FailsafeData == null)
          this._FailsafeData = this.m_ConsistencyCheck.CompileFactory.LoadFailsafeData();
        return this._FailsafeData;
      }
    }

    internal List<string> BlocksWithAckGl { get; }

    internal FAlgConsistencyChecker(FConsistencyCheck consistencyCheck)
    {
      this.m_ConsistencyCheck = consistencyCheck;
      this.m_BlockChecker = new FBlockConsistencyChecker(consistencyCheck, this);
      this.BlocksWithAckGl = new List<string>();
    }

    internal void Check(FailsafeRuntimegroup alg, IMessageCell parentMessageCell)
    {
      NumberFormatInfo format = new NumberFormatInfo();
      // The empty NumberFormatInfo formats the ID without culture, so ID 3 gives "RTG3".
      string logId = "RTG" + alg.AlgInfo.RuntimegroupID.ToString(format);
      IMessageCell parentMessageCell1 = parentMessageCell;
      this.BlocksWithAckGl.Clear();
      IFProgFeedbackContext context;
      this.m_ConsistencyCheck.LogHint("S7FCO_HINT_CONSISTENCY_CHECK_ALG", logId, (IOfflineBlockBase) null, alg.AlgInfo.Group, parentMessageCell, out context);
      // When the hint returns a context, its message cell becomes the parent for all later block
      // checks and messages, both here and on the shared consistency check.
      if (context != null)
        this.m_ConsistencyCheck.ParentMessageCell = parentMessageCell1 = context.ParentMessageCell;
      IFeedbackContext feedbackContext = context as IFeedbackContext;
      if (this.IsSafetyMainUsedInOtherAlg(alg.AlgInfo.Group))
        this.m_ConsistencyCheck.LogMessage(feedbackContext, (MessageClass) 3, "S7FCO_ERR_MULTIPLE_SAFETYMAIN", (IFObject) null);
      foreach (IFDataBlock userDb in alg.UserDbs.Values)
        this.m_BlockChecker.Check(userDb, alg, parentMessageCell1);
      Dictionary<string, IFailsafeProxyBlock> proxies = alg.Proxies;
      if (proxies != null)
      {
        // An empty proxy dictionary reports a build-tree error naming the program proxy's block,
        // or a single space when no such block exists; a null dictionary skips proxy checks
        // entirely.
        if (proxies.Values.Count == 0)
        {
          IFBlock warningObject = (IFBlock) null;
          string str = " ";
          if (alg.ProgramProxy != null)
          {
            warningObject = alg.ProgramProxy.BlockWithoutShadow;
            if (warningObject != null)
              str = warningObject.Name;
          }
          this.m_ConsistencyCheck.LogMessage(feedbackContext, (MessageClass) 3, "S7F_ERR_BUILDTREE", warningObject, new object[2]
          {
            (object) str,
            (object) " "
          });
        }
        // Only proxies of type F_ProxyBlock are checked; other proxy kinds are skipped.
        foreach (F_ProxyBlock proxy in proxies.Values.OfType<F_ProxyBlock>())
          this.m_BlockChecker.Check(proxy, alg, parentMessageCell1);
      }
      // Using the global acknowledgement block ends the check here, so no driver reintegration
      // warnings are issued.
      if (alg.UsedBlockList.ContainsKey(GlobalReintegration))
        return;
      foreach (IFModule usedDriver in alg.UsedDrivers)
      {
        if (!alg.ReintegratedDrivers.Contains(usedDriver.IDBNr))
        {
          string feedbackMessageId = FeedbackMessageMap.Default.GetFeedbackMessageId((FeedbackMessage) 349);
          // Resets the shared parent cell to this group's cell before each driver warning.
          this.m_ConsistencyCheck.ParentMessageCell = parentMessageCell1;
          this.m_ConsistencyCheck.LogMessageForFModule(feedbackContext, (MessageClass) 7, feedbackMessageId, usedDriver, usedDriver.RootModule, new object[1]
          {
            (object) usedDriver.HwcnName
          });
        }
      }
    }

    /// <summary>
    /// True when the group's main block is also listed for a different runtime group or has more
    /// than one caller; false when the group's blocks cannot be resolved.
    /// </summary>
    private bool IsSafetyMainUsedInOtherAlg(IFRuntimegroup runtimegroupInfo)
    {
      IFailsafeInternProgram program = (IFailsafeInternProgram) this.m_ConsistencyCheck.Program;
      IFCodeBlock runtimegroupMain;
      IFInstanceDataBlock runtimegroupConnections;
      List<IOfflineBlockBase> linkedOriginalBlocks;
      if (this.FailsafeData.GetRuntimegroupBlocks(runtimegroupInfo, out runtimegroupMain, out runtimegroupConnections, out linkedOriginalBlocks))
      {
        List<IFRuntimegroup> info = new List<IFRuntimegroup>();
        program.GetRuntimegroupsForBlock(runtimegroupMain, info);
        foreach (IFRuntimegroup ifRuntimegroup in info)
        {
          if (ifRuntimegroup != runtimegroupInfo)
            return true;
        }
        if (this.CheckCallerCount(runtimegroupInfo))
          return true;
      }
      return false;
    }

    private bool CheckCallerCount(IFRuntimegroup runtimegroupInfo)
    {
      IRuntimegroupChangeConsumer changeConsumer = this.m_ConsistencyCheck.CompileFactory.LoadRuntimegroupChangeConsumer();
      // False when no change consumer is available; one caller passes, two or more count as
      // misuse.
      return changeConsumer != null && changeConsumer.GetMainSafetyCallerCount(runtimegroupInfo) > 1;
    }
  }
}
