/*
 * Wraps a language control and implements the facade interface explicitly, passing size,
 * visibility and container handling to abstract methods that each concrete facade supplies for its
 * kind of control. Optional abilities such as command target, selection, forced selection and
 * graphics preparation are found by type tests on the wrapped control, so a control lacking one
 * yields null or does nothing. Subclasses route their control's GotFocus into RaiseGotFocus and
 * unhook it in Dispose(bool).
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities
{
    internal abstract class LanguageControlFacadeBase : ILanguageControlFacade, IDisposable, IPrepareGraphics
    {
        private readonly ILanguageControl m_LanguageControl;

        protected LanguageControlFacadeBase(ILanguageControl languageControl)
        {
            if (languageControl == null) throw new ArgumentNullException("languageControl");
            m_LanguageControl = languageControl;
        }

        event EventHandler ILanguageControlFacade.GotFocus { add { m_GotFocus += value; } remove { m_GotFocus -= value; } }
        private event EventHandler m_GotFocus;
        protected void RaiseGotFocus(object sender, EventArgs e)
        {
            // Copying the delegate first keeps a handler removed between the null check and the
            // call from causing a null invocation; the original sender and arguments are replaced
            // by this facade and EventArgs.Empty.
            EventHandler consumers = m_GotFocus;

            if (consumers != null)
                consumers(this, EventArgs.Empty);
        }

        Size ILanguageControlFacade.Size { get { return GetSize(); } set { SetSize(value); } }

        bool ILanguageControlFacade.Visible { get { return GetVisible(); } set { SetVisible(value); } }

        /// <summary>
        /// Unlike the other optional members this uses a hard cast, so a control not implementing
        /// IUseLanguageServices throws InvalidCastException on get or set.
        /// </summary>
        ILanguageServiceProvider ILanguageControlFacade.LanguageServiceProvider { get { return ((IUseLanguageServices)m_LanguageControl).LanguageServiceProvider; } set { ((IUseLanguageServices)m_LanguageControl).LanguageServiceProvider = value; } }

        ICommandTarget ILanguageControlFacade.CommandTarget { get { return m_LanguageControl as ICommandTarget; } }

        ISelectionProvider ILanguageControlFacade.SelectionProvider { get { return m_LanguageControl as ISelectionProvider; } }

        void ILanguageControlFacade.AddToContainer(Control container) { AddToContainer(container); }

        void ILanguageControlFacade.RemoveFromContainer(Control container) { RemoveFromContainer(container); }

        void ILanguageControlFacade.SelectUId(int uId)
        {
            var forceSelection = m_LanguageControl as IForceSelection;
            if (forceSelection != null)
            {
                forceSelection.SelectUId(uId);
            }
        }

        public void PrepareGraphics(Graphics grfx)
        {
            var prepareGraphics = m_LanguageControl as IPrepareGraphics;
            if (prepareGraphics != null)
            {
                prepareGraphics.PrepareGraphics(grfx);
            }
        }

        protected abstract void AddToContainer(Control container);
        protected abstract void RemoveFromContainer(Control container);
        protected abstract Size GetSize();
        protected abstract void SetSize(Size size);
        protected abstract bool GetVisible();
        protected abstract void SetVisible(bool visible);

        /// <summary>
        /// Empty here; the overrides release their event subscriptions and then call this base.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
