/*
 * Tab control that paints a headline to the right of its tab headers and ties the selected tab to
 * one property of the selected objects. InitializeHmiData gives the internal IUITypeAdapter a
 * context, a property name and the selection. RefreshContent reads the property through the
 * adapter's PropertyDescriptor and selects the first PropertyTabPage whose BindPropertyValue
 * equals it. When the selected page changes outside a refresh, the new page's BindPropertyValue is
 * written to every selected object. The inRefreshContent flag keeps programmatic tab selection
 * from writing the value back.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraTab;
using DevExpress.XtraTab.ViewInfo;
using DevExpress.Skins;
using DevExpress.LookAndFeel;

using Siemens.Welrator.Hmi.Utah.Common.UI;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeAdapter;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl;

namespace Siemens.Welrator.Hmi.Utah.Framework
{
    /// <summary>
    /// The PropertyTabControl manages multiple tab-pages to enable a stacked view of properties.
    /// </summary>
    public class PropertyTabControl : XtraTabControl
    {
        #region member fields

        /// <summary>
        /// Interface pointer to the UITypeAdapter.
        /// </summary>
        private IUITypeAdapter uiTypeAdapter;

        /// <summary>
        /// The constructor replaces the null default with "Headline".
        /// </summary>
        private string headLineText;
        /// <summary>
        /// Pixels left blank on both sides of the headline rectangle, so the width shrinks by twice
        /// this value.
        /// </summary>
        private int headLineBorderSpace = 9;
        private bool headLineTextVisible = true;
        private bool headLineDrawShadow = true;

        /// <summary>
        /// Color of the shadow copy drawn 1 pixel down and right of the headline.
        /// </summary>
        private Color shadeColor;	// color of text shadow

        /// <summary>
        /// Far alignment pushes the headline to the right end of the space beside the tabs in
        /// left-to-right layouts.
        /// </summary>
        private StringFormat headlineFormat;
        /// <summary>
        /// Taken from FontMetrics.DefaultFont and not disposed by this control.
        /// </summary>
        private Font headlineFont;  //	font of description text

        #endregion

        #region public properties
        /// <summary>
        /// This value is used to show text in headline area.
        /// </summary>
        [Localizable(true)]
        [Description("The headline text to be shown.")]
        [CategoryAttribute("Headline")]
        public string HeadLineText
        {
            get
            {
                return headLineText;
            }
            set
            {
                // Every headline setter invalidates the control, so the change shows on the next
                // paint.
                headLineText = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Show/Hide the headline text.
        /// </summary>
        [Description("Determines whether the headline text will be shown or not.")]
        [CategoryAttribute("Headline")]
        [DefaultValue(true)]
        public bool HeadLineTextVisible
        {
            get
            {
                return headLineTextVisible;
            }
            set
            {
                headLineTextVisible = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Show/Hide the shadow of the headline text.
        /// </summary>
        [Description("Show text shadow.")]
        [DefaultValue(true)]
        [CategoryAttribute("Headline")]
        public bool HeadLineDrawShadow
        {
            get
            {
                return headLineDrawShadow;
            }
            set
            {
                headLineDrawShadow = value;
                Invalidate();
            }
        }

        /// <summary>
        /// left and right distance in pixels to border of label
        /// </summary>
        [Description("Space left blank at border.")]
        [DefaultValue(9)]
        [CategoryAttribute("Headline")]
        public int HeadLineBorderSpace
        {
            get
            {
                return headLineBorderSpace;
            }
            set
            {
                headLineBorderSpace = value;
                Invalidate();
            }
        }

        /// <summary>
        /// String property name for bind data model.
        /// </summary>
        [Description("Property name for bind data model.")]
        [CategoryAttribute("Bind")]
        public string BindPropertyName { get; set; }

        #endregion

        #region Constructors and Destructors
        /// <summary>
        /// Constructor
        /// </summary>
        public PropertyTabControl()
        {
            // Sets a minimum size of 7 by 26 pixels on the tab header element of the skin for the
            // active look and feel.
            TabSkins.GetSkin(GetActiveLookAndFeel())[TabSkins.SkinTabHeader].Size.MinSize = new Size(7, 26);

            headLineText = "Headline";
            headlineFormat = new StringFormat();
            headlineFormat.Alignment = StringAlignment.Far;

            // UserPaint makes the control paint itself, so the headline drawn in OnPaint is shown.
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            DoubleBuffered = true;

            ForeColor = Common.UI.Theme.Colors.PropertyTabControl_ForeColor;
            Appearance.Options.UseForeColor = true;
            BackColor = Common.UI.Theme.Colors.PropertyTabControl_BackColor;
            Appearance.Options.UseBackColor = true;

            shadeColor = Common.UI.Theme.Colors.PropertyTabControl_ShadeColor;
            headlineFont = FontMetrics.DefaultFont;

            // The adapter holds the context, property name, selection and PropertyDescriptor used
            // by the binding methods below.
            uiTypeAdapter = new UITypeAdapter(this);

        }
        #endregion

        #region Overrides - Paint
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The headline is painted after the tabs and only when visible and a font is set.
            if (headLineTextVisible && headlineFont != null)
            {
                DrawText(e.Graphics);
            }
        }

        #endregion

        #region Dispose
        protected override void Dispose(bool bIsDisposing)
        {
            if (bIsDisposing)
            {
                // Only the StringFormat is disposed; the font is not owned here.
                headlineFormat?.Dispose();
            }
            base.Dispose(bIsDisposing);
        }

        #endregion

        #region Tab Support

        protected override void OnSelectedPageChanged(object sender, ViewInfoTabPageChangedEventArgs e)
        {
            base.OnSelectedPageChanged(sender, e);

            PropertyDescriptor descriptor = ((ITypeDescriptorContext)uiTypeAdapter).PropertyDescriptor;
            // Uses SelectedObjects when non-empty, otherwise a one-element array holding
            // SelectedObject. The array therefore always has at least one entry, even if that
            // entry is null.
            object[] selectedObjects = null != uiTypeAdapter.SelectedObjects && 0 < ((object[])uiTypeAdapter.SelectedObjects).Length ? (object[])uiTypeAdapter.SelectedObjects : new object[] { uiTypeAdapter.SelectedObject };
            // Writes only for user-driven changes to a PropertyTabPage; pages of other types, and
            // changes made by RefreshContent, write nothing.
            if (!inRefreshContent && e.Page is PropertyTabPage bindPage && selectedObjects != null && 0 < selectedObjects.Length)
            {
                foreach (var item in selectedObjects)
                {
                    // Each object is written in its own try block, so a failure on one object is
                    // logged and the remaining objects are still updated.
                    try
                    {
                        if (descriptor != null)
                        {
                            descriptor.SetValue(item, bindPage.BindPropertyValue);
                        }
                    }
                    catch (Exception exc1)
                    {
                        UITypeControlBase.CheckRethrowGlobalExceptions(this, exc1);
                    }
                }
            }
        }

        private void DrawText(Graphics g)
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

            // pagesWidth is the total width of all tab headers. Example: three 60-pixel tabs in a
            // 400-pixel control with border space 9 give a text rectangle starting at x = 189 that
            // is 400 - 180 - 18 = 202 wide.
            int pagesWidth = 0;
            foreach (BaseTabPageViewInfo pageInfo in ViewInfo.HeaderInfo.AllPages)
            {
                pagesWidth += pageInfo.Bounds.Width;
            }

            // blank space on left/right
            Rectangle textRectangle = new Rectangle(ClientRectangle.X + pagesWidth + HeadLineBorderSpace, ClientRectangle.Y - 1, ClientRectangle.Width - pagesWidth - 2 * HeadLineBorderSpace, ClientRectangle.Height);

            // The shadow is drawn first so that the foreground text lands on top of it.
            if (headLineDrawShadow)
            {
                using (SolidBrush shadowBrush = new SolidBrush(shadeColor))
                {
                    g.DrawString(headLineText, headlineFont, shadowBrush, new Rectangle(textRectangle.X + 1, textRectangle.Y + 1, textRectangle.Width, textRectangle.Height), headlineFormat);
                }
            }
            using (SolidBrush foreBrush = new SolidBrush(ForeColor))
            {
                g.DrawString(headLineText, headlineFont, foreBrush, textRectangle, headlineFormat);
            }
        }

        #endregion

        #region Bind Data Mode Support
        public void InitializeHmiData(object mySelectedObject, object[] mySelectedObjects, string propertyName, IContext utahContext)
        {
            if (!IsDisposed)
            {
                try
                {
                    // ResumeLayout in the finally block runs whether or not the adapter calls
                    // throw, so layout is never left suspended.
                    SuspendLayout();

                    uiTypeAdapter.Context = utahContext;
                    uiTypeAdapter.PropertyName = propertyName;
                    uiTypeAdapter.SetSelectedObjects(mySelectedObject, mySelectedObjects);
                }
                catch (Exception ex)
                {
                    // These two are rethrown with their original stack; all other exceptions are
                    // logged and swallowed.
                    if (ex is OutOfMemoryException || ex is StackOverflowException)
                    {
                        throw;
                    }

                    Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService.AddMessageToLogFile(this, ex);
                }
                finally
                {
                    ResumeLayout(true);
                }
            }
        }

        /// <summary>
        /// Pushes the new selection into the adapter, then re-reads the bound property to pick the
        /// tab.
        /// </summary>
        public void RefreshContent(object mySelectedObject, object[] mySelectedObjects)
        {
            if (!IsDisposed)
            {
                if (uiTypeAdapter != null)
                {
                    uiTypeAdapter.SetSelectedObjects(mySelectedObject, mySelectedObjects);
                }
                RefreshContent();
            }
        }

        /// <summary>
        /// Set during a refresh: setting SelectedTabPage raises OnSelectedPageChanged, which then
        /// writes no value back and triggers no further refresh.
        /// </summary>
        private bool inRefreshContent = false;

        public void RefreshContent()
        {
            if (!IsDisposed)
            {
                if (!inRefreshContent)
                {
                    // Nothing happens without a selected object and a PropertyDescriptor, which
                    // the adapter has only after InitializeHmiData gave it a property name.
                    if (uiTypeAdapter != null && uiTypeAdapter.SelectedObject != null && ((ITypeDescriptorContext)uiTypeAdapter).PropertyDescriptor != null)
                    {
                        // Set before SelectedTabPage changes, because that change raises
                        // OnSelectedPageChanged. The finally block resets the flag even when
                        // reading the value throws.
                        inRefreshContent = true;
                        try
                        {
                            // get property value from the selected object
                            object tmpOrgValue = ((ITypeDescriptorContext)uiTypeAdapter).PropertyDescriptor.GetValue(uiTypeAdapter.SelectedObject);
                            foreach (object item in TabPages)
                            {
                                // The first page whose BindPropertyValue equals the current
                                // property value is selected. A page whose BindPropertyValue is
                                // null matches only a null property value.
                                if (item is PropertyTabPage && object.Equals(((PropertyTabPage)item).BindPropertyValue, tmpOrgValue))
                                {
                                    SelectedTabPage = (PropertyTabPage)item;
                                    // Stops at the first match; if no page matches,
                                    // SelectedTabPage is left unchanged.
                                    break;
                                }
                            }
                        }
                        catch (Exception exc1)
                        {
                            UITypeControlBase.CheckRethrowGlobalExceptions(this, exc1);
                        }
                        finally
                        {
                            inRefreshContent = false;
                        }
                    }
                }
            }
        }

        #endregion
    }
}
