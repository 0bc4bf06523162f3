/*
 * Holds the rows of a flat port grid with name, active and row header columns, backed by a list of
 * PnPortGridItem objects. SortGrid reorders that list, and UpdateView rebuilds every grid row from
 * it, so a sort only shows after UpdateView runs. Each inserted row gets the item and an empty row
 * header appended to its cell associations. Name cells are bound to the item's own property
 * adapter.
 */
using System;
using System.Collections;

using Siemens.Automation.Basics;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.FrameApplication.Notification;
using Siemens.Automation.FrameApplication.Model;
using Siemens.Automation.FrameApplication.ObjectPicker;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Automation.ProjectManager.StructureNode;




namespace Siemens.Welrator.HwConfiguration.PNFunctions.Port
{
    internal sealed class PnPortViewData : ViewData
    {


        private ObjectPickerPropertyAdapter m_Adapter;

        //DataSource of one Grid
        private IList m_DataSource;
        //store the current order   
        private ColumnSortOrder m_SortOrder;


        public IList DataSource
        {
            get
            {
                return m_DataSource;
            }
        }

        /// <summary>
        /// Only stored for callers; SortGrid neither reads nor updates it.
        /// </summary>
        public ColumnSortOrder SortOrder
        {
            get
            {
                return m_SortOrder;
            }
            set
            {
                m_SortOrder = value;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public PnPortViewData()
        {
            m_DataSource = new ArrayList();
            ContainsHierarchyData = false;

            // The name and active column identifiers are the keys that SortGrid and
            // ObjectAttributeFactory compare against.
            AddColumn(PNFunctions.Heading_Name, PNFunctions.Heading_Name, null, 0);
            AddColumn(PNFunctions.Heading_Active, "Active", null, 0);
            AddColumn("_rowheadercolumn_", "RowCaption", null, 1);

        }
        public void SetNewAdapter(ObjectPickerPropertyAdapter adapter)
        {
            m_Adapter = adapter;
        }

        /// <summary>
        /// Update the datadourse
        /// </summary>
        public void UpdateView()
        {
            // All rows are cleared first so the grid matches the list exactly, with nothing left
            // from an earlier order.
            DeleteRows(AreaDescription.AllRows);
            object rowIdent = AreaDescription.TopRow;
            foreach (PnPortGridItem data in m_DataSource)
            {
                IAreaData area = InsertRow(rowIdent, true, data, null);
                // Each new row is inserted relative to the one just added, using the first row
                // identifier of its area, so rows appear in list order.
                rowIdent = ((object[])area.ContainedArea.RowIdentifiers)[0];
            }
        }

        /// <summary>
        /// Sort the column
        /// </summary>
        public void SortGrid(Column selectedColumn, ColumnSortOrder sortOrder)
        {
            //No sort method
            if (sortOrder == ColumnSortOrder.None)
            {
                return;
            }

            // Selection sort: each pass scans the remaining items and picks the smallest (Asc) or
            // largest (Desc) value by ordinal string comparison. That item moves to the new list
            // and is removed from the old one. With names b, a, c ascending, pass one takes a,
            // pass two b, and pass three c.
            IList newDataSource = new ArrayList();
            int count = m_DataSource.Count;
            for (int c = 0; c < count; c++)
            {
                string v = "";
                string cmpStr = "";
                int indexInv = 0;
                foreach (PnPortGridItem data in m_DataSource)
                {
                    // An unrecognized column returns on the first item of the first pass, before
                    // anything is removed, so the list stays unchanged.
                    if (selectedColumn.Identifier == PNFunctions.Heading_Name)
                    {
                        v = data.Name;
                    }
                    else if(selectedColumn.Identifier == PNFunctions.Heading_Active)
                    {
                        // Active is compared as text, so ascending order puts False before True.
                        v = data.Active.ToString();
                    }
                    else
                    {
                        return;
                    }

                    // The item at position 0 is the starting candidate, and strict comparisons
                    // keep the earliest of equal values, so ties keep their relative order.
                    if (m_DataSource.IndexOf(data) == 0)
                    {
                        cmpStr = v;
                    }
                    else
                    {
                        switch (sortOrder)
                        {
                            case ColumnSortOrder.Asc:
                                if(string.CompareOrdinal(cmpStr, v) > 0)
                                {
                                    cmpStr = v;
                                    indexInv = m_DataSource.IndexOf(data);                            
                                } 
                                break;
                            case ColumnSortOrder.Desc:
                                if (string.CompareOrdinal(cmpStr, v) < 0)
                                {
                                    cmpStr = v;
                                    indexInv = m_DataSource.IndexOf(data);
                                }
                                break;

                            default:
                                break;
                        }
                    }
                }
                // The old list shrinks by one per pass, so after count passes it is empty and
                // every item sits in the new one.
                newDataSource.Add(m_DataSource[indexInv]);
                m_DataSource.RemoveAt(indexInv);
            }
            m_DataSource = newDataSource;
        }

        /// <summary>
        /// Redefine the insert operation.
        /// </summary>
        /// <param name="startingRowIdent">startingRowIdent</param>
        /// <param name="directionFlag">direction on inserting new Row</param>
        /// <param name="newRowIdent">new row identifier</param>
        /// <param name="unaffectedColumns">unaffectedColumns</param>
        public override IAreaData InsertRow(object startingRowIdent, bool directionFlag, object newRowIdent, IList unaffectedColumns)
        {
            if (newRowIdent == null)
            {
                return null;
            }
            // Any non-null identifier must be a PnPortGridItem; other types throw an
            // InvalidCastException.
            PnPortGridItem info = (PnPortGridItem)newRowIdent;
            //generate dummy cell for rowHead format issue. Or something goes wrong with paint mouse 
            RowHeaderObject rowHeader = new RowHeaderObject("");

            IAreaData ret = base.InsertRow(startingRowIdent, directionFlag, info, null);

            // The base insert has to run first so that RowCellAssoc has an entry for the item.
            ArrayList contents = (ArrayList)RowCellAssoc[info];
            //to get the selected row issue. the RowCellAssoc doesnt pass the behavior, but the SelectedObject cant be null.
            contents.Add(info);
            //to avoid the RowHeader of the columns is dislapyed 
            contents.Add(rowHeader);

            return ret;
        }

        /// <summary>
        /// Redefine the delete Rows operation
        /// </summary>
        public override void DeleteRows(object[] rowIdents)
        {           
            base.DeleteRows(rowIdents);
        }

        /// <summary>
        /// fill the cell with Name
        /// </summary>
        /// <param name="referredObject">Object</param>
        /// <param name="member">Members in Grid. Here cant be the "RowCaption"</param>
        public override ObjectAttribute ObjectAttributeFactory(object referredObject, String member)
        {
            PnPortGridItem value = referredObject as PnPortGridItem;
            if (value != null && member == PNFunctions.Heading_Name)
            {
                // Name cells use the item's own adapter, so edits in that column go through it;
                // all other members fall back to the base factory.
                return new ObjectAttribute(referredObject, member) { PropertyAdapter = value.Adapter };
            }
            else
            {
                return base.ObjectAttributeFactory(referredObject, member);
            }
        }
    }
}
