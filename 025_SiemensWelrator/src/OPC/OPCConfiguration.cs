/*
 * Provides the controller facts that the export settings need, read from the PLC core object: its
 * name, firmware version, project compatibility version and editing culture. The name and both
 * versions are looked up on first access and cached in the fields at the bottom. The culture is
 * fetched from the culture manager on every call. Failed lookups throw InvalidOperationException
 * and, since nothing is cached then, fail again on the next access.
 */
using System;
using Siemens.Automation.ObjectFrame;
using System.Globalization;
using Siemens.Automation.CommonServices.ReleaseManagement;
using Siemens.Welrator.Common.Toolbox;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.OPC
{
    internal class OpcConfiguration : IOPCConfiguration
    {
        public OpcConfiguration(ICoreObject plcCoreObject)
        {
            if (plcCoreObject == null)
            {
                throw new ArgumentNullException("plcCoreObject");
            }
            m_PlcCoreObject = plcCoreObject;
        }
        #region IOPCConfiguration Members
        /// <summary>
        /// Leading letter stripped from the firmware string before it is parsed.
        /// </summary>
        const char c_VersonConstant = 'V';
        public string PlcName
        {
            get
            {
                return m_PlcName ?? (m_PlcName = m_PlcCoreObject.GetName());
            }
        }

        public Version PlcFwVersion
        {
            get
            {
                // Example: the firmware string "V2.8" becomes "2.8" and parses to Major 2, Minor
                // 8, with Build and Revision -1. A null target info leaves version null, so
                // TryParse fails and the getter throws.
                if (m_PlcFwVersion == null)
                {
                    var targetInfo = m_PlcCoreObject.GetTargetInfo();
                    string version = targetInfo?.VersionInfo.FwVersion;

                    //remove constant 'V '
                    if (!string.IsNullOrEmpty(version) && version[0] == c_VersonConstant) 
                    {
                        version = version.Substring(1);
                    }

                    Version parsedVersion;
                    if (!Version.TryParse(version, out parsedVersion))
                    {
                        throw new InvalidOperationException("Unexpected version string " + version);
                    }

                    m_PlcFwVersion = parsedVersion;
                }

                return m_PlcFwVersion;
            }
        }


        public Version ProjectVersion
        {
            get
            {
                if (m_ProjectVersion == null)
                {
                    // The release management service is loaded by its full type name through the
                    // DLC manager of the object's working context; the direct cast throws if
                    // another type is returned.
                    IReleaseManagementService iService = (IReleaseManagementService)m_PlcCoreObject.GetWorkingContext().DlcManager.Load("Siemens.Automation.CommonServices.ReleaseManagement.ReleaseManagementService"); 
                    m_ProjectVersion = iService.ProjectCompatibilityVersion;
                }

                return m_ProjectVersion;
            }
        }

        public CultureInfo DefaultCulture
        {
            get
            {
                // The environment root object of the object's context must be a service provider;
                // a null object or context also ends in the exception below.
                var serviceProvider = m_PlcCoreObject?.Context?.EnvironmentRootObject as IServiceProvider;
                if (serviceProvider == null)
                {
                    throw new InvalidOperationException(string.Format("Object {0} doesn't implement IServiceProvider!", m_PlcCoreObject));
                }

                var manager = serviceProvider.GetService(typeof (ICultureManager)) as ICultureManager;

                if (manager == null)
                {
                    throw new InvalidOperationException(string.Format("Couldn't retrieve CultureManager from Object {0}!", m_PlcCoreObject));
                }

                return manager.EditingCulture;
            }
        }

        #endregion //IOPCConfiguration Members
        private readonly ICoreObject m_PlcCoreObject;
        private string m_PlcName;
        private Version m_PlcFwVersion;
        private Version m_ProjectVersion;
    }
}
