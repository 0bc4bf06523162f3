using System;
using Siemens.Automation.Basics;


namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Menu service implementation for the block logic module.
    /// </summary>
    public class MenuService : IDlc
    {
        #region IDlc implementation

        /// <summary>
        /// Gets the current working context.
        /// </summary>
        public IWorkingContext WorkingContext { get { return null; } }

        /// <summary>
        /// Implements the post attach processing.
        /// </summary>
        public void PostAttach()
        {
        }

        /// <summary>
        /// Attaches the DLC.
        /// </summary>
        /// <returns>True if successful.</returns>
        public bool Attach(IWorkingContext workingContext)
        {
            // Attaching always succeeds because this service holds no state to set up.
            return true;
        }

        /// <summary>
        /// Clones the DLC.
        /// </summary>
        /// <returns>Clone of this instance.</returns>
        public IDlc Clone(IWorkingContext workingContext)
        {
            // Cloning returns null, so a caller of Clone gets no new instance.
            return null;
        }

        /// <summary>
        /// Performs pre-detach activities.
        /// </summary>
        public void PreDetach()
        {
        }

        /// <summary>
        /// Detaches this DLC.
        /// </summary>
        public void Detach()
        {
        }

        /// <summary>
        /// Determines whether the component can unload or not.
        /// </summary>
        /// <value>PreDetachResults value.</value>
        public PreDetachResults CanUnload { get { return PreDetachResults.OK; } }

        /// <summary>
        /// Gets the component's name.
        /// </summary>
        /// <value>String value.</value>
        public string ClassName { get { return null; } }

        #endregion

        /// <summary>
        /// Disposes.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
