/*
 * Wraps a controller interface object so redundancy detection can ask for its head module id,
 * which S2 variants it supports, and its redundant partner. The id and both S2 flags are computed
 * through Lazy fields, once, on first read. The partner is looked up again on every access and
 * returned as a new wrapper that shares the same navigation helper. Both S2 flags read the same
 * integer attribute, "PnioRedConfigSupported", and each tests its own bit.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.RedundancyLevelDetection
{
    /// <summary>
    /// Controller who might be could be redundant
    /// </summary>
    internal class ControllerRole : IController
    {
        /// <summary>
        /// Controller is abstraction of controller interface
        /// </summary>
        private readonly ICoreObject m_ControllerInterface;
        private readonly Lazy<bool> m_SupportsNotNormConformS2;
        private readonly Lazy<bool> m_SupportsNormConformS2;
        private readonly Lazy<string> m_ObjectID;

        private readonly INavigationHelper m_NavigationHelper;

        /// <summary>
        /// Bit masks into PnioRedConfigSupported: for a value of 3 both S2 flags are true, for 2
        /// only SupportsNormConformS2 is true, and for 0 neither is.
        /// </summary>
        private const int s_NotNormConformSupported = 0x01;
        private const int s_NormConformSupported = 0x02;

        /// <summary>
        /// Controller interface of redundant partner of the current controller (or null if there is no redundant partner)
        /// </summary>
        public IController RedundantPartner => GetRedundantPartner();

        /// <summary>
        /// Id to identify the head module
        /// </summary>
        public string ObjectID => m_ObjectID.Value;


        /// <summary>
        /// Controller supports norm-conform S2 only?
        /// </summary>
        public bool SupportsNormConformS2 => m_SupportsNormConformS2.Value;

        /// <summary>
        /// Controller supports notnorm-conform S2 only?
        /// </summary>
        public bool SupportsNotNormConformS2 => m_SupportsNotNormConformS2.Value;


        public ControllerRole(ICoreObject controllerInterface, INavigationHelper navigationHelper)
        {
            // Null arguments are rejected here, so the lazy delegates below can dereference both
            // fields without checks.
            m_ControllerInterface = controllerInterface ?? throw new ArgumentNullException(nameof(controllerInterface));
            m_NavigationHelper = navigationHelper ?? throw new ArgumentNullException(nameof(navigationHelper));
            // The delegates are only stored here, so no attribute or navigation access happens
            // until a property is first read.
            m_ObjectID = new Lazy<string>(GetObjectId);
            m_SupportsNotNormConformS2 = new Lazy<bool>(ControllerSupportsNotNormConformS2);
            m_SupportsNormConformS2 = new Lazy<bool>(ControllerSupportsNormConformS2);
        }

        private string GetObjectId()
        {
            var headModule = m_NavigationHelper.GetHeadModule(m_ControllerInterface);
            // A missing head module gives a null ObjectID instead of an exception.
            return headModule?.Id.ToString();
        }

        private bool ControllerSupportsNotNormConformS2()
        {
            var controllerConfigObject = m_ControllerInterface.GetConfigObject();
            // A missing attribute yields the default 0, so the flag comes out false.
            var controllerPnioRedConfigSupported = controllerConfigObject.AttributeAccess.GetAnyAttribute<int>("PnioRedConfigSupported", new AttributeAccessCode(), 0);

            return (controllerPnioRedConfigSupported & s_NotNormConformSupported) > 0;
        }
        private bool ControllerSupportsNormConformS2()
        {
            var controllerConfigObject = m_ControllerInterface.GetConfigObject();
            var controllerPnioRedConfigSupported = controllerConfigObject.AttributeAccess.GetAnyAttribute<int>("PnioRedConfigSupported", new AttributeAccessCode(), 0);

            return (controllerPnioRedConfigSupported & s_NormConformSupported) > 0;
        }
        private IController GetRedundantPartner()
        {
            var redundantPartnerInterface = m_NavigationHelper.GetRedundantPartnerInterface(m_ControllerInterface);
            if (redundantPartnerInterface == null)
            {
                return null;
            }
            // A new wrapper is built on each call, so two reads of RedundantPartner return
            // different objects and repeat the navigation.
            return new ControllerRole(redundantPartnerInterface, m_NavigationHelper);
        }
    }
}
