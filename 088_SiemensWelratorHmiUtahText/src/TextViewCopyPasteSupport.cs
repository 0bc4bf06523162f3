using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Resources;
using Siemens.Welrator.Hmi.Utah.Common.BaseInterfaces;
using Siemens.Welrator.Hmi.Utah.Common.DataValue;
using Siemens.Welrator.Hmi.Utah.Common.ObjectManager;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Plugins.UtahDependencies;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Gdi;
using SelectionMode = Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.SelectionMode;
using Siemens.Welrator.Hmi.Utah.Device.DeviceSnapIn;
using Siemens.Welrator.Hmi.Utah.Device.Interfaces;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.CrossReference;
using Siemens.Welrator.Hmi.Utah.Project;
using Siemens.Welrator.Hmi.Utah.Nortavel;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32;
using Siemens.Welrator.Hmi.Utah.Project.Interfaces;
using Siemens.Welrator.Hmi.Utah.Report.Interfaces;
using DevExpress.Utils;
using Siemens.Engineering.HmiUnified.Import;
using Siemens.Welrator.Hmi.Utah.Text.Managers;
using Siemens.Welrator.Hmi.Utah.Text.Interfaces;
using Siemens.Welrator.Hmi.Utah.Text.UIIntegration.Browsables;
using Siemens.Welrator.Hmi.Utah.Complete.UIIntegration.Browsables.Components;
using Siemens.Welrator.Hmi.Utah.Common.Utils.TextsAndFonts;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Allows copy, cut and paste in the text view.
	/// </summary>
	public class TextViewCopyPasteSupport : CopyPasteDragDropSupport
	{
		/// <summary>
		/// Constructor for "fragment" of this class
		/// </summary>
		/// <param name="cpdds">Copy/paste support from which this "fragment" derives</param>
		public TextViewCopyPasteSupport(CopyPasteDragDropSupport cpdds)
			: base(cpdds)
		{
		}

		#region Copy / Cut / Paste overrides
		/// <summary>
		/// Enables copy. Disables it for header-rows.
		/// </summary>
		public override bool DoEditCopyUpdateUI(object sender, IGrid grid, Selection targetSelection, CommandArgs commandArgs)
		{
			// In the row-header area, CheckCommand disables the command and reports it as handled,
			// so the base UI update is skipped.
			bool result = CheckCommand(sender, commandArgs);
			if (!result)
			{
				result = base.DoEditCopyUpdateUI(sender, grid, targetSelection, commandArgs);
			}
			return result;
		}

		/// <summary>
		/// Enables cut. Disables it for header-rows.
		/// </summary>
		public override bool DoEditCutUpdateUI(object sender, IGrid grid, Selection targetSelection, CommandArgs commandArgs)
		{
			bool result = CheckCommand(sender, commandArgs);
			if (!result)
			{
				result = base.DoEditCutUpdateUI(sender, grid, targetSelection, commandArgs);
			}
			return result;
		}

		/// <summary>
		/// Enables delete. Disables it for header-rows.
		/// </summary>
		public override bool DoEditDeleteUpdateUI(object sender, IGrid grid, Selection targetSelection, CommandArgs commandArgs)
		{
			bool result = CheckCommand(sender, commandArgs);
			if (!result)
			{
				result = base.DoEditDeleteUpdateUI(sender, grid, targetSelection, commandArgs);
			}
			return result;
		}

		/// <summary>
		/// Do not copy for header-rows.
		/// </summary>
		protected override bool CanEditCopy(object sender, CommandArgs commandArgs)
		{
			if (IsCommandForRowArea(sender, commandArgs))
			{
				return false;
			}
			return base.CanEditCopy(sender, commandArgs);
		}

		/// <summary>
		/// Do not cut for header-rows (use different delete handling)
		/// </summary>
		protected override bool CanEditCut(object sender, CommandArgs commandArgs)
		{
			// Cut follows the delete rules, because cutting clears the cells just as delete does.
			return CanEditDelete(sender, commandArgs);
		}

		/// <summary>
		/// Only for membernames (Language*) and only if it is not multilingual readonly (e.g. ReferenceHost)
		/// </summary>
		protected override bool CanEditDelete(object sender, CommandArgs commandArgs)
		{
			// Checks each selected cell one at a time. A single editable cell in a language column
			// is enough to allow the action. An empty or missing selection returns false.
			if (!IsCommandForRowArea(sender, commandArgs) && this.targetSelection != null)
			{
				foreach (AreaDescription area in this.targetSelection)
				{
					foreach (string columnIdentifier in area.ColumnIdentifiers)
					{
						foreach (object rowIdentifier in (object[])area.RowIdentifiers)
						{
							AreaDescription current = new AreaDescription(new string[] { columnIdentifier }, new object[] { rowIdentifier });
							PropertyDescriptor pd = GetPropertyDescriptor(this.targetGrid, current);
							// Only culture-named columns qualify, so other columns, and read-only
							// ones such as the reference host, cannot be deleted or cut.
							if (pd != null && (!pd.IsReadOnly) && CultureInfoX.IsCultureName(pd.Name))
							{
								return true;
							}
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Multilingual Grid: delete only for membernames (Language*)
		/// </summary>
		/// <returns>true if command was handled</returns>
		public override bool DoEditDelete(object sender, IGrid grid, Selection targetSelection, CommandArgs commandArgs)
		{
			if (IsCommandForRowArea(sender, commandArgs))
			{
				// In the row area the command is reported as handled without deleting, which stops
				// the base class from deleting whole rows.
				return true;
			}
			return base.DoEditDelete(sender, grid, targetSelection, commandArgs);
		}

		/// <summary>
		/// Multilingual Grid: cut only for membernames (Language*)
		/// </summary>
		/// <returns>true if command was handled</returns>
		public override bool DoEditCut(object sender, IGrid grid, Selection targetSelection, CommandArgs commandArgs)
		{
			if (IsCommandForRowArea(sender, commandArgs))
			{
				return true;
			}
			return base.DoEditCut(sender, grid, targetSelection, commandArgs);
		}

		/// <summary>
		/// For "PasteCell" a multiline text is allowed, even the piece of property is readonly.
		/// </summary>
		protected override bool IsMultilineTextPasteAllowed(object refObject, PropertyDescriptor pd)
		{
			if (pd != null && !pd.IsReadOnly && refObject != null)
			{
				IBaseText baseText = refObject as IBaseText;
				if (baseText != null)
				{
					// Multiline paste is allowed only when the target text itself is multiline,
					// and only for editable cells.
					return baseText.IsMultiline;
				}
			}
			return base.IsMultilineTextPasteAllowed(refObject, pd);
		}

		/// <summary>
		/// Drop of a IGridFormat is disabled here, as text messages for example have different layout
		/// while the column is selected or not.
		/// </summary>
		protected override bool CanDropGridFormatInBody(Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.IGrid grid, AreaDescription area, DragEventArgs args)
		{
			// Dropping a grid format is always refused in the body.
			return false;
		}

		/// <summary>
		/// Special paste in cell with attribute "IBaseText" for overtyping content of formatted message texts. Without this "Special PasteCell" the whole 
		/// message text is pasted instead of existing text data.
		/// </summary>
		/// <param name="messageText">Text data from the cell</param>
		/// <param name="dataObject">data instance</param>
		/// <param name="grid">text view matrix view</param>
		/// <param name="cellArea">area to paste the text to</param>
		protected void PasteFormattedTextCell(IBaseText messageText, IDataObject dataObject, Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.IGrid grid, AreaDescription cellArea)
		{	// paste to an editable cell
			if (messageText != null)
			{	// special handling for messagetexts, that contain tags
				// Pasting a formatted text goes through the project merger. The copied text object
				// is pasted temporarily, its string for one culture is read, and the copy is
				// deleted again.
				Siemens.Welrator.Hmi.Utah.Common.Services.IProjectMerger resultMerger = GetMerger(dataObject);
				if (resultMerger != null && resultMerger.HasHmiObjects)
				{
					IList copiedObjects = resultMerger.GetRootObjects();
					// Applies only when exactly one copied text object is on the clipboard. Any
					// other content leaves the target unchanged.
					if (copiedObjects != null && copiedObjects.Count == 1 && copiedObjects[0] is HmiObjectHandle)
					{	// messagetext has already been copied => paste the text of this item handle into the messagetext acceptor
						HmiObjectHandle copiedSourceHandle = (HmiObjectHandle)copiedObjects[0];
						if (copiedSourceHandle.HmiType == TypeResolver.TextObject)
						{
							TextViewData textObjData = grid.GridData as TextViewData;
							if (textObjData != null)
							{
								string copiedText = null;
								string culturename = null;
								// The temporary copy is parented to the target text so the merger
								// can place it.
								resultMerger.SetParent(copiedSourceHandle, messageText.Handle);
								try
								{
									// Grid data events stay unhooked while the temporary object is
									// created and deleted, so the view does not react to them. The
									// finally block always hooks them back up.
									textObjData.UnhookEvents();
									copiedSourceHandle = resultMerger.PasteObject(copiedSourceHandle);
									IFormattedBaseText currentText = copiedSourceHandle.GetHmiObject(this.context) as IFormattedBaseText;
									if (currentText != null)
									{
										if (cellArea != null)
										{
											if (cellArea.ColumnIdentifiers != null)
											{
												if (cellArea.ColumnIdentifiers.Length == 1)
												{
													culturename = cellArea.ColumnIdentifiers[0];
													if (CultureInfoX.IsCultureName(culturename))
													{
														// Reads from the source culture the copy was taken
														// from, when that is recorded. Otherwise the same
														// culture as the target column is used.
														currentText.ConvertText(true);
														if (dataObject.GetDataPresent("srcCulture"))
														{
															string srcCultureName = "";
															srcCultureName = dataObject.GetData("srcCulture").ToString();
															copiedText = currentText[srcCultureName];
														}
														else
														{
															copiedText = currentText[culturename];
														}
													}
												}
											}
										}
										// The temporary copy is always deleted, even when no text
										// could be taken from it.
										currentText.Delete();
									}
								}
								finally
								{
									textObjData.HookEvents();
								}
								if (copiedText != null && culturename != null)
								{	// overwrite content of message text for target language
									// Writes only the target culture's string, leaving the other
									// languages of the message text as they were.
									messageText[culturename] = copiedText;
								}
							}
						}
					}
				}
			}
			return;
		}

        protected override IDataObject CreateDataObjectForCell(IDataObject dataObject, IGrid grid, AreaDescription cellArea, CommandArgs args)
        {
            IDataObject result = base.CreateDataObjectForCell(dataObject, grid, cellArea, args);

            // multilingual text
            if ((cellArea != null) && (cellArea.ColumnIdentifiers.Length > 0) &&
                cellArea.ColumnIdentifiers[0] != "ReferenceHost" && result != null)
            {
                // get copied object
                object refBaseObject = this.GetReferringObject(grid, cellArea);
                if (refBaseObject != null)
                {
                    IBaseText refText = refBaseObject as IBaseText;
                    if (refText != null)
                    {
                        string commandID = "Edit.Copy";
                        // Falls back to the copy formatter when the command has no identifier.
                        if ((args != null) && (args.CommandID != null) && (args.CommandID != string.Empty))
                        {
                            commandID = args.CommandID;
                        }
                        IUtahFormatter formatter = FormatterService.GetFormatter(this.context, commandID);
                        if (formatter != null)
                        {
                            formatter.SetBaseData(result);
                            result = this.CreateDataObjectForUtahObjects(formatter, new IHmiObject[] { refText });
                        }
                    }
                }

                // store culturename in dataobject - in case of copyformat this information is needed
                string culturename = cellArea.ColumnIdentifiers[0];
                if (culturename != null)
                {
                    // Records the source culture so that a later paste can read the matching
                    // language of the copied object.
                    result.SetData("srcCulture", false, culturename);
                }
            }

            return result;
        }

		/// <summary>
		/// Modified paste multilingual text - overwrite default handling for Utah-Text datatype
		/// </summary>
		protected override void PasteCell(IDataObject dataObject, IGrid grid, AreaDescription cellArea)
		{
			object refBaseObject = this.GetReferringObject(grid, cellArea);
			if (refBaseObject != null)
			{
				IBaseText refText = refBaseObject as IBaseText;
				if (refText != null)
				{                
					// Formatted texts need a paste that goes through the object. Plain texts take
					// the clipboard string directly.
					if (refText.IsFormattedText)
					{	// formatted text frames can not be copied and pasted like a normal text
						this.PasteFormattedTextCell(refText, dataObject, grid, cellArea);
					}
					else
					{
						if (IsTextFormatPresent(dataObject))
						{
							PasteStringInArea(grid, GetTextFormat(dataObject).ToString(), cellArea);
						}
					}
				}
			}
		}

		#endregion

		#region Handling of tag-drops onto message texts


    protected override void GridDragOver(object sender, DragEventArgs args)
    {
      base.GridDragOver(sender, args);

      IGrid grid = sender as IGrid;
      // A tag drop is offered only when the base class has not already accepted the drag.
      if (args.Effect == DragDropEffects.None)
      {
        if (this.CheckForTagDropOverMessageText(grid, args))
        {
          args.Effect = DragDropEffects.Copy;
        }
      }
    }

		/// <summary>
		/// Overriden drop event to handle drops of tags onto cells of formatted message texts.
		/// </summary>
		protected override void GridDragDrop(object sender, DragEventArgs args)
		{
			IGrid grid = sender as IGrid;
			if (this.CheckForTagDropOverMessageText(grid, args))
			{
				try
				{
					Cell cellUnderDrop = grid.HitTest(grid.BaseControl.PointToClient(new Point(args.X, args.Y)));
					if (cellUnderDrop != null)
					{
						// The check above guarantees exactly one root tag, so index 0 is present.
						IList copiedRootTagObjects = GetMerger(args.Data).GetRootObjects(TypeResolver.Tag);
						IHmiObject item = ((HmiObjectHandle)copiedRootTagObjects[0]).GetHmiObject(this.context);
						if (item != null)
						{
							CellDescription cellData = cellUnderDrop.CellData;
							if (cellData != null)
							{
								ObjectAttribute attribute = cellData.Content;
								if (attribute != null)
								{
									if (CultureInfoX.IsCultureName(attribute.MemberName))
									{	// drop on one of the language columns
										IFormattedBaseText currentObject = attribute.ReferringObject as IFormattedBaseText;
										if (currentObject != null)
										{
											if (currentObject.IsFormattedText)
											{
												ArrayList textFragSCollection = new ArrayList(currentObject.TextFragments);
												// Adds a tag field at the end of the existing
												// fragments. It shows the tag's absolute name, with
												// a length of 4 and hexadecimal format.
												TagFieldTextFragment tagFragment = new TagFieldTextFragment(Formats.Hexadecimal, string.Empty, string.Empty);
												tagFragment.DisplayType = DisplayTypes.AbsoluteName;
												tagFragment.Length = 4;
												tagFragment.Handle = item.Handle;
												textFragSCollection.Add(tagFragment);
												FormattedTextXmlWriter writer = new FormattedTextXmlWriter(textFragSCollection);
												// The text is rewritten inside one undoable
												// transaction.
												using (new TransactionHelper(myResourceManager.GetString("PasteUndo"), this.transactionHost))
												{
													currentObject.Text = writer.WriteFormattedTextXml();
												}
											}
										}
									}
								}
							}
						}
					}
				}
				catch (System.SystemException ex)
				{
					TextSnapInDebug.LogException(this, ex);
				}
			}
			else
			{
				base.GridDragDrop(sender, args);
			}
		}
		#endregion

		#region Tag placement on formatted message texts

		/// <summary>
		/// Checks several commandstrings for special row handling.
		/// </summary>
		private bool CheckCommand(object sender, CommandArgs commandArgs)
		{
			if (this.IsCommandForRowArea(sender, commandArgs))
			{
				IResource resource = sender as IResource;
				if (resource != null)
				{
					resource.Enabled = false;
				}
				return true;
			}
			return false;
		}

		private bool CheckForTagDropOverMessageText(IGrid grid, DragEventArgs args)
		{
			bool result = false;
			IProjectMerger mergerSource = GetMerger(args.Data);
			if (mergerSource != null)
			{
				IList copiedRootTagObjects = mergerSource.GetRootObjects(TypeResolver.Tag);
				if (copiedRootTagObjects != null && copiedRootTagObjects.Count == 1)
				{
					// A tag can only be dropped while the grid selects cells, because the target
					// is a single language cell.
					if (grid.SelectionMode == SelectionMode.Cells || grid.SelectionMode == SelectionMode.MultiCells)
					{
						Cell cellUnderDrop = grid.HitTest(grid.BaseControl.PointToClient(new Point(args.X, args.Y)));
						if (cellUnderDrop != null)
						{
							CellDescription cellData = cellUnderDrop.CellData;
							if (cellData != null)
							{
								ObjectAttribute attribute = cellData.Content;
								if (attribute != null)
								{
									HmiObjectHandle hohSource = (HmiObjectHandle)copiedRootTagObjects[0];
									IHmiObject copiedTagObject = hohSource.GetHmiObject(this.context);
									if (copiedTagObject != null)
									{
										IBaseText currentText = attribute.ReferringObject as IBaseText;
										if (currentText != null)
										{
											// drag'n'drop from an ITag onto a multilingual message text matrix view
											IHmiObject parent = ((IHmiObject)currentText).Parent.GetHmiObject(this.context);
											// The tag must belong to the same device as the text's
											// parent. The drop is accepted only for formatted
											// texts in a language column.
											if (parent != null && parent.Device == copiedTagObject.Device)
											{	// special handling for formatted message texts
												result = currentText.IsFormattedText && CultureInfoX.IsCultureName(attribute.MemberName);
											}
										}
									}
								}
							}
						}
					}
				}
			}
			return result;
		}
		#endregion

	}
}
