/*
 * Declares a linked list of statements with three settable marker nodes, CopyIn, CopyOut and
 * InitPtr, besides First and Last, so statements can be added at either end or at a marker.
 */
using System.Collections.Generic;

using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;


namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    /// <summary>
    /// List of expanded plus statements with markers for copy-in, copy-out and pointer initialization.
    /// </summary>
    internal interface IExpandedPlusStatementList
    {
        IList<IBaseStatement> GetCopyOfResultList();

        /// <summary>
        /// The Begin and End adders return the new node, which a caller can keep as a marker, while
        /// the CopyIn, CopyOut and InitPtr adders return nothing.
        /// </summary>
        LinkedListNode<IBaseStatement> AddPStmntBegin(IBaseStatement plusStatement);

        LinkedListNode<IBaseStatement> AddPStmntEnd(IBaseStatement plusStatement);

        /// <summary>
        /// CopyIn and CopyOut accept only IPlusStatement, while the other adders accept any
        /// IBaseStatement.
        /// </summary>
        void AddPStmntCopyIn(IPlusStatement plusStatement);

        void AddPStmntCopyOut(IPlusStatement plusStatement);

        void AddPStmntInitPtr(IBaseStatement plusStatement);

        LinkedList<IBaseStatement> ExpandedLinkList { get; }

        LinkedListNode<IBaseStatement> First { get; }

        LinkedListNode<IBaseStatement> Last { get; }

        LinkedListNode<IBaseStatement> CopyIn { get; set; }

        LinkedListNode<IBaseStatement> CopyOut { get; set; }

        LinkedListNode<IBaseStatement> InitPtr { get; set; }

        IPlusStatement LastAddedStatement { get; }
    }
}
