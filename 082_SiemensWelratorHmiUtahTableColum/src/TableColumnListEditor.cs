/*
 * Supplies the property editors and paste helpers for table column lists.
 * TableColumnListEditorInPlace and TableColumnListEditor both host a TableColumnListCtrl: the
 * in-place one builds it in its constructor with false, and the modal one builds it on demand with
 * true and disposes it after each edit. TableColumnReproductionSupport registers auto-fill
 * handlers for the "DisplayName" and "SourceProp" grid columns. Each handler copies values from
 * the selected source rows to the target rows, cycling through the sources, inside one undo
 * transaction and under a wait cursor. UITableColumnEditor hands out a TableColumnControl as its
 * editor control.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel;
using System.Globalization;

using Siemens.Welrator.Hmi.Utah.Text;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;


namespace Siemens.Welrator.Hmi.Utah.TableColumn
{
    /// <summary>
    /// In-place editor whose control is built with the false flag, unlike TableColumnListEditor,
    /// which passes true.
    /// </summary>
    public class TableColumnListEditorInPlace : UIInPlaceControlBase
    {
        public TableColumnListEditorInPlace()
            : base()
        {
            // The control is created as soon as the editor is constructed, not on demand.
            EditorControl = new TableColumnListCtrl(false);
        }

        public override System.Windows.Forms.Control Copy()
        {
            // Copy builds a fresh control that shares this editor's UtahContext instead of handing
            // out EditorControl.
            IHmiUITypeEditorControl theControl = new TableColumnListCtrl(false);
            theControl.Context = this.UtahContext;
            return theControl as System.Windows.Forms.Control;
        }

    }


    public class TableColumnListEditor : UIInPlaceControlBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public TableColumnListEditor()
            : base()
        {
            // Modal is stored in editStyle, and GetEditStyle reports it only when a context with
            // an instance is present.
            editStyle = UITypeEditorEditStyle.Modal;
        }

        protected override IHmiUITypeEditorControl CreateEditorControl()
        {
            // The control is kept in EditorControl as well as returned, so EditValue can dispose
            // it once the edit ends.
            EditorControl = new TableColumnListCtrl(true);
            return EditorControl;
        }

        /// <summary>
        /// Edits the specified object's value using the editor style indicated 
        /// by the GetEditStyle method.
        /// </summary>
        /// <param name="typeContext">An ITypeDescriptorContext that can be used to gain additional context information.</param>
        /// <param name="provider">An IServiceProvider that this editor can use to obtain services.</param>
        /// <param name="value">The object to edit.</param>
        /// <returns>The new value of the object. If the value of the object has not changed, this should return the same object it was passed.</returns>

        public override object EditValue(ITypeDescriptorContext typeContext,
           System.IServiceProvider provider, object value)
        {
            // The base call's return value is ignored; the caller gets the newValue field instead.
            base.EditValue(typeContext, provider, value);
            // The control is disposed and the reference cleared after every edit, so a later edit
            // never touches a disposed control through EditorControl.
            if (EditorControl != null && EditorControl is TableColumnListCtrl)
            {
                ((EditorControl as TableColumnListCtrl) as Component).Dispose();
                EditorControl = null;
            }
            return newValue;
        } 

        public override System.Windows.Forms.Control Copy()
        {
            IHmiUITypeEditorControl theControl = new TableColumnListCtrl(true);
            theControl.Context = this.UtahContext;
            return theControl as System.Windows.Forms.Control;
        }

        public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
        {
            // With no context or no instance being edited, the base class decides the style.
            if (context == null || context.Instance == null)
            {
                return base.GetEditStyle(context);
            }
            return editStyle;
        }

    }

    /// <summary>
    /// Adds column-specific auto-fill to the grid's copy/paste and drag/drop support, keyed by the
    /// column identifiers "DisplayName" and "SourceProp".
    /// </summary>
    class TableColumnReproductionSupport : InPlaceCommandSupport
    {
        public TableColumnReproductionSupport(string sortColumn, CopyPasteDragDropSupport reproductionSupport)
            : base(sortColumn, reproductionSupport)
        {
            // The handlers are registered only when both manager and AutoFilloutColumnPlugins
            // exist; otherwise those columns get no custom auto-fill.
            if (manager != null)
            {
                if (AutoFilloutColumnPlugins != null)
                {
                    AutoFilloutColumnPlugins["DisplayName"] = new CopyPasteDragDropSupport.AutoFilloutPlugin(DoAutoFilloutDisplayNameColumn);
                    AutoFilloutColumnPlugins["SourceProp"] = new CopyPasteDragDropSupport.AutoFilloutPlugin(DoAutoFilloutSourcePropColumn);
                }
            }
        }

        private void DoAutoFilloutSourcePropColumn(IGrid grid, AreaDescription sourceArea, AreaDescription targetArea)
        {
            // Runs only when exactly one source column is selected and there is at least one
            // source row and one target row; any other selection leaves the grid unchanged.
            if ((sourceArea.ColumnIdentifiers?.Length ?? 0) == 1 && (sourceArea.RowIdentifiers?.Length ?? 0) > 0
                && (targetArea.RowIdentifiers?.Length ?? 0) > 0)
            {                        
                System.Windows.Forms.Cursor oldCursor = System.Windows.Forms.Cursor.Current;
                // The wait cursor is put back in the finally block, so it is restored on the early
                // return and on exceptions too.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

                try
                {
                    List<IHmiTableColumn> sourceCols = new List<IHmiTableColumn>(sourceArea.RowIdentifiers.Length);
                    foreach (object o in (object[])sourceArea.RowIdentifiers)
                    {
                        // Rows that don't convert to IHmiTableColumn are dropped, so the cycling
                        // below runs only over valid source columns.
                        IHmiTableColumn innerObject = HmiObjectViewData.ConvertToIHmiObject(o, context) as IHmiTableColumn;
                        if (innerObject != null)
                        {
                            sourceCols.Add(innerObject);
                        }
                    }

                    // Returning here happens before any transaction is opened, so no empty undo
                    // step is recorded.
                    if (sourceCols.Count == 0)
                    {
                        return;
                    }

                    // Every target change is grouped into one undo step, named by the "PasteUndo"
                    // resource string.
                    using (TransactionHelper th = new TransactionHelper(myResourceManager.GetString("PasteUndo"), transactionHost))
                    {
                        int i = 0;
                        foreach (object o in (object[])targetArea.RowIdentifiers)
                        {
                            // Sources repeat in order across the targets. For example, 2 sources
                            // and 5 targets use sources 0,1,0,1,0.
                            IHmiTableColumn from = sourceCols[(i++) % sourceCols.Count];
                            // A target row that isn't an HmiTableColumn is skipped, but it still
                            // uses up a source index because i was already incremented. For
                            // example, with sources A and B and targets T1, X and T2 where X is
                            // skipped, T2 receives A.
                            HmiTableColumn target = HmiObjectViewData.ConvertToIHmiObject(o, context) as HmiTableColumn;
                            if(target != null)
                            {
                                // A Tag source copies only Tag, and any other source type copies
                                // ArchiveEntry and Archive. The target's own SourceType isn't set
                                // here.
                                if(from.SourceType == TableColumnType.Tag)
                                {
                                    target.Tag = from.Tag;
                                }
                                else //Archive
                                {
                                    target.ArchiveEntry = from.ArchiveEntry;
                                    target.Archive = from.Archive;
                                }
                            }
                        }
                    }
                }
                finally
                {
                    System.Windows.Forms.Cursor.Current = oldCursor;
                }
            }

        }
        private void DoAutoFilloutDisplayNameColumn(IGrid grid, AreaDescription sourceArea, AreaDescription targetArea)
        {
            if ((sourceArea.ColumnIdentifiers?.Length ?? 0) == 1 && (sourceArea.RowIdentifiers?.Length ?? 0) > 0
                && (targetArea.RowIdentifiers?.Length ?? 0) > 0)
            {
                System.Windows.Forms.Cursor oldCursor = System.Windows.Forms.Cursor.Current;
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

                try
                {
                    // Gathers the source rows' display name texts, skipping columns whose
                    // DisplayName doesn't resolve to an IHmiText.
                    List<IHmiText> sourceDisName = new List<IHmiText>(sourceArea.RowIdentifiers.Length);
                    foreach (object o in (object[])sourceArea.RowIdentifiers)
                    {
                        IHmiTableColumn innerObject = HmiObjectViewData.ConvertToIHmiObject(o, context) as IHmiTableColumn;
                        if (innerObject != null)
                        {
                            IHmiText hmiText = innerObject.DisplayName.GetHmiBaseObject(context) as IHmiText;
                            if(hmiText != null)
                            {
                                sourceDisName.Add(hmiText);
                            }
                        }
                    }

                    // With no usable display name, the handler returns before opening a
                    // transaction.
                    if (sourceDisName.Count == 0)
                    {
                        return;
                    }

                    using (TransactionHelper th = new TransactionHelper(myResourceManager.GetString("PasteUndo"), transactionHost))
                    {
                        // A single-column area reused for each target row, so GetReferringObject
                        // resolves the column object behind that one cell.
                        AreaDescription oneCol = new AreaDescription(new string[] { sourceArea.ColumnIdentifiers[0] }, new object[0]);
                        ILanguageManager lgMgr = (ILanguageManager)ManagerHost[TypeResolver.TextLanguage];
                        // Without a language manager the transaction is still opened, but no text
                        // is changed.
                        if (lgMgr != null)
                        {
                            int i = 0;
                            using (IHmiObjectCollection languages = lgMgr.GetLanguages())
                            {
                                foreach (object o in (object[])targetArea.RowIdentifiers)
                                {
                                    // Sources repeat in order across the targets, just as in the
                                    // SourceProp handler.
                                    IHmiText from = sourceDisName[(i++) % sourceDisName.Count];
                                    oneCol.RowIdentifiers = new object[] { o };
                                    IHmiTableColumn target = (this.GetReferringObject(grid, oneCol) as IHmiObject)?.BaseHmiObject as IHmiTableColumn;
                                    if (target != null)
                                    {
                                        IHmiText hmiText = target.DisplayName.GetHmiBaseObject(context) as IHmiText;
                                        if (hmiText != null)
                                        {
                                            // Every configured language is copied: the target text
                                            // is written under the culture name and the source
                                            // text is read by language name.
                                            foreach (ILanguage language in (IEnumerable)languages)
                                            {
                                                hmiText[language.CultureInfo.Name] = from.GetContent(language.Name);
                                            }
                                        }
                                    }

                                }
                            }
                        }
                    }
                }
                finally
                {
                    System.Windows.Forms.Cursor.Current = oldCursor;
                }
            }
        }


    }


    /// <summary>
    /// Type editor for a single table column, whose editor control is a TableColumnControl.
    /// </summary>
    public class UITableColumnEditor : Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.HmiUITypeEditor
    {
        public UITableColumnEditor()
            : base()
        {
        }

        protected override IHmiUITypeEditorControl CreateEditorControl()
        {
            // A new control is returned on each call.
            return new TableColumnControl();
        }
    }
}
