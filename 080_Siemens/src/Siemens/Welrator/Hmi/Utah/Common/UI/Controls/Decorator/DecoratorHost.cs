using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Decorator
{
	/// <summary>
	/// Summary description for DecoratorHost.
	/// </summary>
	public class DecoratorHost
    {
        #region member
        /// <summary>
        /// collection to contain all controls which require decorations
        /// </summary>
        private ArrayList decoratedControls = null;
        #endregion

        #region outsider interface
        /// <summary>
        /// remove all controls decorated by decorator
        /// </summary>
        public void Clear()
        {
            if (decoratedControls != null)
            {
                decoratedControls.Clear();
            }
        }

        /// <summary>
        /// adding a control which requires a outside decoration
        /// </summary>
        /// <param name="ctrl">control which requires a decoration</param>
        public void Add(Control ctrl)
        {
            // Only controls that implement IDecorator and ask for an outside border are kept;
            // other controls are ignored without error.
            IDecorator decCtrl = ctrl as IDecorator;
            if (decCtrl != null && decCtrl.DecorationType == DecoratorType.Outside)
            {
                if (decoratedControls == null)
                {
                    // The list is created on first use, so Clear, Remove and Paint must all cope
                    // with it still being null.
                    decoratedControls = new ArrayList(5);   // only for 5 panels and a little space for more
                }

                // all operations with this collection are not synchronized due to only 
                // writing operation is at Add time -> all other operations (Remove and Paint) are in OwnerDraw state of Paint() event only;
                decoratedControls.Add(decCtrl);
            }
        }

        /// <summary>
        /// remove a control from list
        /// </summary>
        /// <param name="ctrl"></param>
        public void Remove(Control ctrl)
        {
            if (decoratedControls != null && 0 < decoratedControls.Count)
            {
                IDecorator decCtrl = ctrl as IDecorator;
                // Controls are matched by reference; if a control was added twice, one call
                // removes only one entry.
                if (decCtrl != null && decoratedControls.Contains(decCtrl))
                {
                    decoratedControls.Remove(decCtrl);
                }
            }
        }

        /// <summary>
        /// drawing all outside borders for controls containing Utah's specialties
        /// and implementing IDecorator interface with outside borders
        /// </summary>
        /// <param name="pe">part of the paint method; comes from control which uses decorations</param>
        public void Paint(PaintEventArgs pe)
        {
            if (decoratedControls != null && 0 < decoratedControls.Count)
            {
                IDecorator ic = null;
                for (int i = 0; i < decoratedControls.Count; i++)
                {
                    ic = (IDecorator) decoratedControls[i];
                    // Decoration type and visibility are checked again at paint time because both
                    // can change after Add; custom styles are left to the control to draw.
                    if ((ic.DecorationType == DecoratorType.Outside) && ic.Visible
                        && ic.DecorationStyle != DecoratorStyle.Custom)
                    {
                        // The border is drawn from the control's location, so the Graphics passed
                        // in must belong to the control's parent.
                        DecoratorPaint.PaintOuterDecorator(
                            pe.Graphics, ic.DecorationStyle, ((Control)decoratedControls[i]).Location,
                            ((Control)decoratedControls[i]).Size);
                    }
                }
            }
        }

		#endregion
	}

}
