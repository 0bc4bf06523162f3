using System;
using System.Drawing;
using System.Windows.Forms;
//////////////////////////////////////////////////////////////////
// User defined Namespace Imports
using Siemens.Welrator.Hmi.Utah.Framework.Resources;
using DevExpress.XtraEditors.Repository;
//////////////////////////////////////////////////////////////////
namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
    /// <summary>
    /// An up-down control whose border style is always reported as a single fixed line.
    /// </summary>
    public class NumericUpDownX : RepositoryItemSpinEdit
    {
        /// <summary>
        /// The editor resource used by the control.
        /// </summary>
        private IButtonEditorResource editorResource;

        /// <summary>
        /// This field indicates the size of the control.
        /// </summary>
        private Size size = Size.Empty;

        /// <summary>
        /// Indicates the numbers of decimal places of the value to be displayed.
        /// </summary>
        private int decimalPlaces = 2;

        /// <summary>
        /// Default Constructor.
        /// </summary>
        public NumericUpDownX()
        {
        }

        /// <summary>
        /// Gets or sets the editor resource of the control.
        /// </summary>
        public IButtonEditorResource EditorResource
        {
            get { return editorResource; }
            set
            {
                // The reference is replaced only when it differs, so assigning the same instance
                // again leaves the field untouched. Null is accepted and clears the resource.
                if (value != editorResource)
                {
                    editorResource = value;
                }
            }
        }

        /// <summary>
        /// Gets or Sets the Border style of the Up/Down control. 
        /// </summary>
        public BorderStyle BorderStyle
        {
            // No matter what border style this control actually uses, we always return FixedSingle.
            get { return BorderStyle.FixedSingle; }
            // Assignments are discarded, so the getter always reports FixedSingle whatever a
            // caller or designer sets.
            set { }
        }

        /// <summary>
        /// Gets or Sets the maximum value of the Up/Down control.
        /// </summary>
        public Decimal Maximum
        {
            // Maximum, Minimum and Increment keep no state of their own; they read and write the
            // spin editor's Properties, so a change through either path is seen by both.
            get { return Properties.MaxValue; }
            set { Properties.MaxValue = value; }
        }

        /// <summary>
        /// Gets or Sets the minimum value of the Up/Down control.
        /// </summary>
        public Decimal Minimum
        {
            get { return Properties.MinValue; }
            // Nothing here keeps Minimum at or below Maximum; the order of assignment is left to
            // the caller and to the editor's own handling.
            set { Properties.MinValue = value; }
        }

        /// <summary>
        /// Gets or Sets the value to increment the Up/Down control.
        /// </summary>
        public Decimal Increment
        {
            get { return Properties.Increment; }
            set { Properties.Increment = value; }
        }

        /// <summary>
        /// Gets or sets the size of the control.
        /// </summary>
        public Size Size
        {
            get { return size; }
            set
            {
                // Stored only in this field; the default is Size.Empty until a caller assigns one.
                size = value;
            }
        }

        /// <summary>
        /// Gets or Sets the number of decimal places to display in the spin box. 
        /// If no value has been assigned, the default is 2. To display no decimal places, set this property to 0.
        /// </summary>
        public int DecimalPlaces
        {
            get { return decimalPlaces; }
            // Stored in this field and applied to the display and edit formats of the editor's
            // Properties. No range check is made, so a negative value is accepted as given.
            set
            {
                decimalPlaces = value;
                Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
                Properties.DisplayFormat.FormatString = "F" + value;
                Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
                Properties.EditFormat.FormatString = "F" + value;
            }
        }
    }
}
