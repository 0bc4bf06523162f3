using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Safety.Common.FailsafeBlockTable;
using Siemens.Welrator.Safety.Interface;
using FOM = Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Automation.ObjectFrame;
using System.Collections;
using Siemens.Automation.FrameApplication;

namespace Siemens.Welrator.Safety.UI.DomainGrid
{
    /// <summary>
    /// Memorize the expanded state of nodes
    /// </summary>
    class DomainGridContextBase : IDomainGridContext
    {
        #region Privates
        /// <summary>
        /// Holds the ids of expanded nodes as strings. Every add in this class first checks
        /// Contains, so each id is in the list at most once.
        /// </summary>
        private readonly List<string> m_ExpandesNodeStorage;
        private readonly Siemens.Automation.Basics.IWorkingContext m_WorkingContext;
        private readonly IEnumerable<IPropertyContainer> m_PropertyContainerCollection;
        private readonly ICoreObject m_ControllerTarget;
        private readonly FOM.IProgrammableDevice m_ProgrammableDevice;
        private readonly List<ICoreObject> m_FilteredObjects;
        private readonly IGenericBrowser m_GenericBrowser;
        private readonly bool m_IncludeNodeNode;
        private readonly IFailsafeUITypeEditorControl m_FailsafeTypeEditor;
        private IDomainGridObject m_TreeViewSelection;
        private IDomainGridObjectCollection m_RootNodes;
        private IFailsafeBlockTableFilter m_BlockTableFilter;
        private EditorState m_EditorState;
        bool m_ShowEmptyFolder = false;
        #endregion

        #region Constructors 
        /// <summary>
        /// IDomainGridContext interface implementation for context object
        /// </summary>
        public DomainGridContextBase(Siemens.Automation.Basics.IWorkingContext workingContext, IDomainGridObject treeViewSelection)
        {
            // Only this constructor also takes a selection. Every constructor creates the
            // expanded-node list, so the expand and collapse members can use it.
            m_ExpandesNodeStorage = new List<string>();
            m_WorkingContext = workingContext;
            m_TreeViewSelection = treeViewSelection;
        }

        /// <summary>
        /// IDomainGridContext interface implementation for context object
        /// </summary>
        public DomainGridContextBase(Siemens.Automation.Basics.IWorkingContext workingContext, FOM.IProgrammableDevice programmableDevice)
        {
            // ExpandRootNode, ExpandAll, CollapseAll and the IsExpanded property of grid objects
            // all dereference m_ExpandesNodeStorage, so it is created here as well.
            m_ExpandesNodeStorage = new List<string>();
            m_WorkingContext = workingContext;
            m_ProgrammableDevice = programmableDevice;
        }

        /// <summary>
        /// IDomainGridContext interface implementation for context object
        /// </summary>
        public DomainGridContextBase(IEnumerable<IPropertyContainer> propertyContainerCollection)
        {
            // This context has no working context, controller target or filter. Those properties
            // return null, except Filter, which is created on first read.
            m_ExpandesNodeStorage = new List<string>();
            m_PropertyContainerCollection = propertyContainerCollection;
        }
        #endregion

        #region IDomainTreeGridContext
        /// <summary>
        /// IDomainGridContext interface implementation for context object
        /// </summary>
        public DomainGridContextBase(ICoreObject controllerTarget, IFailsafeBlockTableFilter blockTableFilter,
            EditorState editorState, IGenericBrowser genericBrowser)
        {
            // The block-table filter may be null here. The Filter getter then replaces it with the
            // default filter on first read.
            m_ExpandesNodeStorage = new List<string>();
            m_ControllerTarget = controllerTarget;
            m_BlockTableFilter = blockTableFilter;
            m_EditorState = editorState;
            m_GenericBrowser = genericBrowser;
        }
        #endregion

        #region ToDelete
        /// <summary>
        /// IDomainGridContext interface implementation for context object
        /// </summary>
        public DomainGridContextBase(Siemens.Automation.Basics.IWorkingContext workingContext, ICoreObject controllerTarget, List<ICoreObject> filteredObjects,
            bool showEmptyFolder, bool includeNoneNode, IFailsafeUITypeEditorControl failsafeTypeEditor)
        {
            // This is the only constructor that sets FilteredObjects, ShowEmptyFolder,
            // IncludeNoneNode and the type editor. Every other constructor leaves them null or
            // false.
            m_ExpandesNodeStorage = new List<string>();
            m_WorkingContext = workingContext;
            m_ControllerTarget = controllerTarget;
            m_FilteredObjects = filteredObjects;
            m_ShowEmptyFolder = showEmptyFolder;
            m_IncludeNodeNode = includeNoneNode;
            m_FailsafeTypeEditor = failsafeTypeEditor;
        }
        #endregion

        #region IDomainGridContext Member

        /// <summary>
        /// IDomainGridContext interface implementation for context object
        /// </summary>
        IFailsafeUITypeEditorControl IDomainGridContext.FailsafeUITypeEditor
        {
            get { return m_FailsafeTypeEditor; }
        }

        /// <summary>
        /// IDomainGridContext interface implementation for context object
        /// </summary>
        bool IDomainGridContext.IncludeNoneNode
        {
            get { return m_IncludeNodeNode; }
        }

        bool IDomainGridContext.ShowEmptyFolder
        {
            get { return m_ShowEmptyFolder; }
            set { m_ShowEmptyFolder = value; }
        }

        /// <summary>
        /// IDomainGridContext interface implementation for context object
        /// </summary>
        List<ICoreObject> IDomainGridContext.FilteredObjects
        {
            get { return m_FilteredObjects; }
        }

