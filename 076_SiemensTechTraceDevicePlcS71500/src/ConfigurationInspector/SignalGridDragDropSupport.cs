using System;
using System.Linq;
using System.Windows.Forms;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Clipboard;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Automation.FrameApplication.BrowsableGridSupport.ViewData;
using Siemens.Automation.UI.Controls.Grid;

namespace Siemens.TechTrace.Device.Plc.S71500.ConfigurationInspector{

    
    /// <summary>
    /// Implementation of IDragDropSupport for the SignalInspector.
    /// It is used to handle the DragDrop events of the Grid.
    /// </summary>
    class SignalGridDragDropSupport : StandardDragDropSupport
    {
        #region Private Member
        
        /// <summary>
        /// The assoziated signalline model.
        /// </summary>
        private SignalsLineCollection m_SignalsLines;
        #endregion

        #region Constructor

        /// <summary>
        /// Creates a instance of the class <see cref="SignalGridDragDropSupport"/>.
        /// </summary>
        /// <param name="workingContext">
        /// The <see cref="IWorkingContext"/> to which this instance belongs.
        /// </param>
        /// <param name="viewId">
        /// The string-literal-id of the view to which this instance belongs.
        /// </param>
        /// <param name="browsableProvider">
        /// The <see cref="IBrowsableProvider"/> that allows the access of <see cref="IBrowsable"/> on the grid.
        /// </param>
        /// <param name="signalsLines">
        /// The current <see cref="SignalsLineCollection"/>.
        /// </param>
        /// <param name="defaultDropTarget">
        /// Identifies the <see cref="IBrowsable"/>-object to use as target for drag-drop operations that do not take place on a <see cref="Grid"/>. 
        /// </param>
        public SignalGridDragDropSupport(IWorkingContext workingContext, string viewId, IBrowsableProvider browsableProvider, SignalsLineCollection signalsLines, IBrowsable defaultDropTarget)
            : base(workingContext, viewId, browsableProvider, defaultDropTarget)
        {
            m_SignalsLines = signalsLines;
        }
        #endregion

        /// <summary>
        /// Handles a drop on the grid body. After a copy, it selects the signal lines the drop
        /// added.
        /// </summary>
        protected override void OnBodyDragDrop(IGrid body, DragEventArgs args)
        {
            if (body == null)
            {
                throw new ArgumentNullException("body", "The parameter 'body' can not be NULL!");
            }

            if (args == null)
            {
                throw new ArgumentNullException("args", "The parameter 'args' can not be NULL!");
            }

            // args.X/Y are screen coordinates, so they are converted to grid client space before
            // hit testing. If no cell is hit, or the cell's object is not an IBrowsable,
            // DefaultDropTarget is used instead.
            IBrowsable dropTarget = body.HitTest(body.BaseControl.PointToClient(new System.Drawing.Point(args.X, args.Y)))?.CellData?.Content.ReferringObject as IBrowsable ?? DefaultDropTarget;
            if (dropTarget == null)
            {
                // With no target at all, the drop is refused and nothing is pasted.
                args.Effect = DragDropEffects.None;
                return;
            }

            // Read before the paste, from the effect the framework negotiated. Only copy drops get
            // the reselection below.
            bool copy = args.Effect == DragDropEffects.Copy;
            // The destination utility is disposed when the drop ends, together with its formatter
            // cache.
            using (IClipboardUtility siteUtility = ClipboardUtility.CreateDestinationSiteUtility(this.WorkingContext, args.Data))
            {
                IFormatterCache formatterCache = siteUtility.FormatterCache;

               
                System.Collections.Generic.IEnumerable<SignalsLine> selectedObjects = null;
                // ToArray materializes the lines that exist before the drop. A lazy Cast would
                // also see the lines the paste adds, and then nothing would count as new.
                if(copy)
                    selectedObjects = m_SignalsLines.Cast<SignalsLine>().ToArray();

                IClipboardTarget cp = ServiceProviderHelper.AccessService<IClipboardTarget>(dropTarget);
                if (cp != null)
                {
                    // If the target offers no IClipboardTarget, nothing is pasted. The copy branch
                    // still runs, but it finds no new lines to select.
                    cp.DoDragDrop(dropTarget, null, args, formatterCache, PasteBehaviour.RootObjects, MouseButton.Left, new ViewDescription(this.ViewId));
                }

                if (copy)
                {
                    System.Collections.Generic.IEnumerable<SignalsLine> toSelect = m_SignalsLines.Cast<SignalsLine>();
                    PEList<SignalsLine> tmpSelectList = new PEList<SignalsLine>();
                    foreach (var signal in toSelect)
                    {
                        // A line counts as new if it has a Signal and no line in the snapshot
                        // holds the same Signal, compared with ==. Lines without a Signal are
                        // never selected.
                        if (
                            signal.Signal != null
                            &&
                            selectedObjects.FirstOrDefault(tmp => tmp.Signal == signal.Signal) == null
                        )
                        {
                            tmpSelectList.Add(signal);
                        }
                    }

                    if (tmpSelectList.Any())
                        body.SelectionManager.CreateSelection(new string[] { "SignalSymbol" }, tmpSelectList.ToArray(), true);


                }
            }
        }
    }
}
