namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls
{
    using System.Drawing;
    using System.Windows.Forms;
    using Siemens.Automation.UI.Controls;
    using Siemens.Automation.UI.Controls.WindowlessFramework;

    /// <summary>
    /// The ArrowElementAccessibleObject class inherits PaletteHeaderElementChildAccessibleObject.
    /// </summary>
    internal class ArrowElementAccessibleObject : PaletteHeaderElementChildAccessibleObject
    {
        /// <summary>
        /// Set by MouseDown and cleared by MouseUp on the parent palette element. Those handlers
        /// are attached on the first read of State, so presses before that read are not seen.
        /// </summary>
        private bool m_DropDownArrowPressed;

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the ArrowElementAccessibleObject class with specified parameters.
        /// </summary>
        /// <param name="paletteHeaderElement">The PaletteHeaderElement instance to be dealt with.</param>
        /// <param name="index">The index of child element of the PaletteHeaderElement instance.</param>
        public ArrowElementAccessibleObject(PaletteHeaderElement paletteHeaderElement, int index)
            : base(paletteHeaderElement, index)
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the accessible name of the accessible object.
        /// </summary>
        public override string Name
        {
            // Always the fixed name, whatever the caption is or whatever value is assigned through
            // the setter.
            get
            {
                return "DropDownArrow";
            }

            set
            {
                // Stored on the base object only; the getter above never reads it back.
                base.Name = value;
            }
        }

        /// <summary>
        /// Gets the accessible role of the accessible object.
        /// </summary>
        public override AccessibleRole Role
        {
            get { return AccessibleRole.PushButton; }
        }

        /// <summary>
        /// Gets the default action of the accessible object.
        /// </summary>
        public override string DefaultAction
        {
            get
            {
                // A soft cast, so a parent that is not a PaletteElement yields an empty action
                // instead of an exception.
                PaletteElement paletteElement = this.PaletteHeaderElement.Parent as PaletteElement;

                if (paletteElement != null && paletteElement.Enabled)
                {
                    // Names the toggle DoDefaultAction performs: an expanded palette reports
                    // "Collapse" and a collapsed one reports "Expand".
                    if (!paletteElement.Collapsed)
                    {
                        return "Collapse";
                    }
                    else
                    {
                        return "Expand";
                    }
                }

                return string.Empty;
            }
        }

       /// <summary>
       /// Gets the description of the accessible object.
       /// </summary>
        public override string Description
        {
            get
            {
                return null;
            }
        }

       /// <summary>
       /// Gets the bounds of the accessible object.
       /// </summary>
        public override Rectangle Bounds
        {
            get
            {
                // Slot 0 of ItemRectangle is the arrow. It is local to the header, so it must be
                // mapped to screen coordinates.
                Rectangle temp = this.PaletteHeaderElement.ItemRectangle[0];
                temp = this.PaletteHeaderElement.RectangleToScreen(temp);
                // Grows the area by 4 px on every side. For example, a 10x10 arrow at screen
                // (100,50) becomes 18x18 at (96,46). This also widens the HitTest and hot-tracking
                // area.
                temp.Inflate(4, 4);
                return temp;
            }
        }
        
        /// <summary>
        /// Gets the state of the accessible object.
        /// </summary>
        public override AccessibleStates State
        {
            get
            {
                // Hard cast, so the parent must be a PaletteElement.
                PaletteElement paletteElement = (PaletteElement)this.PaletteHeaderElement.Parent;
                AccessibleStates states = AccessibleStates.None;
                Point point = Cursor.Position;

                // Removing before adding keeps exactly one handler per event, however often State
                // is read.
                paletteElement.MouseDown -= new MouseEventHandler(this.PaletteElementMouseDown);
                paletteElement.MouseDown += new MouseEventHandler(this.PaletteElementMouseDown);
                if (this.m_DropDownArrowPressed)
                {
                    states |= AccessibleStates.Pressed;
                }

                paletteElement.MouseUp -= new MouseEventHandler(this.PaletteElementMouseUp);
                paletteElement.MouseUp += new MouseEventHandler(this.PaletteElementMouseUp);

                // Offscreen and HotTracked exclude each other. Hot tracking needs the cursor
                // inside the inflated bounds and a header that is neither Invisible nor
                // Unavailable.
                if (AccessibilityUtility.GetOffScreenStateForUIElement(this.OwnerElement, this.Bounds))
                {
                    states |= AccessibleStates.Offscreen;
                }
                else if (this.Bounds.Contains(point) &&
                    (this.PaletteHeaderElement.AccessibilityObject.State & AccessibleStates.Invisible) != AccessibleStates.Invisible &&
                    (this.PaletteHeaderElement.AccessibilityObject.State & AccessibleStates.Unavailable) != AccessibleStates.Unavailable)
                {
                    states |= AccessibleStates.HotTracked;
                }

                if (!this.PaletteHeaderElement.Visible)
                {
                    states |= AccessibleStates.Invisible;
                }

                return states;
            }
        }

        #endregion

        #region Public methods 
        /// <summary>
        /// Performs the default action associated with this accessible object.
        /// </summary>
        public override void DoDefaultAction() 
        {
            // Requires a PaletteElement parent. A disabled palette ignores the action.
            PaletteElement paletteElement = (PaletteElement)this.PaletteHeaderElement.Parent;
            if (paletteElement.Enabled)
            {
                paletteElement.Collapsed = !paletteElement.Collapsed;
            }
        }

        /// <summary>
        /// Gets the amount of child objects contained by the accessible object.
        /// </summary>
        /// <returns> Amount of child objects contained by the accessible object.</returns>
        public override int GetChildCount()
        {
            return 0;
        }

        /// <summary>
        /// Retrieves the accessible child object at the specified screen coordinates.
        /// </summary>
        /// <param name="x">x-coordinate for the hit test.</param>
        /// <param name="y">y-coordinate for the hit test.</param>
        /// <returns>Child object at the specified screen coordinates.</returns>
        public override AccessibleObject HitTest(int x, int y)
        {
            // x and y are screen coordinates, the same space as Bounds.
            if (!this.Bounds.Contains(x, y))
            {
                return base.HitTest(x, y);
            }

            return this;
        }
        #endregion

        #region Private methods 
        /// <summary>
        /// Return the DropDownArrow button to pressed state while clicking in palette.
        /// </summary>
        /// <param name="sender">The current object that raises the event.</param>
        /// <param name="e">The MouseEventArgs instance containing the event data.</param>
        private void PaletteElementMouseDown(object sender, MouseEventArgs e)
        {
            this.m_DropDownArrowPressed = true;
        }

        /// <summary>
        /// Return the DropDownArrow button from pressed state to released state while clicking in palette.
        /// </summary>
        /// <param name="sender">The current object that raises the event.</param>
        /// <param name="e">The MouseEventArgs instance containing the event data.</param>
        private void PaletteElementMouseUp(object sender, MouseEventArgs e)
        {
            this.m_DropDownArrowPressed = false;
        }
        #endregion
    }
}
