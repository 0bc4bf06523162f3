/*
 * Lazily loads a board selection control through the working context's DLC manager the first time
 * SelectionBoard is read, then caches it for later reads. DisposeController, which Dispose also
 * calls, releases that control. The control is asked to dispose itself only while the working
 * context is neither detaching nor detached, but the cached reference is dropped in every case. A
 * later read of SelectionBoard therefore loads a fresh control.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Hwcn.UI.Interfaces;
using Siemens.Automation.DomainServices.UI.OnlineCommon;


namespace Siemens.Welrator.Safety.Hwcn.UI.Services
{
	/// <summary>
	/// Assignment-Service für FAdressen
	/// </summary>
	public sealed class AssignFAddressService : IAssignFAddressService, IDisposable
    {
        #region Fields

        #region SelectionBoard

        IBoardSelectionControl m_SelectionBoard;

        #endregion SelectionBoard

        private readonly IWorkingContext m_WorkingContext;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AssignFAddressService"/> class.
        /// </summary>
        /// <param name="workingContext">The working context.</param>
        public AssignFAddressService(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext;
        }

        #endregion Constructors

        #region Properties

        #region SelectionControl

        public IBoardSelectionControl SelectionBoard
        {
            // If Load returns null or an object that lacks IBoardSelectionControl, the as-cast
            // yields null and nothing is cached, so the next read tries the load again.
            get { return m_SelectionBoard ?? (m_SelectionBoard = m_WorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.UI.OnlineCommon.BoardSelectionControl") as IBoardSelectionControl); }
        }
        #endregion SelectionControl

        #endregion Properties

        #region IAssignFAddressService Members

        public void DisposeController()
        {
            if (m_SelectionBoard != null)
            {
                // The control's own teardown is skipped once the context is going away; only the
                // reference is released then.
                if (!m_WorkingContext.IsDetaching
                    && !m_WorkingContext.IsDetached)
                {
                    m_SelectionBoard.DisposeControl();
                }
                // Clearing the reference makes a second DisposeController or Dispose call do
                // nothing.
                m_SelectionBoard = null;
            }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            DisposeController();
        }

        #endregion
    }
}
