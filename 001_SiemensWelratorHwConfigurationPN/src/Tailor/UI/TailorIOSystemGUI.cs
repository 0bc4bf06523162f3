namespace Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.UI
{
    /// <summary>
    /// Tailoring view of one IO system; the controller interface may be given up front or looked up
    /// from the IO system on first use.
    /// </summary>
    class TailorIOSystemGUI : Interface.TailorLogicBase
    {
        private Basics.Basics.IConfigObject m_IOSystem;
        private Basics.Basics.IConfigObject m_IOControllerInterface;

        public Interface.ITailoringConsistency TailorIoSystem
        {
            get
            {
                // A new wrapper is built on each read, taking the controller interface from the
                // lazy property so that it is looked up if not yet known.
                return new TailoredIoSystem(m_IOSystem, IoControllerInterface);
            }
        }


        public TailorIOSystemGUI(Basics.Basics.IConfigBase ioSystem, Basics.Basics.IConfigObject ioControllerIF)
            : base()
        {
            m_IOSystem = ioSystem?.ConfigObject;
            m_IOControllerInterface = ioControllerIF;
        }

        protected override Basics.Basics.IConfigObject IoControllerInterface
        {
            get
            {
                // Lookup runs only while the field is null, so a null result is retried on every
                // later read.
                if (m_IOControllerInterface == null)
                {
                    m_IOControllerInterface = global::Siemens.Welrator.HwConfiguration.PNFunctions.Common.PnNavigationUtility.GetControllerOfIOSystem(m_IOSystem.ConfigObject)?.ConfigObject;
                }
                return m_IOControllerInterface;
            }
        }
    }
}
