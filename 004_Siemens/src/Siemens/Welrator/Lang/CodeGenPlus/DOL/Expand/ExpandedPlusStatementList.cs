/*
 * Builds an ordered sequence of expanded statements in a linked list and offers three movable
 * insertion cursors, CopyIn, CopyOut and InitPtr, which callers must point at existing nodes
 * before inserting through them. Each cursor insert places the statement right after its cursor
 * and then moves the cursor onto the new node, so statements added through one cursor keep their
 * call order. Every non-null add records LastAddedStatement through an IPlusStatement cast, which
 * yields null for other statement types, and null input is ignored.
 */
using System;
using System.Collections.Generic;

using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    internal class ExpandedPlusStatementList : Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand.IExpandedPlusStatementList
    {
        public LinkedList<IBaseStatement> ExpandedLinkList { get; }

        public LinkedListNode<IBaseStatement> First => ExpandedLinkList.First;

        public LinkedListNode<IBaseStatement> Last => ExpandedLinkList.Last;

        public IPlusStatement LastAddedStatement { get; private  set; }

        public LinkedListNode<IBaseStatement> CopyIn { get; set; }
        public LinkedListNode<IBaseStatement> CopyOut { get; set; }
        public LinkedListNode<IBaseStatement> InitPtr { get; set; }

        public ExpandedPlusStatementList()
        {
            ExpandedLinkList = new LinkedList<IBaseStatement>();
            LastAddedStatement = null;
        }

        public IList<IBaseStatement> GetCopyOfResultList()
        {
            return new List<IBaseStatement>(this.ExpandedLinkList);
        }

        /// <summary>
        /// With null input the list is unchanged and the current first node is returned, which is
        /// null when the list is empty.
        /// </summary>
        public LinkedListNode<IBaseStatement> AddPStmntBegin( IBaseStatement plusStatement)
        {
            if (plusStatement != null)
            {
                this.LastAddedStatement = plusStatement as IPlusStatement;
                return this.ExpandedLinkList.AddFirst(plusStatement);
            }
            return this.First;
        }

        /// <summary>
        /// With null input the current last node is returned, which is null when the list is empty.
        /// </summary>
        public LinkedListNode<IBaseStatement> AddPStmntEnd( IBaseStatement plusStatement)
        {
            if (plusStatement != null)
            {
                this.LastAddedStatement = plusStatement as IPlusStatement;
                return this.ExpandedLinkList.AddLast(plusStatement);
            }
            return this.Last;
        }

        public void AddPStmntCopyIn( IPlusStatement plusStatement)
        {
            if (plusStatement == null)
                return;
            if (this.CopyIn == null)
                throw new InvalidOperationException("CopyIn is not initialized");
            // Advancing the cursor keeps order: with CopyIn at X, adding A then B gives X, A, B.
            this.CopyIn = this.ExpandedLinkList.AddAfter(this.CopyIn, (IBaseStatement)plusStatement);
            this.LastAddedStatement = plusStatement;
        }

        public void AddPStmntCopyOut( IPlusStatement plusStatement)
        {
            if (plusStatement == null)
                return;
            this.CopyOut = this.ExpandedLinkList.AddAfter(this.CopyOut, (IBaseStatement)plusStatement);
            this.LastAddedStatement = plusStatement;
        }

        public void AddPStmntInitPtr( IBaseStatement plusStatement)
        {
            if (plusStatement == null)
                return;
            this.LastAddedStatement = plusStatement as IPlusStatement;
            // If both cursors share node X, adding P gives X, P, and CopyIn moves to P, so later
            // copy-in statements follow the init statements.
            bool initPtrWasCopyIn = this.InitPtr == this.CopyIn;
            this.InitPtr = this.ExpandedLinkList.AddAfter(this.InitPtr, plusStatement);
            if (!initPtrWasCopyIn)
                return;
            this.CopyIn = this.CopyIn.Next;
        }
    }
}
