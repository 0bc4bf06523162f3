/*
 * Adapts a language control that is a Windows Forms Control to the facade contract. The
 * constructor hooks the control's GotFocus and SizeChanged events, AddToContainer makes the
 * control the only child of a container, and RemoveFromContainer detaches it again. Each
 * ScrollableControl container it is added to is remembered, so later size changes of the control
 * keep that container's AutoScrollMinSize equal to the control's size. Dispose unhooks both
 * events.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities
{
    /// <summary>
    /// This class facades language controls based on Control.
    /// </summary>
    /// <remarks>
    /// Proper interpretation of facaded.GotFocus.
    /// </remarks>
    internal sealed class ControlLanguageControlFacade : LanguageControlFacadeBase
    {
        #region Fields (2) 

        private readonly Control m_Control;
        /// <summary>
        /// Containers currently hosting the control that can scroll; AddToContainer fills it,
        /// RemoveFromContainer empties it, and every SizeChanged of the control reads it.
        /// </summary>
        private readonly IList<ScrollableControl> m_ScrollableContainers = new List<ScrollableControl>();

        #endregion Fields 

        public ControlLanguageControlFacade(ILanguageControl languageControl)
            : base(languageControl)
        {
            if (languageControl == null) throw new ArgumentNullException("languageControl");
            if (!(languageControl is Control))
            {
                throw new ArgumentException("Parameter value must be derived from System.Windows.Forms.Control", "languageControl");
            }

            m_Control = (Control)languageControl;
            // GotFocus is passed to the base class, which raises its own GotFocus with the facade
            // as sender.
            m_Control.GotFocus += RaiseGotFocus;
            m_Control.SizeChanged += ControlSizeChanged;
        }

        #region Methods (8) 

        // Protected Methods (7) 

        protected override void AddToContainer(Control container)
        {
            container.SuspendLayout();
            // Any previous children of the container are removed, so the control always ends up as
            // its only child, placed at the top-left corner.
            container.Controls.Clear();
            m_Control.Location = new Point(0, 0);
            container.BackColor = m_Control.BackColor;
            container.Controls.Add(m_Control);

            var scrollableControl = container as ScrollableControl;
            if (scrollableControl != null)
            {
                // Setting the minimum scroll size to the control's size lets the container scroll
                // over the control's full area, e.g. a 300x200 container around an 800x600
                // control.
                scrollableControl.AutoScrollMinSize = m_Control.Size;
                m_ScrollableContainers.Add(scrollableControl);
            }

            container.ResumeLayout();
        }

        protected override void RemoveFromContainer(Control container)
        {
            var scrollableContainer = container as ScrollableControl;
            if (scrollableContainer != null)
            {
                m_ScrollableContainers.Remove(scrollableContainer);
            }
            container.Controls.Remove(m_Control);
        }
        protected override Size GetSize()
        {
            return m_Control.Size;
        }

        protected override void SetSize(Size size)
        {
            m_Control.Size = size;
        }

        protected override bool GetVisible()
        {
            return m_Control.Visible;
        }

        protected override void SetVisible(bool visible)
        {
            m_Control.Visible = visible;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_Control.GotFocus -= RaiseGotFocus;
                m_Control.SizeChanged -= ControlSizeChanged;
            }

            base.Dispose(disposing);
        }

        // Private Methods (1) 

        private void ControlSizeChanged(object sender, EventArgs eventArgs)
        {
            // Runs on each size change of the control; with no container registered it does
            // nothing.
            foreach (var scrollableContainer in m_ScrollableContainers)
            {
                scrollableContainer.AutoScrollMinSize = m_Control.Size;
            }
        }

        #endregion Methods 
    }
}
