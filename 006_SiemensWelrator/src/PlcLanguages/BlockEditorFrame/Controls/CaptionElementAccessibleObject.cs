namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls
{
    using System.Drawing;
    using System.Windows.Forms;
    using Siemens.Automation.UI.Controls;
    using Siemens.Automation.UI.Controls.WindowlessFramework;

    /// <summary>
    /// The CaptionElementAccessibleObject class inherits PaletteHeaderElementChildAccessibleObject.
    /// </summary>
    internal class CaptionElementAccessibleObject : PaletteHeaderElementChildAccessibleObject
    {
        /// <summary>
        /// Reported when the header's caption accessible name is null or empty.
        /// </summary>
        private const string c_DefaultName = "PaletteID";
        private const string c_DefaultDescription = null;
        
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the CaptionElementAccessibleObject class with specified parameters.
        /// </summary>
        /// <param name="paletteHeaderElement">The PaletteHeaderElement instance to be dealt with.</param>
        /// <param name="index">The index of child element of the PaletteHeaderElement instance.</param>
        public CaptionElementAccessibleObject(PaletteHeaderElement paletteHeaderElement, int index)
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
            get
            {
                if (string.IsNullOrEmpty(this.PaletteHeaderElement.CaptionAccessibleName))
                {
                    return CaptionElementAccessibleObject.c_DefaultName;
                }

                return this.PaletteHeaderElement.CaptionAccessibleName;
            }

            // Assignments are ignored; the name always comes from the header.
            set
            {
            }
        }

        /// <summary>
        /// Gets the accessible role of the accessible object.
        /// </summary>
        public override AccessibleRole Role
        {
            get { return AccessibleRole.StaticText; }
        }

        /// <summary>
        /// Gets the bounds of the accessible object.
        /// </summary>
        public override Rectangle Bounds
        {
            get
            {
                // Starts at the header's screen origin. Y adds the offset of slot 2, the caption,
                // and X is then shifted past the parts to its left.
                Point location = this.PaletteHeaderElement.AccessibilityObject.Bounds.Location;
                location.Y += this.PaletteHeaderElement.ItemRectangle[2].Y;
                Rectangle bounds = new Rectangle(location, this.PaletteHeaderElement.CaptionRect.Size);

                int arrowWidth = this.PaletteHeaderElement.ItemRectangle[0].Width;
                if (arrowWidth > 0)
                {
                    // Skips the arrow plus a 10 px gap. For example, with the header at (200,300),
                    // caption slot Y 4, arrow width 12 and status icon width 16, the bounds start
                    // at (238,304) with CaptionRect's size.
                    bounds.X += arrowWidth + 10;
                }

                if (this.PaletteHeaderElement.StatusIcon != null)
                {
                    // Shifted only when a status icon exists; slot 1 holds the icon.
                    bounds.X += this.PaletteHeaderElement.ItemRectangle[1].Width;
                }

                return bounds;
            }
        }

        /// <summary>
        /// Gets the default action of the accessible object.
        /// </summary>
        public override string DefaultAction
        {
            get
            {
                // Checks the header's Selectable, while DoDefaultAction checks the palette
                // element's.
                if (!this.PaletteHeaderElement.Selectable)
                {
                    return base.DefaultAction;
                }

                return "Click";
            }
        }

        /// <summary>
        /// Gets the description of the accessible object.
        /// </summary>
        public override string Description
        {
            get
            {
                // Empty descriptions are reported as null, so no description is announced.
                if (string.IsNullOrEmpty(this.PaletteHeaderElement.CaptionAccessibleDescription))
                {
                    return null;
                }

                return this.PaletteHeaderElement.CaptionAccessibleDescription;
            }
        }

        /// <summary>
        /// Retrieves the accessible child object at the specified screen coordinates.
        /// </summary>
        /// <param name="x">x-coordinate for the hit test.</param>
        /// <param name="y">y-coordinate for the hit test.</param>
        /// <returns>Child object at the specified screen coordinates.</returns>
        public override AccessibleObject HitTest(int x, int y)
        {
            if (!this.Bounds.Contains(x, y))
            {
                return base.HitTest(x, y);
            }

            return this;
        }

        /// <summary>
        /// Gets or sets the value of the accessible object.
        /// </summary>
        public override string Value
        {
            get
            {
                // Value is the visible caption text, while Name is the accessible name.
                return this.PaletteHeaderElement.Caption;
            }

            // Assignments are ignored, so Value is read-only from the accessibility side.
            set
            {
            }
        }

        /// <summary>
        /// Gets the state of the accessible object.
        /// </summary>
        public override AccessibleStates State
        {
            get
            {
                PaletteElement paletteElement = (PaletteElement)this.PaletteHeaderElement.Parent;
                // These four flags are always present, whatever the palette state.
                AccessibleStates states = AccessibleStates.ReadOnly | AccessibleStates.Focusable | AccessibleStates.Selectable | AccessibleStates.MultiSelectable;
                // Focus is taken from the whole header, so focus on any header part marks the
                // caption Focused.
                if (paletteElement.HeaderElement.ContainsFocus)
                {
                    states |= AccessibleStates.Focused;
                }

                if (paletteElement.Selected)
                {
                    states |= AccessibleStates.Selected;
                }

                if (AccessibilityUtility.GetOffScreenStateForUIElement(this.OwnerElement, this.Bounds))
                {
                    states |= AccessibleStates.Offscreen;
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
            PaletteElement paletteElement = (PaletteElement)(this.PaletteHeaderElement.Parent);
            if (paletteElement.Selectable)
            {
                // Only selects, so repeating the action never deselects. Invalidating the caption
                // area gets the new selection repainted.
                paletteElement.Selected = true;
                this.PaletteHeaderElement.Invalidate(this.PaletteHeaderElement.CaptionRect);
            }
        }

        /// <summary>
        /// Gets the amount of child objects contained by the accessible object.
        /// </summary>
        /// <returns>Amount of child objects contained by the accessible object.</returns>
        public override int GetChildCount()
        {
            return 0;
        }
        #endregion
    }
}
