using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.OpcUa.BusinessLogic.Nodes;
using ListDataNode = global::Siemens.Welrator.OpcUa.Base.Types.ListDataNode;

namespace Siemens.Welrator.Safety.OpcUa.Client.ConsistencyCheck
{
    /// <summary>
    /// Checker class for the ConsumerLinksToOneListNode check.
    /// </summary>
    /// <remarks>
    /// Implements the ICheck interface.
    /// </remarks>
    class ConsumerLinksToOneListNodeCheck : FOpcCheck
    {
        #region Construction
        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="input">The input data.</param>
        public ConsumerLinksToOneListNodeCheck(ICheckInput input) : base(input)
        {
        }
        #endregion

        #region FOpcCheck implementation

        /// <summary>
        /// The Consumer cannot be linked to one list object with one F-parameter "DataStructureName".
        /// </summary>
        /// <returns>
        /// True if the Consumer cannot be linked to one list object with one F-parameter "DataStructureName".
        /// </returns>
        protected override bool TriggerCondition()
        {
            // A null consumer never fires the check.
            var consumer = Input.ConsumerData;
            if (consumer != null)
            {
                var allClientListNodes = 
                    Input.ClientService.GetListNodes(
                        consumer.List).OfType<ListDataNode>().ToList();

                // An empty list of list nodes also never fires, so the check only applies once the
                // list has data nodes.
                if (allClientListNodes != null && allClientListNodes.Count > 0)
                {
                    // The node name must match exactly one data node; both zero matches and
                    // duplicates fire the check.
                    if (allClientListNodes.Count(l => l.NodeName == consumer.ListDataNodeName) != 1)
                    {
                        return true;
                    }

                    // Another consumer on the same list that uses the same data node name also
                    // fires the check, since the link would no longer be unique.
                    if(FCpu.FOpcUaConsumers().Where(
                        c => c != consumer).Where(
                            c => c.List == consumer.List).ToList().Any(c => c.ListDataNodeName == consumer.ListDataNodeName))
                    {
                        return true;
                    }  
                }
            }
            return false;
        }

        /// <summary>
        /// The feedback message for the check.
        /// </summary>
        protected override OpcFeedbackMessage FeedbackMessage =>
            OpcFeedbackMessage.S7FOPC_ConsumerCannotResolveListNode;

        /// <summary>
        /// The feedback message parameters.
        /// </summary>
        protected override List<string> MessageParameters =>
            new List<string> { Name };

        #endregion

    }
}
