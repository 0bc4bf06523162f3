/*
 * Shows, in a grid, the event handler attached to a block's events. ScheduleControl acts as a
 * property control: assigning an adapter whose value is a core object looks up that object's event
 * manager and takes the handler of its first event. It then wraps that handler in
 * GridScheduleViewData as the grid data and sizes the Name and Order columns. GridScheduleViewData
 * defines the Name, Order and row-header columns, and its nested GridScheduleData turns one event
 * handler object into a display name carrying its OB number and a one-based order.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.FrameApplication;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using FrameApplication = Siemens.Automation.FrameApplication;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public sealed class GridScheduleViewData : ViewData
    {
        private long m_RowCount;
        private readonly ICoreObjectCollection m_EventHandler;

        private class GridScheduleData
        {
            private string m_Name = "";
            private string m_Number = "";
            private int m_Order;

            /// <summary>
            /// A null handler leaves the name and number empty and the order at 0.
            /// </summary>
            public GridScheduleData(ICoreObject myEventHandler, int order)
            {
                if (myEventHandler != null)
                {
                    m_Name = myEventHandler.GetName();
                    m_Number = myEventHandler.GetBlockNumber().ToString();
                    // int.MaxValue is rejected because adding one would overflow; otherwise the
                    // stored order is one-based, so order 0 becomes 1.
                    if (order == int.MaxValue)
                        throw new ArgumentOutOfRangeException("order");
                    m_Order = order + 1;
                }
            }

            public string Name
            {
                // Appends the number to the base name, so name Cyclic with number 1 reads Cyclic
                // [OB1]; the setter replaces only the base name.
                get { return m_Name + " [OB" + m_Number + "]"; }
                set { m_Name = value; }
            }

            public string Number { get { return m_Number; } set { m_Number = value; } }

            public int Order { get { return m_Order; } set { m_Order = value; } }
        }

        /// <summary>
        /// Registers three columns, the third being the row-header column bound to RowCaption, and
        /// keeps the event handler collection only when it is non-null.
        /// </summary>
        public GridScheduleViewData(long RowCount, long ColumnCount, bool supportUITypeEditors, ICoreObjectCollection eventHandler)
        {
            m_RowCount = RowCount;

            AddColumn("Name", "Name");
            AddColumn("Order", "Order");
            AddColumn("_rowheadercolumn_", "RowCaption", null, 1);

            object descriptionColumn = AreaDescription.DefaultRow;

            if (eventHandler != null)
            {
                m_EventHandler = eventHandler;
                for (int i = 0; i < eventHandler.Count; i++)
                {
                }
            }
        }

        /// <summary>
        /// Returns null for every row identifier, so no row reports a parent.
        /// </summary>
        public override object GetParent(object rowIdentifier)
        {
            if (rowIdentifier != null)
            {
                ArrayList rowContent = this.RowCellAssoc[rowIdentifier] as ArrayList;
                if (rowContent != null)
                {
                    object firstCell = rowContent[0];
                }
            }
            return null;
        }
    }

    public class ScheduleControl : Siemens.Automation.UI.Controls.Grid.Grid, IControlFacade, IDisposable
    {
        private readonly FrameApplication.GridView.BrowsableObjectView.BrowsableColumn[] m_BrowsableColumnList;
        private FrameApplication.GridView.BrowsableObjectView.BrowsableViewData m_BrowsableViewData;
        private IPropertyAdapter m_PropertyApapter;
        private ICoreObject m_CoreObject;
        private string m_Tag;

        private ICoreObjectCollection m_EventHandler;

        /// <summary>
        /// The grid is created and switched to grid view before the browsable columns and view data
        /// are built.
        /// </summary>
        public ScheduleControl()
        {
            InitializeComponent();
            Create(null);

            GridViewMode = ViewMode.GridView;

            IGrid grid = Body;
            // The Order column is bound to the block's Number property path, not to an order
            // property.
            m_BrowsableColumnList = new FrameApplication.GridView.BrowsableObjectView.BrowsableColumn[] {
                new FrameApplication.GridView.BrowsableObjectView.BrowsableColumn("Name", "PlcLanguages.BlockLogic.Block.CoreObject.Name"),
                new FrameApplication.GridView.BrowsableObjectView.BrowsableColumn("Order", "PlcLanguages.BlockLogic.Block.CoreObject.Number")
            };
            FrameApplication.GridView.BrowsableObjectView.BrowsableViewDataParams args =
                new FrameApplication.GridView.BrowsableObjectView.BrowsableViewDataParams((object)m_EventHandler as IBrowsableCollection, m_BrowsableColumnList);

            m_BrowsableViewData = new FrameApplication.GridView.BrowsableObjectView.BrowsableViewData(args);


            AddColumn("Name", null);
            AddColumn("Order", null);
        }

        #region IControlFacade Member

        IPropertyAdapter IControlFacade.Adapter
        {
            get { return m_PropertyApapter; }
            // A null adapter leaves the previous core object and grid data in place; only a
            // non-null adapter whose object has at least one event replaces the grid data, and
            // only the handler of the first event is shown.
            set
            {
                m_PropertyApapter = value;

                if (m_PropertyApapter != null)
                {
                    m_CoreObject = m_PropertyApapter.PropertyValue as ICoreObject;
                    IIECPLObject iecplObject = IecplUtilities.GetIECPLObject(m_CoreObject);
                    IOBEventManager oBEventManager = InternalUtilities.GetLanguageService<IOBEventManager>(iecplObject);
                    ICoreObjectCollection oBEventHandlers = oBEventManager.GetEvents(m_CoreObject);

                    if (oBEventHandlers.Count > 0)
                    {
                        m_EventHandler = oBEventManager.GetEventHandler(oBEventHandlers[0]);
                        Body.GridData = new GridScheduleViewData(4, 2, false, m_EventHandler);
                        // The operation runs after the new grid data is assigned and before the
                        // Name and Order columns are optimised.
                        DoOperation();
                        string[] columnNames = { "Name", "Order" };
                        ((IGridOperation)Body).OptimizeColumns(columnNames);
                    }
                }
            }
        }

        /// <summary>
        /// Stored and returned with no other effect.
        /// </summary>
        String IControlFacade.Tag
        {
            get { return m_Tag; }
            set { m_Tag = value; }
        }

        /// <summary>
        /// Returns the grid itself, because this class is both the facade and the displayed
        /// control.
        /// </summary>
        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// The accessors keep no handlers, so subscribing has no effect and neither event is ever
        /// raised.
        /// </summary>
        public event EventHandler Writing
        {
            add { }
            remove { }
        }
        public event EventHandler Written
        {
            add { }
            remove { }
        }
        #endregion

        /// <summary>
        /// Adds no cleanup of its own and defers entirely to the base grid.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        protected override void InitializeComponent()
        {
            base.InitializeComponent();
            // 
            // ScheduleControl
            // 
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
