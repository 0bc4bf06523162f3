/*
 * Hands out a connection creator. The manager builds one IOSystemConnectionCreator on first access
 * and reuses it. The DLC wrapper builds its own manager in its constructor and forwards
 * ConnectionCreator to it.
 */
using System;
using Siemens.Welrator.HwConfiguration.PNFunctions.IOSystem.Aspect;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IOSystem.CommonInterface
{
    public class HwcnIOSystemConnectionManager : IHwcnIOSystemConnectionManager
    {
        private IIOSystemConnectionCreator m_ConnectionCreator;

        public IIOSystemConnectionCreator ConnectionCreator
        {
            get
            {
                m_ConnectionCreator = m_ConnectionCreator ?? new IOSystemConnectionCreator();
                return m_ConnectionCreator;
            }
        }
    }

    internal class HwcnIOSystemConnectionManagerDlc : DlcBase, IHwcnIOSystemConnectionManager
    {
        public IIOSystemConnectionCreator ConnectionCreator => m_HwcnIOSystemConnectionManager.ConnectionCreator;

        #region Public
        public HwcnIOSystemConnectionManagerDlc()
        {
            m_HwcnIOSystemConnectionManager = new HwcnIOSystemConnectionManager();
        }

        public override bool Attach(Automation.Basics.IWorkingContext workingContext)
        {
            // A null context is rejected with an exception before the base attach runs.
            if (workingContext == null)
            {
                throw new ArgumentNullException(nameof(workingContext));
            }
            return base.Attach(workingContext);
        }

        public override Automation.Basics.IDlc Clone(Automation.Basics.IWorkingContext workingContext)
        {
            // Each clone gets a fresh manager, so it shares no creator with this instance. If
            // attaching to the given context fails, null is returned instead of an unattached
            // clone.
            Automation.Basics.IDlc dlc = new HwcnIOSystemConnectionManagerDlc();

            return dlc.Attach(workingContext) ? dlc : null;
        }

        private readonly IHwcnIOSystemConnectionManager m_HwcnIOSystemConnectionManager;
        #endregion Public
    }
}
