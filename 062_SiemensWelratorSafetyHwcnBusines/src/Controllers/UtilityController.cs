/*
 * Gives other code access to the failsafe utility functions. LoadService loads the utility loader
 * DLC through the working context and exposes its Utilizer. GetCpu uses that Utilizer to resolve
 * the CPU for a device. UnloadService disposes the controller, and the dispose path hands the
 * loader back to the DLC manager once. LoadService must succeed before Utilizer or GetCpu are
 * used.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.FHwcn.Utilities;

namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Controllers
{
    /// <summary>
    /// This controller is used to load and access the FailsafeUtilities DLC. It is used to execute all operations
    /// in the List.
    /// </summary>
    internal class UtilityController : NoDilControllerBase, INoDilBLService, IUtilityController
    {
        private IFailsafeUtilityLoaderDlc m_UtilityLoader;
        private bool m_Disposed;

        internal UtilityController(IWorkingContext context)
            : base(context)
        {
        }
        #region INoDilBLService Member

        public IFUtilizer Utilizer { get; private set; }

        public IConfigBase GetCpu(IConfigBase device)
        {
            if (device == null)
                throw new ArgumentNullException(nameof(device));

            // A device that is itself a CPU is returned unchanged. Any other device is mapped to
            // the controller that owns it.
            return Utilizer.Base.VerifyProperty(Welrator.HwConfiguration.Basics.Utilities.DeviceItemType.IsCpu, device) ? device : Utilizer.Navigation.GetControllerOfDevice(device);
        }

        public bool LoadService()
        {
            if (ControllerContext != null)
            {
                m_UtilityLoader = (ControllerContext.DlcManager.Load("Siemens.Simatic.Hwcn.FHwcn.Common.FailsafeUtilityLoader.FailsafeUtilityLoaderDlc", true)
                                                    as IFailsafeUtilityLoaderDlc);
                if (m_UtilityLoader == null)
                    return false;
                Utilizer = m_UtilityLoader.Utilizer;
            }
            // With no context, the result only shows whether a Utilizer was set by an earlier
            // successful load.
            return Utilizer != null;
        }

        public bool UnloadService()
        {
            // It returns false when no load has succeeded. After a load, it returns true every
            // time, even though the unload itself runs only on the first dispose.
            if (m_UtilityLoader == null)
                return false;
            else
            {
                Dispose();
                return true;
            }
        }

        /// <summary>
        /// Dispose of the plug-in.
        /// </summary>
        public void Dispose()
        {
            // The flag is set after Dispose(true), so the loader is unloaded at most once;
            // m_UtilityLoader itself is not cleared.
            if (!m_Disposed)
            {
                Dispose(true);
                m_Disposed = true;
            }
        }

        /// <summary>
        /// Dispose method.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                // A detached context skips the unload, so the loader is only released while the
                // context is still attached.
                if (!ControllerContext.IsDetached)
                {
                    if (ControllerContext != null)
                    {
                        ControllerContext.DlcManager.Unload(m_UtilityLoader);
                    }
                }
            }
        }
        #endregion
    }
}
