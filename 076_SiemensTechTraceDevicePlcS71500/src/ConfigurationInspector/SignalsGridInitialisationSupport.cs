using System;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Automation.UI.Controls.Grid;

namespace Siemens.TechTrace.Device.Plc.S71500.ConfigurationInspector
{
    /// <summary>
    /// The InitializationSupport is responsible for the Layout of the SignalInspector.
    /// </summary>
    class SignalsGridInitialisationSupport : IInitializationSupport
    {
        /// <summary>
        /// Does the Grid Layout.
        /// </summary>
        /// <param name="grid"></param>
        /// <see cref="IInitializationSupport.SetLayout"/>
        public void SetLayout(Grid grid)
        {
            if (grid == null)
            {
                throw new ArgumentNullException("grid");
            }

            // The row header must be visible to show the line numbers that ViewDataSupport fills
            // in.
            grid.RowHeader.RowHeaderVisible = true;
            IGrid body = grid.Body;
            ((IGridStockLayout)body).GridViewMode = ViewMode.SingleView;
            // Multiple ranges allow the block of newly dropped lines to be selected at once.
            body.SelectionManager.SelectionMode = SelectionMode.MultipleRange;
            body.GridLayout.ShowColumnGroupSeparators = true;
        }
    }
}
