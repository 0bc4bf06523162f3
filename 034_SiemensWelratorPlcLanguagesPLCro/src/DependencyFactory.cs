/*
 * Builds the grid's root collections for two views, chosen by the policy string: the dependency
 * structure of the frame's target program and the call path of one code block. Grid callbacks then
 * act on the selected row. SetCurrentCell either pushes the object into the view's local selection
 * or raises CallPathSelectionChanged with the row's ancestor chain. OnMouseDoubleClick and
 * GoToLocation open an editor through the command processor, reusing the start command's
 * arguments. FrameInformation, LocalSelectionProvider and DomainGridObjectCollection are set while
 * root items are built and read by those handlers, so GetRootItems has to run before the row
 * callbacks do anything. GetInstanceDBs collects data blocks found among the direct children of a
 * given block.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.DomainGrid;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.FindReplace;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Lang.CrossReference.Interfaces;
using Siemens.Welrator.Lang.PLInternal;
using Siemens.Welrator.Lang.Types.Interfaces;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
	internal class DependencyFactory : PSFactoryBase, IDisposable
	{
		/// <summary>
		/// Filled by GetInstanceDBs and GetChildrenRecursiv; GetInstanceDBs replaces it with a
		/// fresh list on each call with a non-null parent.
		/// </summary>
		private IList<ICoreObject> m_InstanceDBs;
		private bool m_RebuildAll = true;
		/// <summary>
		/// Grid of the call path view; kept apart from m_IDomainGrid, which is set only by the
		/// dependency structure path and is the grid SetCurrentCell uses.
		/// </summary>
		private IDomainGrid m_CallPathDomainGrid;

		public event CallPathSelectionChanged CallPathSelectionChanged;

		private void InvokeCallPathSelectionChanged(CallPathArguments args)
		{
			// Copies the delegate to a local first, so a handler removed between the null check
			// and the call cannot cause a null invocation.
			CallPathSelectionChanged eve = this.CallPathSelectionChanged;
			if (eve != null)
				eve(this, args);
		}

		internal IList<ICoreObject> InstanceDBs
		{
			get
			{
				return m_InstanceDBs;
			}
			set
			{
				m_InstanceDBs = value;
			}
		}

		internal Boolean RebuildAll
		{
			get
			{
				return m_RebuildAll;
			}
			set
			{
				m_RebuildAll = value;
			}
		}

		public override Automation.DomainServices.IDomainGridObjectCollection GetRootItems(object context, string policy,
																	Automation.DomainServices.IDomainGridObjectCollectionContext collContext)
		{
			// A null context yields no root items; so does any policy other than the two handled
			// below.
			if (context == null)
			{
				return null;
			}

			switch (policy)
			{
				case "DependencyStructure":
					return GetRootItemsForDependencyStructure(context, policy, collContext);

				case "CallPath":
					return GetRootItemsForCallPath(context, policy, collContext);
					
				default:
					return null;
			}
		}

		/// <summary>
		/// GetRootItemsForDependencyStructure
		/// </summary>
		private Automation.DomainServices.IDomainGridObjectCollection GetRootItemsForDependencyStructure(object context, string policy,
															Automation.DomainServices.IDomainGridObjectCollectionContext collContext)
		{
			// get the FrameInformation object
			this.FrameInformation = context as FrameInformation;

			if (this.FrameInformation != null)
			{
				ICoreObject coreObject = this.FrameInformation.TargetProgram;

				// Only a target program that is neither being deleted nor already deleted gets a
				// collection; otherwise null is returned.
				if ((coreObject != null) && !coreObject.IsDeleting && !coreObject.IsDeleted)
				{
					if (collContext != null)
					{
						// Takes the selection provider from the grid's own services, so
						// SetCurrentCell can later check it before publishing a selection.
						m_IDomainGrid = collContext.AssociatedDomainGrid as IDomainGrid;
						IServiceProvider serviceProvider = m_IDomainGrid as IServiceProvider;
						if (serviceProvider != null)
						{
							LocalSelectionProvider = serviceProvider.GetService(typeof(ILocalSelectionProvider)) as ILocalSelectionProvider;
						}
					}

					// The collection is built without a filter, and its Context is set to the
					// program whose dependencies it lists.
					DomainGridObjectCollection = new DependencyCollection(this, null, null, policy, this.WorkingContext, collContext, null);
					DomainGridObjectCollection.Context = coreObject;
					return DomainGridObjectCollection;

				}
			}

			return null;
		}

		/// <summary>
		/// GetRootItemsForCallPath
		/// </summary>
		private Automation.DomainServices.IDomainGridObjectCollection GetRootItemsForCallPath(object context, string policy,
															Automation.DomainServices.IDomainGridObjectCollectionContext collContext)
		{
			if (collContext != null)
			{
				m_CallPathDomainGrid = collContext.AssociatedDomainGrid as IDomainGrid;
				IServiceProvider serviceProvider = m_CallPathDomainGrid as IServiceProvider;
				if (serviceProvider != null)
				{
					LocalSelectionProvider = serviceProvider.GetService<ILocalSelectionProvider>();
				}
			}
			// -1 stays as the depth when the context has no depth entry; SetCurrentCell treats a
			// negative depth as zero slots.
			int hierarchyDepth = -1;
			ICoreObject coreObject = null;

			// get IECPL block
			NameObjectCollection myContext = context as NameObjectCollection;

			if (myContext != null)
			{
				Object level = myContext["CallPathHierarchyDepth"];
				if (level != null)
				{
					int iLevel;
					// A failed parse still assigns 0 to iLevel, so "3" gives depth 3 but a
					// non-numeric value gives 0, not -1.
					int.TryParse(level.ToString(), out iLevel);
					hierarchyDepth = iLevel;
				}

				level = myContext["CodeBlock"];
				if (level != null)
				{
					coreObject = level as ICoreObject;
				}
				level = myContext["CallPathEvent"];
				if (level != null)
				{
					// Assigning the event field replaces every existing subscriber with the
					// delegate taken from the context.
					this.CallPathSelectionChanged = level as CallPathSelectionChanged;
				}

				level = myContext["FrameInformations"];
				if (level != null)
				{
					this.FrameInformation = level as FrameInformation;
				}

				// Empties the caller's collection once its four entries have been read.
				myContext.Clear();
			}
			// The filter turns off consistency checks, double calls, combined calls and
			// conflict-only mode, marks the query as a call path and limits it to the parsed
			// depth.
			DependencyStructureFilter dependencyFilter = new DependencyStructureFilter();
			dependencyFilter.CheckConsistency = false;
			dependencyFilter.ShowDoubleCalls = false;
			dependencyFilter.CombineMultipleCalls = false;
			dependencyFilter.ShowOnlyConflicts = false;
			dependencyFilter.CallPath = true;
			dependencyFilter.HierarchyLevels = hierarchyDepth;

			DomainGridObjectCollection = new CallPathCollection(this, null, null, policy, WorkingContext, collContext, dependencyFilter);
			// A missing CodeBlock entry leaves the collection's Context null.
			DomainGridObjectCollection.Context = coreObject;

			return DomainGridObjectCollection;
		}

		private void GetChildrenRecursiv(PSGridObjectBase parent, string caller, ref int deep)
		{
			// Asks for the children under the policy name as written here, then renames the policy
			// before querying.
			DependencyCollection collection = parent.GetChildren("DependenyChildren", null)
												as DependencyCollection;
			if (collection != null)
			{
				// workaround for the expander indicator of root nodes
				collection.Policy = "DependencyChildren";
				collection.ExecuteQuery();

				for (int i = 0; i < collection.Count; i++)
				{
					DependencyTreeItem dependenyTreeItem = collection[i] as DependencyTreeItem;

					if (dependenyTreeItem != null)
					{
						// deep ends up as the largest PathDeep seen among the visited items.
						if (deep < dependenyTreeItem.PathDeep)
						{
							deep = dependenyTreeItem.PathDeep;
						}

						if (caller == "BlocksToCompile")
						{
							// if a call loop was discoverd
							if (dependenyTreeItem.RecFlag)
							{
								// A loop flag ends the scan of the whole level at once, not only
								// the flagged item, so later siblings are skipped.
								return;
							}
							GetChildrenRecursiv(dependenyTreeItem, caller, ref deep);
						}


						// For InstanceDBs only the direct children are scanned; there is no
						// recursion, and each data block is added once.
						if (caller == "InstanceDBs")
						{
							if (dependenyTreeItem.CoreIecplObject.IsTypeOf(DataBlockData.FullName))
							{
								if (!InstanceDBs.Contains(dependenyTreeItem.CoreIecplObject))
								{
									InstanceDBs.Add(dependenyTreeItem.CoreIecplObject);
								}
							}
						}
					}
				}
			}
		}

		public IList<ICoreObject> GetInstanceDBs(ICoreObject parent)
		{
			if (parent != null)
			{
				// A fresh list per call, so results from an earlier parent do not carry over.
				InstanceDBs = new List<ICoreObject>();

				ICoreObject selectedBlock = parent;
				// The block itself is passed as context; the result is used only if it is a
				// DependencyCollection.
				DependencyCollection rootCollection = GetRootItems(selectedBlock, "GetBlocksToCompile", null) as DependencyCollection;
				if (rootCollection != null)
				{
					// An existing non-call-path filter is replaced by one with the four display
					// options off; a missing or call-path filter becomes a default filter.
					if (rootCollection.DependencyFilter!= null && rootCollection.DependencyFilter.CallPath == false)
					{
						rootCollection.DependencyFilter = new DependencyStructureFilter { ShowOnlyConflicts = false,
																							CheckConsistency = false,
																							ShowDoubleCalls = false,
																						CombineMultipleCalls = false};
					}
					else
					{
						rootCollection.DependencyFilter = new DependencyStructureFilter();
					}
					// Clearing the frame information also makes OnMouseDoubleClick and
					// GoToLocation return early until it is set again.
					this.FrameInformation = null;
					rootCollection.ExecuteQuery();

					for (int i = 0; i < rootCollection.Count; i++)
					{
						DependencyTreeItem treeItem = rootCollection[i] as DependencyTreeItem;
						ObjectId parentId = parent.Id;

						if (treeItem != null)
						{
							ObjectId id = treeItem.Key;

							// Only the root row whose key equals the parent block's id has its
							// children scanned.
							if (parentId == id)
							{
								int deep = 0;
								GetChildrenRecursiv(treeItem, "InstanceDBs", ref deep);
							}
						}
					}
				}
				return InstanceDBs;
			}
			return null;
		}


    public override void SetCurrentCell(string sColId, string rowId, object curRowDomainGridObject)
    {
      DependencyTreeItem treeItem = curRowDomainGridObject as DependencyTreeItem;

      if (treeItem != null)
      {
        ICoreObjectCollection collection = null;
        if (treeItem.CoreIecplObject != null)
        {
          // For a deleted object the collection stays null, so no selection is published and no
          // event is raised below; a structure update is requested instead.
          if (treeItem.CoreIecplObject.IsDeleted || treeItem.CoreIecplObject.IsDeleting)
          {
            // IECPL.XRefilezen: Da das Objekt gelöscht wurde, wird ein Update der Struktur angestoßen
            this.UpdateGrid(treeItem.CoreIecplObject, "IECPL.UpdateDependencyStructure");
          }
          else if (treeItem.CoreIecplObject.Context != null && treeItem.CoreIecplObject.Context.Persistence != null)
          {
            // A single-item collection from the object's own persistence becomes the grid
            // selection.
            collection = treeItem.CoreIecplObject.Context.Persistence.CreateCoreObjectCollection();
            collection.Add(treeItem.CoreIecplObject);
          }
        }

        if (collection != null)
        {
          SelectedGridObjects = collection;

          // Local selection is published only in the dependency structure view; call path rows are
          // handled by the event further down.
          if ((LocalSelectionProvider != null) && (treeItem.DependencyFilter != null) &&
              (treeItem.DependencyFilter.CallPath == false) && (treeItem.CoreIecplObject != null) &&
              (!treeItem.CoreIecplObject.IsDeleting) && (!treeItem.CoreIecplObject.IsDeleted))
          {
            Control control = m_IDomainGrid.GetBaseControl();
            if (control != null && control.Parent != null && control.Parent.Parent != null)
            {
              // The structure control sits two parents above the grid's base control.
              control = control.Parent.Parent;
              ((DependencyStructureControl)control).SelectedDomainGridObject = SelectedGridObjects;

              Type t = control.GetType();
              if (t.FullName == "Siemens.Welrator.PlcLanguages.PLCrossRef.DependencyStructureControl")
              {
                IServiceProvider localView = (control as DependencyStructureControl).View;
                if (localView != null)
                {
                  ILocalSelectionProvider localSelection = localView.GetService<ILocalSelectionProvider>();
                  if (localSelection != null)
                  {
                    // The one selected object serves as primary selection, anchor and whole
                    // selection set.
                    localSelection.PrimarySelection = SelectedGridObjects[0];
                    localSelection.SetSelection(SelectedGridObjects[0], SelectedGridObjects[0], SelectedGridObjects);
                  }
                }
              }
            }
          }
        }

        if (treeItem.DependencyFilter != null && treeItem.DependencyFilter.CallPath == true
            && CallPathSelectionChanged != null && treeItem.CoreIecplObject != null)
        {
          CallPathArguments args = new CallPathArguments();
          // Each array holds one slot per hierarchy level; a negative HierarchyLevels (left at -1
          // when no depth was parsed) gives empty arrays.
          int levels = Math.Max(0, treeItem.DependencyFilter.HierarchyLevels);
          ICoreObject[] cpObject = new ICoreObject[levels];
          string[] cpUID = new string[levels];
          string[] cpNetId = new string[levels];

          // Walks from the selected row up to the first-level row, which is itself not recorded.
          // Slot 0 holds the selected row, slot 1 its parent, and so on. Example: with depth 3 and
          // a row two levels below the first level, slots 0 and 1 are filled and slot 2 stays
          // null.
          DependencyTreeItem item = treeItem;
          int i = 0;
          while (item.IsFirstLevel == false)
          {
            // Rows deeper than the array length are still walked but not stored.
            if (cpObject.Length > i)
            {
              cpObject[i] = item.CoreIecplObject;
              cpUID[i] = item.Uid.ToString();
              cpNetId[i] = item.NetId.ToString();
            }
            if (item.Parent != null)
            {
              item = (DependencyTreeItem)item.Parent;
            }
            i++;
          }

          args.CoreObject = cpObject;
          args.NetId = cpNetId;
          args.UId = cpUID;

          if (CallPathSelectionChanged != null)
          {
            CallPathSelectionChanged(this, args);
          }
        }
      }
    }

		public override void OnMouseDoubleClick(string sColId, string rowId, object curRowDomainGridObject)
		{
			// Nothing happens without a row and a start command to take the working context and
			// arguments from.
			if ((curRowDomainGridObject != null) && (FrameInformation != null) && (FrameInformation.StartCommand != null))
			{
				DependencyTreeItem treeItem = curRowDomainGridObject as DependencyTreeItem;
				// A double click in the Details column does not open an editor.
				if ((treeItem != null) && (FrameInformation.StartCommand != null) && (sColId != "Details"))
				{
					ICoreObject coreObject = null;
					NameObjectCollection arguments = new NameObjectCollection();

					if (treeItem.CoreIecplObject != null)
					{
						coreObject = treeItem.CoreIecplObject;
					}

					ICommandProcessor commandProcessor = (ICommandProcessor)this.FrameInformation.StartCommand.WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor", true);
					ICommand command = commandProcessor.CreateCommand("Application.EditObject");

					command.CommandObjects = new ArrayList();
					command.CommandObjects.Add(coreObject);

					command.WorkingContext = this.FrameInformation.StartCommand.WorkingContext;

					if (coreObject != null)
					{
						// The start command's arguments are copied, so the edit command opens in
						// the same setting.
						for (int i = 0; i < this.FrameInformation.StartCommand.Arguments.Count; i++)
						{
							DictionaryEntry entry = this.FrameInformation.StartCommand.Arguments[i];
							arguments.Add(entry.Key as String, entry.Value);
						}
						command.Arguments = arguments;

						commandProcessor.Execute(command);

						// After the object opens, a second command splits the editor horizontally.
						command = commandProcessor.CreateCommand("Application.SplitEditor");
						command.Arguments.Add("SplitType", "Horizontal");
						commandProcessor.Execute(command);
					}
				}
			}
		}

		public override void GoToLocation(string sColId, string rowId, object curRowDomainGridObject)
		{
			if ((curRowDomainGridObject == null) || (FrameInformation == null) || (FrameInformation.StartCommand == null))
			{
				return;
			}

			DependencyTreeItem treeItem = curRowDomainGridObject as DependencyTreeItem;

			// Requires exactly one of a non-null Ident and the MFB/UDT ident flag; with both or
			// neither, the row is ignored. Interface rows, rows without details and call path rows
			// are also skipped.
			if ((treeItem == null) || !((treeItem.Ident != null) ^ treeItem.IsMfbUdtIdent) || treeItem.Interface ||
																					String.IsNullOrEmpty(treeItem.Details) ||
				(treeItem.DependencyFilter != null && treeItem.DependencyFilter.CallPath))
			{
				return;
			}

			NameObjectCollection arguments = new NameObjectCollection();

			for (int i = 0; i < this.FrameInformation.StartCommand.Arguments.Count; i++)
			{
				DictionaryEntry entry = this.FrameInformation.StartCommand.Arguments[i];
				arguments.Add(entry.Key as String, entry.Value);
			}

			// get the correct XRefLocationInfo of the TreeItem
			if (treeItem.XRefLocationInfo != null)
			{
				NameObjectCollection positining = new NameObjectCollection();

				// for the interface we use another locating mechanism ...
				if (treeItem.XRefBlockType.Equals(PSConstants.XRefDependencyBlockType.Interface))
				{
					positining = GetInterfacePositioningArguments(treeItem.XRefLocationInfo);
				}
				else
				{
					positining = GetCodePositioningArguments(treeItem.XRefLocationInfo);
				}

				for (int i = 0; i < positining.Count; i++)
				{
					DictionaryEntry entry = positining[i];
					arguments.Add((String)entry.Key, entry.Value);
				}
			}

			// Defaults the browser to the project navigator only when no earlier argument set one.
			if (arguments["GenericBrowser.ID"] == null)
			{
				arguments.Add("GenericBrowser.ID", "ProjectNavigator");
			}

			if ((arguments["GenericBrowser.RootObjects"] == null) && (treeItem.Ident != null) && 
					!treeItem.Ident.IsDeleted && !treeItem.Ident.IdentManager.IsDisposed)
			{
				// Root objects are taken from the ident's context only if the ident is still alive
				// and its manager is not disposed.
				arguments.Add("GenericBrowser.RootObjects", treeItem.Ident.IdentManager.ExternalContext.ContextObject.Context.RootObjects);
			}

			arguments.Add("ViewWorkingContext", this.FrameInformation.StartCommand.WorkingContext);
			// The editor frame is looked up two frames above the view frame.
			IEditorFrame editorFrame = this.FrameInformation.ViewFrame.ParentFrame.ParentFrame as IEditorFrame;

			arguments.Add("EditorFrame", editorFrame);

			//Find the command processor object
			ICommandProcessor commandProcessor = this.FrameInformation.WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor", true) as ICommandProcessor;

			//Create with the help of the command processor a command object
			ICommand command = commandProcessor.CreateCommand("Application.EditObject");

			command.Arguments = arguments;
			// The edit command opens the row's object, positioned by the arguments collected
			// above.
			command.CommandObjects = new ArrayList() { treeItem.CoreIecplObject };

			//Execute the command to display the views
			commandProcessor.Execute(command);
		}

		public override IDomainGridObject Lookup(object context, object id)
		{
			if (id == null || DomainGridObjectCollection == null)
			{
				return null;
			}

			IDomainGridObject domainGridObjectFound = null;
			// The "find" id marks a find/replace lookup where the context is the search data
			// rather than an object id.
			if (id.ToString() == "find")
			{
				domainGridObjectFound = DomainGridObjectCollection.Lookup(context);
				if (domainGridObjectFound == null)
				{
					// Retry key: if the context dictionary has exactly one entry, its key is
					// copied with a null value; otherwise an empty dictionary is searched.
					IDictionary<FindReplaceDataContainerDefault, IDomainGridObject> searchContent = new Dictionary<FindReplaceDataContainerDefault, IDomainGridObject>();
					IDictionary<FindReplaceDataContainerDefault, IDomainGridObject> iContext = context as IDictionary<FindReplaceDataContainerDefault, IDomainGridObject>;
					if (iContext != null && iContext.Count == 1)
					{
						foreach (KeyValuePair<FindReplaceDataContainerDefault, IDomainGridObject> kvp in iContext)
						{
							searchContent.Add(kvp.Key, null);
							break;
						}
					}

					domainGridObjectFound = DomainGridObjectCollection.Lookup(searchContent);
				}
			}
			else
			{
				// Any other id is compared with each row's object, and the first match is
				// returned.
				foreach (IDomainGridObject domainGridObject in DomainGridObjectCollection)
				{
					if (((CallTreeItem)domainGridObject).CoreIecplObject.Equals(id))
					{
						domainGridObjectFound = domainGridObject;
						break;
					}
				}
			}
			return domainGridObjectFound;
		}

		public void Dispose()
		{
			// Holds no resources of its own; it only suppresses finalization.
			GC.SuppressFinalize(this);
		}

	}
}
