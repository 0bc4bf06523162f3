/*
 * Decides whether a PROFINET port offers the "programmable peer" entry in a device picker, and
 * reads or writes that port's programmable-peer flag through MachineTailorUtility. The picker
 * entry is one static browsable object shared by every instance. Whether tailoring is supported
 * comes from the base class, which relies on IoControllerInterface. This class overrides that
 * property to find the controller interface from the port and caches the result.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.BrowserDataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.MachineTailor;
using Siemens.Welrator.HwConfiguration.PNFunctions.Port;
using Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.Interface;
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.Basics.BrowserDataBinding.BrowsableHelpers;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.MachineTailoring.UI
{
    public class ProgrammablePeerGUIPort : TailorLogicBase
    {
        private readonly IConfigObject m_Port;
        private IConfigObject m_Interface;

        /// <summary>
        /// This is static, so every port instance adds the same object to its collection.
        /// </summary>
        private static PnPortBrowsableObject s_ProgrammablePeer;

        private bool AlternativePartnerEnabled
        {
            get { return MachineTailorUtility.IsMultipleConnectionEnabled(m_Port); }
        }

        internal PnPortBrowsableObject ProgrammablePeer
        {
            get { return s_ProgrammablePeer ?? (s_ProgrammablePeer = new PnPortBrowsableObject(new MultiLanguageString("Heading_PnIoProgrammablePeer", typeof(PNFunctions)))); }
        }

        internal bool ProgrammablePeerEnabled
        {

            get { return MachineTailorUtility.IsProgrammablePeerEnabled(m_Port); }
            // If the controller does not support machine tailoring, any assignment stores false.
            set { MachineTailorUtility.SetProgrammablePeerStatus(m_Port, MachineTailoringSupported && value); }
        }

        public ProgrammablePeerGUIPort(IConfigBase port, IConfigObject ioInterface)
        {
            m_Port = port?.ConfigObject;
            m_Interface = ioInterface;
        }

        public ProgrammablePeerGUIPort(IConfigBase port) : this(port, null)
        {
        }

        public void AddToObjectPickerIfPossible(BrowsableCollection deviceCollection)
        {
            if (deviceCollection == null)
            {
                throw new System.ArgumentNullException("deviceCollection");
            }

            // The entry is added when the port is already enabled, or when tailoring is supported
            // and alternative partners are off; for example, supported with an alternative partner
            // enabled gives no entry.
            if (!ProgrammablePeerEnabled)
            {
                if (!MachineTailoringSupported || AlternativePartnerEnabled)
                {
                    return;
                }
            }
 
            deviceCollection.Add(ProgrammablePeer);
        }

        protected override IConfigObject IoControllerInterface
        {
            get
            {
                if (m_Interface == null)
                {
                    // The port's own interface is the starting point; if it is already a
                    // controller interface, the step below is skipped.
                    m_Interface = NavigationUtilities.GetInterfaceOfPort(m_Port.ConfigObject);

                    // A device interface is replaced by the controller interface it is assigned
                    // to.
                    if (!Utility.IsProfinetControllerInterfaceSubmodule(m_Interface as IConfigBase))
                    {
                        m_Interface = NavigationUtilities.GetControllerInterfaceOfDeviceInterface(m_Interface);
                    }

                    // For an I-device whose PDEV is decentral, one more step moves up to that
                    // I-device's own controller interface.
                    if (m_Interface != null && AttributeUtilities.IsIDevice(m_Interface) && AttributeUtilities.IsDecentralPDEV(m_Interface))
                    {
                        m_Interface = NavigationUtilities.GetControllerInterfaceOfDeviceInterface(m_Interface);
                    }
                }

                // A null result is not cached, so the lookup is tried again on the next read.
                return m_Interface;
            }
        }
    }
}
