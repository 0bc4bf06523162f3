/*
 * Fills a tree node with child nodes for the model objects of the visible types and keeps those
 * nodes in step with the model. InsertNodes builds one static collection per visible type,
 * filtered to objects below the parent node's model object and sorted by name, then inserts a node
 * for each item. InsertExportNodes only builds the collections. Each collection's delayed add,
 * remove and position-change events arrive in batches, which are applied inside
 * BeginUpdate/EndUpdate. Entry i of collections always belongs to entry i of visibleHmiTypes,
 * which node creation relies on. Dispose unsubscribes and disposes the collections.
 */
#region namespace using

using System;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.Common.Base.Collections;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;
using Siemens.Welrator.Hmi.Utah.Project;


#endregion

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
  #region TreeNodeInstances class

  /// <summary>
  /// The TreeNodeInstances class.
  /// </summary>
  public class TreeNodeInstances : IDisposable
  {
    #region constructor

    /// <summary>
    /// The constructor.
    /// </summary>
    /// <param name="parentNode">Parent node.</param>    
    /// <param name="projectContext">The project context.</param>
    /// <param name="visibleHmiTypes">The visible hmi types.</param>
    public TreeNodeInstances(VirtualTreeNode parentNode, IContext projectContext, ArrayList visibleHmiTypes)
    {
      // The parent node may be null. InsertNodes and InsertExportNodes check for that and then do
      // nothing.
      this.parentNode = parentNode;
      this.projectContext = projectContext;
      // Holds the type names as strings. Entry i selects the manager for collections[i], and the
      // name is resolved to a Type when insertion positions are searched.
      this.visibleHmiTypes = visibleHmiTypes;
    }
    #endregion

    #region Public Methods 

    #region public InsertNodes
    /// <summary>
    /// InsertNodes 
    /// </summary>
    public void InsertNodes()
    {
      // Without a tree view nothing is created, neither collections nor nodes.
      if ((this.parentNode != null) && (this.parentNode.TreeView != null))
      {
        // Repainting is suspended while many nodes are inserted. The finally block makes EndUpdate
        // run even if creation throws; otherwise the tree would stay frozen.
        parentNode.TreeView.BeginUpdate();
        try
        {
          // The collections must exist before CreateAllInstanceNodes enumerates them. A repeated
          // call reuses the existing collections and, once instanceNodeExists is true, inserts
          // nothing.
          CreateCollections();
          CreateAllInstanceNodes();
        }
        finally
        {
          parentNode.TreeView.EndUpdate();
        }
      }
    }
    #endregion

    #region public InsertExportNodes
    /// <summary>
    /// Insert export nodes into the tree
    /// </summary>
    public void InsertExportNodes()
    {
      if ((this.parentNode != null) && (this.parentNode.TreeView != null))
      {
        this.parentNode.TreeView.BeginUpdate();
        try
        {
          // Only the collections and their event subscriptions are set up, without any node. Later
          // add events still create nodes while the parent is expanded.
          CreateCollections();
        }
        finally
        {
          parentNode.TreeView.EndUpdate();
        }
      }
    }
    #endregion

    #region public Dispose
    /// <summary>
    /// IDisposable debricated implementation
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
    #endregion

    #region protected Dispose
    /// <summary>
    /// IDisposable debricated implementation
    /// </summary>
    /// <param name="disposing">True if disposing</param>
    protected virtual void Dispose(bool disposing)
    {
      // The disposed flag makes repeated Dispose calls do nothing.
      if (!disposed)
      {
        // Dispose all managed resources.               
        if (disposing)
        {
          if (collections != null)
          {
            for (int i = 0; i < collections.GetLength(0); i++)
            {
              if (collections[i] != null)
              {
                // Each collection is unsubscribed before it is disposed, so no delayed event
                // reaches these handlers afterwards. The event names match those connected in
                // CreateCollections.
                IHmiObjectCollectionEvents2 collectionEvents = collections[i] as IHmiObjectCollectionEvents2;
                if (collectionEvents != null)
                {
                  collectionEvents.DisconnectFromEvent("ObjectCreated");
                  collectionEvents.DisconnectFromEvent("ObjectDeleted");
                  collectionEvents.DisconnectFromEvent("ObjectMoved");
                  collectionEvents.DisconnectFromEvent("ObjectRenamed");
                  collectionEvents.DelayedObjectAddedEvent -= new RecordDelayEventHandler(RecordObjectAddedEventHandler);
                  collectionEvents.DelayedObjectRemovedEvent -= new RecordDelayEventHandler(RecordObjectRemovedEventHandler);
                  collectionEvents.DelayedObjectPositionChangedEvent -= new RecordDelayEventHandler(RecordDelayedObjectPositionChangedEvent);
                }
                collections[i].Dispose();
              }
            }
            // Clearing the array and resetting the flag returns the state to that of a new
            // instance, except that disposed stays true.
            this.collections = null;
            instanceNodeExists = false;
          }
        }

        disposed = true;
      }
    }
    #endregion

    #endregion

    #region Private Methods


    #region private CreateCollections

    /// <summary>
    /// CreateCollections
    /// </summary>
    private void CreateCollections()
    {
      // Collections are created only once, so InsertNodes after InsertExportNodes reuses the
      // collections and subscriptions built earlier.
      if (collections != null)
      {
        return;
      }
      if (parentNode != null)
      {
        // The cast requires parentNode to be a VirtualTreeNode. Its model object supplies the
        // handle, device and type used by the filters below.
        IHmiObject parentObject = ((VirtualTreeNode)parentNode).ModelObject;

        if (parentObject != null)
        {
          // The cast requires projectContext to implement IServiceProvider, otherwise it throws.
          // Without an IManagerHost, collections stays null and no nodes are created.
          IManagerHost managerHost = ((IServiceProvider)projectContext).GetService(typeof(IManagerHost)) as IManagerHost;
          if (managerHost != null)
          {
            // eventFilter is static, so the first instance to reach this point creates the filter
            // and every later instance shares it.
            if (eventFilter == null)
            {
              eventFilter = new HmiObjectCollectionEventFilter(EventTypes.Inplace);
            }
            // Create the interface pointers only for the visable enabled types
            collections = new IHmiObjectCollection[visibleHmiTypes.Count];
            // A slot whose manager is null stays null. Later loops skip null slots, so indexes
            // still match visibleHmiTypes.
            for (int i = 0; i < visibleHmiTypes.Count; i++)
            {
              // The entry is cast with 'as string', so an entry that is not a string passes a null
              // type name.
              IHmiObjects objects = managerHost.GetManager(visibleHmiTypes[i] as string, LoadOptions.Visible);
              if (objects != null)
              {
                // Members are limited to children of the parent object's handle and to its device
                // and operation context, plus an ExcludeFilter. Results are ordered by Name
                // ascending.
                MemberSelector memberSel = new MemberSelector(
                      new IMemberSelectorFilter[3]
                      {
                        new ExcludeFilter(true, true, true),
                        new ParentFilter(parentObject.Handle),
                        new DeviceFilter(parentObject.Device, parentObject.HmiType,
                        "OperationContext_ProjectTree")
                      },
                      "Name ASC");

                // Create the collection
                collections[i] = ((IHmiObjectManagerCollections)objects).GetStaticCollection(eventFilter, memberSel, "Name", true);
                // trigger the following events
                IHmiObjectCollectionEvents2 collectionEvents = collections[i] as IHmiObjectCollectionEvents2;
                // Only collections that support IHmiObjectCollectionEvents2 are subscribed. Nodes
                // of any other collection are built once and never updated.
                if (collectionEvents != null)
                {
                  collectionEvents.ConnectToEvent("ObjectCreated");
                  collectionEvents.ConnectToEvent("ObjectDeleted");
                  collectionEvents.ConnectToEvent("ObjectMoved");
                  collectionEvents.ConnectToEvent("ObjectRenamed");

                  // Changes arrive as batches through these delayed events; the record handlers
                  // below unpack each batch.
                  collectionEvents.DelayedObjectAddedEvent += new RecordDelayEventHandler(RecordObjectAddedEventHandler);
                  collectionEvents.DelayedObjectRemovedEvent += new RecordDelayEventHandler(RecordObjectRemovedEventHandler);
                  collectionEvents.DelayedObjectPositionChangedEvent += new RecordDelayEventHandler(RecordDelayedObjectPositionChangedEvent);
                }
              }
            }
          }
        }
      }
    }

    #endregion

    #region public property InstanceNodeExists
    /// <summary>
    /// InstanceNodeExists
    /// </summary>
    public bool InstanceNodeExists
    {
      get
      {
        // The setter lets callers control insertion. Setting it to false makes the next
        // InsertNodes insert nodes again, and setting it to true suppresses insertion.
        return instanceNodeExists;
      }
      set
      {
        instanceNodeExists = value;
      }
    }
    #endregion

    #region public FlushCollectionEvents

    /// <summary>
    /// FlushCollectionEvents: changed events will be flushed that the current workspace change is ignored.
    /// </summary>
    public void FlushCollectionEvents()
    {
      // Only collections that support delayed events are flushed. Null slots and collections
      // without the interface are skipped.
      if (collections != null)
      {
        for (int i = 0; i < collections.Length; ++i)
        {
          IHmiObjectCollectionEvents2 collectionEvents = collections[i] as IHmiObjectCollectionEvents2;
          if (collectionEvents != null)
          {
            collectionEvents.FlushDelayedEvents();
          }
        }
      }
    }
    #endregion

    #region private CreateAllInstanceNodes

    /// <summary>
    /// CreateAllInstanceNodes
    /// </summary>
    private void CreateAllInstanceNodes()
    {
      // parentNode is declared as TreeNode, so this cast decides whether any node can be created.
      VirtualTreeNode virtualParentNode = parentNode as VirtualTreeNode;

      // The flag keeps the same children from being inserted twice. It is set to true at the end
      // even when no collection existed, so a later call inserts nothing.
      if ((instanceNodeExists == false) && (virtualParentNode != null))
      {
        if (collections != null && 0 < collections.GetLength(0))
        {
          for (int i = 0; i < collections.Length; i++)
          {
            IHmiObjectCollection2 collection = collections[i] as IHmiObjectCollection2;
            if (collection != null)
            {
              // A type's nodes start at the index of the first existing child of that type, or at
              // the end if there is none. For example, with three children and none of this type,
              // insertion starts at index 3.
              int position = this.SearchFirstPosition(TypeResolver.Resolve(visibleHmiTypes[i] as string));
              // maxPosition keeps the starting index for the whole loop and goes to GetSortedIndex
              // as the second argument, next to the running position.
              int maxPosition = position;
              IEnumerator enumerator = collection.GetPropertyEnumerator();
              while (enumerator.MoveNext())
              {
                // A sorted item carries the sorter property value and the original GUID rather
                // than a live object. The handle is therefore rebuilt from the type name and that
                // GUID, and the sorter value becomes the node text.
                if (enumerator.Current is StaticCollectionModelSortedItem)
                {
                  StaticCollectionModelSortedItem sortedItem = (StaticCollectionModelSortedItem)enumerator.Current;

                  HmiObjectHandle objectHandle = new HmiObjectHandle(visibleHmiTypes[i] as string, sortedItem.OriginalGuid);
                  VirtualTreeNode node = virtualParentNode.CreateNewTreeNode((string)sortedItem.SorterPropertyValue, objectHandle);

                  HmiObject hmiObject = objectHandle.GetHmiBaseObject(projectContext) as HmiObject;
                  if (hmiObject != null)
                  {
                    // GetSortedIndex may replace the running position, and the position++ that
                    // follows then counts on from the returned index.
                    position = hmiObject.GetSortedIndex(position, maxPosition);
                  }
                  parentNode.Nodes.Insert(position, node);
                  position++;
                }
                else if (enumerator.Current is IHmiObject)
                {
                  // Plain model objects are inserted at the running position in enumeration order,
                  // without a sorted-index lookup.
                  IHmiObject currentHmiObject = (IHmiObject)enumerator.Current;
                  VirtualTreeNode node = virtualParentNode.CreateNewTreeNode(currentHmiObject.Name, currentHmiObject.Handle);
                  parentNode.Nodes.Insert(position, node);
                  position++;
                }
              }
            }
          }
        }
        // Set even when the parent is not a VirtualTreeNode is impossible here, because this block
        // runs only for a VirtualTreeNode parent with no nodes inserted yet.
        instanceNodeExists = true;
      }
    }

    #endregion

    #region private SearchFirstPosition

    /// <summary>
    /// SearchFirstPosition
    /// </summary>
    /// <param name="hmiType">The hmi type.</param>
    private int SearchFirstPosition(Type hmiType)
    {
      // Scans the children in order and returns the index of the first child whose handle type
      // equals hmiType, skipping children with an empty handle. Every child is cast to
      // VirtualTreeNode, so a child of another node type throws InvalidCastException.
      if (parentNode.Nodes != null)
      {
        IEnumerator enumerator = parentNode.Nodes.GetEnumerator();
        if (enumerator != null)
        {
          while (enumerator.MoveNext())
          {
            if (((VirtualTreeNode)enumerator.Current).ModelObjectHandle != HmiObjectHandle.Empty)
            {
              if (((VirtualTreeNode)enumerator.Current).ModelObjectHandle.HmiType == hmiType)
              {
                return ((VirtualTreeNode)enumerator.Current).Index;
              }
            }
          }
          // No child of this type exists, so the returned position is after the last child and new
          // nodes are appended.
          return parentNode.Nodes.Count;
        }
      }
      // Reached only when Nodes or its enumerator is null.
      return 0;
    }
    #endregion

    #region private record events

    /// <summary>
    /// Events are flushed from the collection (for PasteWorkspace) only on reading model objects.
    /// They will be handled on the UI thread at begin of PasteWorkspace (WorkspaceOperation) 
    /// to detect if it was a model object action to ignore ui side effects.
    /// If there was not PasteWorkspace, the events will be flushed, too.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void RecordObjectAddedEventHandler(object sender, RecordEventArgs e)
    {
      // The whole batch is applied under one BeginUpdate/EndUpdate pair, so the tree repaints
      // once. An entry that is not HmiObjectCollectionEventArgs reaches the handler as null, which
      // skips it.
      if (e != null && e.Args != null)
      {
        if (this.parentNode != null && this.parentNode.TreeView != null)
        {
          this.parentNode.TreeView.BeginUpdate();
        }
        try
        {
          IList argsList = e.Args;
          for (int i = 0; i < argsList.Count; ++i)
          {
            this.ObjectAddedEventHandler(sender, argsList[i] as HmiObjectCollectionEventArgs);
          }
        }
        finally
        {
          if (this.parentNode != null && this.parentNode.TreeView != null)
          {
            this.parentNode.TreeView.EndUpdate();
          }
        }
      }
    }

    /// <summary>
    /// Uses the same batching as the add handler, but casts each entry to HmiObjectEventArgs.
    /// </summary>
    private void RecordObjectRemovedEventHandler(object sender, RecordEventArgs e)
    {
      if (e != null && e.Args != null)
      {
        if (this.parentNode != null && this.parentNode.TreeView != null)
        {
          this.parentNode.TreeView.BeginUpdate();
        }
        try
        {
          IList argsList = e.Args;
          for (int i = 0; i < argsList.Count; ++i)
          {
            this.ObjectRemovedEventHandler(sender, argsList[i] as HmiObjectEventArgs);
          }
        }
        finally
        {
          if (this.parentNode != null && this.parentNode.TreeView != null)
          {
            this.parentNode.TreeView.EndUpdate();

            // The next line has been added because otherwise, when a node is deleted,
            // the focus is lost and cannot be found using CTRL+TAB shortcuts in Utah Engineering tool. 
            // Higher level keyboard focus assignment should be improved later. 
            this.parentNode.TreeView.Parent?.Focus();
          }
        }
      }
    }

    /// <summary>
    /// After the batch, the selected node is scrolled into view. This also runs when e or its Args
    /// is null.
    /// </summary>
    private void RecordDelayedObjectPositionChangedEvent(object sender, RecordEventArgs e)
    {
      if (e != null && e.Args != null)
      {
        if (this.parentNode != null && this.parentNode.TreeView != null)
        {
          this.parentNode.TreeView.BeginUpdate();
        }
        try
        {
          IList argsList = e.Args;
          for (int i = 0; i < argsList.Count; ++i)
          {
            this.ObjectPositionChangedEventHandler(sender, argsList[i] as HmiObjectCollectionEventArgs);
          }
        }
        finally
        {
          if (this.parentNode != null && this.parentNode.TreeView != null)
          {
            this.parentNode.TreeView.EndUpdate();
          }
        }
      }
      if (this.parentNode != null && this.parentNode.TreeView != null && this.parentNode.TreeView.SelectedNode != null)
      {
        this.parentNode.TreeView.SelectedNode.EnsureVisible();
      }
    }

    /// <summary>
    /// Check if the object's collection fit to the current sub node (for example: object "Tag1" in LogicalView matches the sub node "Tags")
    /// </summary>
    /// <param name="currentCollection">collection (virtual node) of object</param>
    /// <param name="e">argument of event arguments</param>
    /// <returns>bool</returns>
    private bool DoesObjectMatchCollectionCondition(IHmiObjectCollection currentCollection, HmiObjectCollectionEventArgs e)
    {
      // Tests the object's base model object against the collection's member selector filters. An
      // added object becomes a node only if it passes the same parent, device and exclude filters
      // as the collection.
      return currentCollection.MemberSelector != null && e.Object != null && ((IMemberSelectorFilter)currentCollection.MemberSelector).MatchesFilter(e.Object.BaseHmiObject);
    }

    /// <summary>
    /// ObjectAddedEventHandler
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The e.</param>
    private void ObjectAddedEventHandler(object sender, HmiObjectCollectionEventArgs e)
    {
      try
      {
        // Nothing is added under a collapsed parent.
        if (parentNode.IsExpanded)
        {
          IHmiObjectCollection objectCollection = sender as IHmiObjectCollection;
          if (objectCollection != null)
          {
            if (e != null)
            {
              // ContainsNode keeps a handle from getting a second node, whether the event repeats
              // or CreateAllInstanceNodes already inserted the node.
              if (false == ContainsNode(e.Handle)
                && DoesObjectMatchCollectionCondition(objectCollection, e))
              {
                int newIndex = -1;
                // NewPosition counts within the type's block of nodes. For example, NewPosition 2
                // with the type's first node at index 5 gives position 7, which GetSortedIndex may
                // then adjust, with 5 as the lower reference.
                if (-1 < e.NewPosition)
                {
                  int firstPosition = SearchFirstPosition(e.Handle.HmiType);
                  int position = e.NewPosition + firstPosition;

                  HmiObject hmiObject = e.Handle.GetHmiBaseObject(projectContext) as HmiObject;
                  if (hmiObject != null)
                  {
                    newIndex = hmiObject.GetSortedIndex(position, firstPosition);
                  }
                  else
                  {
                    newIndex = position;
                  }
                }
                else
                {
                  // Without a position from the event, the index in the collection is used; a
                  // missing object leaves the index at -1.
                  int position = objectCollection.IndexOf(e.Handle.Id);
                  if (-1 < position)
                  {
                    newIndex = position + SearchFirstPosition(e.Handle.HmiType);
                  }
                }
                // An index of -1 means the object is neither positioned nor found, so no node is
                // inserted.
                if (-1 < newIndex)
                {
                  VirtualTreeNode virtualParentNode = parentNode as VirtualTreeNode;
                  if (virtualParentNode != null)
                  {
                    VirtualTreeNode node = virtualParentNode.CreateNewTreeNode(e.Object.Name, e.Handle);
                    parentNode.Nodes.Insert(newIndex, node);
                  }
                }
              }
            }
          }
        }
      }
      catch (Exception exc)
      {
        // do not handle global exceptions
        ProjectError.CheckRethrowGlobalExceptions(exc);

        // Any exception not rethrown by CheckRethrowGlobalExceptions is only logged to the debug
        // channel, and the batch loop goes on with the next entry.
        ErrorService.AddMessage(this, OutputChannels.Debug, exc);
      }
    }
    #endregion

    #region private ContainsNode
    /// <summary>
    /// ContainsNode
    /// </summary>
    /// <param name="handle">The handle.</param>
    /// <returns>true: contains node</returns>
    private bool ContainsNode(HmiObjectHandle handle)
    {
      // Checks only the direct children, one by one. It returns false when parentNode or its Nodes
      // is null.
      if (parentNode != null && parentNode.Nodes != null)
      {
        for (int i = 0; i < parentNode.Nodes.Count; i++)
        {
          VirtualTreeNode node = parentNode.Nodes[i] as VirtualTreeNode;
          if (node != null && node.ModelObjectHandle == handle)
          {
            return true;
          }
        }
      }
      return false;
    }
    #endregion


    #region private ObjectRemovedEventHandler

    /// <summary>
    /// ObjectRemovedEventHandler
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The e.</param>
    private void ObjectRemovedEventHandler(object sender, HmiObjectEventArgs e)
    {
      try
      {
        // A collapsed parent is left unchanged.
        if (parentNode.IsExpanded)
        {
          // The event's handle may be empty; the object's handle is used then. If both are empty,
          // nothing is removed.
          HmiObjectHandle handle = e.Handle;
          if (HmiObjectHandle.Empty == handle && e.Object != null)
          {
            handle = e.Object.Handle;
          }
          if (HmiObjectHandle.Empty != handle)
          {
            IEnumerator enumerator = parentNode.Nodes.GetEnumerator();
            if (enumerator != null)
            {
              while (enumerator.MoveNext())
              {
                // Only the first matching child is removed. Breaking right after Remove also stops
                // the enumeration, since the collection has changed.
                if (((VirtualTreeNode)enumerator.Current).ModelObjectHandle == handle)
                {
                  VirtualTreeNode treeNode = (VirtualTreeNode)enumerator.Current;
                  treeNode.Remove();
                  break;
                }
              }
            }
          }
        }
      }
      catch (Exception exc)
      {
        // do not handle global exceptions
        ProjectError.CheckRethrowGlobalExceptions(exc);

        ErrorService.AddMessage(this, OutputChannels.Debug, exc);
      }
    }
    #endregion


    #region private ObjectPositionChangedEventHandler

    /// <summary>
    /// ObjectPositionChangedEventHandler
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="args">The args.</param>
    private void ObjectPositionChangedEventHandler(object sender, HmiObjectCollectionEventArgs args)
    {
      if (this.parentNode != null)
      {
        // Nests inside the batch handler's BeginUpdate. The finally block balances it, including
        // on the early return below.
        parentNode.TreeView.BeginUpdate();
        try
        {
          int firstPosition = SearchFirstPosition(args.Handle.HmiType);
          // OldPosition counts within the type's block; for example, OldPosition 1 with
          // firstPosition 4 expects the node at index 5. An index past the end ignores the event.
          if (parentNode.Nodes.Count > args.OldPosition + firstPosition)
          {
            VirtualTreeNode node = parentNode.Nodes[args.OldPosition + firstPosition] as VirtualTreeNode;
            if (node != null)
            {
              // The handle check confirms that the node at the old slot is the one that moved
              // before it is removed by index.
              if (args.Handle.Equals(node.ModelObjectHandle))
              {
                parentNode.Nodes.RemoveAt(args.OldPosition + firstPosition);
              }
              else
              {
                // When the old slot holds a different node, the node is searched for by handle; if
                // none is found, the move is ignored.
                node = null;
                foreach (VirtualTreeNode existingNode in parentNode.Nodes)
                {
                  if (args.Handle.Equals(existingNode.ModelObjectHandle))
                  {
                    node = existingNode;
                    break;
                  }
                }
                if (node == null)
                {
                  return;
                }
                parentNode.Nodes.Remove(node);
              }

              // The label is refreshed from the object's name, so the node shows the current name
              // after the move.
              node.Text = args.Object.Name;
              // new position
              int position = args.NewPosition;
              IHmiObject hmiObject = args.Handle.GetHmiBaseObject(projectContext) as HmiObject;
              if (hmiObject != null)
              {
                // GetSortedIndex is called with null as the second argument. The result is then
                // offset by the firstPosition found before the node was removed.
                position = (hmiObject as HmiObject).GetSortedIndex(position, null);
              }
              parentNode.Nodes.Insert(position + firstPosition, node);
              // Setting SelectedNode again after the node is reinserted keeps the moved node
              // selected.
              if (node.IsSelected)
              {
                parentNode.TreeView.SelectedNode = node;
              }
            }
          }
        }
        catch (SystemException exc)
        {
          // do not handle global exceptions
          ProjectError.CheckRethrowGlobalExceptions(exc);

          // Only SystemException is caught here, while the add and remove handlers catch every
          // Exception.
          ErrorService.AddMessage(this, OutputChannels.Debug, exc);
        }
        finally
        {
          parentNode.TreeView.EndUpdate();
        }
      }
    }
    #endregion

    #endregion

    #region Private Members  

    /// <summary>
    /// Static eventfilter
    /// </summary>
    private static IHmiObjectCollectionEventFilter eventFilter;
    /// <summary>
    /// Control instance has no all instance nodes yet.
    /// </summary>
    private bool instanceNodeExists = false;
    /// <summary>
    /// The ProjectContext
    /// </summary>
    private IContext projectContext = null;
    /// <summary>
    /// The parent node
    /// </summary>
    private TreeNode parentNode = null;
    /// <summary>
    /// Visible hmi types
    /// </summary>
    private ArrayList visibleHmiTypes;
    /// <summary>
    /// The collection interfaces
    /// </summary>
    private IHmiObjectCollection[] collections;
    /// <summary>
    /// Disposed flag
    /// </summary>
    private bool disposed = false;
    #endregion

  }

  #endregion
}
