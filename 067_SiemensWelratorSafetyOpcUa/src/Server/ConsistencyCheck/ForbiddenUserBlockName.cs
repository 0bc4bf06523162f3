/*
 * Fails when a user program block's name starts with a prefix reserved for generated blocks.
 * TriggerCondition takes all blocks below the CPU's program block folder, removes those in the
 * system blocks folder, and searches the rest. The block and prefix it finds are kept in fields
 * that MessageParameters and FeedbackMeta read, so those members give null values until
 * TriggerCondition has found a match.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;
using OpcUa.Itf.Interfaces.Services;
using Siemens.Welrator.Safety.Interface.Feedback;

namespace Siemens.Welrator.Safety.OpcUa.Server.ConsistencyCheck
{
  internal class ForbiddenUserBlockName : FOpcCheck
  {
    private IOfflineBlockBase m_ForbiddenBlock;
    private string m_ForbiddenString;

    public ForbiddenUserBlockName(ICheckInput input) : base(input)
    {
    }

    protected override bool TriggerCondition()
    {
      var deepList = Input.FCpu.ProgamBlockFolder.BlocksDeep.ToList();
      var systemDeepList = Input.FCpu.ProgamBlockFolder.SystemBlocksFolder.BlocksDeep.ToList();
      var deepListWithoutSystemBlocks = deepList.Except(systemDeepList);


      return TryFindForbiddenBlock(deepListWithoutSystemBlocks,
        new string[] { "F_OPC_UA_DIAGNOSTIC_", "F_OPC_UA_PROVIDER" },
        out m_ForbiddenBlock,
        out m_ForbiddenString);
    }

    /// <summary>
    /// Prefixes are tried in array order, and the first matching block for the earliest prefix
    /// wins. For example, blocks "F_OPC_UA_PROVIDER_A" and "F_OPC_UA_DIAGNOSTIC_B" give the
    /// diagnostic one, because its prefix is tried first. Blocks with a null name are skipped. When
    /// nothing matches, both outputs stay null and the result is false.
    /// </summary>
    private bool TryFindForbiddenBlock(IEnumerable<IOfflineBlockBase> blocks, string[] forbiddenStrings,
      out IOfflineBlockBase actualForbiddenBlock,
      out string actualForbiddenString)
    {
      actualForbiddenBlock = null;
      actualForbiddenString = null;
      foreach (var forbiddenString in forbiddenStrings)
      {
        if (actualForbiddenBlock != null)
          break;
        foreach (var block in blocks)
        {
          var blockName = block.Name;
          if (blockName != null && blockName.StartsWith(forbiddenString))
          {
            actualForbiddenBlock = block;
            actualForbiddenString = forbiddenString;
            break;
          }
        }
      }

      return actualForbiddenBlock != null;
    }

    protected override OpcFeedbackMessage FeedbackMessage => OpcFeedbackMessage.S7FOPC_ForbiddenUserBlockName;

    protected override List<string> MessageParameters => new List<string>
    {
      m_ForbiddenString,
      m_ForbiddenBlock?.Name
    };

    protected override OpcUaFeedbackMeta FeedbackMeta
    {
      get
      {
        var commandProcessor = Input.CommandProcessor;
        // The navigator is built only when an editor definition exists for the block; otherwise a
        // null navigator is passed into the feedback.
        ILocationNavigator locationNavigator = FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(m_ForbiddenBlock)?
          .GetLocationNavigator(commandProcessor, PathObject.CreatePathObjectForEntry(FCpu));

        return OpcUaFeedbackMeta.From(ServiceId, FeedbackMessage.ToString(), locationNavigator, MessageParameters.ToArray());
      }
    }
  }
}