        /// <summary>
        /// IDomainGridContext interface implementation for context object
        /// </summary>
        IFailsafeBlockTableFilter IDomainGridContext.Filter
        {
            get
            {
                // The filter is created lazily, so Filter never returns null. If a caller sets it
                // to null, the next read brings back a fresh default filter and drops the caller's
                // null.
                if (m_BlockTableFilter == null) CreateDefaultFilter();
                return m_BlockTableFilter;
            }
            set
            {
                m_BlockTableFilter = value;
            }
        }

        /// <summary>
        /// IDomainGridContext interface implementation for context object
        /// </summary>
        EditorState IDomainGridContext.EditorState
        {
            get
            {
                return m_EditorState;
            }
            set
            {
                m_EditorState = value;
            }
        }

        /// <summary>
        /// IDomainGridContext interface implementation for context object
        /// </summary>
        IGenericBrowser IDomainGridContext.GenericBrowser
        {
            get { return m_GenericBrowser; }
        }

        /// <summary>
        /// IDomainGridContext interface implementation for context object
        /// </summary>
        ICoreObject IDomainGridContext.ControllerTarget
        {
            get { return m_ControllerTarget; }
        }


        FOM.IProgrammableDevice IDomainGridContext.ProgrammableDevice
        {
            get { return m_ProgrammableDevice; }
        }

        /// <summary>
        /// IDomainGridContext interface implementation for context object
        /// </summary>
        IEnumerable<IPropertyContainer> IDomainGridContext.PropertyContainerCollection
        {
            get { return m_PropertyContainerCollection; }
        }


        /// <summary>
        /// IDomainGridContext interface implementation for context object
        /// </summary>
        Siemens.Automation.Basics.IWorkingContext IDomainGridContext.WorkingContext
        {
            get { return m_WorkingContext; }
        }

        IDomainGridObject IDomainGridContext.TreeViewSelection
        {
            get
            {
                return m_TreeViewSelection;
            }
            set
            {
                m_TreeViewSelection = value;
            }
        }

        /// <summary>
        /// IDomainGridContext interface implementation for context object
        /// </summary>
        List<string> IDomainGridContext.ExpandedNodeStorage
        {
            get { return m_ExpandesNodeStorage; }
        }

        /// <summary>
        /// IDomainGridContext interface implementation for context object
        /// </summary>
        IDomainGridObjectCollection IDomainGridContext.RootNodes
        {
            get { return m_RootNodes; }
            set { m_RootNodes = value; }
        }


        /// <summary>
        /// Edge case: if the whole RootNodes are expanded and after that the model
        /// get changed the new nodes must also stored in the ExpandedNodeStorage list.
        /// If that fails the defect on memorize the expanded states prob. appears
        /// </summary>
        void IDomainGridContext.ExpandRootNode()
        {
            // m_RootNodes must be assigned before this is called. A null collection throws in the
            // foreach.
            foreach (IDomainGridObject node in m_RootNodes)
            {
                // The id is compared by its ToString form, which matches the key that IsExpanded
                // in DomainGridObjectBase reads and writes.
                if (!m_ExpandesNodeStorage.Contains(node.Id.ToString()))
                {
                    m_ExpandesNodeStorage.Add(node.Id.ToString());
                }
            }
        }

        /// <summary>
        /// IDomainGridContext interface implementation for context object
        /// </summary>
        void IDomainGridContext.ExpandAll()
        {
            // This recurses through the whole tree. For nodes whose children are built on demand,
            // GetChildren may create them.
            ChangeNodeState(true, m_RootNodes);
        }

        /// <summary>
        /// IDomainGridContext interface implementation for context object
        /// </summary>
        void IDomainGridContext.CollapseAll()
        {
            ChangeNodeState(false, m_RootNodes);
        }
        #endregion


        #region Utilities

        /// <summary>
        /// Children are visited before their parent, so the whole subtree is updated depth-first.
        /// The ids are cast with (string), which throws InvalidCastException for a node whose Id is
        /// not a string. The root-node and IsExpanded paths use ToString() instead.
        /// </summary>
        private void ChangeNodeState(bool expand, IDomainGridObjectCollection nodes)
        {
            foreach (IDomainGridObject node in nodes)
            {
                // GetChildren is called up to three times per node. The count is therefore
                // whatever each call returns, not a cached value.
                if (node.GetChildren(string.Empty, null).Count != 0)
                {
                    ChangeNodeState(expand, node.GetChildren(string.Empty, null));
                }

                // Only structured nodes are stored. A leaf's id is never added or removed, even if
                // it was in the list before.
                if (node.IsStructured)
                {
                    if (expand)
                    {
                        // A structured node with no children is not stored as expanded. If it was
                        // stored earlier, it is removed. This keeps empty folders out of the list.
                        if (!m_ExpandesNodeStorage.Contains((string)node.Id) && node.GetChildren(string.Empty, null).Count != 0)
                        {
                            {
                                m_ExpandesNodeStorage.Add((string)node.Id);
                            }
                        }
                        else if (m_ExpandesNodeStorage.Contains((string)node.Id) && node.GetChildren(string.Empty, null).Count == 0)
                        {
                            m_ExpandesNodeStorage.Remove((string)node.Id);
                        }
                        
                    }
                    else
                    {
                        // Collapsing removes the id whether or not the node currently has
                        // children.
                        if (m_ExpandesNodeStorage.Contains((string)node.Id))
                        {
                            m_ExpandesNodeStorage.Remove((string)node.Id);
                        }
                    }
                }

            }
        }

        private void CreateDefaultFilter()
        {
            // The default filter hides blocks that are not used. The rest of the
            // FailsafeBlockTableFilter settings keep their own defaults.
            m_BlockTableFilter = new FailsafeBlockTableFilter { NotUsedBlocks = FailsafeBlockTableFilterUsedUnused.Exclude };
        }
        #endregion
    }
}
