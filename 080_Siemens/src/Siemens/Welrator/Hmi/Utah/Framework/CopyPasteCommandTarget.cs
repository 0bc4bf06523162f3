/*
 * Routes the editor's Delete, Cut, Copy, Flat Copy, Paste and Replace commands, and their
 * enable-state queries, to handlers that work on the current global selection and the clipboard.
 * It also serves drag and drop through the same formatter and merger services. Every operation
 * first resolves the selected object's context, then asks the formatter service for a formatter
 * (copy) or project merger (paste, replace, drop), and wraps changes to the project in a
 * transaction. While attached, it listens to copy-progress events and shows a progress bar for
 * long copies. It also writes an informational message when a copied object lands under a new
 * parent or context.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Resources;

using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;
using Siemens.Welrator.Hmi.Utah.Project;
using Siemens.Welrator.Hmi.Utah.Text;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dialog;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Decorator;
using Siemens.Welrator.Hmi.Utah.Common.Utils;
using Siemens.Welrator.Hmi.Utah.Common.Utils.HelpIdResolver;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;


namespace Siemens.Welrator.Hmi.Utah.Framework {
	/// <summary>
	/// Plugged into the host as a snap-in service: Attach must run before any command arrives,
	/// because every service lookup goes through the context stored there. The progress fields are
	/// shared between the copy event handlers and are only valid between a CopyingStarts and a
	/// CopyingEnds event.
	/// </summary>
	[UtahSnapInService]
	[UtahGlobal]
	[ComVisible(false)]
	public class CopyPasteCommandTarget : ICommandTarget, ILoadable, IDragDrop
	{
		public CopyPasteCommandTarget() 
			: base()
		{
			this.context = null;
		}

		/// <summary>
		/// Every handler reached from this switch returns true, so the result is true for each
		/// recognised command ID and false for any other. "Edit.FlatCopy" goes to the same handler
		/// as "Edit.Copy", which then tests the ID again to select flat copy mode.
		/// </summary>
		public bool OnCommand(object sender, CommandArgs commandArgs) 
		{
			bool commandProcessed = false;
			switch(commandArgs.CommandID) {
				case "Edit.Delete":						commandProcessed = this.DoEditDelete(sender, commandArgs);				break;
				case "Edit.Cut":						commandProcessed = this.DoEditCut(sender, commandArgs);					break;
				case "Edit.Copy":
				case "Edit.FlatCopy":				
					commandProcessed = this.DoEditCopy(sender, commandArgs);				
					break;
				case "Edit.Paste":						commandProcessed = this.DoEditPaste(sender, commandArgs);				break;
				case "Edit.Replace":					commandProcessed = this.DoEditReplace(sender, commandArgs);				break;
				case "Edit.Delete.UpdateCommandUI":		commandProcessed = this.DoEditDeleteUpdateUI(sender, commandArgs);		break;
				case "Edit.Cut.UpdateCommandUI":		commandProcessed = this.DoEditCutUpdateUI(sender, commandArgs);			break;
				case "Edit.Copy.UpdateCommandUI":		commandProcessed = this.DoEditCopyUpdateUI(sender, commandArgs);		break;
				case "Edit.FlatCopy.UpdateCommandUI":	commandProcessed = this.DoEditFlatCopyUpdateUI(sender, commandArgs);	break;
				case "Edit.Paste.UpdateCommandUI":		commandProcessed = this.DoEditPasteUpdateUI(sender, commandArgs);		break;
				case "Edit.Replace.UpdateCommandUI":	commandProcessed = this.DoEditReplaceUpdateUI(sender, commandArgs);		break;
				default:																											break;
			}
			return commandProcessed;
		}

		// ---- ILoadable implementation

        bool ILoadable.Attach(IContext context)
		{
			// This context is the loader's context and differs from the Context property, which
			// follows the current selection; the object also registers itself in it under its own
			// class type so others can look it up.
			this.context = context;
			((IServiceContainer)this.context).AddService(typeof(CopyPasteCommandTarget), this);
			return true;
		}

        /// <summary>
        /// Subscription waits until PostAttach, presumably because the event manager service may
        /// not be available during Attach; if it is missing, no progress bar or rename messages
        /// appear.
        /// </summary>
        void ILoadable.PostAttach()
		{
			IEventManager eventManager = this.context.GetService(typeof(IEventManager)) as IEventManager;
			if(null != eventManager)
			{
				eventManager["CopyPaste.CopyingStarts"].Targets += new CopyingStartsEventHandler(this.HandleCopyingStartsEvent);
				eventManager["CopyPaste.CopyingEnds"].Targets += new CopyingEndsEventHandler(this.HandleCopyingEndsEvent);
				eventManager["CopyPaste.ObjectCopied"].Targets += new AfterCopyingEventHandler(this.HandleObjectCopiedEvent);
				eventManager["CopyPaste.ObjectRenamed"].Targets += new AfterCopyingEventHandler(this.HandleObjectRenamedEvent);
			}
		}

        PreDetachResult ILoadable.PreDetach(bool canCloseQuery)
        {
            return PreDetachResult.CanClose;            
        }

        /// <summary>
        /// Removal with freshly created delegates works because .NET delegates compare equal when
        /// target and method match, so each handler added in PostAttach is removed here.
        /// </summary>
        void ILoadable.Detach()
		{
			IEventManager eventManager = (null != this.context) ? this.context.GetService(typeof(IEventManager)) as IEventManager : null;
			if(null != eventManager)
			{
				eventManager["CopyPaste.CopyingStarts"].Targets -= new CopyingStartsEventHandler(this.HandleCopyingStartsEvent);
				eventManager["CopyPaste.CopyingEnds"].Targets -= new CopyingEndsEventHandler(this.HandleCopyingEndsEvent);
				eventManager["CopyPaste.ObjectCopied"].Targets -= new AfterCopyingEventHandler(this.HandleObjectCopiedEvent);
				eventManager["CopyPaste.ObjectRenamed"].Targets -= new AfterCopyingEventHandler(this.HandleObjectRenamedEvent);
			}
		}

		#region IDragDrop implementation

		/// <summary>
		/// Moves every root object found in the dragged data under the drop folder and reports true
		/// if at least one object could be resolved and moved. The merger comes from the
		/// selection-based Context, not from the drop folder.
		/// </summary>
		bool IDragDrop.MoveDragData(IHmiObject dropFolder, IDataObject data)
		{
			bool operationSucceeded = false;
			
			Cursor currentCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				IProjectMerger	merger	= FormatterService.GetProjectMerger(this.Context);
				merger.DataObject = data;
				IList objectInfos = (merger != null) ? merger.GetRootObjects() : null;
				if((null != objectInfos) && (0 < objectInfos.Count))
				{
					foreach(HmiObjectHandle objectInfo in objectInfos)
					{
						IHmiObject hmiObject = objectInfo.GetHmiObject(this.Context);
						if(null != hmiObject)
						{
							hmiObject.Move(dropFolder.Handle);
							operationSucceeded = true;
						}
					}
				}
			}
			finally
			{
				Cursor.Current = currentCursor;
			}

			return operationSucceeded;
		}

		/// <summary>
		/// Unlike a move, this pastes copies: the dropped root objects are first re-parented to the
		/// drop folder and then inserted, and the count of inserted objects is returned (0 when the
		/// data holds no root objects or nothing was inserted).
		/// </summary>
		int IDragDrop.PasteDragData(IHmiObject dropFolder, IDataObject data)
		{
			int numberOfInsertedObjects = 0;

			Cursor currentCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			try 
			{
			
				IProjectMerger merger = FormatterService.GetProjectMerger(this.Context);
				merger.DataObject = data;
				IList objectInfos = merger.GetRootObjects(null);
				if((null != objectInfos) && (0 < objectInfos.Count))
				{
					merger.SetParent(objectInfos, dropFolder.Handle);
					IList insertedHmiObjects = merger.PasteObjects(objectInfos);
					if(null != insertedHmiObjects)
					{
						numberOfInsertedObjects = insertedHmiObjects.Count;
					}
				}
			}
			finally
			{
				Cursor.Current = currentCursor;
			}

			return numberOfInsertedObjects;
		}

		/// <summary>
		/// Builds the drag payload from the dragged list and returns the formatter's data object;
		/// the cursor is restored in the finally block even if formatting throws.
		/// </summary>
		IDataObject IDragDrop.SetDragData(IList iList)
		{
			Cursor currentCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;

			try
			{
				IUtahFormatter copier = null;

				//get correct context
				IContext utahContext = null;
				// The formatter must belong to the project of the dragged objects; when the first
				// element is no HMI object, the main project's context is used instead.
				if(null != iList && iList.Count > 0 && iList[0] is IHmiObject)
				{
					utahContext = (iList[0] as IHmiObject).Context;
				}
				if(null != utahContext)
				{
					copier = FormatterService.GetFormatter(utahContext);
				}
				else
				{
					copier = FormatterService.GetFormatter(MainProject.ProjectContext);
				}

				// With two or more items the whole list is handed over at once; with exactly one
				// item it is added only if it is an HMI object, so a single non-HMI item yields an
				// empty payload.
				if(null != iList && 1 < iList.Count)
				{
					copier.AddRootObjects(iList);
				}
				else
				{
					IHmiObject hmiObject = iList[0] as IHmiObject;
					if(null != hmiObject)
					{
						copier.AddRootObject(hmiObject);
					}
				}
				return copier.DataObject;
			}
			finally
			{
				Cursor.Current = currentCursor;
			}
		}
		
		#endregion

		// ---- Private methods

		private bool DoEditDelete(object sender, CommandArgs commandArgs)
		{
			// Deletes every selected object inside one transaction whose name is built from the
			// primary selection and the selection count. The capability check looks only at the
			// primary selection; the rest of the selection is deleted without its own check.
			if(this.CanEditDelete())
			{
				Cursor currentCursor = Cursor.Current;
				Cursor.Current = Cursors.WaitCursor;
				try 
				{
					// Both early exits still return true, so the command counts as handled even
					// when nothing is deleted.
					if(null == this.GlobalFocusService)
					{
						return true;
					}
					ICollection iCollection = this.GlobalFocusService.GetSelectedComponents();
					if(null == iCollection || null == this.GlobalFocusService.PrimarySelection)
					{
						return true;
					}

					HmiObjectEnumerator hmiObjectEnumerator = new HmiObjectEnumerator(this.ProjectManagerHost, null);
					hmiObjectEnumerator.AddRange(iCollection);

					using(UtahTransaction utahTransaction = UtahTransaction.CreateTransaction(UtahTransaction.CreateTransactionName(CommonTransactionNames.DeleteObject, CommonTransactionNames.ResourceType, this.Context, new object[]{this.GlobalFocusService.PrimarySelection, iCollection.Count}), this.Context, true))
					{
						try 
						{
							// First pass: the first object that asks for confirmation triggers one
							// dialog, and that single answer decides for the whole selection;
							// scanning stops there, so later objects are never asked.
							bool continueDeleting = true;
							while(hmiObjectEnumerator.MoveNext())
							{
								IHmiObject hmiObject = hmiObjectEnumerator.Current as IHmiObject;
								IQueryBeforeDelete queryBeforeDelete = (hmiObject as IQueryBeforeDelete);
								if(null != queryBeforeDelete && queryBeforeDelete.ShouldQueryDelete())
								{
									continueDeleting = this.QueryContinueDelete(hmiObject);
									break;
								}
							}
							
							if(continueDeleting)
							{
								// Second pass over the same enumerator, hence the Reset; without
								// it MoveNext would return false at once and nothing would be
								// deleted.
								hmiObjectEnumerator.Reset();
								while(hmiObjectEnumerator.MoveNext())
								{
									(hmiObjectEnumerator.Current as IHmiObject).Delete();
								}
							}
						}
						catch(Exception exception)
						{
                            // An exception stops the remaining deletes, but objects already
                            // deleted stay in the transaction, which is finished with true in
                            // every case, including when the user cancelled.
                            ErrorService.AddMessage(this, OutputChannels.Status, exception);
						}

						UtahTransaction.FinishUtahTransaction(utahTransaction, true);
					}
				}
				finally
				{
					Cursor.Current = currentCursor;
				}
			}
			return true;
		}

		/// <summary>
		/// Returns true only when the user presses OK; if the UI error service or the workbench
		/// frame is not available, no dialog is shown and false is returned, which cancels the
		/// delete.
		/// </summary>
		private bool QueryContinueDelete(IHmiObject currentHmiObject)
		{
			bool keepGoing = false;

			IUIErrorService errorService = this.context.GetService(typeof(IUIErrorService)) as IUIErrorService;
			IWorkbenchFrame mainFrame = this.context.GetService(typeof(IWorkbenchFrame)) as IWorkbenchFrame;

			// The text and title are looked up by resource ID for the object's HMI type, and the
			// object's name is inserted into the query text.
			MultiLanguageString queryText = new MultiLanguageString(resIdQueryDeleteText, currentHmiObject.HmiType, new object[]{currentHmiObject.Name});
			MultiLanguageString errorText = new MultiLanguageString(resIdQueryDeleteTitle, currentHmiObject.HmiType);

			if(null != errorService && null != mainFrame)
			{
				DialogResult result = errorService.DisplayErrorMessage(mainFrame.MainFrame, MessageBoxButtons.OKCancel, UIErrorServiceLevel.Question, errorText.ToString(), queryText.ToString());
				if(DialogResult.OK == result)
				{
					keepGoing = true;
				}
			}
			return keepGoing;
		}

		private IList LoadContainerChildren(ICollection objects)
		{
			// loads children of all container objects contained in the collection
			ArrayList loadedContainers = null;
			if(null != objects)
			{
				Hashtable containersByHmiType = null;
				foreach(object obj in objects)
				{
					IHmiObject hmiObject = obj as IHmiObject;
					if(null != hmiObject && hmiObject.IsContainer)
					{
						if(null == containersByHmiType)
						{
							containersByHmiType = new Hashtable();
						}
						IList containerList = containersByHmiType[hmiObject.HmiType] as IList;
						if(null == containerList)
						{
							containerList = new ArrayList();
							containersByHmiType.Add(hmiObject.HmiType, containerList);
						}
						containerList.Add(hmiObject);
					}
				}
				if(null != containersByHmiType)
				{
					foreach(DictionaryEntry dictionaryEntry in containersByHmiType)
					{
						IList containerList = dictionaryEntry.Value as IList;
						if(null != containerList && 0 < containerList.Count)
						{
							IHmiObjectManagerDataAccess dataAccess = ((IHmiObject)containerList[0]).Manager as IHmiObjectManagerDataAccess;
							if(null != dataAccess)
							{
								DAHelper.LoadChildren(dataAccess, containerList);
								if(null == loadedContainers)
								{
									loadedContainers = new ArrayList();
								}
								loadedContainers.AddRange(containerList);
							}
						}
					}
				}
			}
			return loadedContainers;
		}

		private void UnloadContainerChildren(IList containers)
		{
			if(null != containers)
			{
				for(int i=0; i < containers.Count; i++) {
					IHmiObject container = containers[i] as IHmiObject;
					if(null != container)
					{
						container.UnloadChildren();
					}
				}
			}
		}

		/// <summary>
		/// Cut is copy followed by delete. The flag is cleared first because DoEditCopy sets it to
		/// true only after a successful clipboard write; if the copy is refused, fails or throws,
		/// nothing is deleted. DoEditDelete runs its own CanEditDelete check, so a cut can copy
		/// without deleting.
		/// </summary>
		private bool DoEditCut(object sender, CommandArgs commandArgs)
		{
			if(this.CanEditCut())
			{
				Cursor currentCursor = Cursor.Current;
				Cursor.Current = Cursors.WaitCursor;
				try {
					// copy selected objects to the clipboard
					this.lastCopySucceeded = false;
					this.DoEditCopy(sender, commandArgs);

					// delete selected objects from their container
					if(this.lastCopySucceeded)
					{
						this.DoEditDelete(sender, commandArgs);
					}
				}
				finally
				{
					Cursor.Current = currentCursor;
				}
			}
			return true;
		}

		/// <summary>
		/// Flat mode is set on the formatter only for "Edit.FlatCopy"; plain "Edit.Copy" keeps the
		/// formatter's own mode. The result is always true, and failures are reported by message
		/// boxes.
		/// </summary>
		private bool DoEditCopy(object sender, CommandArgs commandArgs)
		{
			if(this.CanEditCopy())
			{
				Cursor currentCursor = Cursor.Current;
				Cursor.Current = Cursors.WaitCursor;

				try {
					// success starts as true so that an empty selection leads to the "No objects
					// found" message rather than the error message. Trace: if AddRootObjects
					// throws, the exception is logged, success stays true, hmiObjectSelected stays
					// false, and "No objects found" is shown. If CopyToClipboard throws, no box is
					// shown and lastCopySucceeded stays false.
					bool success = true;
					bool hmiObjectSelected = false;

					IUtahFormatter copier = null;

					copier = FormatterService.GetFormatter(this.Context);

					if("Edit.FlatCopy".Equals(commandArgs.CommandID))
					{
						copier.CopyMode = Common.Base.CopyModes.Flat;
					}

					ICollection selectedHmiObjects = this.GlobalFocusService.GetSelectedComponents();
					if(null != selectedHmiObjects && 0 < selectedHmiObjects.Count)
					{
						try 
						{
							success = copier.AddRootObjects(selectedHmiObjects as IList);
							hmiObjectSelected = success;
							if(hmiObjectSelected)
							{
								success = copier.CopyToClipboard(commandArgs.CommandID);
								this.lastCopySucceeded = success;
							}
						}
						catch(Exception exception)
						{
							ErrorService.AddMessage(this, OutputChannels.Status, exception);
						}
					}

					if(success)
					{
						if(hmiObjectSelected)
						{
							// nothing to do
						}
						else
						{
							MessageBox.Show("No objects found to copy.", "Error"); // no hmi object selected for copy
						}
					}
					else
					{
						MessageBox.Show("An error occurred during the last copy operation. No objects have been copied.", "Error"); // shouldn't happen
					}
				}
				finally
				{
					Cursor.Current = currentCursor;
				}
			}
			return true;
		}

		private bool DoEditPaste(object sender, CommandArgs commandArgs)
		{
			// The capability result is passed on to PasteObjects below, so the merger pastes in
			// the mode that the check found and not only a yes or no.
			CanPasteResults canPasteRresults = this.CanEditPaste();
		
			if(CanPasteResults.CanPasteError != canPasteRresults)
			{
				IProjectMerger merger = this.GetClipboardMerger();
				if(null != merger)
				{
					// The paste uses only root objects that are not marked deleted, while
					// CanEditPaste judged all root object infos.
					IList rootObjectInfos = merger.GetRootObjectInfosNotDeleted();
					if(null != rootObjectInfos && 0 < rootObjectInfos.Count)
					{
						object primarySelection = this.GlobalFocusService.PrimarySelection;
						if(null != primarySelection && primarySelection is IHmiObject)
						{
							Cursor currentCursor = Cursor.Current;
							Cursor.Current = Cursors.WaitCursor;
							try 
							{
								bool success = false;
								// The transaction starts with the plain name "Paste". On success
								// it is renamed from the first inserted object and the insert
								// count, then finished with the success flag.
								using(UtahTransaction utahTransaction = UtahTransaction.CreateTransaction("Paste", this.Context, true))
								{
									IList insertedHmiObjects = merger.PasteObjects(((IHmiObject)primarySelection).Handle, null, rootObjectInfos, canPasteRresults);
									success = (null != insertedHmiObjects && 0 < insertedHmiObjects.Count);
									// The reproduction result is put at index 0 of the command
									// arguments, so existing arguments shift up by one; the cast
									// requires Arguments to be an object array when set.
									ReproductionResultArgs repArgs = new ReproductionResultArgs(insertedHmiObjects, ReproductionResultArgs.ReproductionOperation.Paste);
									ArrayList tmpArgs = null;
									if(null != commandArgs.Arguments)
									{
										tmpArgs = new ArrayList((object[])commandArgs.Arguments);
									}
									else
									{
										tmpArgs = new ArrayList();
									}
									tmpArgs.Insert(0, repArgs);
									commandArgs.Arguments = tmpArgs.ToArray();

									if(success && null != utahTransaction)
									{
										utahTransaction.MultiLanguageDescription = UtahTransaction.CreateTransactionName(CommonTransactionNames.PasteObject, CommonTransactionNames.ResourceType, this.Context, new object[]{insertedHmiObjects[0], insertedHmiObjects.Count});
									}
									UtahTransaction.FinishUtahTransaction(utahTransaction, success);
								}

								// PasteFinished is raised only after the transaction is finished
								// and only on success; it carries the clipboard root infos, not
								// the inserted objects.
								if(success)
								{
									PasteFinishedEventArgs args = new PasteFinishedEventArgs(rootObjectInfos);
									this.EventManager[PasteFinishedEventArgs.EventName].Targets.Invoke(this, args);
								}
							}
							finally
							{
								Cursor.Current = currentCursor;
							}
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Same flow as paste, but the merger replaces objects under the primary selection and asks
		/// HandleReplacementSelection which object types to replace. The transaction counts as
		/// successful only when at least one object was replaced.
		/// </summary>
		private bool DoEditReplace(object sender, CommandArgs commandArgs)
		{
			CanReplaceResults canReplaceResults = this.CanEditReplace();

			if(CanReplaceResults.CanNotReplace != canReplaceResults)
			{
				IProjectMerger merger = this.GetClipboardMerger();
				if(null != merger)
				{
					IList rootObjects = merger.GetRootObjectInfos();
					if(null != rootObjects && 0 < rootObjects.Count)
					{
						object primarySelection = this.GlobalFocusService.PrimarySelection;
						if(primarySelection is IHmiObject)
						{
							Cursor currentCursor = Cursor.Current;
							Cursor.Current = Cursors.WaitCursor;
							try 
							{
								using(UtahTransaction utahTransaction = UtahTransaction.CreateTransaction("Replace", this.Context, true))
								{
									IList finalReplaceObjects = merger.ReplaceObjects(((IHmiObject)primarySelection).Handle, rootObjects, canReplaceResults, true, new ReplacementSelectionCallback(this.HandleReplacementSelection));
									if(finalReplaceObjects.Count > 0 && null != utahTransaction)
									{
										utahTransaction.MultiLanguageDescription = UtahTransaction.CreateTransactionName(CommonTransactionNames.ReplaceObject, CommonTransactionNames.ResourceType, this.Context, new object[]{finalReplaceObjects[0], finalReplaceObjects.Count});
									}
									UtahTransaction.FinishUtahTransaction(utahTransaction, (finalReplaceObjects.Count > 0));
								}
							}
							finally 
							{
								Cursor.Current = currentCursor;
							}
						}
					}
				}
			}
			
			return true;
		}

		/// <summary>
		/// Called back by the merger with entries keyed by type name. Returns false only when the
		/// user cancels the dialog. The dialog lists only entries whose CanSelect is true, preset
		/// from the stored user defaults. patchedEntries holds the same entry objects as entries,
		/// so choices written by UpdateEntries reach the merger directly.
		/// </summary>
		private bool HandleReplacementSelection(IDictionary entries)
		{
			// return whether user successfully selects something (or the selection is empty)
			// stores UI members in the hashtable

			// if no types are patched yet then select all objects
			IDictionary patchedEntries = null;

			// prefilter the list (gray out and unselect all entries with no patch received)
			if(null != entries)
			{
				foreach(DictionaryEntry dictionaryEntry in entries)
				{
					string typeName = dictionaryEntry.Key as string;
					ReplacementSelectionEntry entry = dictionaryEntry.Value as ReplacementSelectionEntry;
					if((null != entry) && entry.CanSelect)
					{
						// this object has a patch for itself
						if(null == patchedEntries)
						{
							patchedEntries = new Hashtable();
						}
						patchedEntries[dictionaryEntry.Key] = entry;
						entry.Replace = this.GetReplacementSelectionDefault(typeName, entry.Replace);
					}
				}
			}

			// When no entry is selectable, no dialog opens and true is returned; the same happens
			// if the dialog object does not implement IDialog.
			if(null != patchedEntries)
			{
				// open a dialog containing only the control
				// Update says whether all checked box are true
				using(SimpleDialog dlg = new SimpleDialog())
				{
					IDialog sdlg = dlg as IDialog;
					if(null != sdlg)
					{
						using(ReplacementSelectionControl replacementSelectionControl = new ReplacementSelectionControl(patchedEntries))
						{
							replacementSelectionControl.DecorationType = DecoratorType.Outside;
							replacementSelectionControl.DecorationStyle = DecoratorStyle.ItemSeparator;

							MultiLanguageString title = new MultiLanguageString(resIdReplacementSelectionTitle, this.GetType());
							sdlg.Title = title.ToString();
							sdlg.Add(replacementSelectionControl);
							sdlg.Style = DialogStyle.Modal;
							sdlg.Buttons = DialogButtons.OK | DialogButtons.Cancel;

							DialogResult dialogResult = sdlg.Show();
							if(DialogResult.OK == dialogResult)
							{
								// update entries
								replacementSelectionControl.UpdateEntries();

								// save defaults
								this.UpdateReplacementSelectionDefaults(patchedEntries);

								// confirm
								return true;
							}
							else
							{
								return false;
							}
						}
					}
				}
			}

			// do not open the dialog and confirm
			return true;
		}

		/// <summary>
		/// Example: with a stored default of false for a type and current true, the result is
		/// false; if nothing or a non-bool is stored for the type, current comes back unchanged.
		/// </summary>
		private bool GetReplacementSelectionDefault(string typeName, bool current)
		{
			// loads the defaults if they are not yet loaded and returns the current setting

			// load defaults if not done
			this.EnsureReplacementSelectionDefaultsLoaded();

			// query current setting
			if(null != this.defaults)
			{
				object de = this.defaults[typeName];
				if(de is bool)
				{
					current = (bool)de;
				}
			}
			return current;
		}

		/// <summary>
		/// Loads at most once. A missing stored setting becomes an empty table, so it is not
		/// queried again. If the context or customization service is missing, defaults stays null
		/// and the next call tries again.
		/// </summary>
		private void EnsureReplacementSelectionDefaultsLoaded()
		{
			if(null == this.defaults && null != this.context)
			{
				ICustomizationService customizationService = this.context.GetService(typeof(ICustomizationService)) as ICustomizationService;
				if(null != customizationService)
				{
					this.defaults = customizationService.GetSetting(CustomizationTypes.User, "ReplacementSelectionDefaults", false) as IDictionary;
					if(null == this.defaults)
					{
						this.defaults = new Hashtable();
					}
				}
			}
		}

		/// <summary>
		/// Stores the whole dictionary as one user setting; nothing happens while defaults has not
		/// been loaded.
		/// </summary>
		private void SaveReplacementSelectionDefaults()
		{
			if(null != this.defaults && null != this.context)
			{
				ICustomizationService customizationService = this.context.GetService(typeof(ICustomizationService)) as ICustomizationService;
				if(null != customizationService)
				{
					customizationService.SaveSetting(CustomizationTypes.User, "ReplacementSelectionDefaults", this.defaults);
				}
			}
		}

		/// <summary>
		/// A type's value is written when it is new or differs from the stored bool, and the
		/// setting is saved only if at least one value changed. Example: stored {A: true},
		/// selection {A: true, B: false} writes only B and saves once.
		/// </summary>
		private void UpdateReplacementSelectionDefaults(IDictionary selection)
		{
			// ensure defaults are loaded
			this.EnsureReplacementSelectionDefaultsLoaded();

			// update current selection using entries of "selection" and save the update if necessary
			if(null != selection)
			{
				bool changed = false;

				foreach(DictionaryEntry dictionaryEntry in selection)
				{
					string typeName = dictionaryEntry.Key as string;
					ReplacementSelectionEntry rse = dictionaryEntry.Value as ReplacementSelectionEntry;
					
					object old = defaults[typeName];
					if(null != old && old is bool)
					{
						if(rse.Replace != (bool)old)
						{
							defaults[typeName] = rse.Replace;
							changed = true;
						}
					}
					else
					{
						defaults[typeName] = rse.Replace;
						changed = true;
					}
				}

				if(changed)
				{
					this.SaveReplacementSelectionDefaults();
				}
			}
		}
		// ---- Update UI methods

		private bool DoEditDeleteUpdateUI(object sender, CommandArgs commandArgs)
		{
			// Each UpdateUI handler only switches the sender's Enabled state from the matching
			// capability check; the command is always reported as handled.
			this.UpdateUiElements(sender, commandArgs, this.CanEditDelete());
			return true;
		}

		private bool DoEditCutUpdateUI(object sender, CommandArgs commandArgs)
		{
			this.UpdateUiElements(sender, commandArgs, this.CanEditCut());
			return true;
		}

		private bool DoEditCopyUpdateUI(object sender, CommandArgs commandArgs)
		{
			this.UpdateUiElements(sender, commandArgs, this.CanEditCopy());
			return true;
		}

		private bool DoEditFlatCopyUpdateUI(object sender, CommandArgs commandArgs)
		{
			return this.DoEditCopyUpdateUI(sender, commandArgs);
		}

		private bool DoEditPasteUpdateUI(object sender, CommandArgs commandArgs)
		{
			// Any paste result other than CanPasteError enables the command, whatever paste mode
			// it names.
			this.UpdateUiElements(sender, commandArgs, this.CanEditPaste() != CanPasteResults.CanPasteError);
			return true;
		}

		private bool DoEditReplaceUpdateUI(object sender, CommandArgs commandArgs)
		{
			this.UpdateUiElements(sender, commandArgs, this.CanEditReplace() != CanReplaceResults.CanNotReplace);
			return true;
		}

		// ---- Capability methods

		private bool CanEditDelete()
		{
			// Requires a main project and an HMI object as primary selection. An Undeletable
			// selection always blocks; otherwise copy support on the base object, if present, has
			// the final say.
			bool canDelete = (null != this.MainProject && this.HmiObjectSelected);

			if(canDelete)
			{
				IHmiObject primarySelection = this.GlobalFocusService.PrimarySelection as IHmiObject;
				if (primarySelection != null)
				{
					if (primarySelection.Undeletable)
					{
						canDelete = false;
					}

					if (canDelete)
					{
						IHmiObjectCopySupport hmiObjectCopySupport = primarySelection.BaseHmiObject as IHmiObjectCopySupport;
						if (hmiObjectCopySupport != null)
						{
							canDelete = hmiObjectCopySupport.CanDelete;
						}
					}
				}
			}
			return canDelete;
		}

		/// <summary>
		/// Same rules as delete, plus a device check: when the primary selection belongs to a
		/// device, cut stays allowed only if GetDeviceType returns a type. Copy support's CanCut is
		/// consulted last and can allow or block.
		/// </summary>
		private bool CanEditCut()
		{
			bool canCut = (null != this.MainProject && this.HmiObjectSelected);

			if(canCut)
			{
				IHmiObject primarySelection = this.GlobalFocusService.PrimarySelection as IHmiObject;
				if (primarySelection != null)
				{
					if (primarySelection.Undeletable)
					{
						canCut = false;
					}

					if (canCut && primarySelection.Device != null)
					{
						// Cut objects from device is not allowed
						canCut = (null != primarySelection.GetDeviceType());
					}

					if (canCut)
					{
						IHmiObjectCopySupport hmiObjectCopySupport = primarySelection.BaseHmiObject as IHmiObjectCopySupport;
						if (hmiObjectCopySupport != null)
						{
							canCut = hmiObjectCopySupport.CanCut;
						}
						
					}
				}
			}
			return canCut;
		}

		/// <summary>
		/// Checks run in order and each can only keep or clear the result: the global command
		/// handler, the device check, copy support, then system folders.
		/// </summary>
		private bool CanEditCopy()
		{
			bool canCopy = false;

			if(null != this.MainProject && this.HmiObjectSelected)
			{
				object primarySelection = this.GlobalFocusService.PrimarySelection;
				IGlobalCommandHandler handler = this.GlobalCommandHandler;
				if(null != handler)
				{
					// For a folder, the type it holds (SourceHmiType) decides, not the folder's
					// own type. With no type or no command handler, copying is allowed at this
					// step.
					Type	hmiType	= (primarySelection is IHmiFolder) ? ((IHmiFolder)primarySelection).SourceHmiType : ((primarySelection is IHmiObject) ? ((IHmiObject)primarySelection).HmiType : null);
					canCopy = (null != hmiType) ? handler.CommandEnabled("Edit.Copy", hmiType) : true;
				}
				else
				{
					canCopy = true;
				}

				if(canCopy && primarySelection is IHmiObject && null != ((IHmiObject)primarySelection).Device)
				{
					// Copy objects from device is not allowed
					canCopy = (null != ((IHmiObject)primarySelection).GetDeviceType());
				}

				if(canCopy && primarySelection is IHmiObject)
				{
					IHmiObjectCopySupport hmiObjectCopySupport = ((IHmiObject)primarySelection).BaseHmiObject as IHmiObjectCopySupport;
					if( null != hmiObjectCopySupport)
					{
						canCopy = hmiObjectCopySupport.CanCopy;
					}
				}

				// System and PLC alias folders can be copied unless their folder type is the
				// project type.
				if(canCopy)
				{
					IHmiFolder folder = primarySelection as IHmiFolder;
					if(null != folder && this.IsSystemFolder(folder))
					{
						canCopy = ! folder.CheckFolderType(TypeResolver.Project);
					}
				}
			}
			return canCopy;
		}

		/// <summary>
		/// Runs on every Edit.Paste UI update and attaches a merger to the clipboard each time. The
		/// merger's CanPasteObjects has the final word, and only after the command handler and copy
		/// support allowed it and the clipboard holds at least one root object.
		/// </summary>
		private CanPasteResults CanEditPaste()
		{
			// default: CanPasteError => less work
			CanPasteResults canPasteResults = CanPasteResults.CanPasteError;

			IProjectMerger merger = this.GetClipboardMerger();
			if(null != merger)
			{
				// can we paste on the primary selection?
				object primarySelection = this.GlobalFocusService.PrimarySelection;
				if(null != primarySelection && primarySelection is IHmiObject)
				{
					IGlobalCommandHandler handler = this.GlobalCommandHandler;
					bool canPaste = true;
					if(null != handler)
					{
						Type hmiType = (primarySelection is IHmiFolder) ? ((IHmiFolder)primarySelection).SourceHmiType : ((IHmiObject)primarySelection).HmiType;
						canPaste = GlobalCommandHandler.CommandEnabled("Edit.Paste", hmiType);
					}

					// dont't paste in neverPaste folder
					if(canPaste)
					{
						IHmiObjectCopySupport hmiObjectCopySupport = ((IHmiObject)primarySelection).BaseHmiObject as IHmiObjectCopySupport;
						if(hmiObjectCopySupport != null)
						{
							canPaste = hmiObjectCopySupport.CanPaste;
						}
					}
			
					// get information from the clipboard
					if(canPaste)
					{
						IList rootObjectInfos = merger.GetRootObjectInfos();
						if(null != rootObjectInfos && 0 < rootObjectInfos.Count)
						{
							canPasteResults = merger.CanPasteObjects(((IHmiObject)primarySelection).Handle, null, rootObjectInfos);
						}
					}
				}
			}
			return canPasteResults;
		}

		/// <summary>
		/// Like the paste check but without the global command handler: copy support may veto, and
		/// the merger decides from the clipboard root objects; anything else yields CanNotReplace.
		/// </summary>
		private CanReplaceResults CanEditReplace()
		{
			CanReplaceResults canReplaceRresults = CanReplaceResults.CanNotReplace;

			IProjectMerger merger = this.GetClipboardMerger();
			if(null != merger)
			{
				// can we replace the primary selection?
				object primarySelection = this.GlobalFocusService.PrimarySelection;
				if(null != primarySelection && primarySelection is IHmiObject)
				{
					bool canReplace = true;
					IHmiObjectCopySupport hmiObjectCopySupport = ((IHmiObject)primarySelection).BaseHmiObject as IHmiObjectCopySupport;
					if(hmiObjectCopySupport != null)
					{
						canReplace = hmiObjectCopySupport.CanReplace;
					}
			
					// get information from the clipboard
					if(canReplace)
					{
						IList rootObjectInfos = merger.GetRootObjectInfos();
						if(null != rootObjectInfos && 0 < rootObjectInfos.Count)
						{
							canReplaceRresults = merger.CanReplaceObjects(((IHmiObject)primarySelection).Handle, rootObjectInfos);
						}
					}
				}
			}
			return canReplaceRresults;		
		}

		#region Event Handling

		/// <summary>
		/// Quiet copies leave all progress state untouched. For a folder copy, numberOfObjects is
		/// set to 0, which switches the progress bar to counting root objects instead of all
		/// objects. A negative object count keeps the previous counters, and a bar left from an
		/// earlier copy is closed.
		/// </summary>
		private void HandleCopyingStartsEvent(object sender, CopyingStartsEventArgs args) {
			if(args.Quiet) {
				return;
			}

			this.startTime = DateTime.UtcNow.Ticks;
			if(0 <= args.NumberOfObjects) {
				this.numberOfObjects = (CopyTypes.FolderCopy != args.Copier.CopyType) ? args.NumberOfObjects : 0;
				this.numberOfRootObjects = args.NumberOfRootObjects;
				this.rootObjectIndex = 0;
				this.objectsForLastRootObject = 0;
			}
			if(null != this.progressBar) {
				this.progressBar.Close();
				this.progressBar.Dispose();
				this.progressBar = null;			
			}
		}

		/// <summary>
		/// Resetting both counts makes any late ObjectCopied event return at once.
		/// </summary>
		private void HandleCopyingEndsEvent(object sender, CopyingEndsEventArgs args) {
			if(null != this.progressBar) {
				this.progressBar.Close();
				this.progressBar.Dispose();
				this.progressBar = null;			
			}
			this.numberOfObjects = 0;
			this.numberOfRootObjects = 0;
		}

		/// <summary>
		/// Nothing is shown until StartThreshold has passed since the copy started; after that the
		/// bar updates when a root object arrives or when StepThreshold has passed since the last
		/// update, because startTime is reset to now after each update.
		/// </summary>
		private void HandleObjectCopiedEvent(object sender, AfterCopyingEventArgs args) {
			if(0 > this.numberOfObjects) {
				return;
			}
			if(0 == this.numberOfObjects && 0 >= this.numberOfRootObjects) {
				return;
			}
			bool updateNow = false;
			long now = DateTime.UtcNow.Ticks;
			if(null == this.progressBar && now - this.startTime > StartThreshold) {
				this.progressBar = new UiSimplifier(this.context).GetProgressBar("CommandTarget.CopyPaste");
				this.progressBar.Show("");
				updateNow = true;
			}
			// In root-object mode, each root object advances the index and remembers its object
			// index, so the objects copied after it are counted from there.
			if(0 == this.numberOfObjects && args.IsRootObject) {
				updateNow = true;
				this.rootObjectIndex++;
				this.objectsForLastRootObject = args.ObjectIndex;
			}
			if(null != this.progressBar) {
				if(updateNow || now - this.startTime > StepThreshold) {

					int percent;
					// Object mode example: numberOfObjects 200, ObjectIndex 50 gives 25 percent.
					if(0 < this.numberOfObjects) {
						percent = (int)(((double)(100) * args.ObjectIndex) / this.numberOfObjects);
					}
					else if(args.IsRootObject) {
						percent = (int)(((double)(100) * this.rootObjectIndex) / this.numberOfRootObjects);
					}
					else {
						// Within one root object, at most 900 objects add at most 900/18 = 50
						// points before dividing by the root count. Example: 4 roots,
						// rootObjectIndex 1, 450 objects since that root give (100 + 25) / 4 = 31
						// percent.
						int currentCount = args.ObjectIndex - this.objectsForLastRootObject;
						if(900 < currentCount) { //90%
							currentCount = 900;
						}
						percent = (100 * this.rootObjectIndex + currentCount / 18) / this.numberOfRootObjects;
					}
                    string format = null;
                    // The source's localized name is shown only for reusable, non-internal
                    // objects; otherwise the bar updates the percentage alone.
                    if(null != args.Source && IsReusable(args.Source) && !args.Source.Internal) {
                        format = args.Source.DisplayNameLocalized;
                    }

					if(null != format && 0 < format.Length) {
						this.progressBar.Update(percent, format);
					}
					else {
						this.progressBar.Update(percent);
					}
					this.startTime = now;
				}
			}
		}

		/// <summary>
		/// A type counts as reusable unless NonReusableAttribute is found through TypeDescriptor on
		/// its HMI type; a null object counts as reusable.
		/// </summary>
		private bool IsReusable(IHmiObject hmiObject)
		{
			bool reusable = true;
			if(null != hmiObject)
			{
				AttributeCollection attributes = TypeDescriptor.GetAttributes(hmiObject.HmiType);
				reusable = (null == attributes[typeof(NonReusableAttribute)]);
			}
			return reusable;
		}
		
		/// <summary>
		/// Each guard below suppresses the rename message; only when all pass is an informational
		/// message written to the output window.
		/// </summary>
		private void HandleObjectRenamedEvent(object sender, AfterCopyingEventArgs args) {
			// if target object isn't inside a project, then return because the warning doesn't make
			// sense - in particular during installation (SetupProject will then be copied)
			if(ProxyTypes.Common != args.Target.Manager.ProxyType && null == args.Target.Proxy) {
				return;
			}
			// the user should get a warning only if parent and context change (it doesn't matter
			// whether the name has really changed)
			if(args.Source.Parent == args.Target.Parent &&
				args.Source.Context == args.Target.Context) {
				return;
			}
			// don't warn about copying global folders (Script, Dialogs, PLC) - yes, the folder name
			// may be adjusted by incrementing the number
			if(TypeResolver.IsFolder(args.Source.HmiType) && IsSystemFolder(args.Source as IHmiFolder)) {
				return;
			}
			// the warning doesn't make sense if the manager doesn't check uniqueness
			if(!args.Source.Manager.HasUniqueNames) {
				return;
			}
			//no warnings for screen module projects
			if(HmiObjectConstants.IsScreenModuleProject(args.Target.Context)) 
			{
				return;
			}

			//we have to exclude internal tags that come from screenobjects, we decided to filter out only tags that are referenced by a datatransfer
			//no error message should come out in the following case:
			//one datatransfer 
			//	   |-- LowLimit -Tag (internal)
			//	   |-- HighLimit -Tag (internal)
			if(args.Source.Internal && args.Source.HmiType == TypeResolver.Tag) {
				
				IHmiObjectReferences refs = args.Source.BackReferences;
				// Only the first back-reference is examined; it may enumerate as a Reference entry
				// or as a bare handle, and anything else maps to the empty handle, which does not
				// match DataTransfer.
				if(refs.Count == 1) {
					// The references enumerate as entries that carry the referring handle.
					foreach(object entry in refs) {
						HmiObjectHandle only = entry is HmiObjectReferences.Reference reference ? reference.Handle
							: entry is HmiObjectHandle handle ? handle : HmiObjectHandle.Empty;
						if(only.HmiType == TypeResolver.DataTransfer) {
							return;
						}
						break;
					}
				}
			}

			// throws localized error message on registered channel and enters string id into logger
			if (this.errorCategory == 0)
			{
				// errorCategory 0 means the message category is not registered yet, so it is
				// registered once on the first message and reused afterwards.
				if (null == this.categoryText)
				{
					this.categoryText = new MultiLanguageString(resIdCategoryText, this.GetType());
				}
				this.errorCategory = ErrorService.RegisterCategory(this.categoryText);
			}
			// The target's handle is passed with the message, and the source and target names fill
			// the text for resIdObjectRenamed.
			ErrorService.AddMessage(this, OutputChannels.OutputWindow, this.errorCategory, MessageLevels.Info, resIdObjectRenamed, null, null, args.Target.Handle, args.Source.Name, args.Target.Name);
		}

		#endregion

		private Hashtable GetValidHmiTypes(HmiObjectHandle targetHandle) 
		{
			Hashtable htHmiTypes = new Hashtable();
			if(HmiObjectHandle.Empty !=  targetHandle) 
			{
				IEnumerator validTypeEnum = this.ProjectNameService.GetValidHmiTypes(targetHandle);
				if(null != validTypeEnum) 
				{
					while(validTypeEnum.MoveNext()) 
					{
						Type type = validTypeEnum.Current as Type;
						if((null != type) && !htHmiTypes.Contains(type))
						{
							htHmiTypes.Add(type, type);
						}
					}
				}
			}
			return htHmiTypes;
		}

		// merger functions and propeties

		private IProjectMerger GetClipboardMerger()
		{
			// Returns null unless the formatter service, main project and selection context all
			// exist; otherwise the returned merger is already attached to the clipboard.
			IProjectMerger merger = null;
			if(null != this.FormatterService && null != this.MainProject && null != this.Context)
			{
				merger = this.FormatterService.GetProjectMerger(this.Context);
				merger.AttachToClipboard();
			}
			return merger;
		}

		/// <summary>
		/// System folders and PLC alias folders are both treated as system folders.
		/// </summary>
		private bool IsSystemFolder(IHmiFolder folder)
		{
			return (FolderTypes.SystemFolder == folder.FolderType || FolderTypes.PLCAliasFolder == folder.FolderType);
		}

		private bool IsSystemFolder(FolderTypes folderType)
		{
			return (FolderTypes.SystemFolder == folderType || FolderTypes.PLCAliasFolder == folderType);
		}

		// member access

		private ISelectionService GlobalFocusService
		{
			// The service is registered under IGlobalFocusService but used as an
			// ISelectionService; if the registered object does not implement it, the result is
			// null and every check depending on the selection fails.
			get
			{
				if(null != this.context)
				{
					return this.context.GetService(typeof(IGlobalFocusService)) as ISelectionService;
				}
				return null;
			}
		}

		private INameService ProjectNameService
		{
			get
			{
				if(null != this.MainProject && null != this.Context)
				{
					return this.Context.GetService(typeof(INameService)) as INameService;
				}
				return null;
			}
		}

		private IManagerHost ProjectManagerHost
		{
			get
			{
				if(null != this.MainProject && null != this.Context)
				{
					return this.Context.GetService(typeof(IManagerHost)) as IManagerHost;
				}
				return null;
			}
		}

		/// <summary>
		/// Resolved on every access through the manager host's project manager; null when the host
		/// or manager is missing, which disables every command check.
		/// </summary>
		private IHmiProject MainProject
		{
			get
			{
				IProjectManager	manager	= (null != this.ManagerHost) ? this.ManagerHost[TypeResolver.Project] as IProjectManager : null;
				return (null != manager) ? manager.GetMainProject() as IHmiProject : null;
			}
		}

		private IGlobalCommandHandler GlobalCommandHandler
		{
			get
			{
				return this.context.GetService(typeof(IGlobalCommandHandler)) as IGlobalCommandHandler;
			}
		}

		private IFormatterService FormatterService
		{
			get
			{
				if(null != this.context)
				{
					return this.context.GetService(typeof(IFormatterService)) as IFormatterService;
				}
				return null;
			}
		}

		private IManagerHost ManagerHost
		{
			get
			{
				if(null != this.context)
				{
					return this.context.GetService(typeof(IManagerHost)) as IManagerHost;
				}
				return null;
			}
		}

		private IResourceManager ResourceManager
		{
			get
			{
				if(null != this.context)
				{
					return this.context.GetService(typeof(IResourceManager)) as IResourceManager;
				}
				return null;
			}
		}

		private IEventManager EventManager
		{
			get
			{
				if(null != this.context)
				{
					return this.context.GetService(typeof(IEventManager)) as IEventManager;
				}
				return null;
			}
		}

		// primary selection is a hmi object

		private bool HmiObjectSelected
		{
			// True only when the primary selection exists and is an HMI object; a selected non-HMI
			// component gives false.
			get
			{
				bool found = (null != this.GlobalFocusService && null != this.GlobalFocusService.PrimarySelection);
				if(found)
				{
					found = (this.GlobalFocusService.PrimarySelection is IHmiObject);
				}
				return found;
			}
		}

		/// <summary>
		/// Prefers the context of the HMI object currently selected, so formatter and merger calls
		/// act on that object's project; without such a selection, the main project's context is
		/// used.
		/// </summary>
		private IContext Context
		{
			get
			{
				// first query the selection service
				if(null != this.GlobalFocusService && null != this.GlobalFocusService.PrimarySelection)
				{
					// is this a hmi object? Search for it's context object
					IHmiObject hmiObject = this.GlobalFocusService.PrimarySelection as IHmiObject;
					if(null != hmiObject)
					{
						return hmiObject.Context;
					}
				}

				// then return the context of the main project
				if(null != this.MainProject)
				{
					return this.MainProject.Context;
				}

				// no context found
				return null;
			}
		}

		// clipboard contains a hmi object serialized

		private bool HmiObjectOnClipboard
		{
			get
			{
				bool available = (null != this.FormatterService);
				if(available)
				{
					IDataObject dataObject = this.FormatterService.GetClipboardData();
					available = (null != dataObject);
					if(available)
					{
						available = dataObject.GetDataPresent(UtahDataFormats.Formatter);
					}
				}
				return available;
			}
		}

		// ---- Private utility methods

		private void UpdateUiElements(object sender, CommandArgs commandArgs, bool enabled)
		{
			// Only senders that are IResource are changed; others are ignored silently.
			IResource resource = sender as IResource;
			if(null != resource)
			{
				resource.Enabled = enabled;
			}
		}

		// ---- Private definitions

		// Resource IDs
		private static string resIdCategoryText = "Paste.CategoryText";
		/// <summary>
		/// These IDs are resource keys resolved through MultiLanguageString and ErrorService, not
		/// display text.
		/// </summary>
		private static string resIdObjectRenamed = "Paste.ObjectRenamed";
		private static string resIdReplacementSelectionTitle = "ReplacementSelection.Title";
		private static string resIdQueryDeleteText = "Delete.QueryText";
		private static string resIdQueryDeleteTitle = "Delete.QueryTitle";

		// members

		private long startTime;
		/// <summary>
		/// Total object count of the current copy; 0 switches progress to root-object counting, and
		/// 0 together with no root objects means no progress is shown.
		/// </summary>
		private int numberOfObjects;
		private int numberOfRootObjects;
		private SimpleProgressBar progressBar;
		private MultiLanguageString categoryText;
		/// <summary>
		/// Number of root objects seen so far in root-object mode; objectsForLastRootObject holds
		/// the object index at which the latest root object arrived.
		/// </summary>
		private int rootObjectIndex;
		private int objectsForLastRootObject;
		private IContext context;
		private int errorCategory;
		/// <summary>
		/// Maps type names to bool replace choices, loaded lazily from the user setting and saved
		/// back when the user's choice changes.
		/// </summary>
		private IDictionary defaults;
		/// <summary>
		/// Shared between DoEditCut and DoEditCopy: set to true only after a successful clipboard
		/// write and checked by cut before deleting.
		/// </summary>
		private bool lastCopySucceeded;
		/// <summary>
		/// DateTime ticks are 100 ns, so 20,000,000 ticks make 2 seconds and 2,500,000 ticks make
		/// 0.25 seconds.
		/// </summary>
		private static long StartThreshold = 20000000L;	// no bar below 2 seconds
		private static long StepThreshold = 2500000L;	// update every 0.25 seconds
	}
}
