/*
 * Edits a Point in place through two text boxes, one for X and one for Y. The value is not cached
 * between edits: each read of Value parses both boxes again. A change is reported only when the
 * user presses Enter or a box loses focus, and only if the parsed point differs from the last one
 * reported.
 */
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Label = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label;
using TextBox = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.TextBox;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace;
public class PointControl : TemplateUIEditorControl
{
    private Container components;
    private Point point;
    private Label labelY;
    private TextBox textBoxX;
    private Label labelX;
    private TextBox textBoxY;
    /// <summary>
    /// Last value reported; it is null until the first commit, so the first Enter or focus loss
    /// always raises the change event.
    /// </summary>
    private object oldValue;

    public PointControl()
    {
        InitializeComponent();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Puts the x and y labels in a 15-pixel column, with the text boxes to their right and the two
    /// rows 16 pixels apart.
    /// </summary>
    private void InitializeComponent()
    {
        labelY = new Label();
        textBoxX = new TextBox();
        labelX = new Label();
        textBoxY = new TextBox();
        SuspendLayout();
        labelY.Location = new Point(0, 16);
        labelY.Name = "labelY";
        labelY.Size = new Size(15, 16);
        labelY.TabIndex = 1;
        labelY.Text = "y";
        textBoxX.BorderStyle = BorderStyle.None;
        textBoxX.Location = new Point(15, 2);
        textBoxX.Name = "textBoxX";
        textBoxX.Size = new Size(48, 13);
        textBoxX.TabIndex = 2;
        textBoxX.Text = "";
        textBoxX.TextAlign = HorizontalAlignment.Right;
        textBoxX.LostFocus += textBox_LostFocus;
        textBoxX.KeyUp += textBox_KeyUp;
        labelX.Name = "labelX";
        labelX.Size = new Size(15, 16);
        labelX.TabIndex = 0;
        labelX.Text = "x";
        textBoxY.BorderStyle = BorderStyle.None;
        textBoxY.Location = new Point(15, 18);
        textBoxY.Name = "textBoxY";
        textBoxY.Size = new Size(48, 13);
        textBoxY.TabIndex = 3;
        textBoxY.Text = "";
        textBoxY.TextAlign = HorizontalAlignment.Right;
        textBoxY.LostFocus += textBox_LostFocus;
        textBoxY.KeyUp += textBox_KeyUp;
        base.Controls.AddRange(new Control[4] { textBoxY, textBoxX, labelY, labelX });
        base.Name = "PointControl";
        base.Size = new Size(65, 34);
        ResumeLayout(false);
    }

    public object SelectedObject
    {
        // Text that fails to parse becomes 0 and is written back to its box. For example, X "12"
        // and Y "abc" give Point(12, 0), and the Y box then shows "0"; an empty box is handled the
        // same way.
        get
        {
            int result;
            try
            {
                result = Convert.ToInt32(textBoxX.Text);
            }
            catch
            {
                result = 0;
                textBoxX.Text = result.ToString();
            }
            int result2;
            try
            {
                result2 = Convert.ToInt32(textBoxY.Text);
            }
            catch
            {
                result2 = 0;
                textBoxY.Text = result2.ToString();
            }
            point = new Point(result, result2);
            selectedObject = point;
            return point;
        }
        set
        {
            selectedObject = value;
            if (value != null)
            {
                // Any value other than a boxed Point throws here; null just empties both boxes.
                point = (Point)value;
                textBoxX.Text = point.X.ToString();
                textBoxY.Text = point.Y.ToString();
            }
            else
            {
                textBoxX.Text = "";
                textBoxY.Text = "";
            }
        }
    }

    public override object Value
    {
        get => SelectedObject;
        set => SelectedObject = value;
    }

    private void RaiseEvent()
    {
        try
        {
            // Boxed points compare by their coordinates, so committing unchanged text again raises
            // nothing.
            if (!Equals(oldValue, Value))
            {
                RaiseValueChangedEvent(this, new EventArgs());
            }
        }
        catch (SystemException exception)
        {
            ErrorService.AddMessageToLogFile(this, exception);
        }
        // Recorded even when raising the event failed and the failure was logged.
        oldValue = Value;
    }

    private void textBox_KeyUp(object sender, KeyEventArgs e)
    {
        if (e.KeyData == Keys.Return)
        {
            RaiseEvent();
        }
    }

    private void textBox_LostFocus(object sender, EventArgs e)
    {
        RaiseEvent();
    }

    public override PropertyDescriptor PropertyDescriptor
    {
        get => propertyDescriptor;
        set
        {
            propertyDescriptor = value;
            // The autotest info for each box is built from the new descriptor, with the "EDIT_"
            // prefix and an "_X" or "_Y" suffix.
            if (value != null)
            {
                if (textBoxX != null)
                {
                    textBoxX.SetAutotestInfo(CreateAutotestInfo("EDIT_", "_X"));
                }
                if (textBoxY != null)
                {
                    textBoxY.SetAutotestInfo(CreateAutotestInfo("EDIT_", "_Y"));
                }
            }
        }
    }
}
