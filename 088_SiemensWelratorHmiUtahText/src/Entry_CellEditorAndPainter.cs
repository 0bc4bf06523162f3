/*
 * Supplies two grid plugins for entry cells: an editor that switches to read-only whenever editing
 * starts, and a painter that draws an image thumbnail in the EntryHandle column after the default
 * painting. The painter reads an object handle from the cell, resolves it to an IHmiImage through
 * the stored context, and uses the device's runtime thumbnail when the row's object has a device,
 * otherwise the image itself.
 */
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Plugins.UtahDependencies;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

using System.Drawing;

namespace Siemens.Welrator.Hmi.Utah.Text{
    /// <summary>
    /// Read-only cell editor for entry cells.
    /// </summary>
    public class EntryCellEditor : UITypeCellEditor {
        /// <summary>
        /// Creates the editor for the given context.
        /// </summary>
        public EntryCellEditor(IContext context): base(context) {
        }
        
        /// <summary>
        /// Switches the cell to read-only mode before editing.
        /// </summary>
        protected override void DoEdit(object sender, CellEditEventArgs e) {
            // Set before calling the base so the base edit already runs in read-only mode.
            EditMode = EditModes.ReadOnly;
            base.DoEdit(sender, e);
        }
    }
    
    /// <summary>
    /// Cell painter that draws a thumbnail of the referenced image in entry cells.
    /// </summary>
    public class EntryCellPainter : UITypeCellPainter {
        private IContext context;
        
        /// <summary>
        /// Creates the painter for the given context.
        /// </summary>
        public EntryCellPainter(IContext context): base(context) {
            // Kept to resolve entry handles into objects while painting.
            this.context = context;
        }
        
        /// <summary>
        /// Paints the cell and, for the entry handle column, the image thumbnail.
        /// </summary>
        public override Graphics OnPaint(object sender, CellPaintEventArgs e) {
            // The base paints first, so the thumbnail is drawn on top of the default cell content.
            Graphics gfx = base.OnPaint(sender, e);
            if(AssociatedCell.AssociatedColumn.Identifier == "EntryHandle") {
                HmiObjectHandle entryHandle = HmiObjectHandle.Empty;
                
                try {
                    CellDescription cellDescription = AssociatedCell.CellData;
                    if(cellDescription != null) {
                        // If reading fails, the error is reported and the handle stays Empty, so
                        // no thumbnail is drawn.
                        entryHandle = (HmiObjectHandle)cellDescription.Content.ReadAttribute();
                    }
                }
                catch(System.Exception exception) {
                    ErrorService.AddMessage(this, OutputChannels.UserDefined1, exception);
                }
                
                if(entryHandle != HmiObjectHandle.Empty) {
                    IHmiImage hmiImage = entryHandle.GetHmiObject(context) as IHmiImage;
                    if(hmiImage != null) {
                        IHmiObject hmiObject = AssociatedCell.AssociatedRow.Identifier as IHmiObject;
                        if(hmiObject == null) {
                            // When the row identifier is not an IHmiObject, the grid's view data
                            // converts it; if that is unavailable, hmiObject stays null and the
                            // raw image is used.
                            HmiObjectViewData hmiObjectViewData = AssociatedGrid.GridData as HmiObjectViewData;
                            if(hmiObjectViewData != null) {
                                hmiObject = hmiObjectViewData.ConvertToIHmiObject(AssociatedCell.AssociatedRow.Identifier);
                            }
                        }
                        
                        Image image = null;
                        if(hmiObject != null && hmiObject.Device != null) {
                            // The requested size leaves a 16-pixel strip on the right of the cell.
                            image = hmiImage.GetThumbRuntimeImage(hmiObject.Device, new Size(e.CellRectangle.Width - 16, e.CellRectangle.Height));
                        }
                        else {
                            image = hmiImage.Image;
                        }
                        
                        if(image != null) {
                            // For example, a 116x20 cell gives a 100x20 bound; with a
                            // 12-pixel-high result, y = (20 - 12) / 2 = 4, and x places the
                            // image's right edge 16 pixels from the cell's right edge, measured
                            // from the cell rectangle's origin.
                            Size imageSize = Siemens.Welrator.Hmi.Utah.Text.Utils.GetThumbnailSize(image.Size, new Size(e.CellRectangle.Width - 16, e.CellRectangle.Height));
                            Rectangle imageRectangle = new Rectangle(e.CellRectangle.Width - imageSize.Width - 16, (e.CellRectangle.Height - imageSize.Height)/2, imageSize.Width, imageSize.Height);
                            gfx.DrawImage(image, imageRectangle);
                        }
                    }
                }
            }
            
            return gfx;
        }
    }
}
