/*
 * Raises the check when a program block outside the system blocks folder has a name that starts
 * with one of five reserved prefixes. TriggerCondition collects every block under the program
 * block folder and drops those that also appear under the system blocks folder. It then searches
 * the remaining blocks one prefix at a time and stores the first match in two fields.
 * MessageParameters and FeedbackMeta read those fields, so they reflect the latest
 * TriggerCondition call and hold null when nothing matched.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.OpcUa.BusinessLogic.Client.ServiceParameters;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.OpcUa.Client.ConsistencyCheck
{
    /// <summary>
    /// Checker class for the ForbiddenUserBlockName check.
    /// </summary>
    /// <remarks>
    /// Implements the ICheck interface.
    /// </remarks>
    class ForbiddenUserBlockName : FOpcCheck
    {
        #region Members
        /// <summary>
        /// The block found by the latest search, or null; FeedbackMeta uses it to build the
        /// navigator to that block.
        /// </summary>
        private IOfflineBlockBase m_ForbiddenBlock;
        /// <summary>
        /// The prefix that the stored block matched; it is the first message parameter.
        /// </summary>
        private string m_ForbiddenString;
        #endregion

        #region Construction
        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="input">The input data.</param>
        public ForbiddenUserBlockName(ICheckInput input) : base(input)
        {
        }
        #endregion

        #region FOpcCheck implementation

        /// <summary>
        ///  User blocks must not start with "F_OPC_RESPONSE_", "F_OPC_REQUEST_", "F_OPC_UA_CONSUMER_RESPONSE",
        /// "F_OPC_UA_CONSUMER_REQUEST" or "F_OPC_UA_REQUEST_".
        /// </summary>
        /// <returns>
        ///  True if user blocks found starting with "F_OPC_RESPONSE_", "F_OPC_REQUEST_", "F_OPC_UA_CONSUMER_RESPONSE",
        /// "F_OPC_UA_CONSUMER_REQUEST" or "F_OPC_UA_REQUEST_".
        /// </returns>
        protected override bool TriggerCondition()
        {
            var userBlocks = Input.FCpu.ProgamBlockFolder.BlocksDeep.ToList();
            var systemBlocks = Input.FCpu.ProgamBlockFolder.SystemBlocksFolder.BlocksDeep.ToList();

            // Except is lazy, so the set difference is worked out again each time the inner loop
            // walks it.
            var userOnlyBlocks = userBlocks.Except(systemBlocks);

            // Prefixes are tried in this order, and the first one with any match wins. For
            // example, if blocks "F_OPC_REQUEST_B" and "F_OPC_RESPONSE_A" both exist,
            // "F_OPC_RESPONSE_" is reported with block "F_OPC_RESPONSE_A".
            string[] forbiddenStrings =  {"F_OPC_RESPONSE_", "F_OPC_REQUEST_", "F_OPC_UA_CONSUMER_RESPONSE",
                "F_OPC_UA_CONSUMER_REQUEST", "F_OPC_UA_REQUEST_"};

            // Writes the result straight into the member fields, so a run with no match resets
            // both to null.
            return TryFindForbiddenBlock(userOnlyBlocks, forbiddenStrings, out m_ForbiddenBlock, out m_ForbiddenString);
        }

        private bool TryFindForbiddenBlock(IEnumerable<IOfflineBlockBase> blocks, string[] forbiddenStrings, out IOfflineBlockBase actualForbiddenBlock, out string actualForbiddenString)
        {
            // Both outputs start as null so that a failed search reports nothing.
            actualForbiddenBlock = null;
            actualForbiddenString = null;
            foreach (var forbidden in forbiddenStrings)
            {
                // Stops at the first prefix that matched, so later prefixes cannot overwrite the
                // result.
                if(actualForbiddenBlock != null)
                {
                    break;
                }
                foreach (var block in blocks)
                {
                    var blockName = block.Name;
                    // Blocks without a name are skipped. The comparison is case-sensitive, so a
                    // lowercase prefix does not match.
                    if( blockName != null && blockName.StartsWith(forbidden))
                    {
                        actualForbiddenBlock = block;
                        actualForbiddenString = forbidden;
                        break;
                    }
                }
            }
            // The search succeeded only when a block was stored; an empty block list returns
            // false.
            return actualForbiddenBlock != null;
        }

        /// <summary>
        /// The feedback message for the check.
        /// </summary>
        protected override OpcFeedbackMessage FeedbackMessage =>
            OpcFeedbackMessage.S7FOPC_ForbiddenUserBlockName;

        /// <summary>
        /// The feedback message parameters.
        /// </summary>
        protected override List<string> MessageParameters =>
            new List<string> { m_ForbiddenString , m_ForbiddenBlock?.Name };

        /// <summary>
        /// The feedback meta information for the check.
        /// </summary>
        protected override global::OpcUa.Itf.Interfaces.Services.OpcUaFeedbackMeta FeedbackMeta =>
            global::OpcUa.Itf.Interfaces.Services.OpcUaFeedbackMeta.From(ServiceId, FeedbackMessage.ToString(),
                    Siemens.Welrator.Safety.Interface.Feedback.FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(m_ForbiddenBlock)?
                        .GetLocationNavigator(Input.CommandProcessor, 
                            Siemens.Welrator.Safety.Interface.Feedback.PathObject.CreatePathObjectForEntry(FCpu)),
                MessageParameters.ToArray());

        #endregion
    }
}
