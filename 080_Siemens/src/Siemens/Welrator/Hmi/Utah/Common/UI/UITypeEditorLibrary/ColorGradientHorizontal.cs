/*
 * Lets the user edit a multi-stop horizontal gradient: the lower picture shows the gradient over a
 * checkerboard and the upper strip shows one marker per color stop. A stop's pixel x is position *
 * picGradient.Width + emptySpaceItem1.Width, the 12 px left spacer. Left mouse down either selects
 * the stop within 12 px of the click or inserts a new stop with the interpolated color. Dragging
 * moves that stop, mouse up re-sorts the parallel Positions and SimpleColors arrays, and Delete
 * removes the active stop. Changes go through OnGradientColorChanged, which raises
 * GradientColorChanged and redraws both images.
 */
using DevExpress.Data.Extensions;
using DevExpress.Utils.Extensions;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    /// <summary>
    /// A user control for selecting a gradient color.
    /// </summary>
    public partial class ColorGradientHorizontal : UserControl
    {
        /// <summary>
        /// True only while a stop hit by TrackPosition is being dragged; MouseUp clears it.
        /// </summary>
        private bool isSelected = false;
        /// <summary>
        /// Index into the parallel Positions and SimpleColors arrays, or -1 when no stop is active.
        /// </summary>
        private int activeColorIndex;
        /// <summary>
        /// Blue overlay built once in the constructor and drawn over the active marker in
        /// picIndicator_Paint.
        /// </summary>
        private Bitmap selectedBitmap;
        private Point[] indicatorPoints;
        private Base.GradientColor gradientColor;
        private Base.SimpleColor activeSimpleColor;


        /// <summary>
        /// Gets the active color index.
        /// </summary>
        public int ActiveColorIndex
        {
            get { return activeColorIndex; }
        }

        #region Public Properties

        /// <summary>
        /// Gets or sets a Siemens.Welrator.Hmi.Utah.Common.Base.GradientColor used for filling an object.
        /// </summary>
        [Description("Defines list of colors and positions used for interpolating color blending in a multicolor gradient.")]
        [Category("Appearance")]
        public Siemens.Welrator.Hmi.Utah.Common.Base.GradientColor GradientColor
        {
            get { return gradientColor; }
            set
            {
                // Null is stored but raises no event and redraws nothing; any other value raises
                // the event and redraws even when it equals the current one.
                SetField(ref gradientColor, value);
                if (gradientColor == null) { return; }
                OnGradientColorChanged();
            }
        }

        /// <summary>
        /// Gets or sets a Siemens.Welrator.Hmi.Utah.Common.Base.SimpleColor.
        /// </summary>
        [Description("Color of user is currently active in.")]
        [Category("Appearance")]
        public Base.SimpleColor ActiveSimpleColor
        {
            get { return activeSimpleColor; }
            set
            {
                // With an active stop the value is also written into that slot, and the change is
                // raised. An index past the end is first clamped, e.g. index 5 with 3 stops
                // becomes 2. With no active stop only the field changes.
                SetField(ref activeSimpleColor, value);

                if (activeColorIndex > -1)
                {
                    if (activeColorIndex >= gradientColor.SimpleColors.Length)
                    {
                        activeColorIndex = gradientColor.SimpleColors.Length - 1;
                    }
                    gradientColor.SimpleColors[activeColorIndex] = activeSimpleColor;
                    OnGradientColorChanged();
                }
            }
        }

        /// <summary>
        /// AddColor refuses to insert once Positions.Length reaches this value.
        /// </summary>
        [Category("Behavior")]
        [Description("The maximum color stop value.")]
        [DefaultValue(8)]
        public int MaximumColorStop { get; set; } = 8;

        /// <summary>
        /// Passed to SetGraphicsQuantity on every Graphics this control draws with.
        /// </summary>
        [Category("Appearance")]
        [Description("The graphics quantity type.")]
        public GraphicsQuantityType GraphicsQuantityType { get; set; } = GraphicsQuantityType.High;

        #endregion Public Properties

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorGradientHorizontal"/> class.
        /// </summary>
        public ColorGradientHorizontal()
        {
            // Double buffering avoids flicker while markers are redrawn on every drag step.
            SetStyle(ControlStyles.UserPaint | ControlStyles.DoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.SupportsTransparentBackColor, true);
            InitializeComponent();
            // The gradient is assigned to the field directly, so nothing is drawn until
            // PaintControl runs or GradientColor is set.
            InitializeGradientColor();
            // indicatorPoints must exist before InitializeBitmap, which draws that outline.
            InitializeIndicatorPoints();
            InitializeBitmap();
            activeColorIndex = -1;
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Builds a new bitmap the size of picGradient: checkerboard first so transparent colors
        /// show through, then the blended gradient, then a black frame.
        /// </summary>
        private void DrawGradientBar()
        {
            Size size = picGradient.Size;
            Bitmap bitmap = new Bitmap(size.Width, size.Height);

            ColorBlend colorBlend = gradientColor.ToColorBlend();

            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.SetGraphicsQuantity(GraphicsQuantityType);
                using (HatchBrush hatchBrush = new HatchBrush(HatchStyle.LargeCheckerBoard, Color.LightGray, Color.Gray))
                {
                    graphics.FillRectangle(hatchBrush, 0, 0, picGradient.Width, picGradient.Height);
                }

                Rectangle rect = picGradient.ClientRectangle;

                // The two end colors are required by the constructor, but InterpolationColors then
                // replaces them with every stop.
                using (LinearGradientBrush linearGradientBrush = new LinearGradientBrush(
                    rect, colorBlend.Colors[0], colorBlend.Colors[colorBlend.Colors.Length - 1], LinearGradientMode.Horizontal))
                {
                    linearGradientBrush.InterpolationColors = colorBlend;
                    graphics.FillRectangle(linearGradientBrush, rect);
                }
                using (Pen pen = new Pen(Color.Black, 1f))
                {
                    graphics.DrawRectangle(pen, rect);
                }
            }
            // The old image is disposed only after the new one is assigned, so the picture never
            // holds a disposed image.
            Image previousImage = picGradient.BackgroundImage;
            picGradient.BackgroundImage = bitmap;
            previousImage?.Dispose();
        }

        /// <summary>
        /// Redraws the marker strip with one marker bitmap per stop.
        /// </summary>
        private void DrawIndicator()
        {
            if (picIndicator == null) { return; }
            if (gradientColor == null) { return; }
            Bitmap bitmap = new Bitmap(picIndicator.Width, picIndicator.Height);

            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.SetGraphicsQuantity(GraphicsQuantityType);
                // Stops are drawn from last to first, so where markers overlap the lower-index
                // stop ends up on top.
                for (int i = gradientColor.Positions.Length - 1; i >= 0; i--)
                {
                    // Subtracting 12 puts the marker tip at its x of 12 on the stop's pixel. E.g.
                    // position 0.5 with a width of 238 gives 119 + 12 - 12 = 119, so the tip lands
                    // at 131.
                    Point point = new Point((int)(gradientColor.Positions[i] * this.picGradient.Width + this.emptySpaceItem1.Width - 12f), 0);

                    Color colorValue = gradientColor.SimpleColors[i].ColorValue;

                    using (Bitmap bitmapIndicator = CreateIndicatorBitmap(Color.Gray, colorValue))
                    {
                        graphics.DrawImage(bitmapIndicator, point);
                    }
                }
            }

            Image previousIndicatorImage = picIndicator.BackgroundImage;
            picIndicator.BackgroundImage = bitmap;
            previousIndicatorImage?.Dispose();
        }

        /// <summary>
        /// The 24x30 bitmap matches the bounds of indicatorPoints; the fill uses the border color
        /// at alpha 100 so the marker beneath stays visible.
        /// </summary>
        private Bitmap CreateIndicatorSelectedBitmap(Color borderColor)
        {
            Bitmap bitmap = new Bitmap(24, 30);

            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.SetGraphicsQuantity(GraphicsQuantityType);
                using (Pen pen = new Pen(borderColor, 1f))
                {
                    g.DrawPolygon(pen, indicatorPoints);
                }
                using (SolidBrush solidBrush = new SolidBrush(Color.FromArgb(100, borderColor)))
                {
                    g.FillPolygon(solidBrush, indicatorPoints);
                }
            }
            return bitmap;
        }

        /// <summary>
        /// Draws a marker whose 16x16 swatch at (4,4) has two halves. The left half shows the color
        /// fully opaque; the right half shows it with its real alpha over a checkerboard.
        /// </summary>
        private Bitmap CreateIndicatorBitmap(Color borderColor, Color backColor)
        {
            Bitmap bitmap = new Bitmap(24, 30);

            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.SetGraphicsQuantity(GraphicsQuantityType);

                HatchStyle hatchStyle = HatchStyle.LargeCheckerBoard;

                using (HatchBrush hatchBrush = new HatchBrush(hatchStyle, Color.LightGray, Color.Gray))
                {
                    g.FillRectangle(hatchBrush, 12, 4, 8, 16);
                }

                using (Pen pen = new Pen(borderColor, 1f))
                {
                    g.DrawPolygon(pen, indicatorPoints);
                }

                // FromArgb(255, color) keeps the RGB values and forces full opacity.
                using (SolidBrush solidBrush = new SolidBrush(Color.FromArgb(255, backColor)))
                {
                    using (SolidBrush fillUpToAlpha = new SolidBrush(backColor))
                    {
                        g.FillRectangle(solidBrush, new Rectangle { Location = new Point(4, 4), Size = new Size(8, 16) });
                        g.FillRectangle(fillUpToAlpha, new Rectangle { Location = new Point(12, 4), Size = new Size(8, 16) });
                    }
                }
            }

            return bitmap;
        }

        /// <summary>
        /// Clamps a Point to acceptable limits and moves the selected color stop to it.
        /// </summary>
        private void TrackPosition(Point point)
        {
            // Clamps x to 13..Width-13, e.g. 13..249 for the 262 px strip. The smallest value maps
            // to (13-12)/238, a position just above 0.
            if (point.X < 20)
            {
                point.X = 13;
            }
            if (point.X > this.picIndicator.Width - 20)
            {
                point.X = this.picIndicator.Width - 12 - 1;
            }

            // Hit testing runs only after MouseDown has reset the index. IndexOf returns the first
            // stop whose pixel lies within 12 px either side of the clamped x.
            if (activeColorIndex == -1 && !isSelected)
            {
                activeColorIndex = gradientColor.Positions.IndexOf(p => point.X >= p * this.picGradient.Width + emptySpaceItem1.Width - 12 && point.X <= p * this.picGradient.Width + emptySpaceItem1.Width + 12);
                if (activeColorIndex > -1)
                {
                    isSelected = true;
                }
                else
                {
                    isSelected = false;
                }
            }

            // A stop inserted by AddColor leaves isSelected false, so the drag that follows does
            // not move it.
            if (isSelected && (activeColorIndex > -1) && (picGradient != null))
            {
                float position = 0;
                if (picGradient.Width != 0)
                {
                    // Inverse of the stop-to-pixel mapping, e.g. x = 131 gives (131-12)/238 = 0.5.
                    // Arrays are left unsorted until MouseUp.
                    position = (Convert.ToSingle(point.X - emptySpaceItem1.Width) / picGradient.Width);
                }
                gradientColor.Positions[activeColorIndex] = position;
                // Assigns the field, not the property, so the setter does not write the color back
                // or raise the event again.
                activeSimpleColor = gradientColor.SimpleColors[activeColorIndex];
            }

        }

        /// <summary>
        /// Raises the GradientColorChanged event.
        /// </summary>
        protected virtual void OnGradientColorChanged(GradientColorChangedEventArgs args = null)
        {
            // Without explicit arguments the event carries the current gradient; the redraw runs
            // after the handlers.
            if (args == null)
            {
                args = new GradientColorChangedEventArgs(gradientColor); 
            }
            GradientColorChanged?.Invoke(this, args);
            PaintControl();
        }

        private void InitializeIndicatorPoints()
        {
            // Outlines a 24x24 box with a pointer whose tip is at (12,30), bottom center; every
            // marker placement subtracts 12 for this tip.
            this.indicatorPoints = new Point[]
            {
                new Point(0, 0),
                new Point(0, 24),
                new Point(9, 24),
                new Point(12, 30),
                new Point(15, 24),
                new Point(24, 24),
                new Point(24, 0)
            };
        }

        /// <summary>
        /// Linearly interpolates the color at e.X between the nearest stops at or left of it and at
        /// or right of it. Ascending Positions are assumed. With stops red at 0 and transparent at
        /// 1, width 238 and x = 131, the ratio is 119/238 = 0.5. A = -255*0.5+255 = 127.5, which
        /// Convert rounds to 128, giving ARGB (128,255,128,128).
        /// </summary>
        private Color GetAverageColor(MouseEventArgs e)
        {
            var result = Enumerable.Where(this.gradientColor.Positions, f => e.X >= (f * this.picGradient.Width) + this.emptySpaceItem1.Width);
            // When no stop lies left of the click, position 0 and, failing a match, index 0 are
            // used.
            var lastPosition = result.Any() ? result.Last() : 0;
            var firstColorIndex = this.gradientColor.Positions.IndexOf(f => Math.Abs(f - lastPosition) < float.Epsilon);
            if (firstColorIndex == -1)
            {
                firstColorIndex = 0;
            }
            var firstColor = this.gradientColor.SimpleColors[firstColorIndex].ColorValue;

            var result2 = this.gradientColor.Positions.Where(f => f * this.picGradient.Width + this.emptySpaceItem1.Width >= e.X);
            var nextPosition = result2.Any() ? result2.First() : 1;
            var secondColorIndex = this.gradientColor.Positions.IndexOf(f => Math.Abs(f - nextPosition) < float.Epsilon);
            if (secondColorIndex == -1)
            {
                secondColorIndex = this.gradientColor.Positions.Length - 1;
            }
            var secondColor = this.gradientColor.SimpleColors[secondColorIndex].ColorValue;

            var lineWidth = (nextPosition - lastPosition) * this.picGradient.Width;
            var lastX = e.X - (lastPosition * this.picGradient.Width) - emptySpaceItem1.Width;
            // Both neighbors at the same position give zero width; the empty Color (all components
            // zero) is returned instead of dividing by zero.
            if (lineWidth == 0)
            {
                return new Color();
            }

            var A = Convert.ToInt32(((float)(secondColor.A - firstColor.A) * ((float)lastX / (float)(lineWidth))) + firstColor.A);
            var R = Convert.ToInt32(((float)(secondColor.R - firstColor.R) * ((float)lastX / (float)(lineWidth))) + firstColor.R);
            var G = Convert.ToInt32(((float)(secondColor.G - firstColor.G) * ((float)lastX / (float)(lineWidth))) + firstColor.G);
            var B = Convert.ToInt32(((float)(secondColor.B - firstColor.B) * ((float)lastX / (float)(lineWidth))) + firstColor.B);

            return Color.FromArgb(A, R, G, B);
        }

        /// <summary>
        /// Inserts a stop at the clicked x with the interpolated color, then makes it active.
        /// </summary>
        private void AddColor(MouseEventArgs e)
        {
            if (gradientColor.Positions.Length >= MaximumColorStop)
            {
                return;
            }
            Color temp = GetAverageColor(e);

            List<float> listPosition = gradientColor.Positions.ToList();

            List<Siemens.Welrator.Hmi.Utah.Common.Base.SimpleColor> listSimpleColor = gradientColor.SimpleColors.ToList();

            float position = 0;
            if (picGradient != null && picGradient.Width != 0)
            {
                // The x is not clamped here the way TrackPosition clamps it.
                position = (float)(e.X - this.emptySpaceItem1.Width) / (float)this.picGradient.Width;
            }
            listPosition.Add(position);

            listSimpleColor.Add(new Siemens.Welrator.Hmi.Utah.Common.Base.SimpleColor(temp));

            gradientColor.Positions = listPosition.ToArray();
            gradientColor.SimpleColors = listSimpleColor.ToArray();

            // Sorting keys and items together keeps each color with its position, e.g. [0,1,0.5]
            // becomes [0,0.5,1] and the new stop is found again at index 1.
            Array.Sort(gradientColor.Positions, gradientColor.SimpleColors);
            activeColorIndex = gradientColor.Positions.IndexOf(f => Math.Abs(f - position) < float.Epsilon);

            // A new SimpleColor instance, separate from the one stored in the array.
            activeSimpleColor = new Base.SimpleColor(temp);
        }

        private void InitializeBitmap()
        {
            selectedBitmap = CreateIndicatorSelectedBitmap(Color.FromArgb(0, 0, 255));
        }

        private void InitializeGradientColor()
        {
            this.gradientColor = new Base.GradientColor(
                Base.GradientOrientation.Horizontal,
                new float[] { 0.0f, 1.0f },
                new Base.SimpleColor[] { new Base.SimpleColor(Color.Red), new Base.SimpleColor(Color.Transparent) });
        }

        /// <summary>
        /// Assigns only when the value differs and reports whether it did; callers ignore the
        /// result.
        /// </summary>
        private bool SetField<T>(ref T field, T value)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            field = value;
            return true;
        }

        #endregion Methods

        #region Events

        /// <summary>
        /// Occurs when the gradientColor property changed.
        /// </summary>
        [Category("Property Changed")]
        [Description("This event is raised when the gradient color has changed")]
        public event GradientColorChangedEventHandler GradientColorChanged;

        private void picIndicator_MouseMove(object sender, MouseEventArgs e)
        {
            // Only a left-button drag moves a stop; each step raises the change event and redraws.
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
            {
                TrackPosition(e.Location);
                OnGradientColorChanged(new GradientColorChangedEventArgs(gradientColor, true));
                // Re-raises the move as this control's own MouseMove; picIndicator sits at (0,0),
                // so the coordinates match.
                base.OnMouseMove(e);
            }
        }

        private void picIndicator_Paint(object sender, PaintEventArgs e)
        {
            // Draws the highlight over the background image. It is skipped when the index is -1 or
            // no longer inside Positions, e.g. after a delete.
            if (activeColorIndex == -1) { return; }
            if (!gradientColor.Positions.IsValidIndex(activeColorIndex)) { return; }
            Point point = new Point((int)(gradientColor.Positions[activeColorIndex] * this.picGradient.Width + this.emptySpaceItem1.Width - 12f), 0);
            e.Graphics.DrawImage(selectedBitmap, point);
        }

        private void picIndicator_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                if (activeColorIndex > -1)
                {
                    // At least two stops are always kept.
                    if (gradientColor.Positions.Length <= 2) { return; }

                    gradientColor.Positions = this.gradientColor.Positions
                        .Where((_, i) => i != this.activeColorIndex)
                        .ToArray();

                    gradientColor.SimpleColors = this.gradientColor.SimpleColors
                        .Where((_, i) => i != this.activeColorIndex)
                        .ToArray();

                    // activeColorIndex is not changed, so it now points to the next stop or past
                    // the end.
                    OnGradientColorChanged(new GradientColorChangedEventArgs(gradientColor, true));
                }
            }
        }

        private void picIndicator_MouseDown(object sender, MouseEventArgs e)
        {
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
            {
                // Clearing the index forces TrackPosition to hit-test; a miss leaves it -1 and a
                // new stop is added.
                activeColorIndex = -1;
                this.TrackPosition(e.Location);
                if (activeColorIndex == -1)
                {
                    AddColor(e);
                }
                OnGradientColorChanged(new GradientColorChangedEventArgs(gradientColor, true));
            }
        }

        private void picIndicator_MouseUp(object sender, MouseEventArgs e)
        {
            Base.SimpleColor[] simpleColors = gradientColor.SimpleColors;
            float[] positions = gradientColor.Positions;
            // order records the permutation: sorting a clone with indices as items tells where
            // each old index moves.
            int[] order = Enumerable.Range(0, positions.Length).ToArray();
            Array.Sort((float[])positions.Clone(), order);
            Array.Sort(positions, simpleColors);
            if (activeColorIndex > -1 && activeColorIndex < order.Length)
            {
                // E.g. dragging index 1 to 0.8 in [0,0.8,0.5,1] gives order [0,2,1,3], so the
                // active index becomes 2.
                activeColorIndex = Array.IndexOf(order, activeColorIndex);
            }
            gradientColor.Positions = positions;
            gradientColor.SimpleColors = simpleColors;
            // Ends the drag; nothing is raised or redrawn here.
            isSelected = false;
        }

        #endregion Events

        #region Public Methods

        /// <summary>
        /// Activates the first stop when none is active; nothing is redrawn.
        /// </summary>
        public void Active()
        {
            if (activeColorIndex == -1)
            {
                activeColorIndex = 0;
            }
        }

        /// <summary>
        /// Deselects the stop; the highlight remains until the next paint.
        /// </summary>
        public void Inactive()
        {
            activeColorIndex = -1;
        }

        /// <summary>
        /// DrawIndicator returns early on a null gradient, but DrawGradientBar does not check.
        /// </summary>
        public void PaintControl()
        {
            DrawIndicator();
            DrawGradientBar();
        }

        #endregion Public Methods
    }
}
