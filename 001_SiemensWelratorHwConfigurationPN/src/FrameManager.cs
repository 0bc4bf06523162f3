using System;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.PNFunctions.Cir;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    /// <summary>
    /// Manages calculation of fixed values of cir fields
    /// </summary>
    internal class FrameManager : IDlc, IFrameManager
    {
        /// <summary>
        /// Set by Attach and cleared by Detach. Null while detached.
        /// </summary>
        private IWorkingContext m_WorkingContext;

        /// <summary>
        /// Gets a value indicating whether this DLC can be unloaded.
        /// </summary>
        public PreDetachResults CanUnload => default(PreDetachResults);

        /// <summary>
        /// Gets the name of the class.
        /// </summary>
        /// <returns>The name of the class.</returns>
        public string ClassName => this.GetType().Name;

        /// <summary>
        /// Gets the working context.
        /// </summary>
        public IWorkingContext WorkingContext => m_WorkingContext;

        /// <summary>
        /// Attaches the specified working context to the current DLC.
        /// </summary>
        /// <param name="workingContext">The working context.</param>
        /// <returns>returns true if attach succeded.</returns>
        public bool Attach(IWorkingContext workingContext)
        {
            // A null context is rejected, so after a successful Attach WorkingContext is never
            // null.
            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }

            m_WorkingContext = workingContext;
            return true;
        }

        /// <summary> Clone the FrameManager class. </summary>
        /// <param name="workingContext"> The working context. </param>
        /// <returns> A new instance of the DLC. </returns>
        public IDlc Clone(IWorkingContext workingContext)
        {
            // The given context is ignored. The new instance is unattached until Attach is called.
            return new FrameManager();
        }

        /// <summary>
        /// Detaches the current DLC.
        /// </summary>
        public void Detach()
        {
            m_WorkingContext = null;
        }

        /// <summary>
        /// Called after attaching the DLC.
        /// </summary>
        public void PostAttach()
        {
        }

        /// <summary>
        /// Called before detaching the DLC.
        /// </summary>
        public void PreDetach()
        {
        }


        /// <summary>
        /// Saves required CIR attributes(these attributes are used while PN-Activation)
        /// for all modules
        /// </summary>
        /// <param name="controller">The controller.</param>
        public void SaveFrames(IConfigBase controller)
        {
            if (controller == null)
            {
                throw new ArgumentNullException("controller");
            }

            CirUtilities.SaveFrameDatas(controller);
        }

        /// <summary>
        /// Saves required CIR attributes(these attributes are used while PN-Activation)
        /// for all modules
        /// </summary>
        /// <param name="controller">The controller.</param>
        public void SaveFrames(ICoreObject controller)
        {
            // Only a null argument throws. A missing facade or config object makes this a silent
            // no-op.
            if (controller == null)
            {
                throw new ArgumentNullException("controller");
            }

            var facade = controller.LoadHwcnBasicsFacadeDlc();
            if (facade != null)
            {
                var configBase = facade.GetConfigObject(controller);
                if (configBase != null)
                {
                    // Both overloads end in the same save, so the CPU and CIR-support checks in
                    // SaveFrameDatas apply to each.
                    CirUtilities.SaveFrameDatas(configBase);
                }
            }
        }
    }
}
