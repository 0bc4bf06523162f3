/*
 * Exposes one half of an up/down button pair to accessibility clients as a push button. Bounds
 * takes the owning UpDownButtons control's bounds, keeps the upper half for the up button or moves
 * to the lower half for the down button, and converts the result to screen coordinates through the
 * owner's parent. Parent returns the buttons' accessible object given to the constructor.
 */
using System.Drawing;
using System.Windows.Forms;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
	///  Creates an AccessibleObject for a UpDownBase control.
	public class DirectionButtonAccessibleObject : AccessibleObject
    {
        UpDownButtonsAccessibleObject parent;
        bool up;

		public DirectionButtonAccessibleObject(UpDownButtonsAccessibleObject parent, bool up)
		{
            this.parent = parent;
            this.up = up;
		}

		public override Rectangle Bounds
		{
			get
            {
                Rectangle r = ((UpDownButtons)this.parent.Owner).Bounds;
                // adjust to our height
                r.Height /= 2;
                // With owner bounds Y=40 and Height=20, the up button covers Y 40 to 50 and the
                // down button covers Y 50 to 60.
                if (!up)
                {
                    r.Y += r.Height;
                }
                // convert to screen
                return ((UpDownButtons)this.parent.Owner).Parent.RectangleToScreen(r);

            }
		}

		public override string Name
		{
			get
            {
                if (up)
                {
                    return ("UpDownBaseUpButtonAccName");
                }
                else
                {
                    return ("UpDownBaseDownButtonAccName");
                }
            }
			set
			{
			}
		}

		public override AccessibleObject Parent
		{
			get
			{
                return parent;
			}
		}


		public override AccessibleRole Role
		{
			get
			{
				return AccessibleRole.PushButton;
			}
		}

    }
}
