namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls
{
    using System.Drawing;
    using System.Windows.Forms;
    using Siemens.Automation.Basics;
    using Siemens.Automation.UI.Controls;
    using Siemens.Automation.UI.Controls.WindowlessFramework;

    /// <summary>
    /// The StatusIconElementAccessibleObject Class inherits PaletteHeaderElementChildAccessibleObject.
    /// </summary>
    internal class StatusIconElementAccessibleObject : PaletteHeaderElementChildAccessibleObject
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the StatusIconElementAccessibleObject class with specified parameters.
        /// </summary>
        /// <param name="paletteHeaderElement">The PaletteHeaderElement instance to be dealt with.</param>
        /// <param name="index">The index of child element of the PaletteHeaderElement instance.</param>
        public StatusIconElementAccessibleObject(PaletteHeaderElement paletteHeaderElement, int index)
            : base(paletteHeaderElement, index)
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets bounds of current StatusIconElementAccessibleObject.
        /// </summary>
        public override Rectangle Bounds
        {
            get
            {
                // Slot 1 of ItemRectangle is the status icon.
                Rectangle temp = this.PaletteHeaderElement.ItemRectangle[1];
                temp = this.PaletteHeaderElement.RectangleToScreen(temp);
                // X comes from RectangleToScreen, but Y is rebuilt from the header's accessible
                // top plus the slot offset. For example, header Y 300 and slot Y 3 give 303.
                temp.Y = this.PaletteHeaderElement.ItemRectangle[1].Y + this.PaletteHeaderElement.AccessibilityObject.Bounds.Y;
                return temp;
            }
        }
      
        /// <summary>
        /// Gets the description of the accessible object.
        /// </summary>
        public override string Description
        {
            get
            {
                // Reports the resource id of AccessibleStatusIcon after a "ResId=" prefix. Without
                // an accessible status icon the description is null.
                if (this.PaletteHeaderElement.AccessibleStatusIcon != null)
                {
                    return "ResId="+ this.PaletteHeaderElement.AccessibleStatusIcon.ResourceId;
                }
                else
                {
                    return null;
                }
            }
        }

       /// <summary>
       /// Gets or sets the accessible name of the accessible object.
       /// </summary>
        public override string Name
        {
            get
            {
                // Fixed name. A value passed to the setter is stored on the base object but never
                // returned here.
                return "StatusIcon";
            }

            set
            {
                base.Name = value;
            }
        }

        /// <summary>
        /// Gets the accessible role of the accessible object.
        /// </summary>
        public override AccessibleRole Role
        {
            get { return AccessibleRole.Graphic; }
        }

        /// <summary>
        /// Gets the state of the accessible object.
        /// </summary>
        public override AccessibleStates State
        {
            get
            {
                AccessibleStates states = AccessibleStates.None;
                // Offscreen is the only state this part ever reports.
                if (AccessibilityUtility.GetOffScreenStateForUIElement(this.OwnerElement, this.Bounds))
                {
                    states |= AccessibleStates.Offscreen;
                }

                return states;
            }
        }
        #endregion

        #region Public methods 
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
            if (!this.Bounds.Contains(x, y))
            {
                return base.HitTest(x, y);
            }

            return this;
        }
        #endregion

        #region Properties 
        /// <summary>
        /// Gets the value of the accessible object.
        /// </summary>
        public override string Value 
        {
            get
            {
                // Value is the displayed icon encoded as Base64 at the icon's own width and
                // height. With no icon it is an empty string, not null.
                Icon statusIcon = this.PaletteHeaderElement.StatusIcon;
                if (statusIcon == null)
                {
                    return string.Empty;
                }

                return ImageStreamer.ConvertImageToBase64Stream(statusIcon, statusIcon.Width, statusIcon.Height);
            }
        }
        #endregion
    }
}
