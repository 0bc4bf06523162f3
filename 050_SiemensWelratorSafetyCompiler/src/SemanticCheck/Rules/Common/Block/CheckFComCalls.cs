using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Block
{
    /// <summary>
    /// Checks the calling sequence of the F-communication blocks of the current block, from the
    /// network infos that <see cref="Instruction.CheckFComBlocks"/> left in the context: every
    /// receive call must stand in the leading run of the block's networks, and no network may follow
    /// a send call. Runs after all networks of the block, as the classic consistency check does it on
    /// the block's nets.
    /// </summary>
    internal class CheckFComCalls : ISemanticRule
    {
        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            if (context.CurrentFBlock == null)
            {
                throw new ArgumentException("context.CurrentFBlock must not be null!");
            }

            var result = new List<IFeedbackEntry>();

            // The leading run of receives ends with the first network that is not a receive, or
            // with a receive network that also holds other logic (several roots).
            bool inLeadingRcvRun = true;
            bool rcvOrderReported = false;
            bool sendOrderPending = false;
            int sendNetworkDisplayNumber = 0;

            foreach (SemanticNetworkInfo networkInfo in context.NetworkInfos)
            {
                if (networkInfo.IsEmpty)
                {
                    continue;
                }

                if (networkInfo.IsAnyRcv())
                {
                    if (!inLeadingRcvRun)
                    {
                        // One receive order error per block.
                        if (!rcvOrderReported)
                        {
                            result.Add(CreateError(context, FeedbackMessage.ErrRcvOrder, networkInfo));
                            rcvOrderReported = true;
                        }

                        // A pending send error is reported with the misplaced receive and cleared.
                        if (sendOrderPending)
                        {
                            result.Add(CreateError(context, FeedbackMessage.ErrSendOrder, networkInfo));
                            sendOrderPending = false;
                        }
                    }

                    if (networkInfo.HasMultiRoot)
                    {
                        inLeadingRcvRun = false;
                    }
                }
                else if (networkInfo.IsAnySend())
                {
                    sendNetworkDisplayNumber = networkInfo.NetworkDisplayNumber;
                    sendOrderPending = true;
                    inLeadingRcvRun = false;
                }
                else
                {
                    inLeadingRcvRun = false;
                }

                // The first non-empty network after a send reports the send order once.
                if (sendOrderPending && networkInfo.NetworkDisplayNumber > sendNetworkDisplayNumber)
                {
                    result.Add(CreateError(context, FeedbackMessage.ErrSendOrder, networkInfo));
                    sendOrderPending = false;
                }
            }

            return result;
        }

        private static IFeedbackEntry CreateError(ISemanticContext context, FeedbackMessage messageId, SemanticNetworkInfo networkInfo)
        {
            return FeedbackEntryFactory.CreateFeedbackEntry(
                context.Section,
                MessageClass.Error,
                messageId,
                context.CurrentFBlock,
                FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(context.CurrentFBlock, networkInfo.NetworkDisplayNumber));
        }
    }
}
