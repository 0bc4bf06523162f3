using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Common.FailsafeBlockTable.FailsafeObjectComparer;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Common.FailsafeBlockTable
{
    /// <summary>
    /// Failsafe UDT list folder.
    /// </summary>
    /// <seealso cref="Siemens.Simatic.Safety.Interface.IFailsafeUdtList" />
    internal class FailsafeUdtList : NodeListBase, IFailsafeUdtList, IFailsafeUdtListElementEvents
    {
        #region Private members

        /// <summary>
        /// The folder name.
        /// </summary>
        private MultiLanguageString m_FolderName;

        /// <summary>
        /// The subfolders.
        /// </summary>
        private List<IFailsafeUdtList> m_Subfolders;

        /// <summary>
        /// The blocks.
        /// </summary>
        private List<IFailsafeUdtListElement> m_Blocks;

        /// <summary>
        /// The connection state.
        /// </summary>
        private readonly PlcLanguages.PLInterface.PLDebug.ConnectionState m_ConnectionState;

        /// <summary>
        /// The host table.
        /// </summary>
        private IFailsafeUdtTable m_Table;

        #endregion

        #region Events

        /// <summary>
        /// Event that gets fired if a compare state has changed.
        /// </summary>
        public event EventHandler CompareStateChanged;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="FailsafeUdtList" /> class.
        /// </summary>
        /// <param name="state">The connection state.</param>
        /// <param name="table">The failsafe udt table.</param>
        /// <param name="failsafeObjectFactory">The failsafeObjectFactory.</param>
        public FailsafeUdtList(
            PlcLanguages.PLInterface.PLDebug.ConnectionState state,
            IFailsafeUdtTable table,
            IFailsafeObjectFactory failsafeObjectFactory) : base(failsafeObjectFactory)
        {
            // A null state is not checked; the field takes whatever the caller passed, and only
            // Online and Offline are compared against later.
            m_ConnectionState = state;
            m_Table = table ?? throw new ArgumentNullException(nameof(table));
        }

        /// <summary>
        /// Clears the object.<br />
        /// Releases all allocated references.
        /// </summary>
        public void ClearObject()
        {
            // Dropping the lists makes any later AddChild, RemoveListChild or GetListElements on
            // this instance throw until Init runs again.
            m_Subfolders = null;
            m_Blocks = null;
            CompleteList = null;

            FolderCoreObject = null;
            CurrentFolder = null;
            ParentFolder = null;
            Path = null;
            m_Table = null;
            // Clearing the delegate releases every subscriber, so the list no longer keeps its
            // listeners alive.
            CompareStateChanged = null;
        }

        /// <summary>
        /// Fires the compare state changed event.
        /// </summary>
        public void FireCompareStateChanged()
        {
            // Event
            CompareStateChanged?.Invoke(this, new EventArgs());

            //Trigger parent
            if (ParentFolder is FailsafeUdtList)
            {
                ((FailsafeUdtList)ParentFolder).FireCompareStateChanged();
            }
        }

        /// <summary>
        /// Initializes the node list.
        /// </summary>
        protected override void InitNodeList()
        {
            // The parent is passed only if it is an IFailsafeUdtList; any other parent type
            // becomes null, which Init treats as a root folder.
            Init(FolderCoreObject, ParentFolder as IFailsafeUdtList);
        }

        /// <summary>
        /// Adds ICoreObject as a child.
        /// </summary>
        /// <param name="blockToAdd">The core object.</param>
        /// <returns>The added folder or block.</returns>
        public override IFailsafeBlockListNode AddChild(ICoreObject blockToAdd)
        {
            if (blockToAdd == null)
            {
                return null;
            }

            // Folders are accepted only if the classifier marks them as holding failsafe content;
            // the bool cast throws if the property value is null.
            if (this.IsFolder(blockToAdd))
            {
                if (!(bool)m_Table.Classifier.GetDomainPropertyValue(blockToAdd, "FolderWithFContent"))
                {
                    return null;
                }

                // Subfolders share this list's connection state and table, so the whole tree is
                // either online or offline.
                IFailsafeUdtList folder = new FailsafeUdtList(m_ConnectionState, m_Table, this.FailsafeObjectFactory);
                if (folder.Init(blockToAdd, this))
                {
                    m_Subfolders.Add(folder);
                    this.CompleteList.Add(folder);
                    return folder;
                }
            }
            else if (this.IsFCompliantUdt(blockToAdd))
            {
                // An object the classifier reports as compliant but the factory cannot wrap is
                // treated as an error rather than skipped.
                if (!m_Table.FailsafeObjectFactory.TryCreate(blockToAdd, out IUdt fUdt))
                {
                    throw new InvalidOperationException("FUDT: cannot be created from FailsafeObjectFactory");
                }

                FailsafeUdtListElement block = new FailsafeUdtListElement(m_Table.FConsistencyState, m_Table.FailsafeObjectFactory);
                // Online, the element is bound to the online object of the same name; if no online
                // entry matches, onlineCoreObj stays null and the element reports OnlineMissing.
                if (m_ConnectionState == PlcLanguages.PLInterface.PLDebug.ConnectionState.Online)
                {
                    m_Table.OnlineUdtList.TryGetValue(m_Table.GetObjectName(blockToAdd), out var onlineCoreObj);
                    block.Init(fUdt, onlineCoreObj, this);
                }
                else
                {
                    block.Init(blockToAdd, fUdt, this);
                }

                m_Blocks.Add(block);
                this.CompleteList.Add(block);
                return block;
            }

            return null;
        }

        /// <summary>
        /// Sorts everything.<br />
        /// 1. folder Ascending order alphabetically<br />
        /// 2. blocks Ascending order alphabetically<br />
        /// </summary>
        public override void Sort()
        {
            // The comparer sets the display order; only CompleteList is sorted, while m_Subfolders
            // and m_Blocks keep insertion order.
            IComparer<IFailsafeBlockListNode> refcurrentnodeComparer = new FailsafeUdtComparer();
            this.CompleteList.Sort(refcurrentnodeComparer);
        }

        /// <summary>
        /// Determines whether [is f compliant udt] [the specified block to add].
        /// </summary>
        /// <param name="blockToAdd">The block to add.</param>
        /// <returns><c>true</c> if [is f compliant udt] [the specified block to add]; otherwise, <c>false</c>.</returns>
        private bool IsFCompliantUdt(ICoreObject blockToAdd)
        {
            // The property must exist before it is read, because reading a missing domain property
            // cannot be cast to bool.
            return m_Table.Classifier.HasDomainProperty(blockToAdd, "FailsafeCompliant") == Siemens.Welrator.Safety.Interfaces.ClassifierResult.Ok && (bool)m_Table.Classifier.GetDomainPropertyValue(blockToAdd, "FailsafeCompliant");
        }

        /// <summary>
        /// Removes ICoreObject (a folder or block) from this class.
        /// </summary>
        /// <param name="coreObjectToRemove">The core object.</param>
        /// <returns>
        ///   <c>true</c> if the folder or block has been removed, <c>false</c> otherwise.
        /// </returns>
        protected override bool RemoveListChild(ICoreObject coreObjectToRemove)
        {
            if (coreObjectToRemove == null)
            {
                return false;
            }

            if (this.IsFolder(coreObjectToRemove))
            {
                if (this.TryGetFolderViaCoreObjectId(coreObjectToRemove, out IFailsafeUdtList subfolderToRemove))
                {
                    m_Subfolders.Remove(subfolderToRemove);

                    // Remove node
                    if (this.TryGetNodeViaCoreObjectId(coreObjectToRemove, out IFailsafeBlockListNode subfolderNode))
                    {
                        this.CompleteList.Remove(subfolderNode);
                    }

                    return true;
                }
            }
            else if (this.TryGetBlockViaCoreObjectId(coreObjectToRemove, out IFailsafeUdtListElement elementToRemove))
            {
                // Called before the removal decision, so the element drops its offline part even
                // when it stays in the list online.
                ((IFailsafeUdtListElementEvents)elementToRemove).DeleteOfflineObject();

                // Offline, a deleted object always leaves the list; online, it may stay because
                // the online counterpart still exists.
                return m_ConnectionState == PlcLanguages.PLInterface.PLDebug.ConnectionState.Offline
                        ? this.RemoveBlocksForOfflineConnection(coreObjectToRemove, elementToRemove)
                        : this.RemoveBlocksForOnlineConnection(coreObjectToRemove, elementToRemove);
            }

            return false;
        }

        /// <summary>
        /// Removes the blocks for online connection.
        /// </summary>
        /// <param name="coreObjectToRemove">The core object to remove.</param>
        /// <param name="elementToRemove">The element to remove.</param>
        /// <returns><c>true</c> if an element is removed, <c>false</c> otherwise.</returns>
        private bool RemoveBlocksForOnlineConnection(ICoreObject coreObjectToRemove, IFailsafeUdtListElement elementToRemove)
        {
            // Only entries that are not online, or have no valid comparison, are removed; the rest
            // stay visible and show only their online side.
            if (elementToRemove.CompareState == FailsafeCompareState.OnlineMissing || elementToRemove.CompareState == FailsafeCompareState.Uninitialized)
            {
                m_Blocks.Remove(elementToRemove);

                // Remove node
                if (this.TryGetNodeViaCoreObjectId(coreObjectToRemove, out IFailsafeBlockListNode elementNode))
                {
                    this.CompleteList.Remove(elementNode);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Removes the blocks for offline connection.
        /// </summary>
        /// <param name="coreObjectToRemove">The core object to remove.</param>
        /// <param name="elementToRemove">The element to remove.</param>
        /// <returns><c>true</c> if an element is removed, <c>false</c> otherwise.</returns>
        private bool RemoveBlocksForOfflineConnection(ICoreObject coreObjectToRemove, IFailsafeUdtListElement elementToRemove)
        {
            // m_Blocks and CompleteList are kept in step; the return value reports only whether
            // the displayed node was found.
            m_Blocks.Remove(elementToRemove);

            // Remove node
            if (this.TryGetNodeViaCoreObjectId(coreObjectToRemove, out IFailsafeBlockListNode elementNode))
            {
                this.CompleteList.Remove(elementNode);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Tries to get the folder via core object identifier.
        /// </summary>
        /// <param name="coreObjectToRemove">The core object to remove.</param>
        /// <param name="subfolderToRemove">The subfolder to remove.</param>
        /// <returns><c>true</c> if the folder is removed, <c>false</c> otherwise.</returns>
        private bool TryGetFolderViaCoreObjectId(ICoreObject coreObjectToRemove, out IFailsafeUdtList subfolderToRemove)
        {
            subfolderToRemove = null;
            foreach (var sub in m_Subfolders)
            {
                // Subfolders are normally lists, so this branch matches only if an element was
                // stored as a folder; element matching uses HasObjectID instead of the core object
                // id.
                if (sub is IFailsafeUdtListElement element)
                {
                    if (element.HasObjectID(coreObjectToRemove))
                    {
                        subfolderToRemove = sub;
                        return true;
                    }
                }
                else if (sub is IFailsafeBlockListNode node && node.CoreObject.Id == coreObjectToRemove.Id)
                {
                    subfolderToRemove = sub;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Tries to get the UDT via core object identifier.
        /// </summary>
        /// <param name="coreObjectToRemove">The core object to remove.</param>
        /// <param name="elementToRemove">The element to remove.</param>
        /// <returns><c>true</c> if element is removed, <c>false</c> otherwise.</returns>
        private bool TryGetBlockViaCoreObjectId(ICoreObject coreObjectToRemove, out IFailsafeUdtListElement elementToRemove)
        {
            elementToRemove = null;
            foreach (IFailsafeUdtListElement blockTmp in m_Blocks)
            {
                if (blockTmp.CoreObject.Id == coreObjectToRemove.Id)
                {
                    elementToRemove = blockTmp;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Tries to get the node via core object identifier.
        /// </summary>
        /// <param name="coreObjectToRemove">The core object to remove.</param>
        /// <param name="nodeToRemove">The node to remove.</param>
        /// <returns><c>true</c> if the node is removed, <c>false</c> otherwise.</returns>
        private bool TryGetNodeViaCoreObjectId(ICoreObject coreObjectToRemove, out IFailsafeBlockListNode nodeToRemove)
        {
            nodeToRemove = null;
            foreach (var node in this.CompleteList)
            {
                // Elements match through HasObjectID, which handles online-only elements whose
                // offline core object can be null.
                if (node is IFailsafeUdtListElement element)
                {
                    if (element.HasObjectID(coreObjectToRemove))
                    {
                        nodeToRemove = node;
                        return true;
                    }
                }
                else if (node.CoreObject.Id == coreObjectToRemove.Id)
                {
                    nodeToRemove = node;
                    return true;
                }
            }

            return false;
        }

        #region Property: CompareState

        /// <summary>
        /// Gets the node list compare state.
        /// </summary>
        /// <value>The compare state.</value>
        protected override FailsafeCompareState NodeListCompareState
        {
            get
            {
                // With no children the folder counts as EqualContent; one null child or one child
                // that differs makes the whole folder Uninitialized.
                FailsafeCompareState compareState = FailsafeCompareState.EqualContent;
                foreach (IFailsafeBlockListNode element in this.Children)
                {
                    if (element != null)
                    {
                        if (element.CompareState != FailsafeCompareState.EqualContent)
                        {
                            compareState = FailsafeCompareState.Uninitialized;
                            break;
                        }
                    }
                    else
                    {
                        compareState = FailsafeCompareState.Uninitialized;
                        break;
                    }
                }

                return compareState;
            }
        }

        #endregion

        /// <summary>
        /// Determines whether the folder is of the specific type.
        /// </summary>
        /// <param name="failsafeProgramFolderType">Type of the failsafe program folder.</param>
        /// <returns><c>true</c> if the folder is of the specified type, <c>false</c> otherwise.</returns>
        public override bool IsFolderOfType(FailsafeProgramFolderType failsafeProgramFolderType)
        {
            return this.CurrentFolder.IsOfType(failsafeProgramFolderType);
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <param name="folder">The folder core object.</param>
        /// <param name="parent">The parent folder.</param>
        /// <returns><c>true</c> if the initialization was successful, <c>false</c> otherwise.</returns>
        public bool Init(ICoreObject folder, IFailsafeUdtList parent)
        {
            // The folder is assigned before the name and path are built; if the factory cannot
            // wrap it, CurrentFolder stays as before and the Name falls back to the cached value.
            FolderCoreObject = folder ?? throw new ArgumentNullException(nameof(folder));

            if (FailsafeObjectFactory.TryCreate(folder, out IFolder currentFolder))
            {
                CurrentFolder = currentFolder;
            }

            ParentFolder = parent;

            m_Subfolders = new List<IFailsafeUdtList>();
            m_Blocks = new List<IFailsafeUdtListElement>();
            CompleteList = new List<IFailsafeBlockListNode>();

            // Path is the parent path plus this folder's name; for example, a parent path of two
            // names gives a three-entry path.
            int cntBlocks = 1;
            MultiLanguageString[] parentPath = null;
            if (parent != null)
            {
                parentPath = parent.Path;
                cntBlocks += parentPath.Length;
            }

            this.Path = new MultiLanguageString[cntBlocks];
            int cnt = 0;
            if (parentPath != null)
            {
                foreach (MultiLanguageString entry in parentPath)
                {
                    this.Path[cnt++] = entry;
                }
            }

            this.Path[cnt++] = this.Name;

            // Offline children are read only when the target is not an online controller data
            // object.
            if (!m_Table.ControllerTargetCore.IsTypeOf(typeof(HwConfiguration.Online.Model.S7ControllerOnlineTargetData)))
            {
                foreach (IFObject fObject in CurrentFolder.GetAggregatedElements<IFObject>(false))
                {
                    ICoreObject coreObject = fObject.ExtractEncapsulatedCoreObject();
                    // System datatypes are skipped, so they never appear in the list or in the
                    // offline name index.
                    if (!coreObject.IsTypeOf(typeof(Lang.Model.Blocks.SystemDatatypeData)))
                    {
                        this.AddChild(coreObject);
                        string objectName = m_Table.GetObjectName(coreObject);
                        // The offline index is keyed by name; the first object with a given name
                        // wins and later duplicates are not indexed.
                        if (!m_Table.OfflineUdtList.ContainsKey(objectName))
                        {
                            m_Table.OfflineUdtList.Add(m_Table.GetObjectName(coreObject), coreObject);
                        }
                    }
                }
            }

            // Online-only types are added once, at the root, and only when no offline type of the
            // same name exists; they go into CompleteList but not into m_Blocks.
            if (m_ConnectionState == PlcLanguages.PLInterface.PLDebug.ConnectionState.Online && parent == null && m_Table.OnlineUdtList != null)
            {
                foreach (var item in m_Table.OnlineUdtList)
                {
                    if (!m_Table.OfflineUdtList.ContainsKey(item.Key))
                    {
                        FailsafeUdtListElement block = new FailsafeUdtListElement(this.m_Table.FConsistencyState, this.m_Table.FailsafeObjectFactory);
                        block.Init(null, item.Value, this);
                        this.CompleteList.Add(block);
                    }
                }
            }

            IComparer<IFailsafeBlockListNode> refcurrentnodeComparer = new FailsafeUdtComparer();
            this.CompleteList.Sort(refcurrentnodeComparer);

            return true;
        }

        #region Interface: IFailsafeUdtList Members

        /// <summary>
        /// Gets the name of the folder.
        /// </summary>
        /// <value>The folder name.</value>
        public MultiLanguageString Name
        {
            get
            {
                if (CurrentFolder != null)
                {
                    // The name is rebuilt on each read so a renamed folder shows its current name;
                    // the last value is kept for when CurrentFolder is null.
                    m_FolderName = new MultiLanguageString(CurrentFolder.Name);
                }

                return m_FolderName;
            }
        }

        /// <summary>
        /// Gets all elements in this folder.
        /// </summary>
        /// <param name="getSubfolders">if set to <c>true</c> to include subfolders.</param>
        /// <returns>The elements inside this folder (and its subfolders).</returns>
        public IEnumerable<IFailsafeUdtListElement> GetListElements(bool getSubfolders)
        {
            List<IFailsafeUdtListElement> listElements = new List<IFailsafeUdtListElement>();

            // Online-only elements are not in m_Blocks, so they are never returned here.
            foreach (var block in this.m_Blocks)
            {
                listElements.Add(block);
            }

            if (getSubfolders)
            {
                foreach (IFailsafeUdtList folder in this.m_Subfolders)
                {
                    foreach (IFailsafeUdtListElement element in folder.GetListElements(true))
                    {
                        listElements.Add(element);
                    }
                }
            }

            return listElements;
        }

        /// <summary>
        /// Gets the path for display e.g. "myFolder1 >> myFolder2"
        /// </summary>
        /// <value>The path.</value>
        public MultiLanguageString[] Path { get; private set; }
        #endregion

        /// <summary>
        /// A folder has no timestamp or usage state of its own; these interface members are empty
        /// on purpose.
        /// </summary>
        event EventHandler IFailsafeUdtListElementEvents.TimeStampChanged
        {
            add
            {
            }

            remove
            {
            }
        }

        void IFailsafeUdtListElementEvents.DeleteOfflineObject()
        {
        }

        event EventHandler IFailsafeUdtListElementEvents.UsedAndCompiledChanged
        {
            add
            {
            }

            remove
            {
            }
        }

        event EventHandler IFailsafeUdtListElementEvents.CompareStateChanged
        {
            // Subscribing through the interface goes to the same event that
            // FireCompareStateChanged raises, which also bubbles up through parent lists.
            add
            {
                this.CompareStateChanged += value;
            }

            remove
            {
                if (CompareStateChanged != null)
                {
                    CompareStateChanged -= value;
                }
            }
        }
    }
}
