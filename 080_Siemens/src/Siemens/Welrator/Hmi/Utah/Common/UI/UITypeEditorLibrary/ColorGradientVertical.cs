/*
 * A vertical gradient editor: a gradient bar with a strip of draggable stop markers beside it,
 * edited with the mouse and the Delete key. The gradient is held as two parallel arrays, Positions
 * (fractions of the bar height) and SimpleColors, and activeColorIndex names the current stop,
 * with -1 meaning none. A press on the strip either picks the stop within 12 px of the pointer or
 * inserts a new stop with the interpolated color. Dragging with the left button moves a picked
 * stop, and releasing re-sorts both arrays and remaps the active index. Each change raises
 * GradientColorChanged and redraws both bitmaps through OnGradientColorChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data.Extensions;
using DevExpress.Utils.Extensions;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary {
    public partial class ColorGradientVertical : UserControl {

        #region Variables (13)

        /// <summary>
        /// True only while a press has picked an existing stop; MouseUp clears it. A stop just
        /// added by AddColor is not dragged until the next press.
        /// </summary>
        private bool isSelected;
        private int activeColorIndex;

        /// <summary>
        /// Translucent blue overlay that the Paint handler draws over the active marker. It is
        /// built once in the constructor, so it keeps the GraphicsQuantityType in effect at that
        /// moment.
        /// </summary>
        private Bitmap selectedBitmap;
        /// <summary>
        /// Marker outline within a 30x24 cell: a 24 px box with a point at (30,12). That point is
        /// the marker's y origin plus 12, which is why stop rows are offset by 12 px.
        /// </summary>
        private Point[] indicatorPoints;
        private GradientColor gradientColor;
        private SimpleColor activeSimpleColor;

        #endregion Variables

        #region Properties (4)

        public int ActiveColorIndex => activeColorIndex;

        [Description("Defines list of colors and positions used for interpolating color blending in a multicolor gradient.")]
        [Category("Appearance")]
        public GradientColor GradientColor {
            get => gradientColor;
            // The change is raised for any non-null value, whether or not SetField replaced the
            // field.
            set {
                SetField(ref gradientColor, value);
                if (gradientColor != null) {
                    OnGradientColorChanged();
                }
            }
        }

        [Description("Color of user is currently active in.")]
        [Category("Appearance")]
        public SimpleColor ActiveSimpleColor {
            get => activeSimpleColor;
            // Without an active stop, only the field is stored. Otherwise the color is written
            // into the active slot, with a stale index clamped to the last slot; for example,
            // index 5 with 3 colors writes slot 2.
            set {
                SetField(ref activeSimpleColor, value);
                if (activeColorIndex > -1) {
                    if (activeColorIndex >= gradientColor.SimpleColors.Length) {
                        activeColorIndex = gradientColor.SimpleColors.Length - 1;
                    }
                    gradientColor.SimpleColors[activeColorIndex] = activeSimpleColor;
                    OnGradientColorChanged();
                }
            }
        }

        [Description("The maximum color stop value.")]
        [Category("Behavior")]
        [DefaultValue(8)]
        public int MaximumColorStop { get; set; } = 8;

        [Category("Appearance")]
        [Description("The graphics quantity type.")]
        public GraphicsQuantityType GraphicsQuantityType { get; set; } = GraphicsQuantityType.High;

        #endregion Properties

        #region Constructors (1)

        /// <summary>
        /// The order matters: the polygon must exist before InitializeBitmap draws it. The default
        /// gradient is assigned to the field directly, so no change event fires during
        /// construction. The active index is set to -1 last, because the int field starts at 0.
        /// </summary>
        public ColorGradientVertical() {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.DoubleBuffer, true);
            InitializeComponent();
            InitializeGradientColor();
            InitializeIndicatorPoints();
            InitializeBitmap();

            activeColorIndex = -1;
        }

        #endregion Constructors

        #region Methods (14)

        #region Public Methods (4)

        [Category("Property Changed")]
        [Description("This event is raised when the gradient color has changed")]
        public event GradientColorChangedEventHandler GradientColorChanged;

        protected virtual void OnGradientColorChanged(GradientColorChangedEventArgs args = null) {
            args ??= new GradientColorChangedEventArgs(gradientColor);
            GradientColorChanged?.Invoke(this, args);
            PaintControl();
        }

        /// <summary>
        /// Selects the first stop only if none is active. It does not repaint.
        /// </summary>
        public void Active() {
            if (activeColorIndex == -1) {
                activeColorIndex = 0;
            }
        }

        public void Inactive() {
            activeColorIndex = -1;
        }

        /// <summary>
        /// Replaces both background images. The active-marker highlight is added later by
        /// picIndicator_Paint.
        /// </summary>
        public void PaintControl() {
            DrawIndicator();
            DrawGradientBar();
        }
        #endregion Public Methods

        #region Private Methods (10)

        private Bitmap CreateIndicatorSelectedBitmap(Color borderColor) {
            var activeIndicator = new Bitmap(30, 24);
            using (var g = Graphics.FromImage(activeIndicator)) {
                g.SetGraphicsQuantity(GraphicsQuantityType);
                using (var penIndicatorSelected = new Pen(borderColor, 1.0f))
                    g.DrawPolygon(penIndicatorSelected, indicatorPoints);

                // An alpha of 100 over the border color makes the overlay see-through, so the
                // marker beneath stays visible.
                using (var sbIndicatorSelected = new SolidBrush(Color.FromArgb(100, borderColor))) {
                    g.FillPolygon(sbIndicatorSelected, indicatorPoints);
                }
            }
            return activeIndicator;
        }

        /// <summary>
        /// Builds one stop marker. The top half of the swatch shows the color fully opaque, and the
        /// bottom half shows it with its real alpha over a hatched underlay, so transparency is
        /// visible.
        /// </summary>
        private Bitmap CreateIndicatorBitmap(Color borderColor, Color backColor) {
            var indicatorImage = new Bitmap(30, 24);
            using (var g = Graphics.FromImage(indicatorImage)) {
                g.SetGraphicsQuantity(GraphicsQuantityType);
                using (var hatch = new HatchBrush(HatchStyle.LargeConfetti, Color.LightGray, Color.Gray)) {
                    g.FillRectangle(hatch, 12, 4, 8, 16);
                }
                using (var penIndicator = new Pen(borderColor, 1.0f)) {
                    g.DrawPolygon(penIndicator, indicatorPoints);
                }
                // FromArgb(255, backColor) discards the stop's alpha for the opaque top half.
                using (var sbIndicator = new SolidBrush(Color.FromArgb(255, backColor))) {
                    var indicatorImage1 = new Rectangle {
                        Location = new Point(4, 4),
                        Size = new Size(16, 8)
                    };

                    var indicatorImage2 = new Rectangle {
                        Location = new Point(4, 12),
                        Size = new Size(16, 8)
                    };

                    using (var sbInterpolationIndicator = new SolidBrush(backColor)) {
                        
                        g.FillRectangle(sbIndicator, indicatorImage1);
                        g.FillRectangle(sbInterpolationIndicator, indicatorImage2);
                    }
                }
            }
            return indicatorImage;
        }

        private void DrawGradientBar() {
            var barSize      = picGradient.Size;
            var gradientBar  = new Bitmap(barSize.Width, barSize.Height);
            // The bar is painted in three layers: a hatch so transparent stops show through, the
            // multi-stop blend from ToColorBlend, and a black frame.
            var interpolated = gradientColor.ToColorBlend();

            using (var g = Graphics.FromImage(gradientBar)) {
                g.SetGraphicsQuantity(GraphicsQuantityType);
                using (var hatch = new HatchBrush(HatchStyle.LargeConfetti, Color.LightGray, Color.Gray)) {
                    g.FillRectangle(hatch, 0, 0, picGradient.Width, picGradient.Height);
                }

                var rectBar = picGradient.ClientRectangle;

                using (LinearGradientBrush lgb0 = new LinearGradientBrush(rectBar, interpolated.Colors[0], interpolated.Colors[interpolated.Colors.Length - 1], LinearGradientMode.Vertical)) {
                    lgb0.InterpolationColors = interpolated;
                    g.FillRectangle(lgb0, rectBar);
                }

                using (var bPen = new Pen(Color.Black, 1.0f)) {
                    g.DrawRectangle(bPen, rectBar);
                }
            }

            // The old image is disposed only after the new one is assigned, so the control never
            // holds a disposed bitmap.
            var previousGradientBar = picGradient.BackgroundImage;
            picGradient.BackgroundImage = gradientBar;
            previousGradientBar?.Dispose();
        }

        private void DrawIndicator() {
            if (picIndicator == null) {
                return;
            }

            if (gradientColor == null) {
                return;
            }

            var indicatorBarSize = picIndicator.Size;
            var indicatorGDBar   = new Bitmap(indicatorBarSize.Width, indicatorBarSize.Height);
            using (var g = Graphics.FromImage(indicatorGDBar)) {
                g.SetGraphicsQuantity(GraphicsQuantityType);
                // Markers are drawn from last to first, so where they overlap, lower-index stops
                // end up on top.
                for (var i = gradientColor.Positions.Length - 1; i >= 0; i--) {
                    // Marker top = position × bar height + top spacer − 12. For example, 0.5 × 238
                    // + 12 − 12 = 119, which puts the tip at y 131 on the stop's row.
                    var indicatorPoint = new Point(0, (int)(gradientColor.Positions[i] * picGradient.Height + emptySpaceItem1.Height - 12f));
                    var colorValue     = gradientColor.SimpleColors[i].ColorValue;
                    using (var indicatorImage = CreateIndicatorBitmap(Color.Gray, colorValue)) {
                        g.DrawImage(indicatorImage, indicatorPoint);
                    }
                }
            }
            var previousIndicatorBar = picIndicator.BackgroundImage;
            picIndicator.BackgroundImage = indicatorGDBar;
            previousIndicatorBar?.Dispose();
        }

        private void TrackPosition(Point point) {
            // The y value is clamped near both ends: below 20 becomes 13, and above height − 20
            // (242) becomes 249. After conversion these map to 1/238 and 237/238. The clamp
            // applies only to this local copy of the point.
            if (point.Y < 20) {
                point.Y = 13;
            }
            if (point.Y > picIndicator.Height - 20) {
                point.Y = picIndicator.Height - 12 - 1;
            }
            // A hit test runs only when no stop is active. It picks the first stop whose marker
            // row lies within ±12 px of the pointer; DevExpress IndexOf returns -1 when none
            // matches.
            if (activeColorIndex == -1 && !isSelected) {
                activeColorIndex = gradientColor.Positions.IndexOf(p => point.Y >= p * picGradient.Height + emptySpaceItem1.Height - 12f
                                                                     && point.Y <= p * picGradient.Height + emptySpaceItem1.Height + 12f);
                isSelected       = activeColorIndex > -1;
            }
            if (isSelected && activeColorIndex > -1) {
                // Converts the pixel y back to a fraction of the bar: (y − 12) / 238, so y 131
                // gives 0.5. The arrays stay unsorted until MouseUp.
                var indicatorPosition = Convert.ToSingle(point.Y - (int)emptySpaceItem1.Height) / picGradient.Height;

                gradientColor.Positions[activeColorIndex] = indicatorPosition;
                // The field is set directly, so the ActiveSimpleColor setter does not write the
                // color back.
                activeSimpleColor                         = gradientColor.SimpleColors[activeColorIndex];
            }
        }

        private void InitializeIndicatorPoints() {
            indicatorPoints = new Point[] {
                new Point(0,  0), new Point( 0, 24), new Point( 24, 24), new Point(24, 15),
                new Point(30, 12), new Point(24,  9), new Point( 24,  0) };
        }

        private void InitializeBitmap() {
            selectedBitmap = CreateIndicatorSelectedBitmap(Color.FromArgb(0, 0, 255));
        }

        private void InitializeGradientColor() {
            gradientColor = new GradientColor(GradientOrientation.Vertically,
                                              new[] { 0.0f, 1.0f },
                                              new[] { new SimpleColor(Color.Red), new SimpleColor(Color.Transparent) });
        }

        /// <summary>
        /// Blends linearly between the nearest stop at or above e.Y and the nearest at or below it,
        /// which assumes Positions is sorted ascending. Example: red at 0 and Transparent
        /// (0,255,255,255) at 1, with e.Y 131, gives a ratio of 119/238. Convert.ToInt32 rounds
        /// 127.5 to 128, so the result is ARGB (128,255,128,128).
        /// </summary>
        private Color GetAverageColor(MouseEventArgs e) {
            var points               = gradientColor.Positions.Where(f => e.Y >= f * picGradient.Height + emptySpaceItem1.Height);
            var lastPosition         = points.Any() ? points.Last() : 0;
            var lastPositionIndex    = gradientColor.Positions.IndexOf(f => Math.Abs(f - lastPosition) < float.Epsilon);
            if (lastPositionIndex == -1) {
                lastPositionIndex = 0;
            }
            var lastColorValue       = gradientColor.SimpleColors[lastPositionIndex].ColorValue;

            var points2               = gradientColor.Positions.Where(f => f * picGradient.Height + emptySpaceItem1.Height >= e.Y);
            var nextPosition         = points2.Any() ? points2.First() : 1;
            var nextPositionIndex    = gradientColor.Positions.IndexOf(f => Math.Abs(f - nextPosition) < float.Epsilon);
            if (nextPositionIndex == -1) {
                nextPositionIndex = gradientColor.Positions.Length - 1;
            }
            var nextColorValue = gradientColor.SimpleColors[nextPositionIndex].ColorValue;

            var distance         = (nextPosition - lastPosition) * picGradient.Height;
            var distance2        = e.Y - lastPosition * picGradient.Height - emptySpaceItem1.Height;

            // Both neighbours resolve to the same position, so the default Color is returned
            // instead of dividing by zero.
            if (distance == 0) {
                return new Color();
            }

            var a = Convert.ToInt32(((nextColorValue.A - lastColorValue.A) * (distance2 / distance)) + lastColorValue.A);
            var r = Convert.ToInt32(((nextColorValue.R - lastColorValue.R) * (distance2 / distance)) + lastColorValue.R);
            var g = Convert.ToInt32(((nextColorValue.G - lastColorValue.G) * (distance2 / distance)) + lastColorValue.G);
            var b = Convert.ToInt32(((nextColorValue.B - lastColorValue.B) * (distance2 / distance)) + lastColorValue.B);

            return Color.FromArgb(a, r, g, b);
        }

        private void AddColor(MouseEventArgs e) {
            if (gradientColor.Positions.Length >= MaximumColorStop) {
                return;
            }

            // The color is sampled before the new stop is added, so it comes from the current
            // neighbours.
            var color           = GetAverageColor(e);
            var positionStops   = gradientColor.Positions.ToList();
            var colorStops      = gradientColor.SimpleColors.ToList();

            var position = 0f;
            if (picGradient != null && picGradient.Height != 0) {
                // Uses the unclamped e.Y, unlike TrackPosition. A zero-height bar yields position
                // 0.
                position = Convert.ToSingle(e.Y - (int)emptySpaceItem1.Height) / picGradient.Height;
            }

            positionStops.Add(position);
            colorStops.Add(new SimpleColor(color));

            gradientColor.Positions   = positionStops.ToArray();
            gradientColor.SimpleColors = colorStops.ToArray();

            // Sorts both arrays in step using Positions as keys, then finds the new stop by its
            // position. For example, [0,1] plus 0.5 gives [0,0.5,1], with index 1 active.
            Array.Sort(gradientColor.Positions, gradientColor.SimpleColors);
            activeColorIndex = gradientColor.Positions.IndexOf(f => Math.Abs(f - position) < float.Epsilon);
            activeSimpleColor = new SimpleColor(color);
        }

        /// <summary>
        /// Returns whether the field changed, using the type's default equality, which is reference
        /// equality unless Equals is overridden.
        /// </summary>
        private bool SetField<T>(ref T field, T value) {
            if (EqualityComparer<T>.Default.Equals(field, value)) {
                return false;
            }
            field = value;
            return true;
        }
        
        #endregion Private Methods

        #region Events (3)

        #region Mouse Events (3)

        /// <summary>
        /// Drags only while the left button is held. base.OnMouseMove raises this control's own
        /// MouseMove event as well.
        /// </summary>
        private void picIndicator_MouseMove(object sender, MouseEventArgs e) {
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left) {
                TrackPosition(e.Location);
                OnGradientColorChanged(new GradientColorChangedEventArgs(gradientColor, true));
                base.OnMouseMove(e);
            }
        }

        private void picIndicator_Paint(object sender, PaintEventArgs e) {
            if (activeColorIndex == -1) {
                return;
            }
            // Guards against an active index left past the end, for example after Delete removes
            // the last stop.
            if (!gradientColor.Positions.IsValidIndex(activeColorIndex)) {
                return;
            }
            var activePoint = new Point(0, (int)(gradientColor.Positions[activeColorIndex] * picGradient.Height + emptySpaceItem1.Height - 12f));
            e.Graphics.DrawImage(selectedBitmap, activePoint);
        }

        private void picIndicator_KeyDown(object sender, KeyEventArgs e) {
            // At least two stops are always kept. activeColorIndex is not reset, so it then refers
            // to the following stop or lies out of range.
            if (e.KeyCode == Keys.Delete && activeColorIndex > -1) {
                if (gradientColor.Positions.Length <= 2) {
                    return;
                }
                gradientColor.Positions = gradientColor.Positions.Where((_, i) => i != activeColorIndex).ToArray();
                gradientColor.SimpleColors = gradientColor.SimpleColors.Where((_, i) => i != activeColorIndex).ToArray();
                OnGradientColorChanged(new GradientColorChangedEventArgs(gradientColor, true));
            }
        }

        private void picIndicator_MouseDown(object sender, MouseEventArgs e) {
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left) {
                // Resetting to -1 forces TrackPosition to hit-test, so a miss falls through to
                // AddColor.
                activeColorIndex = -1;
                TrackPosition(e.Location);
                
                if (activeColorIndex == -1) {
                    AddColor(e);
                }
                OnGradientColorChanged(new GradientColorChangedEventArgs(gradientColor, true));
            }
        }

        private void picIndicator_MouseUp(object sender, MouseEventArgs e) {
            var interpolatedSimpleColors = gradientColor.SimpleColors;
            var interpolatedPointers     = gradientColor.Positions;
            var activeIndex              = activeColorIndex;
            // Sorts a permutation alongside Positions, then reorders colors to match. The active
            // index is remapped to its stop's new slot: with positions [0,0.7,0.4,1] and active
            // index 1, order becomes [0,2,1,3] and the new index is 2.
            var order                    = Enumerable.Range(0, interpolatedPointers.Length).ToArray();
            Array.Sort(interpolatedPointers, order);
            interpolatedSimpleColors     = order.Select(i => interpolatedSimpleColors[i]).ToArray();
            if (activeIndex > -1 && activeIndex < order.Length) {
                activeColorIndex = Array.IndexOf(order, activeIndex);
            }
            gradientColor.Positions     = interpolatedPointers;
            gradientColor.SimpleColors   = interpolatedSimpleColors;
            // Ends the drag. No change event or repaint is raised here.
            isSelected                   = false;
        }

        #endregion E: Mouse Events

        #endregion E: Events
        #endregion Methods
    }
}
