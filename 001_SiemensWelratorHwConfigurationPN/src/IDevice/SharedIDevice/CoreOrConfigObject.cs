using System;
using Siemens.Welrator.HwConfiguration.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Domain;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    /// <summary>
    /// Holds a core object and lazily resolves its config object; the core object is never null
    /// after construction.
    /// </summary>
    internal class CoreOrConfigObject
    {
        private readonly ICoreObject m_CoreObject;
        private IConfigBase m_ConfigObject;

        /// <summary>
        /// Utility to support the frequent combination use ICoreObject and IConfigObject, while we avoid to call the GetConfigObject() if unnecessary.
        /// </summary>
        /// <param name="coreObject">See <see cref="ICoreObject"/>.</param>
        public CoreOrConfigObject(ICoreObject coreObject)
        {
            m_CoreObject = coreObject ?? throw new ArgumentNullException(nameof(coreObject));
        }

        /// <summary>
        /// Utility to support the frequent combination use ICoreObject and IConfigObject, while we avoid to call the GetConfigObject() if unnecessary.
        /// </summary>
        /// <param name="configBase">See <see cref="IConfigBase"/>.</param>
        public CoreOrConfigObject(IConfigBase configBase)
        {
            m_ConfigObject = configBase ?? throw new ArgumentNullException(nameof(configBase));
            // The core object is taken from the config object, so both constructors satisfy the
            // same non-null rule.
            m_CoreObject = m_ConfigObject.CoreObject;
        }

        /// <summary>
        /// If the CoreOrConfig instance created by ICoreObject, you can access its CoreObject (no load will occur).
        /// If created by IConfigObject, you can access its CoreObject, even if the respective config object is not loaded (again, no load will occur).
        /// </summary>
        public ICoreObject CoreObject => m_CoreObject;

        /// <summary>
        /// Guaranteed accessible at any time (triggers loading if required).
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public IConfigBase ConfigObject => m_ConfigObject ?? (m_ConfigObject = m_CoreObject.GetConfigObject());

        /// <summary>
        /// True if the IConfigBase is already loaded.
        /// <para>False if the instance was created with ICoreObject or if the <see cref="ConfigObject"/> wasn't retrieved, yet.</para>
        /// </summary>
        public Boolean IsConfigObjectLoaded => m_ConfigObject != null;

        /// <summary>
        /// Returns the IHwcnBasicsFacade (loading the ConfigObject if necessary).
        /// </summary>
        /// <returns>IHwcnBasicsFacade.</returns>
        public IHwcnBasicsFacade HwcnBasicsFacade
        {
            get
            {
                // While nothing is loaded, the facade is fetched from the core object so that
                // reading it does not force the config object to load.
                if (!IsConfigObjectLoaded)
                {
                    var hwcnBasicsFacade = m_CoreObject.LoadHwcnBasicsFacadeDlc();
                    return hwcnBasicsFacade;
                }
                return m_ConfigObject.HwcnBasicsFacade; // We know the ConfigObject is loaded, so we do not need to load it again.
            }
        }
    }
}
