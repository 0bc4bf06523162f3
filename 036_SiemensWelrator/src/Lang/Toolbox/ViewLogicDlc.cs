using Siemens.Automation.ObjectFrame;
using Siemens.Automation.FrameApplication;

namespace Siemens.Welrator.Lang.Toolbox
{
    /// <summary>
    /// Base class for all view logic dlcs.
    /// </summary>
    /// <typeparam name="TView">The type of the view.</typeparam>
    public class ViewLogicDlc<TView> : CommandTargetDlc, IViewDomainLogic
    {
        /// <summary>
        /// The object the view shows.
        /// </summary>
        private ICoreObject m_CoreObject;

        /// <summary>
        /// The object the view shows.
        /// </summary>
        public ICoreObject CoreObject
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return m_CoreObject;
            }
        }

        /// <summary>
        /// The view service.
        /// </summary>
        private TView m_View;

        /// <summary>
        /// The View of the that belongs to this logic.
        /// </summary>
        public TView View
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return m_View;
            }
        }

        /// <summary>
        /// Initializes an instance of the type.
        /// </summary>
        public ViewLogicDlc()
        {

        }

        /// <summary>
        /// Sets the object for the view logic.
        /// </summary>
        /// <param name="payload">The object to show.</param>
        public virtual void SetPayload(object payload)
        {
            // A payload that is not an ICoreObject leaves CoreObject null, and OnSetPayload is
            // still called.
            m_CoreObject = payload as ICoreObject;

            OnSetPayload();
        }

        /// <summary>
        /// Sets the view service for the view logic.
        /// </summary>
        /// <param name="view">The view to set.</param>
        void IViewDomainLogic.SetView(IView view)
        {
            // The view must be a TView, or this throws InvalidCastException before OnSetView runs.
            m_View = (TView)view;

            OnSetView();
        }

        /// <summary>
        /// Called by <see cref="SetPayload"/> when done.
        /// </summary>
        protected virtual void OnSetPayload()
        {

        }


        /// <summary>
        /// Called by <see cref="SetView"/> when done.
        /// </summary>
        protected virtual void OnSetView()
        {

        }
    }
}
