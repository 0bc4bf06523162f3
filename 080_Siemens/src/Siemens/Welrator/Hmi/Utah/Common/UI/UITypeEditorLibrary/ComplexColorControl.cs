/*
 * Shows a ComplexColor in a bordered panel. Setting the ComplexColor property either paints a
 * solid back color or renders a gradient bitmap over a checkerboard and installs it as the
 * background image. The gradient is drawn once, at the panel's size when the property is set, so a
 * later resize does not redraw it.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevExpress.Utils.Extensions;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;

/// <summary>
/// Complex color control.
/// </summary>
public class ComplexColorControl : Panel
{
    private IContainer components;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        components = new Container();
        BorderStyle = BorderStyle.FixedSingle;
    }


    [Category("Appearance"), Description("Indicate a complex color which displayed in panel.")]
    public ComplexColor ComplexColor
    {
        get => this.complexColor;
        set
        {
            this.complexColor = value;
            // The old image is kept so it can be disposed only after the new one is in place, so
            // the panel never holds a disposed image.
            Image previousImage = this.BackgroundImage;
            if (this.complexColor.IsSimpleColor)
            {
                this.BackColor = this.complexColor.SimpleColor.ColorValue;
                this.BackgroundImage = null;
            }
            else
            {
                this.BackgroundImage = this.DrawGradientImage();
                // Color.Empty makes the control fall back to its default back color, so only the
                // bitmap shows.
                this.BackColor = Color.Empty;
            }
            // Each bitmap is created by DrawGradientImage and belongs to this control, so
            // disposing the replaced one avoids leaking GDI handles on repeated sets.
            previousImage?.Dispose();
        }
    }

    private ComplexColor complexColor;

    public ComplexColorControl()
    {
        this.InitializeComponent();
    }

    private Bitmap DrawGradientImage()
    {
        ColorBlend colorBlend = this.complexColor.GradientColor.ToColorBlend();
        LinearGradientMode mode = this.complexColor.GradientColor.GradientOrientation == GradientOrientation.Horizontal ? LinearGradientMode.Horizontal : LinearGradientMode.Vertical;
        // The bitmap matches the panel's current Size. A zero width or height makes the Bitmap
        // constructor throw.
        var image = new Bitmap(this.Size.Width, this.Size.Height);

        Rectangle rect = this.Size.CreateRect();
        using (Graphics graphics = Graphics.FromImage(image))
        {
            // The light gray checkerboard goes down first so that partly transparent gradient
            // stops show visibly against it.
            using (HatchBrush transparentBackground = new HatchBrush(HatchStyle.SmallCheckerBoard, Color.Transparent, Color.LightGray))
            {
                graphics.FillRectangle(transparentBackground, rect);
            }

            // The first and last blend colors only seed the brush, and InterpolationColors then
            // supplies the full stop list. An empty Colors array throws at the indexing here.
            using (LinearGradientBrush brush = new LinearGradientBrush(rect, colorBlend.Colors[0], colorBlend.Colors[colorBlend.Colors.Length - 1], mode)
            {
                InterpolationColors = colorBlend
            })
            {
                graphics.FillRectangle(brush, rect);
            }
        }
        return image;
    }
}
