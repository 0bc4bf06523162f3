using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.InstructionProfileEditor
{
    /// <summary>
    /// Base class implementation of the IDlc interface.
    /// </summary>
    abstract class InstructionProfileEditorDlcBase : IDlc
    {
        /// <summary>
        /// Holds the context only between Attach and Detach; at any other time it is null.
        /// </summary>
        private IWorkingContext m_WorkingContext;

        /// <summary>
        /// Gets the working context this document is attached to.
        /// </summary>
        protected IWorkingContext WorkingContext
        {
            get
            {
                return m_WorkingContext;
            }
        }
        #region IDlc Member
        /// <summary>
        /// Attaches the DLC to the given working context.
        /// </summary>
        /// <param name="workingContext">The working context to which the DLC should be attached to.</param>
        bool IDlc.Attach(IWorkingContext workingContext)
        {
            // The context is stored before OnAttach runs, so overrides can already use
            // WorkingContext. Attach always reports success.
            m_WorkingContext = workingContext;
            OnAttach();
            return true;
        }

        /// <summary>
        /// Invoked after this DLC object has been attached to the given working context.
        /// </summary>
        void IDlc.PostAttach()
        {
            OnPostAttach();
        }

        /// <summary>
        /// Invoked just before a working context gets detached.
        /// </summary>
        void IDlc.PreDetach()
        {
            OnPreDetach();
        }

        /// <summary>
        /// Gets the state this DLC has to unload.
        /// </summary>
        PreDetachResults IDlc.CanUnload
        {
            get
            {
                return OnCanUnload();
            }
        }

        /// <summary>
        /// Removes the DLC from the given working context.
        /// </summary>
        void IDlc.Detach()
        {
            // OnDetach runs while WorkingContext is still set; the context is cleared only
            // afterwards.
            OnDetach();
            m_WorkingContext = null;
        }

        /// <summary>
        /// Clones an instance of this DLC.
        /// </summary>
        /// <param name="workingContext">The working context to which the DLC should be attached to.</param>
        /// <returns>
        /// A newly created IDlc instance attached to the specified working context
        /// and with the state of the DLC this Clone method has been invoked on.
        /// If there is no such state to be cloned null is returned.
        /// </returns>
        IDlc IDlc.Clone(IWorkingContext workingContext)
        {
            // The base implementation returns null, meaning there is no state to clone; overrides
            // supply a copy.
            return OnClone(workingContext);
        }

        /// <summary>
        /// Gets the class name to identifiy the DLC.
        /// </summary>
        string IDlc.ClassName
        {
            get
            {
                return OnGetClassName();
            }
        }

        /// <summary>
        /// Gets the working context to which the DLC is attached.
        /// </summary>
        IWorkingContext IDlc.WorkingContext
        {
            get
            {
                return m_WorkingContext;
            }
        }
        #endregion

        #region Protected operations

        /// <summary>
        /// Invoked while attaching the DLC to a working context.
        /// </summary>
        protected virtual void OnAttach()
        {
        }

        /// <summary>
        /// Invoked after the DLC has been attached to the working context.
        /// </summary>
        protected virtual void OnPostAttach()
        {
        }

        /// <summary>
        /// Invoked before the DLC gets detached.
        /// </summary>
        protected virtual void OnPreDetach()
        {
        }

        /// <summary>
        /// Invoked while detaching the working context.
        /// </summary>
        protected virtual void OnDetach()
        {
        }

        /// <summary>
        /// Returns the value defining whether this DLC can be unloaded.
        /// </summary>
        /// <returns>The value defining whether this DLC can be unloaded.</returns>
        protected virtual PreDetachResults OnCanUnload() { return PreDetachResults.CanUnload; }

        /// <summary>
        /// Clones an instance of this DLC.
        /// </summary>
        /// <param name="workingContext">The working context to which the DLC should be attached to.</param>
        /// <returns>
        /// A newly created IDlc instance attached to the specified working context
        /// and with the state of the DLC this Clone method has been invoked on.
        /// If there is no such state to be cloned null is returned.
        /// </returns>
        protected virtual IDlc OnClone(IWorkingContext workingContext) { return null; }

        /// <summary>
        /// Returns the class name to identifiy the DLC.
        /// </summary>
        /// <returns>The class name to identifiy the DLC.</returns>
        protected virtual string OnGetClassName() { return GetType().FullName; }
        #endregion
    }
}
