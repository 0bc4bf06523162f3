/*
 * Provides design-time behaviour for a UITypeControl. It shadows several of the control's
 * properties so the property grid edits them through this designer, and it paints a preview over
 * the control surface. When the control's CustomUITypeEditor is "UIBooleanCheckBoxEditor", a check
 * box mirrors the text, font and alignment values and is drawn as the preview. Otherwise a timer
 * advances a counter that cycles the preview through four mocked editor appearances, cross-fading
 * from one to the next. Initialize chooses the starting mode, and from then on the property
 * setters and OnCustomUITypeEditorChanged keep the check box and timer in step with the current
 * editor value.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using Microsoft.DotNet.DesignTools.Designers;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl
{
    class UITypeControlDesigner : ControlDesigner
    {
        /// <summary>
        /// Exists only while the control uses the check box editor; otherwise it is null and the
        /// animated preview is painted instead.
        /// </summary>
        private CheckBox checkBox;
        /// <summary>
        /// Drives the animated preview at 100 ms per tick, but runs only while the editor is not
        /// the check box editor.
        /// </summary>
        private Timer changeDisplayTimer;
        /// <summary>
        /// Packs two values: the hundreds pick one of four preview styles (0 to 3), and the
        /// remainder, 0 to 95 in steps of 5, sets the fade progress; for example 165 means style 1
        /// at fade position 65.
        /// </summary>
        private int changeDisplayCounter = 0;

        public UITypeControlDesigner()
        {
            // The timer is created stopped; OnCustomUITypeEditorChanged decides whether it runs.
            this.changeDisplayTimer = new Timer();
            this.changeDisplayTimer.Interval = 100;
            this.changeDisplayTimer.Tick += new EventHandler(this.ChangeDisplayTimer_TickHandler);
        }

        /// <summary>
        /// Текст выравнивания расположения отображаемый при редактировании
        /// </summary>
        public ContentAlignment TextAlign
        {
            get
            {
                //UITypeControl значение свойства которого устанавливается при проектировании
                UITypeControl uiTypeControl = this.Control as UITypeControl;

                // When the designed component is not a UITypeControl, the getter reports
                // MiddleLeft and the setter does nothing.
                if (uiTypeControl != null)
                    return uiTypeControl.TextAlign;

                return ContentAlignment.MiddleLeft;
            }
            set
            {
                //UITypeControl значение свойства которого устанавливается при проектировании
                UITypeControl uiTypeControl = this.Control as UITypeControl;

                if (uiTypeControl != null)
                {
                    uiTypeControl.TextAlign = value;

                    // Mirrors the value onto the preview check box so the painted preview matches
                    // the grid at once.
                    if (this.checkBox != null)
                        this.checkBox.TextAlign = value;
                }
            }
        }

        /// <summary>
        /// Выравнивание расположения управления отображаемое при редактировании
        /// </summary>
        public ContentAlignment ControlAlign
        {
            get
            {
                //UITypeControl значение свойства которого устанавливается при проектировании
                UITypeControl uiTypeControl = this.Control as UITypeControl;

                if (uiTypeControl != null)
                    return uiTypeControl.ControlAlign;

                // The fallback is MiddleRight, the opposite side to the text fallback.
                return ContentAlignment.MiddleRight;
            }
            set
            {
                //UITypeControl значение свойства которого устанавливается при проектировании
                UITypeControl uiTypeControl = this.Control as UITypeControl;

                if (uiTypeControl != null)
                {
                    uiTypeControl.ControlAlign = value;

                    // The control alignment maps to the check box's CheckAlign, placing the box
                    // mark where the editor would sit.
                    if (this.checkBox != null)
                        this.checkBox.CheckAlign = value;
                }
            }
        }

        /// <summary>
        /// Текст отображаемый при редактировании UITypeControl
        /// </summary>
        public string Text
        {
            get
            {
                //UITypeControl значение свойства которого устанавливается при проектировании
                UITypeControl uiTypeControl = this.Control as UITypeControl;

                if (uiTypeControl != null)
                {
                    return uiTypeControl.Text;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                //UITypeControl значение свойства которого устанавливается при проектировании
                UITypeControl uiTypeControl = this.Control as UITypeControl;

                if (uiTypeControl != null)
                {
                    uiTypeControl.Text = value;

                    // Same mirroring as the alignment setters; without it the check box preview
                    // would keep showing the old text until the editor value changes.
                    if (this.checkBox != null)
                        this.checkBox.Text = value;
                }
            }
        }

        /// <summary>
        /// Шрифт отображаемого текста при редактировании
        /// </summary>
        public Font Font
        {
            get
            {
                //UITypeControl значение свойства которого устанавливается при проектировании
                UITypeControl uiTypeControl = this.Control as UITypeControl;

                if (uiTypeControl != null)
                {
                    return uiTypeControl.Font;
                }

                // Returns null rather than a default font when no UITypeControl is attached.
                return null;
            }
            set
            {
                //UITypeControl значение свойства которого устанавливается при проектировании
                UITypeControl uiTypeControl = this.Control as UITypeControl;

                if (uiTypeControl != null)
                {
                    uiTypeControl.Font = value;

                    if (this.checkBox != null)
                        this.checkBox.Font = value;
                }
            }
        }

        /// <summary>
        /// Пользовательский редактор типа значения
        /// </summary>
        public string CustomUITypeEditor
        {
            get
            {
                //UITypeControl значение свойства которого устанавливается при проектировании
                UITypeControl uiTypeControl = this.Control as UITypeControl;

                if (uiTypeControl != null)
                {
                    return uiTypeControl.CustomUITypeEditor;
                }

                return "";
            }
             set
            {
                //UITypeControl значение свойства которого устанавливается при проектировании
                UITypeControl uiTypeControl = this.Control as UITypeControl;

                if (uiTypeControl != null)
                {
                    // Compared before assignment, because afterwards the old and new values would
                    // always be equal.
                    bool bChanged = value != uiTypeControl.CustomUITypeEditor ? true : false;

                    uiTypeControl.CustomUITypeEditor = value;

                    // Switching mode creates or disposes the check box and starts or stops the
                    // timer, so it is skipped when the same value is written again.
                    if (bChanged)
                        this.OnCustomUITypeEditorChanged();
                }
            }
        }

        public override void Initialize(IComponent component)
        {
            base.Initialize(component);

            // Chooses the initial preview mode from the editor value already on the component;
            // until this runs, neither the timer nor the check box is active.
            this.OnCustomUITypeEditorChanged();
        }

        /// <summary>
        /// Диспоузинг данного объекта 
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // При явном вызове Dispose необходимо освободить
            // все managed ресурсы текущего обекта
            if (disposing)
            {
                if (this.changeDisplayTimer != null)
                {
                    // Stopped and unhooked before disposal so no further tick can invalidate the
                    // control during teardown.
                    this.changeDisplayTimer.Stop();
                    this.changeDisplayTimer.Tick -= new EventHandler(this.ChangeDisplayTimer_TickHandler);

                    this.changeDisplayTimer.Dispose();
                    this.changeDisplayTimer = null;
                }

                // The check box belongs to this designer and is never given a parent, so it is
                // disposed here.
                if (this.checkBox != null)
                {
                    this.checkBox.Dispose();
                    this.checkBox = null;
                }
            }

            base.Dispose(disposing);
        }

        protected override void PostFilterProperties(IDictionary properties)
        {
            base.PostFilterProperties(properties);
        }

        protected override void PreFilterProperties(IDictionary properties)
        {
            base.PreFilterProperties(properties);
            // Свойство CustomUITypeEditor переопределяется через данный дизайнер
            if (properties["CustomUITypeEditor"] != null)
            {
                // Replaces the component's descriptor with one declared on this designer type. The
                // property grid then reads and writes through the designer's CustomUITypeEditor
                // property, whose setter can switch preview modes. This happens only when the
                // component exposes the property.
                properties["CustomUITypeEditor"] = TypeDescriptor.CreateProperty(typeof(UITypeControlDesigner), (PropertyDescriptor)properties["CustomUITypeEditor"]);
            }
            // Добавляем свойства необходимые для указания
            // местоположения текста и надписи
            properties["TextAlign"] = TypeDescriptor.CreateProperty(typeof(UITypeControlDesigner), (PropertyDescriptor)properties["TextAlign"]);
            // The alignment, text and font descriptors are shadowed the same way but without a
            // presence check, so grid edits also reach the check box preview.
            properties["ControlAlign"] = TypeDescriptor.CreateProperty(typeof(UITypeControlDesigner), (PropertyDescriptor)properties["ControlAlign"]);
            properties["Text"] = TypeDescriptor.CreateProperty(typeof(UITypeControlDesigner), (PropertyDescriptor)properties["Text"]);
            properties["Font"] = TypeDescriptor.CreateProperty(typeof(UITypeControlDesigner), (PropertyDescriptor)properties["Font"]);
        }

        protected override void OnPaintAdornments(PaintEventArgs pe)
        {
            UITypeControl uiTypeControl = this.Control as UITypeControl;

            if (uiTypeControl != null)
            {
                if (this.checkBox != null)
                {
                    this.checkBox.Visible = true;
                    // The check box has no parent, so it is sized to the control on every paint
                    // and rendered off screen.
                    this.checkBox.Size = new Size(uiTypeControl.Width, uiTypeControl.Height);
                    // Запихиваем это чудо в битмап
                    using (Bitmap objBmp = new Bitmap(checkBox.Size.Width, checkBox.Size.Height, pe.Graphics))
                    {
                        using (Graphics g = Graphics.FromImage(objBmp))
                        {
                            // Rendered into an offscreen bitmap and then copied to the control's
                            // top-left corner, covering the control's own painting.
                            checkBox.DrawToBitmap(objBmp, uiTypeControl.ClientRectangle);
                            pe.Graphics.DrawImage(objBmp, Point.Empty);
                        }
                    }
                }
                else
                {
                    // Example: a counter of 270 gives style 2 with opacity 70.
                    int editorStyle = changeDisplayCounter / 100;
                    int opacity = changeDisplayCounter % 100;

                    System.Drawing.Imaging.ImageAttributes attr = null;

                    // For the first 30 units of each style only the primary image shows. From 35
                    // upwards the next style is blended over it with alpha (opacity - 30) / 70, so
                    // 65 gives 0.5 and 95 gives about 0.93.
                    if (30 < opacity)
                    {
                        // An identity matrix except for the alpha scale, so colours stay the same
                        // and only transparency changes.
                        System.Drawing.Imaging.ColorMatrix colorMatrix = new System.Drawing.Imaging.ColorMatrix(
                                                                            new float[][]{    new float[]{1.0f, 0.0f, 0.0f, 0.0f, 0.0f},
                                                                                                new float[]{0.0f, 1.0f, 0.0f, 0.0f, 0.0f},
                                                                                                new float[]{0.0f, 0.0f, 1.0f, 0.0f, 0.0f},
                                                                                                new float[]{0.0f, 0.0f, 0.0f, (opacity - 30) / 70.0f, 0.0f},
                                                                                                new float[]{0.0f, 0.0f, 0.0f, 0.0f, 1.0f}
                                                                                              }
                                                                          );

                        attr = new System.Drawing.Imaging.ImageAttributes();
                        attr.SetColorMatrix(colorMatrix, System.Drawing.Imaging.ColorMatrixFlag.Default, System.Drawing.Imaging.ColorAdjustType.Bitmap);
                    }

                    using (Bitmap objBmp = new Bitmap(uiTypeControl.Width, uiTypeControl.Height, pe.Graphics))
                    {
                        Bitmap objBmpEx = null;

                        if (attr != null)
                            objBmpEx = new Bitmap(uiTypeControl.Width, uiTypeControl.Height, pe.Graphics);

                        // Each case's secondary image is the next case's primary image, so every
                        // fade ends where the following style begins and the four styles loop
                        // without a jump.
                        switch (editorStyle)
                        {
                            case 0:
                                // Перерисовать стиль UITypeControl -> Редактор типа[DropDownValie(ValueImage)+OpenEditorButton(DropDown)]
                                this.PaintEditorStyleDropDown(true, objBmp);
                                this.PaintEditorStyleModal(objBmpEx);
                                break;
                            case 1:
                                // Перерисовать стиль UITypeControl -> Редактор типа[OpenEditorButton(Modal)]
                                this.PaintEditorStyleModal(objBmp);
                                this.PaintEditorStyleDropDown(false, objBmpEx);
                                break;
                            case 2:
                                // Перерисовать стиль UITypeControl -> Редактор типа[Numeric+UpDown(DropDown)]
                                this.PaintEditorStyleDropDown(false, objBmp);
                                this.PaintEditorStyleNone("1234,45", objBmpEx);
                                break;
                            case 3:
                                // Перерисовать стиль UITypeControl -> Редактор типа[DateTimePicker(DropDown)]
                                this.PaintEditorStyleNone("1234,45", objBmp);
                                this.PaintEditorStyleDropDown(true, objBmpEx);
                                break;
                            // Resets the counter if it ever encodes a style above 3; the tick
                            // handler's wrap at 400 otherwise keeps it in range.
                            default:
                                this.changeDisplayCounter = 0;
                                break;
                        }

                        if (objBmpEx != null)
                        {
                            using (Graphics g = Graphics.FromImage(objBmp))
                            {
                                // Draws the secondary image over the primary through the colour
                                // matrix, which applies the fade.
                                g.DrawImage(objBmpEx, new System.Drawing.Rectangle(0, 0, objBmpEx.Width, objBmpEx.Height), 0, 0, objBmpEx.Width, objBmpEx.Height, GraphicsUnit.Pixel, attr);
                            }
                            objBmpEx.Dispose();
                        }

                        if (attr != null)
                            attr.Dispose();

                        // Drawn unscaled at the origin, on top of the control.
                        pe.Graphics.DrawImageUnscaled(objBmp, 0, 0);
                    }
                }
            }

            base.OnPaintAdornments(pe);
        }

        private void ChangeDisplayTimer_TickHandler(object sender, EventArgs e)
        {
            // Ignores ticks that arrive when there is no control or the control has been disposed.
            if (this.Control != null && this.Control.IsDisposed == false)
            {
                // Смена стилей
                this.changeDisplayCounter += 5;
                // The counter runs 0, 5, ..., 395 and then wraps to 0, so each style lasts 20
                // ticks, about two seconds, and a full cycle takes about eight.
                if (399 < this.changeDisplayCounter)
                { changeDisplayCounter = 0; }
                //
                this.Control.Invalidate();
            }
        }

        private void OnCustomUITypeEditorChanged()
        {
            //UITypeControl значение свойства которого устанавливается при проектировании
            UITypeControl uiTypeControl = this.Control as UITypeControl;

            if (uiTypeControl != null)
            {
                // Only this exact editor name selects the check box preview; any other value,
                // including an empty one, uses the animation.
                if ("UIBooleanCheckBoxEditor" == uiTypeControl.CustomUITypeEditor)
                {
                    // Reuses an existing check box and refreshes its text, font and alignment from
                    // the control.
                    this.InitializeCheckBox(uiTypeControl);

                    if (this.changeDisplayTimer != null)
                        this.changeDisplayTimer.Stop();
                }
                else
                {
                    if (this.checkBox != null)
                    {
                        this.checkBox.Dispose();
                        this.checkBox = null;
                    }

                    // Старт смены отображения UITypeControl
                    if (this.changeDisplayTimer != null)
                        this.changeDisplayTimer.Start();
                }

                // Forces a repaint so the new mode shows immediately.
                uiTypeControl.Invalidate();
            }
        }

        private void PaintEditorStyleNone(string fakeValue, Bitmap bitmap)
        {
            // Draws the sample text flush left.
            this.PaintEditorStyleNone(fakeValue, 0, bitmap);
        }

        private void PaintEditorStyleNone(string fakeValue, int textIndent, Bitmap bitmap)
        {
            if (bitmap != null)
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    // Clears the whole bitmap first, so each style starts from the valid-value
                    // background rather than leftover pixels.
                    g.Clear(UITypeControlBase.PropertyValidBackColor);

                    // Null or empty text leaves only the cleared background.
                    if (fakeValue != null && String.Empty != fakeValue)
                    {
                        using (Brush textBrush = new SolidBrush(Color.Black))
                        {
                            g.DrawString(fakeValue, Control.DefaultFont, textBrush, textIndent, 0);
                        }
                    }
                }
            }
        }

        private void PaintEditorStyleModal(Bitmap bitmap)
        {
            if (bitmap != null)
            {
                // Fills the bitmap with a sample font description before overlaying the button.
                this.PaintEditorStyleNone("Microsoft Sans Serif; 8,25pt", bitmap);

                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    using (Bitmap icon = TypeControlOpenEditorButton.IconDotDot.ToBitmap())
                    {
                        // The editor button takes the rightmost 15 pixels across the full height;
                        // for a control 120 pixels wide that is x 105 to 120.
                        Rectangle layoutRectangle = new Rectangle(bitmap.Width - 15, 0, 15, bitmap.Height);

                        TypeControlOpenEditorButton.PaintControl(g, icon, layoutRectangle, Control.DefaultBackColor, false);
                    }
                }
            }
        }

        private void PaintEditorStyleDropDown(bool bValueImage, Bitmap bitmap)
        {
            if (bitmap != null)
            {
                // Width of the value swatch; the text is shifted to 26 pixels so it starts to the
                // right of the swatch with a 3-pixel gap.
                int controlWidth = 23;
                if (bValueImage)
                    this.PaintEditorStyleNone("Red", controlWidth + 3, bitmap);
                else
                    this.PaintEditorStyleNone("OutsideTemperature", 0, bitmap);

                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    if (bValueImage)
                    {
                        using (SolidBrush blueBrush = new SolidBrush(Color.Red))
                        {
                            // The swatch is inset by one pixel at the top, left and bottom.
                            g.FillRectangle(blueBrush, 1, 1, controlWidth, bitmap.Height - 2);
                        }
                    }

                    // Drop-down styles use the arrow icon where the modal style uses the dot icon,
                    // in the same 15-pixel strip.
                    using (Bitmap icon = TypeControlOpenEditorButton.IconArrow.ToBitmap())
                    {
                        Rectangle layoutRectangle = new Rectangle(bitmap.Width - 15, 0, 15, bitmap.Height);

                        TypeControlOpenEditorButton.PaintControl(g, icon, layoutRectangle, Control.DefaultBackColor, false);
                    }
                }
            }
        }

        private void InitializeCheckBox(UITypeControl uiTypeControl)
        {
            if (uiTypeControl != null)
            {
                // Created once and reused across mode switches until OnCustomUITypeEditorChanged
                // or Dispose releases it.
                if (this.checkBox == null)
                    this.checkBox = new CheckBox();

                // Copies every value the preview shows, so the check box matches the control even
                // when it is created after those values were set.
                this.checkBox.BackColor = Theme.Colors.CheckBox_BackColor;
                this.checkBox.Text = uiTypeControl.Text;
                this.checkBox.Font = uiTypeControl.Font;
                this.checkBox.TextAlign = uiTypeControl.TextAlign;
                this.checkBox.CheckAlign = uiTypeControl.ControlAlign;
            }
        }
    }

    /// <summary>
    /// Carries one property change: the object whose property is changing, the descriptor of that
    /// property and the proposed value, all fixed at construction. It also has a mutable
    /// ShouldWrite flag that a handler can set.
    /// </summary>
    public class UITypePropertyChangedEventArgs : System.EventArgs
    {
        private object selectedObject;
        private PropertyDescriptor propertyDescriptor;
        private object newValue;

        private bool shouldWrite;

        /// <summary>
        /// ShouldWrite is not set here, so it starts false.
        /// </summary>
        public UITypePropertyChangedEventArgs(object selectedObject, PropertyDescriptor propertyDescriptor, object newValue)
        {
            this.selectedObject = selectedObject;
            this.propertyDescriptor = propertyDescriptor;
            this.newValue = newValue;
        }

        public object SelectedObject
        {
            get { return selectedObject; }
        }
        public PropertyDescriptor PropertyDescriptor
        {
            get { return propertyDescriptor; }
        }
        public object NewValue
        {
            get { return newValue; }
        }

        /// <summary>
        /// Части объекта (например объект, имеющий тип перечня) выполнили указанную задачу? В этом случае объект не должен вызывать своего метода SetValue для обновления нового значения.
        /// </summary>
        public bool ShouldWrite
        {
            get { return shouldWrite; }
            set { shouldWrite = value; }
        }
    }
}
