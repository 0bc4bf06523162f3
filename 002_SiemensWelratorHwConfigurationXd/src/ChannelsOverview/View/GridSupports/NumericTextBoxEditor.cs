using System.Windows.Forms;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;
using static Siemens.Automation.UI.Controls.Grid.Grid;
using TextBox = Siemens.Automation.UI.Controls.TextBox;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.View.GridSupports
{
    /// <summary>
    /// TextBox editor control class for grid cells( the cells which allow only numericdata's)
    /// </summary>
    public class NumericTextBoxEditor : StringCellEditor
    {
        /// <summary>
        /// Reference to the text box
        /// </summary>
        private TextBox textBox;

        /// <summary>
        /// Store the KeyPress and KeyUp event handler
        /// </summary>
        InitializationEventArgs m_InitializationArgs;

        /// <summary>
        /// Create the textbox
        /// </summary>
        /// <returns>the text box as the control to attach</returns>
        protected override Control CreateEditorControl()
        {
            // The cast throws InvalidCastException if the base editor ever returns a control of
            // another type.
            this.textBox = (TextBox)base.CreateEditorControl();
            return textBox;
        }

        /// <summary>
        /// Initialize the input control.
        /// </summary>
        /// <param name="initializationArgs">define the strategy of how to initalize control</param>
        /// <param name="context">context data about the cell to be edited</param>
        /// <returns>true if the initialization of the control is successful</returns>
        protected override bool InitializeEditorControl(InitializationEventArgs initializationArgs, IContext context)
        {
            // Returns false when no arguments were given or the text box is missing or disposed.
            // No handlers are attached then.
            bool success = false;
            //Store the Keypress and KeyDown event in local event
            m_InitializationArgs = initializationArgs;

            if (m_InitializationArgs != null && this.textBox != null && !this.textBox.IsDisposed)
            {
                // The grid's key handlers are attached so they receive key presses while editing.
                // DisposeAttachedSubControls removes them again.
                this.textBox.KeyPress += m_InitializationArgs.KeyPressHandler;
                this.textBox.KeyDown += m_InitializationArgs.KeyHandler;
                ICellContextData cellContextData = context as ICellContextData;

                // Without cell context the text box keeps its previous position and style, but the
                // method still reports success.
                if (cellContextData != null)
                {
                    textBox.EditorEnabled = true;
                    // Value validation is off. Input is limited only by number-only mode and the
                    // decimal range set below.
                    textBox.ShouldValidateValue = false;
                    this.textBox.Location = new System.Drawing.Point(cellContextData.UsableRectangle.X, cellContextData.UsableRectangle.Y);
                    this.textBox.Size = new System.Drawing.Size(cellContextData.UsableRectangle.Width, cellContextData.UsableRectangle.Height);
                    //Allow the full decimal range
                    this.textBox.Maximum = decimal.MaxValue;
                    this.textBox.Minimum = decimal.MinValue;
                    this.textBox.InputMode = InputMode.NumberOnly;
                    this.textBox.BackColor = cellContextData.BackColor;
                    this.textBox.ForeColor = cellContextData.ForeColor;
                    this.textBox.Font = cellContextData.Font;
                    //If numericOnly then the character '.' is not allowed
                    this.textBox.NumericOnly = true;
                }

                success = true;
            }

            return success;
        }

        /// <summary>
        /// EditorControl is required to assign to the Grid's body if editor control
        /// need to be moved.
        /// </summary>
        /// <returns>Editor control</returns>
        protected override Control GetEditorControl()
        {
            // Null once the text box is disposed, so callers must handle a missing editor control.
            if (this.textBox != null && !this.textBox.IsDisposed)
            {
                return textBox;
            }

            return null;
        }

        /// <summary>
        /// Get the edited value
        /// </summary>
        /// <returns>the edited value</returns>
        protected override object GetEditedValue()
        {
            object result = null;

            if (this.textBox != null && !this.textBox.IsDisposed)
            {
                // Returns the raw text, not a parsed number. Conversion is left to the consumer.
                result = this.textBox.Text;
            }

            return result;
        }

        protected override bool DisposeAttachedSubControls()
        {
            // If initialization never ran, the handlers are null and removing them has no effect.
            this.textBox.KeyPress -= m_InitializationArgs?.KeyPressHandler;
            this.textBox.KeyDown -= m_InitializationArgs?.KeyHandler;
            return true;
        }
    }
}
