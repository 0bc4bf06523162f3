// Stands in for the host framework's Siemens.Automation.FrameApplication.ViewManager class AbstractViewDlc, as the PLC languages name it:
// the base of a view, which attaches to a working context, creates its control on first use and disposes it.
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.FrameApplication.WindowManager;
using Siemens.Automation.UI.Controls;

namespace Siemens.Automation.FrameApplication.ViewManager
{
    public class AbstractViewDlc<T> : IView, IDisposable
    {
        T m_Control;
        bool m_ControlCreated;
        readonly bool m_NotifyVisibleChanged;
        bool m_Visible;

        public AbstractViewDlc()
        {
        }

        /// <summary>A view that is told (OnVisibleChanged) when the framework shows or hides it.</summary>
        public AbstractViewDlc(bool notifyVisibleChanged)
        {
            m_NotifyVisibleChanged = notifyVisibleChanged;
        }

        /// <summary>Whether the framework shows the view.</summary>
        public bool Visible
        {
            get { return m_Visible; }
            set
            {
                if (m_Visible == value)
                    return;
                m_Visible = value;
                if (m_NotifyVisibleChanged)
                    OnVisibleChanged();
            }
        }

        public IWorkingContext WorkingContext { get; private set; }

        public virtual string ClassName => GetType().FullName;

        public IViewFrame ViewFrame { get; private set; }

        /// <summary>The view's control, created by <see cref="CreateViewControl"/> on first use.</summary>
        public T Control
        {
            get
            {
                if (!m_ControlCreated)
                {
                    m_Control = CreateViewControl();
                    m_ControlCreated = true;
                }
                return m_Control;
            }
        }

        System.Windows.Forms.Control IView.Control => Control as System.Windows.Forms.Control;

        /// <summary>Set by the framework when it shows the view in a frame; a new frame is announced by OnViewFrameChanged.</summary>
        IViewFrame IView.ViewFrame
        {
            get { return ViewFrame; }
            set
            {
                IViewFrame previous = ViewFrame;
                ViewFrame = value;
                if (previous != value)
                {
                    OnViewFrameChanged(value, previous);
                }
            }
        }

        public virtual bool CanClose()
        {
            return true;
        }

        /// <summary>The domain logic the view was given.</summary>
        protected IViewDomainLogic ViewDomainLogic { get; private set; }

        public virtual void SetDomainLogic(IViewDomainLogic domainLogic)
        {
            ViewDomainLogic = domainLogic;
        }

        public virtual bool Attach(IWorkingContext workingContext)
        {
            WorkingContext = workingContext;
            return true;
        }

        public virtual void PostAttach()
        {
        }

        public virtual void PreDetach()
        {
        }

        public virtual void SetPayload(object payload)
        {
        }

        public virtual void Close()
        {
            Dispose();
        }

        protected virtual T CreateViewControl()
        {
            return Activator.CreateInstance<T>();
        }

        protected virtual object GetService(Type serviceType)
        {
            return serviceType.IsInstanceOfType(this) ? this : null;
        }

        object IServiceProvider.GetService(Type serviceType) => GetService(serviceType);

        /// <summary>A view keeps no session state of its own.</summary>
        protected virtual object OnGetSessionState(SessionReason sessionReason)
        {
            return null;
        }

        protected virtual void OnRestoreSessionState(object session, SessionReason sessionReason)
        {
        }

        protected virtual void OnToolTipInfoRequested(ToolTipInfoEventArgs e)
        {
        }

        protected virtual void OnToolTipLinkClicked(LinkClickedEventArgs e)
        {
        }

        protected virtual void OnViewFrameChanged(IViewFrame currentViewFrame, IViewFrame previousViewFrame)
        {
        }

        protected virtual void OnVisibleChanged()
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && m_ControlCreated)
            {
                (m_Control as IDisposable)?.Dispose();
                m_ControlCreated = false;
            }
        }
    }
}
