/*
 * Presents a points collection as an editable grid, with one column per public UIPoint property
 * and one UIPoint row per point. Rows are numbered from 1, so a row's Number minus one is its
 * position in the collection. Inserting a row adds a point and deleting a row removes one, and the
 * remaining rows are renumbered after each change to keep that mapping. When the descriptor
 * context's instance is a screen item view, each change also resizes the view to the collection's
 * bounds, rebuilds the reference array, updates grab handles and repaints. Inserting after a row
 * and AddRowToBottom also run inside a designer transaction and report a clone of the Points
 * value, taken before the change, through CallOnObjectChange.
 */
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Reflection;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.GraphX.Design.Services;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.GraphX.Types;
using System.Linq;
using System.ComponentModel;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.GraphX;
using Siemens.Welrator.Hmi.Utah.GraphX.Design;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
    public class BodyData : ViewData
    {
        /// <summary>
        /// Its Instance is checked for an IScreenItemView, whose bounds, site services and screen
        /// item are updated after each change. InsertRow tolerates a null context.
        /// </summary>
        private readonly ITypeDescriptorContext typeContext;
        /// <summary>
        /// The live collection the grid edits, shared by every UIPoint built here; a row with
        /// Number n stands for the point at index n-1. It stays unset when the constructor receives
        /// a null or empty collection.
        /// </summary>
        private readonly PointsCollection pointsCollection;


        public BodyData(PointsCollection pointsCollection, ITypeDescriptorContext context)
        {
            // With no points nothing is built: no columns, no rows, and both fields keep their
            // defaults.
            if (pointsCollection == null || pointsCollection.Count == 0)
                return;
            this.pointsCollection = pointsCollection;
            typeContext = context;

            ////Table erzeugen aus Points Inhalt	    	
            RowCellAssoc.Clear();
            // The property name serves as the column identifier, which CellDescriptionFactory
            // matches against "Number".
            foreach (System.Reflection.PropertyInfo propInfo in typeof(UIPoint).GetProperties())
            {
                AddColumn(propInfo.Name, propInfo.Name, null, 0);
            }

            // The first row goes at TopRow, and each later row is inserted relative to the first
            // row identifier of the area returned by the previous insert, chaining the rows one
            // after another.
            UIPoint row = new UIPoint(this.pointsCollection, typeContext);
            row.Number = 1; //Index
            object rowIndex = Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.AreaDescription.TopRow;
            IAreaData rowData = base.InsertRow(rowIndex, true, row, null); //false bed. das die neue Zeile nach unten geschoben wird.
            ((ArrayList)RowCellAssoc[row]).Add(row);
            for (int i = 1; i < this.pointsCollection.Count; i++)
            {
                row = new UIPoint(this.pointsCollection, typeContext);
                // For a collection of 3 points, this loop creates rows numbered 2 and 3 after row
                // 1.
                row.Number = i + 1; //Index (+1 wg. TopRow)
                rowIndex = rowData.ContainedArea.RowIdentifiers[0];
                rowData = base.InsertRow(rowIndex, true, row, null);
                ((ArrayList)RowCellAssoc[row]).Add(row);
            }
        }

        #region "Wird Überschrieben"

        /// <summary>
        /// The Number column is read-only because row numbers are derived from collection positions
        /// and rewritten on every insert and delete. All other cells keep the default restrictions.
        /// </summary>
        public override CellDescription CellDescriptionFactory(ObjectAttribute objAttribute, ItemHashtable itemHash, string colIdent, object rowIdent)
        {
            CellDescription cellDesc = new CellDescription(objAttribute, itemHash);
            if (colIdent == "Number")
                cellDesc.CellRestriction = CellDescription.CellRestrictions.ReadOnly;
            return cellDesc;
        }

        /// <summary>
        /// The BottomRow marker appends a point, and a UIPoint identifier inserts a point directly
        /// after that row's point. Any other identifier, or a null context in the UIPoint case,
        /// adds no point and leaves the new row's Number unset, but the row is still inserted into
        /// the grid.
        /// </summary>
        public override IAreaData InsertRow(object startingRowIdent, bool directionFlag, object newRowIdent, CreationHints creationHints)
        {
            UIPoint row = new UIPoint(this.pointsCollection, typeContext);
            string strRowIndex = startingRowIdent as string;
            if (strRowIndex != null && (string)Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.AreaDescription.BottomRow == strRowIndex)
            {
                //Neuer Punkt einfĂ¼gen
                int count = GetRowCount();
                // The last row supplies both the next number and the position, offset by 10 in X
                // and Y; for example, a last point (40,20) numbered 3 gives row 4 at (50,30).
                UIPoint lastUiPoint = (UIPoint)RowFromIndex(count - 1);
                row.Number = lastUiPoint.Number + 1;

                pointsCollection.Add(new Point(lastUiPoint.PosX + 10, lastUiPoint.PosY + 10));
                if (typeContext != null)
                {
                    IScreenItemView itemView = typeContext.Instance as IScreenItemView;
                    if (itemView != null)
                    {
                        // Bounds are recomputed after the add so the view grows to include the new
                        // point, and the reference array is rebuilt against those bounds.
                        Rectangle rectangle = pointsCollection.Bounds;
                        pointsCollection.RebuildRefArray(rectangle);
                        itemView.Bounds = rectangle;
                        itemView.Refresh();

                        if (itemView is IComponent)
                        {
                            IUtahSite site = itemView.Site as IUtahSite;
                            if (site != null)
                            {
                                IGrabHandleService grabHandleService = site.GetService(typeof(IGrabHandleService)) as IGrabHandleService;
                                if (grabHandleService != null)
                                {
                                    grabHandleService.Update();
                                }
                            }
                        }
                    }
                }

            }
            else
            {

                //Neuer Punkt einfĂ¼gen
                UIPoint point = startingRowIdent as UIPoint;
                if (point != null && typeContext!=null)
                {
                    // Numbers are 1-based, so inserting after row n uses Number n+1 and collection
                    // index n. For example, with rows 1,2,3, inserting after row 2 gives index 3:
                    // the point goes to collection index 2, old row 3 becomes 4, and the new row
                    // takes 3.
                    int index = point.Number + 1;
                    row.Number = index;

                    IHmiScreenItem screenItem = null;
                    PointsCollection editingCollection = null;
                    DesignerTransaction transaction = null;
                    IScreenItemView itemView = typeContext.Instance as IScreenItemView;
                    if (itemView != null)
                    {
                        IUtahSite site = itemView.Site as IUtahSite;
                        if (site != null)
                        {
                            screenItem = site.HmiObject as IHmiScreenItem;
                            if (itemView.Site != null)
                            {
                                ITransactionHost service2 = site.GetService(typeof(ITransactionHost)) as ITransactionHost;
                                if (service2 != null)
                                {
                                    // The transaction groups the point change into one undoable
                                    // step labeled by the UndoAddPoint resource.
                                    MultiLanguageString undoTag = new MultiLanguageString("UndoAddPoint", typeof(PointsControlInplace));
                                    transaction = service2.CreateTransaction(undoTag);
                                }
                            }
                        }
                        if (screenItem != null)
                        {
                            // The screen item's Points value is cloned before the collection
                            // changes and passed to CallOnObjectChange afterwards, per the comment
                            // below, so that the grid control receives the new value.
                            editingCollection = (PointsCollection)((PointsCollection)((IPropertyTable)screenItem)["Points"]).Clone();
                        }
                    }



                    pointsCollection.InsertAt(index - 1, new Point(point.PosX + 10, point.PosY + 10));
                    // Only rows already in the grid are renumbered; the new row is not yet in
                    // rowIdentOrder, so it keeps the freed number.
                    foreach (UIPoint locPoint in rowIdentOrder)
                    {
                        if (locPoint != null && locPoint.Number >= index) //numbers start with 1
                        {
                            ++locPoint.Number;
                        }
                    }

                    if (itemView != null)
                    {
                        Rectangle rectangle = pointsCollection.Bounds;
                        pointsCollection.RebuildRefArray(rectangle);
                        itemView.Bounds = rectangle;

                        //Element removen und wieder einfĂ¼gen, damit das Gridcontrol auch den neuen Wert erhält
                        if (screenItem != null && editingCollection!=null)
                        {
                            screenItem.CallOnObjectChange("Points", editingCollection); 
                        }

                        // Commit comes after the bounds update and change notification so that
                        // both fall inside the transaction.
                        transaction?.Commit();

                        if (itemView is IComponent)
                        {
                            IUtahSite site = itemView.Site as IUtahSite;
                            if (site != null)
                            {
                                IGrabHandleService grabHandleService = site.GetService(typeof(IGrabHandleService)) as IGrabHandleService;
                                if (grabHandleService != null)
                                {
                                    grabHandleService.Update();
                                }
                            }
                        }
                        itemView.Refresh();
                    }
                }
            }
            // Both branches converge here, and the row is registered in its own cell association
            // list as the constructor does.
            IAreaData data = base.InsertRow(startingRowIdent, directionFlag, row, creationHints);
            //Kommentar: Die hier inserte Zeile wird als letzte der ersten Area mit References automatisch von GridControl.Insert() gelöscht.
            ((ArrayList)RowCellAssoc[row]).Add(row);

            return data;
        }

        /// <summary>
        /// Removes each named row and the point it stands for, then renumbers the remaining rows so
        /// Number minus one still indexes the collection.
        /// </summary>
        public override void DeleteRows(object[] rowIdents)
        {
            // Deleting every row, either through the AllRows marker or as many rows as there are
            // points, only clears the grid bookkeeping; the points collection and the view are not
            // changed on this path.
            if (rowIdents == AreaDescription.AllRows || rowIdents.Length == pointsCollection.Count) //Alle Rows gelöscht
            {
                rowIdentOrder.Clear();
                RowCellAssoc.Clear();
                return;
            }
            object rowId;
            foreach (object rowIdent in rowIdents)
            {
                if (rowIdent == AreaDescription.DefaultRow)
                    continue;
                // TopRow and BottomRow markers resolve to actual row objects through their
                // positions in rowIdentOrder. A bottom match is taken before a top match, and any
                // other identifier is used as the row itself.
                int topRowIndex = StartingRowIdentifierIsTopRow(rowIdent);
                int bottomRowIndex = StartingRowIdentifierIsBottomRow(rowIdent);
                if (bottomRowIndex != -1)
                {
                    rowId = rowIdentOrder[bottomRowIndex];
                }
                else if (topRowIndex != -1)
                {
                    rowId = rowIdentOrder[topRowIndex];
                }
                else
                {
                    rowId = rowIdent;
                }
                // Identifiers not present in rowIdentOrder are ignored, so a duplicate in
                // rowIdents removes its row only once.
                if (rowIdentOrder.Contains(rowId) == true)
                {
                    rowIdentOrder.Remove(rowId);
                    RowCellAssoc.Remove(rowId);

                    // For example, with rows 1 to 4, deleting row 2 removes collection index 1 and
                    // renumbers rows 3 and 4 to 2 and 3. Later identifiers are matched by object,
                    // so renumbering between deletions does not affect which rows are found.
                    int index = ((UIPoint)rowId).Number;
                    pointsCollection.RemoveAt(index - 1);
                    foreach (UIPoint locPoint in rowIdentOrder)
                    {
                        if (locPoint != null && locPoint.Number > index) //numbers start with 1
                        {
                            --locPoint.Number;
                        }
                    }
                    // No transaction is opened here, and the view is resized and repainted once
                    // per deleted row.
                    IScreenItemView itemView = typeContext.Instance as IScreenItemView;
                    if (itemView != null)
                    {
                        Rectangle rectangle = pointsCollection.Bounds;
                        pointsCollection.RebuildRefArray(rectangle);
                        itemView.Bounds = rectangle;
                        if (itemView is IComponent)
                        {
                            IUtahSite site = itemView.Site as IUtahSite;
                            if (site != null)
                            {
                                IGrabHandleService grabHandleService = site.GetService(typeof(IGrabHandleService)) as IGrabHandleService;
                                if (grabHandleService != null)
                                {
                                    grabHandleService.Update();
                                }
                            }
                        }
                        itemView.Refresh();
                    }
                }
            }
        }



        /// <summary>
        /// Neue Row am Schluss anfĂ¼gen
        /// </summary>
        /// <param name="newPoint"></param>
        public void AddRowToBottom(Point newPoint)
        {
            // Appends newPoint to the collection inside a designer transaction, then resizes and
            // repaints the view; it adds no grid row itself. It returns without changes if the
            // context's instance is not a screen item view or its site provides no
            // ITransactionHost.
            IScreenItemView itemView = typeContext.Instance as IScreenItemView;
            if (itemView == null)
                return;

            UIPoint row = new UIPoint(pointsCollection, typeContext) { Number = pointsCollection.Count }; //Index
            ////Aktuellen Zustand speichern
            IUtahSite site = null;
            if (itemView.Site != null)
            {
                if (itemView.Site is IUtahSite)
                {
                    site = itemView.Site as IUtahSite;
                }
            }
            if (site == null || !(site.GetService(typeof(ITransactionHost)) is ITransactionHost))
                return;
            // The using block disposes the transaction whether or not Commit is reached.
            using (DesignerTransaction transaction = ((ITransactionHost)site.GetService(typeof(ITransactionHost)))
                                                        .CreateTransaction(
                                                            new MultiLanguageString("UndoAddPoint", typeof(PointsControlInplace))))
            {
                PointsCollection editingCollection = null;
                IHmiScreenItem screenItem = site.HmiObject as IHmiScreenItem;
                if (screenItem != null)
                {
                    // As in InsertRow, the Points value is cloned before the add and handed to
                    // CallOnObjectChange after it.
                    editingCollection = (PointsCollection)((PointsCollection)((IPropertyTable)screenItem)["Points"]).Clone();
                }


                pointsCollection.Add(newPoint);
                row = new UIPoint(pointsCollection, typeContext) { Number = row.Number + 1 };
                int index = row.Number + 1;
                row.Number = index;

                Rectangle rectangle = pointsCollection.Bounds;
                pointsCollection.RebuildRefArray(rectangle);
                itemView.Bounds = rectangle;

                //Element removen und wieder einfĂ¼gen, damit das Gridcontrol auch den neuen Wert erhält
                if (screenItem != null && editingCollection != null)
                {
                    screenItem.CallOnObjectChange("Points", editingCollection);
                }

                transaction?.Commit();
            }

            // Grab handles are updated and the view repainted only after the transaction has been
            // committed and disposed.
            if (site != null)
            {
                IGrabHandleService grabHandleService = site.GetService(typeof(IGrabHandleService)) as IGrabHandleService;
                grabHandleService?.Update();
            }

            itemView.Refresh();
        }

        #endregion

    }
}
