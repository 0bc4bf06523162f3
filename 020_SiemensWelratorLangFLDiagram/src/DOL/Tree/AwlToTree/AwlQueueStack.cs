using System.Collections.Generic;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.FLDiagram.DOL;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.AwlToTree
{
    /// <summary>
    /// A stack of queues for call boolean inputs: each nesting level gets its own queue, handled
    /// first in, first out.
    /// </summary>
    internal class AwlQueueStack : Stack<Queue<CallBoolInputAwlNode>>
    {
        public AwlQueueStack()
            : base()
        {
            // Starts with one queue, so a fresh instance has Count 1 and IsEmpty is true.
            PushNewQueue();
        }
        public void QueueNode(CallBoolInputAwlNode newNode)
        {
            // If every queue has been popped, a new one is added so the node is not lost.
            if (Count == 0)
            {
                PushNewQueue(); //make sure that there is a queue even when no queue has been pushed, because inputs are never pushed
            }
            if (Count > 0)
            {
                Peek().Enqueue(newNode);
            }
        }


        /// <summary>
        /// Returns null when the stack is empty or the top queue has no nodes; lower queues are
        /// never consulted.
        /// </summary>
        public CallBoolInputAwlNode DequeueNode()
        {
            CallBoolInputAwlNode node = null;
            if (Count > 0
                && Peek().Count > 0)
            {
                node = Peek().Dequeue();
            }
            return node; //if null, then when calling new node -> all remaining queues are invalid!

        }
        public void PushNewQueue()
        {
            Push(new Queue<CallBoolInputAwlNode>());
        }

        public bool IsEmpty()
        {
            bool isEmpty = false;
            // Empty only when exactly one queue is left and it holds no nodes; two empty queues
            // report false.
            if (Count == 1 //there has already been a queue before
                && Peek().Count == 0) //this queue was empty and thus not used: so despite pushing a new queue it's the same
            {
                isEmpty = true;
            }
            return isEmpty;
        }
    }
}
