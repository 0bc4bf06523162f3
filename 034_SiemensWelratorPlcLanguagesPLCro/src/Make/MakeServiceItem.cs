using System;
using System.Collections.Generic;
using System.Diagnostics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Automation.ObjectFrame.Provider;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef.Make
{
    /// <summary>
    /// Each instance of this class represents one item of the IECPL make service.
    /// Main purpose is to have objects for DependencyGraph which contain all needed
    /// information for the make process: Which make action should be performed on this
    /// item? What is the wished set of target directories? What's the make reason
    /// (e.g. Section is commented in)? Logging parameter of the make service (compiler
    /// parameter) are also saved by this class.
    /// </summary>
    [DebuggerDisplay("{DebuggerDisplay,nq}")]
    public class MakeServiceItem : System.IComparable, IMakeServiceItem, IMakeServiceItemForDebug
    {
        /// <summary>
        /// Starts at -1 from the constructor, so a negative value means no level has been assigned
        /// yet.
        /// </summary>
        private int m_DependencyLevel;
        private bool m_RecursionDetected;

        /// <summary>
        /// WELRATOR 375 address of iecpl object used by tree display of DependencyGraph.
        /// </summary>
        private string m_Address;

        private readonly ICoreObject m_Block;
        private MakeAction m_Action;
        private ConsistencyCheckResult m_BuildReason;
        private List<MakeServiceItem> m_Uses;
        private List<MakeServiceItem> m_UsedBy;
        private MakeServiceItem m_GeneratedFrom;

        /// <summary>
        /// Is there any active code which call this block (without counting calls from comments)
        /// </summary>
        private bool m_HasUsers;

        ///<summary>
        ///Object id of the block obtained in this constructor. Please use this information to
        ///reacquire the block if the connection to the block is stale after a long time.
        ///</summary>
        private ObjectId m_BlockId;

        private bool m_IsIecplMakeResponsible;
        private readonly List<String> m_LogMessageIDs;

        internal bool IsIecplMakeResponsible
        {
            get { return m_IsIecplMakeResponsible; }
        }

        /// <summary>
        /// Only an empty owner or the "ProDiag" owner leaves the block with this make service;
        /// CheckConsistency returns early with OtherMakeClient for all other owners.
        /// </summary>
        private void SetIecplMakeResponsibility()
        {
            var makeData = Block.GetAttributeSet<IMakeData>();
            string responsibleClient = makeData.ResponsibleClient;
            // The "ProDiag" comparison is exact and case-sensitive, so a value that differs only
            // in case counts as another client.
            m_IsIecplMakeResponsible = (string.IsNullOrEmpty(responsibleClient) || (responsibleClient == "ProDiag"));
        }

        public bool HasUsers
        {
            get { return m_HasUsers; }
        }

        /// <summary>
        /// Sets m_HasUsers only when some referencing operand has a cross-reference location that
        /// is not hidden, so references that are all hidden leave the block without users.
        /// </summary>
        private void SetStateIfItemIsUsedBy()
        {
            /* Called instructions of Iecpl-blocks are enlisted in TYPE_OP_DB_IIN with the
               call instruction as parent. These TYPE_OP_DB_IIN objects are used to create
               the Iden_SObj relationship TYPE_CALL enlisting the block as child.*/
            using (ICoreObjectCollection usingAssignmentInComment = Block.GetLinkedObjects(
                TypeOperandData.InRelations.SWObjectData2TypeOperandData, GetLinkedObjectsFlags.Default))
            {
                // No linked objects, or a null collection, leaves m_HasUsers false.
                if ((usingAssignmentInComment == null) || (usingAssignmentInComment.Count == 0))
                    return;

                foreach (ICoreObject referencer in usingAssignmentInComment)
                {
                    // One visible location is enough, so the loop stops at the first match.
                    if (HasVisibleXRefLocation(referencer))
                    {
                        this.m_HasUsers = true;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Returns false when the referencer has no cross-reference locations at all.
        /// </summary>
        private static bool HasVisibleXRefLocation(ICoreObject referencer)
        {
            var xRefLocations = referencer.GetAttributeSet<IIdentXRefLocations>();
            foreach (IIdentXRefLocation location in xRefLocations.IdentXRefLocationsArray)
            {
                if (location.XRefHidden == false)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Address of iecpl object in WELRATOR 375 for tree display of dependency graph.
        /// Iecpl object which is a tag or type while creation of this object or while
        /// calling the ResetAddress() function.
        /// </summary>
        internal string Address
        {
            get { return m_Address; }
        }

        internal ICoreObject Block
        {
            get { return m_Block; }
        }

        internal ObjectId BlockId
        {
            get { return m_BlockId; }
        }

        internal List<MakeServiceItem> Uses
        {
            get { return m_Uses; }
            set { m_Uses = value; }
        }

        internal List<MakeServiceItem> UsedBy
        {
            get { return m_UsedBy; }
            set { m_UsedBy = value; }
        }

        internal int DependencyLevel
        {
            get { return m_DependencyLevel; }
            set { m_DependencyLevel = value; }
        }

        internal bool RecursionDetected
        {
            get { return m_RecursionDetected; }
            set { m_RecursionDetected = value; }
        }

        internal MakeServiceItem GeneratedFrom
        {
            get { return m_GeneratedFrom; }
            set { m_GeneratedFrom = value; }
        }

        internal MakeAction Action
        {
            get { return m_Action; }
            set { m_Action = value; }
        }

        internal ConsistencyCheckResult BuildReason
        {
            get { return m_BuildReason; }
            set { m_BuildReason = value; }
        }

        internal List<String> LogMessageIDs
        {
            get { return m_LogMessageIDs; }
        }

        /// <summary>
        /// Reads attribute sets and linked objects from the block, so the block must be usable at
        /// construction time; only a null block is rejected up front.
        /// </summary>
        internal MakeServiceItem(ICoreObject block)
        {
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }

            m_Block = block;
            // The id is stored apart from the block reference so that it stays available later.
            m_BlockId = block.Id;

            // Every item starts with no action, no build reason and no links; CheckConsistency
            // adds flags to these with bitwise OR, so the starting values must be NONE and None.
            DependencyLevel = -1;
            Uses = new List<MakeServiceItem>();
            UsedBy = new List<MakeServiceItem>();
            Action = MakeAction.NONE;
            BuildReason = ConsistencyCheckResult.None;
            m_LogMessageIDs = new List<string>();
            // ResetAddress and SetIecplMakeResponsibility read the block, so they must run after
            // m_Block is assigned.
            ResetAddress();
            SetIecplMakeResponsibility();
            SetStateIfItemIsUsedBy();
        }

        /// <summary>
        /// This function computes the address of the represented iecpl object in WELRATOR 375
        /// project tree. This method is used for initializing the private member m_Address and
        /// is needed for an experimental identification of block addresses in dependency graph.
        /// </summary>
        internal void ResetAddress()
        {
            var blockSourceData = Block.GetAttributeSet<IGeneralBlockSourceData>();
            // The address is the block type name followed by its number, so a block of type OB
            // with number 1 gives "OB1". It is not updated when the number changes; call
            // ResetAddress again after such a change.
            m_Address = blockSourceData.BlockType.ToString() + blockSourceData.Number;
        }

        /// <summary>
        /// Orders by descending DependencyLevel, so a sort puts the highest level first, for
        /// example levels 0, 3, 1 become 3, 1, 0. Equal levels compare as 0, so their relative
        /// order after List.Sort is not defined.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            MakeServiceItem item = obj as MakeServiceItem;

            if (item == null)
            {
                throw new ArgumentException("obj is not of type MakeServiceItem");
            }

            if (DependencyLevel < item.DependencyLevel)
            {
                return 1;
            }
            else if (DependencyLevel > item.DependencyLevel)
            {
                return -1;
            }

            return 0;
        }

        MakeAction IMakeServiceItem.Action
        {
            get { return Action; }
            set { Action = value; }
        }

        ICoreObject IMakeServiceItem.CoreObject
        {
            get { return Block; }
        }

        IEnumerable<string> IMakeServiceItem.LogMessageIDs
        {
            get
            {
                // The list is yielded lazily, so adding to LogMessageIDs while this sequence is
                // being enumerated makes the enumeration throw.
                foreach (var item in LogMessageIDs)
                {
                    yield return item;
                }
            }
        }

        int IMakeServiceItemForDebug.DependencyLevel
        {
            get { return DependencyLevel; }
        }

        IList<IMakeServiceItem> IMakeServiceItemForDebug.UsedBy
        {
            get { return CopyList(UsedBy); }
        }

        /// <summary>
        /// Returns a new list with the same items, so callers of the debug interface cannot add to
        /// or remove from Uses or UsedBy through it.
        /// </summary>
        private static IList<IMakeServiceItem> CopyList(IList<MakeServiceItem> masterList)
        {
            int count = masterList.Count;
            IList<IMakeServiceItem> iecplObjectItems = new List<IMakeServiceItem>(count);
            foreach (var item in masterList)
            {
                iecplObjectItems.Add(item);
            }
            return iecplObjectItems;
        }

        IList<IMakeServiceItem> IMakeServiceItemForDebug.Uses
        {
            get { return CopyList(this.Uses); }
        }

        bool IMakeServiceItemForDebug.RecursionDetected
        {
            get { return this.RecursionDetected; }
        }

        IMakeServiceItemForDebug IMakeServiceItemForDebug.GeneratedFrom
        {
            get { return this.GeneratedFrom; }
        }

        string IMakeServiceItemForDebug.Address
        {
            get { return this.Address; }
        }

        string IMakeServiceItemForDebug.Name
        {
            get
            {
                return this.m_Block.GetName();
            }
        }

        ConsistencyCheckResult IMakeServiceItemForDebug.BuildReason
        {
            get { return this.m_BuildReason; }
        }

        private string DebuggerDisplay
        {
            get
            {
                // An asterisk after the address marks an item whose recursion flag is set.
                return string.Format("Name = {0}, Address = {1} {2}, DependencyLevel = {3}, MakeAction = {4}, BuildReason = {5}",
                                     Block.GetName(),
                                     Address, (this.RecursionDetected ? "*" : ""),
                                     DependencyLevel,
                                     Action,
                                     BuildReason);
            }
        }
    }
}
