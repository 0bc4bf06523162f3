using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter;
using Siemens.Welrator.Hmi.Utah.Common.Utils;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.Common.Utils.TextsAndFonts;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.Framework;


namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Handles the data in a cell that holds both an icon image 
	/// and a reference host string.
	/// </summary>
	/// <remarks>
	/// Extends the CellPainter-class.
	/// </remarks>
	public class ImageStringCellPainter : CellPainter
	{
		/// <summary>
		/// Constructor to initiate the cell painter-class.
		/// </summary>
		/// <remarks>Set the alignment of the text such that it is centered</remarks>
		public ImageStringCellPainter()
		{
			// Vertically centers the text drawn by the base painter.
			StringFormat.LineAlignment = StringAlignment.Center;
		}

        /// <summary>
		/// Draw an icon before the string.
        /// </summary>
        public override Graphics OnPaint(Object sender, CellPaintEventArgs e)
        {
			try
			{
               // Save the sender as the associated cell.
                if (sender != null)
                {
                    // A sender that is not a Cell leaves AssociatedCell null and draws nothing.
                    AssociatedCell = sender as Cell;
						if (AssociatedCell != null)
						{
                            // Find if the object is a group member and the hosting group is selected.
                            // Implies a color painting and a special background color is applyed.
                            IHmiObject iReferringHmiObject = GetReferringObject();
                            // The background color is set before the base paint so the base draws
                            // with it.
                            SetBackgroundColor(iReferringHmiObject);

						    // Perform the default drawing of the string cell.
						    this.graphics = base.OnPaint(sender, e);

                            #region Draw picture
                            
							// The icon and text are drawn only when the cell refers to an HMI
							// object; otherwise only the base drawing stays.
							if (this.graphics != null && iReferringHmiObject != null)
							{
                                // Create a background memory bitmap upon which the image and graphics
                                // is drawn. This go around is a of avoiding flickering due to the reason
                                // that the System.Drawing.DrawString or DrawImage causes the string or
                                // image to be drawn, then cleared and then redrawn.
                                // If these are drawn on a background bitmap, first the image and then the
                                // the string, and then the final image is rescaled and drawn on the "this.graphics",
                                // this causes not internediate clearing. 
                                // Create a bitmap and add a graphics object to it.
                                Image bmp = new Bitmap(this.UsableRectangle.Width, this.UsableRectangle.Height, this.graphics);

                                Graphics gx = Graphics.FromImage(bmp);

                                string stringToDisplay = String.Empty;
                                Icon referenceHostIcon = null;

                                // Get the string to be displayed and the icon to be presented in the cell.
                                IBaseText iBaseTextObject = iReferringHmiObject as IBaseText;
                                if (iBaseTextObject != null)
                                {
                                    stringToDisplay = iBaseTextObject.ReferenceHost;
                                    referenceHostIcon = iBaseTextObject.ReferenceHostIcon;
                                }
                                else
                                {
                                    // Objects that are not IBaseText show the cell data as text
                                    // and get no icon.
                                    stringToDisplay = ReadCellDataToString();
                                }

                                #region Image drawing

                                int x = 0;

                                // Half the width of "i" in the cell font is the padding on each
                                // side of the icon.
                                SizeF cellContentFontSize = gx.MeasureString("i", Font);
                                int SideDisplacement = (Convert.ToInt32(cellContentFontSize.Width)) / 2;

                                // Draw the bitmap that is attched to the IReferringHmiObject object.
                                if (referenceHostIcon != null)
                                {
                                    // For example, with a 16x16 small icon size and padding of 2,
                                    // the text starts at 16 + 2·2 = 20.
                                    if (referenceHostIcon.Size != SystemInformation.SmallIconSize)
                                    {
                                        // force the icon size to match the value of system information SmallIconSize
                                        // This is done for better quality images, if the source is a XP-icon.  
                                        Icon resizedIcon = new Icon(referenceHostIcon, SystemInformation.SmallIconSize);
                                        // Draw the icon
                                        gx.DrawIcon(resizedIcon, SideDisplacement, 0);

                                        // Make room for the bitmap when drawing the rest of the string in the cell.
                                        x += (resizedIcon.Size.Width + (2 * SideDisplacement));

                                        resizedIcon.Dispose();
                                    }
                                    else // Already the small icon size
                                    {
                                        // Draw the icon
                                        gx.DrawIcon(referenceHostIcon, SideDisplacement, 0);
                                        
                                        // Make room for the bitmap when drawing the rest of the string in the cell.
                                        x += (referenceHostIcon.Size.Width + (2 * SideDisplacement));
                                    }
                                }
                                else
                                {
                                    // ReferenceHostIcon is null and must "make room for eventual images"
                                    x += (SystemInformation.SmallIconSize.Width + (2 * SideDisplacement));
                                }

								#endregion

                                #region Text Drawing

                                // Modify the usable rectangle width to take into account images ( that is removing the 
                                // width of the image from the usable size.). This operation is undone after the text
                                // has been perpared.
                                usableRectangle.Width -= x;

                                stringToDisplay = GetCellString(this.graphics, stringToDisplay);
                                
                                // Restore the cell string width property. 
                                usableRectangle.Width += x;

                                // A clone is used so changing the alignment does not alter the
                                // shared GenericTypographic instance.
                                using (StringFormat userStringFormat = (StringFormat)StringFormat.GenericTypographic.Clone())
                                {
                                    userStringFormat.LineAlignment = StringAlignment.Near;

                                    // This will Perform a DrawString on a supplied RectangleF where the x, y of the RectangleF
                                    // has been positioned in an union of t Alignment & LineAlignment settings.
                                    // This may cause the text to be drawn partially outside of the supplied rectangle.

                                    StockSolidBrush.Color = ForeColor;
                                                                  
                                    // Draws onto the off-screen bitmap; the finished image is
                                    // copied to the cell in one step.
                                    gx.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                                    gx.DrawString(stringToDisplay, Font, StockSolidBrush, new RectangleF((float)x, 0, this.UsableRectangle.Width, this.UsableRectangle.Height), userStringFormat);
                                }
                                #endregion

                                // Draw what going on our canvas to the screen.
                                gx.Dispose();
                                gx = null;

                                // Copy the drawn bitmap to the cell graphics.
                                this.graphics.DrawImage(bmp, 0, 0, new Rectangle(0, 0, this.UsableRectangle.Width, this.UsableRectangle.Height), GraphicsUnit.Pixel);
                                // The graphics and bitmap are freed only on success; if drawing
                                // throws before this point they are left to the finalizer.
                                bmp.Dispose();
                            }

                            #endregion
						}
                }
            }
            catch (SystemException ex)
            {
                // Only SystemException is caught and logged; the graphics returned are whatever
                // was drawn so far.
                TextSnapInDebug.LogException(this, ex);
            }
            return this.graphics;
		}

        /// <summary>
        /// Called from OnPaint to create background line before objects is drawns
        /// </summary>
        /// <param name="iReferringHmiObject">The object referred to by the cell.</param>
        private void SetBackgroundColor(IHmiObject iReferringHmiObject)
        {
            if (iReferringHmiObject != null)
            {
                IGrid grid = AssociatedGrid;
                if (grid != null)
                {
                    // Group coloring applies only when the grid data is TextViewData; otherwise
                    // the back color is unchanged.
                    TextViewData textviewdata = grid.GridData as TextViewData;
                    if (textviewdata != null)
                    {
                        Color color = textviewdata.CheckForGroupLeaderAndGetBackground(iReferringHmiObject);
                        // An empty color means no group color, so the current back color is kept.
                        if (!color.IsEmpty && !color.Equals(this.BackColor))
                        {
                            BackColor = color;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collect the IReferringHmiObject from the cell data.
        /// Help function for simpler code lines above in OnPaint().
        /// </summary>
        /// <returns>The Hmi object referring object or null</returns>
        private IHmiObject GetReferringObject()
        {
            // Called only after AssociatedCell has been checked for null in OnPaint.
            CellDescription cellDescription   = AssociatedCell.CellData;
            if (cellDescription != null)
            {
                ObjectAttribute objectAttribute = cellDescription.Content;
                if (objectAttribute != null)
                {
                    return objectAttribute.ReferringObject as IHmiObject;
                }
            }
            return null;
        }
    }

}
