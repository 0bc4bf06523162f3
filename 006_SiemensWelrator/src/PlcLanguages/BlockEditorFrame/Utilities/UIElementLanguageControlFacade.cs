/*
 * Adapts a language control that is a windowless UIElement. AddToContainer wraps it in a new
 * HostElement that is placed into the container, and RemoveFromContainer detaches it from that
 * host and disposes the host. As in the Control facade, scrollable containers are tracked so the
 * element's size changes update their AutoScrollMinSize. The GotFocus and SizeChanged
 * subscriptions made in the constructor are undone in Dispose.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    using Siemens.Automation.UI.Controls.WindowlessFramework;
    using Siemens.Welrator.PlcLanguages.PLInterface;

    internal sealed class UIElementLanguageControlFacade : LanguageControlFacadeBase
    {
        private readonly UIElement m_UIElement;
        private readonly IList<ScrollableControl> m_ScrollableContainers = new List<ScrollableControl>();

        public UIElementLanguageControlFacade(ILanguageControl languageControl)
            : base(languageControl)
        {
            if (languageControl == null) throw new ArgumentNullException("languageControl");
            if (!(languageControl is UIElement))
            {
                throw new ArgumentException("Parameter value must be derived from Siemens.Automation.UI.Controls.WindowlessFramework.UIElement", "languageControl");
            }

            this.m_UIElement = (UIElement)languageControl;
            this.m_UIElement.GotFocus += RaiseGotFocus;
            this.m_UIElement.SizeChanged += UIElementSizeChanged;
        }

        protected override void AddToContainer(Control container)
        {
            container.SuspendLayout();

            container.Controls.Clear();
            this.m_UIElement.Location = new Point(0, 0);
            // The element is added hidden; showing it is left to a later set of Visible through
            // the facade.
            this.m_UIElement.Visible = false;

            container.BackColor = this.m_UIElement.BackColor;

            // Each call creates a new host. It starts at the container's size, is anchored to all
            // four sides so it follows the container's resizing, and copies the element's back
            // color and drop setting.
            var hostControl = new HostElement
            {
                AutoScroll = true,
                Size = container.Size,
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
                BackColor = this.m_UIElement.BackColor,
                AllowDrop = this.m_UIElement.AllowDrop,
            };
            hostControl.ChildUIElements.Add(this.m_UIElement);

            hostControl.AddToContainer(container);

            var scrollableControl = container as ScrollableControl;
            if (scrollableControl != null)
            {
                // The container's scroll range follows the element's size, not the host's.
                scrollableControl.AutoScrollMinSize = this.m_UIElement.Size;
                this.m_ScrollableContainers.Add(scrollableControl);
            }

            container.ResumeLayout();
        }

        protected override void RemoveFromContainer(Control container)
        {
            var scrollableContainer = container as ScrollableControl;
            if (scrollableContainer != null)
            {
                this.m_ScrollableContainers.Remove(scrollableContainer);
            }
            // The host is looked up from the element rather than kept in a field; the element is
            // detached first, then the host that AddToContainer created is disposed.
            HostElement hostElement = this.m_UIElement.FindHostElement();
            hostElement.ChildUIElements.Remove(this.m_UIElement);

            hostElement.Dispose();
        }
        protected override Size GetSize()
        {
            return this.m_UIElement.Size;
        }

        protected override void SetSize(Size size)
        {
            this.m_UIElement.Size = size;
        }

        protected override bool GetVisible()
        {
            return this.m_UIElement.Visible;
        }

        protected override void SetVisible(bool visible)
        {
            this.m_UIElement.Visible = visible;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.m_UIElement.GotFocus -= RaiseGotFocus;
                this.m_UIElement.SizeChanged -= UIElementSizeChanged;
            }

            base.Dispose(disposing);
        }

        private void UIElementSizeChanged(object sender, EventArgs e)
        {
            // Keeps every registered container's minimum scroll size equal to the element's new
            // size, e.g. growing the element to 1200x900 makes each such container scroll over
            // 1200x900.
            foreach (var scrollableContainer in m_ScrollableContainers)
            {
                scrollableContainer.AutoScrollMinSize = m_UIElement.Size;
            }
        }
    }
}
