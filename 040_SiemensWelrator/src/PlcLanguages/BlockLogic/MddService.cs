using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache;
using Siemens.Welrator.PlcLanguages.Model;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The entry point for one controller's device description. The controller family is fixed at
    /// construction, and each group of attributes is created on first use and then reused.
    /// </summary>
    internal class MddService : IMDDService
    {
        #region Private fields

        /// <summary>
        /// Fixed in the constructor; it decides which class family every attribute group is built
        /// from.
        /// </summary>
        private readonly bool m_Classic; 

        /// <summary>
        /// The source of the device description properties; it is read again only after
        /// UpdateMddService.
        /// </summary>
        private readonly IMddPersistentCache m_MddPersistentCache;

        /// <summary>
        /// Holds the MDD properties on which this MDD-Service is based. Because reading the properties takes a 
        /// considerable amount of time, the properties are not refetched in the MddProperties getter on every
        /// call (that's why we have a lazy instantiation here). Only if the MDD-Service is updated we refetch the 
        /// properties of our service.
        /// </summary>
        private IMddProperties m_MddProperties = null;

        /// <summary>
        /// since .NET cannot cache _all_ internal objects each query on one of the sub MDD-service interfaces would result in
        /// a new object. Therefore we store them here, too.
        /// </summary>
        private MddServiceEdit m_MddServiceEdit = null;
        private MddServiceCompile m_MddServiceCompile = null;
        private MddServiceOptimize m_MddServiceOptimize = null;
        private MddServiceDownload m_MddServiceDownload = null;
        private MddServiceTis m_MddServiceTis = null;
        private MddServiceWeb m_MddServiceWeb = null;
        private MddServiceLibrary m_MddServiceLibrary = null;
        private MddServiceTechBmc m_MddServiceTechBmc = null;
        private MddServiceTechNetCp m_MddServiceTechNetCp = null;
        private MddServiceTechHsc m_MddServiceTechHsc = null;
        private MddServiceTechSmc m_MddServiceTechSmc = null;
        private MddServiceAvailableFeatures m_MddServiceAvailableFeatures = null;
        private IMDDServiceOBTypes m_MddServiceObTypes = null;

        #endregion

        #region Construction

        /// <summary>
        /// Constructs a new MDD-Service object.
        /// </summary>
        internal MddService(IMddPersistentCache mddPersistentCache, ICoreObject controllerTarget)
        {
            // Both arguments are checked before the target type check, so null gives an
            // ArgumentNullException.
            if (mddPersistentCache == null)
                throw new ArgumentNullException(nameof(mddPersistentCache));
            if (controllerTarget == null)
                throw new ArgumentNullException(nameof(controllerTarget));

            InternalUtilities.CheckArgumentIsControllerOrCardReaderTarget(controllerTarget, "controllerTarget");

            ControllerTarget = controllerTarget;
            // When no target info is available the controller is treated as non-classic.
            m_Classic = IecplUtilities.GetTargetInfo(controllerTarget)?.IsClassicPLC ?? false;
            m_MddPersistentCache = mddPersistentCache;
        }

        #endregion

        #region Implementation of IMDDService

        /// <summary>
        /// Gets the core-object representing the controller target.
        /// </summary>
        public ICoreObject ControllerTarget
        {
            get;
        }

        /// <summary>
        /// Gets the MDD properties provided by this MDD-Service.
        /// </summary>
        public IMddProperties MddProperties
        {
            get
            {
                // Loaded only once, and fetched again only after UpdateMddService clears it.
                if (m_MddProperties == null)
                    m_MddProperties = m_MddPersistentCache.GetMddProperties(ControllerTarget);
                return m_MddProperties;
            }
        }

        /// <summary>
        /// Updates the MDD-Service. This ensures that all variables are refetched.
        /// </summary>
        public void UpdateMddService()
        {
            // Clearing the properties first makes ReadProperties fetch new ones instead of pushing
            // the stale copy to the groups.
            m_MddProperties = null;
            ReadProperties();
        }

        /// <summary>
        /// Gets the MDD-Service instance for edit attributes.
        /// </summary>
        public IMDDServiceEdit EditAttributes
        {
            get
            {
                // The group is kept after creation, so later calls return the same object; it is
                // refreshed in place by ReadProperties.
                if (m_MddServiceEdit == null)
                {
                    if (m_Classic)
                        m_MddServiceEdit = new MddServiceClassicEdit(MddProperties, ControllerTarget);
                    else
                        m_MddServiceEdit = new MddServicePlusEdit(MddProperties, ControllerTarget);
                }
                return m_MddServiceEdit;
            }
        }

        /// <summary>
        /// Gets the MDD-Service instance for compile attributes.
        /// </summary>
        public IMDDServiceCompile CompileAttributes
        {
            get
            {
                if (m_MddServiceCompile == null)
                {
                    if (m_Classic)
                        m_MddServiceCompile = new MddServiceClassicCompile(MddProperties);
                    else
                        m_MddServiceCompile = new MddServicePlusCompile(MddProperties);
                }
                return m_MddServiceCompile;
            }
        }

        /// <summary>
        /// Gets the MDD-Service instance for optimize attributes.
        /// </summary>
        public IMDDServiceOptimize OptimizeAttributes
        {
            get
            {
                if (m_MddServiceOptimize == null)
                {
                    if (m_Classic)
                        m_MddServiceOptimize = new MddServiceClassicOptimize(MddProperties);
                    else
                        m_MddServiceOptimize = new MddServicePlusOptimize(MddProperties);
                }
                return m_MddServiceOptimize;
            }
        }

        /// <summary>
        /// Gets the MDD-Service instance for download attributes.
        /// </summary>
        public IMDDServiceDownload DownloadAttributes
        {
            get
            {
                if (m_MddServiceDownload == null)
                {
                    if (m_Classic)
                        m_MddServiceDownload = new MddServiceClassicDownload(MddProperties);
                    else
                        m_MddServiceDownload = new MddServicePlusDownload(MddProperties);
                }
               return m_MddServiceDownload;
            }
        }

        /// <summary>
        /// Gets the MDD-Service instance for TIS attributes.
        /// </summary>
        public IMDDServiceTis TisAttributes
        {
            get
            {
                if (m_MddServiceTis == null)
                {
                    if (m_Classic)
                        m_MddServiceTis = new MddServiceClassicTis(MddProperties);
                    else
                        m_MddServiceTis = new MddServicePlusTis(MddProperties);
                }
                return m_MddServiceTis;
            }
        }

        /// <summary>
        /// Gets the MDD-Service instance for Web attributes.
        /// </summary>
        public IMDDServiceWeb WebAttributes
        {
            get
            {
                if (m_MddServiceWeb == null)
                {
                    if (m_Classic)
                        m_MddServiceWeb = new MddServiceClassicWeb(MddProperties);
                    else
                        m_MddServiceWeb = new MddServicePlusWeb(MddProperties);
                }
                return m_MddServiceWeb;
            }
        }

        /// <summary>
        /// Gets the MDD-Service instance for library attributes.
        /// </summary>
        public IMDDServiceLibrary LibraryAttributes
        {
            get
            {
                if (m_MddServiceLibrary == null)
                {
                    // The library group is the only one given this service, which its patches need
                    // to read the other groups.
                    if (m_Classic)
                        m_MddServiceLibrary = new MddServiceClassicLibrary(MddProperties);
                    else
                        m_MddServiceLibrary = new MddServicePlusLibrary(MddProperties, this);
                }
                return m_MddServiceLibrary;
            }
        }

        /// <summary>
        /// Gets the MDD-Service instance for BMC attributes.
        /// </summary>
        public IMDDServiceTechBMC TechBMCAttributes
        {
            get
            {
                if (m_MddServiceTechBmc == null)
                {
                    if (m_Classic)
                        m_MddServiceTechBmc = new MddServiceClassicTechBmc(MddProperties);
                    else
                        m_MddServiceTechBmc = new MddServicePlusTechBmc(MddProperties);
                }
                return m_MddServiceTechBmc;
            }
        }

        /// <summary>
        /// Gets the MDD-Service instance for TechNetCp attributes.
        /// </summary>
        public IMDDServiceTechNetCp TechNetCpAttributes
        {
            get
            {
                if (m_MddServiceTechNetCp == null)
                {
                    if (m_Classic)
                        m_MddServiceTechNetCp = new MddServiceClassicTechNetCp(MddProperties);
                    else
                        m_MddServiceTechNetCp = new MddServicePlusTechNetCp(MddProperties);
                }
                return m_MddServiceTechNetCp;
            }
        }


        /// <summary>
        /// Gets the MDD-Service instance for techhsc attributes
        /// </summary>
        public IMDDServiceTechHSC TechHSCAttributes
        {
            get
            {
                if (m_MddServiceTechHsc == null)
                {
                    if (m_Classic)
                        m_MddServiceTechHsc = new MddServiceClassicTechHsc(MddProperties);
                    else
                        m_MddServiceTechHsc = new MddServicePlusTechHsc(MddProperties);
                }
                return m_MddServiceTechHsc;
            }
        }

        /// <summary>
        /// Gets the MDD-Service instance for techsmc attributes
        /// </summary>
        public IMDDServiceTechSMC TechSMCAttributes
        {
            get
            {
                if (m_MddServiceTechSmc == null)
                {
                    if (m_Classic)
                        m_MddServiceTechSmc = new MddServiceClassicTechSmc(MddProperties);
                    else
                        m_MddServiceTechSmc = new MddServicePlusTechSmc(MddProperties);
                }
                return m_MddServiceTechSmc;
            }
        }

        /// <summary>
        /// Gets the MDD-Service instance for available features
        /// </summary>
        public IMDDServiceAvailableFeatures AvailableFeaturesAttributes
        {
            get
            {
                if (m_MddServiceAvailableFeatures == null)
                {
                    if (m_Classic)
                        m_MddServiceAvailableFeatures = new MddServiceClassicAvailableFeatures(MddProperties);
                    else
                        m_MddServiceAvailableFeatures = new MddServicePlusAvailableFeatures(MddProperties);
                }
                return m_MddServiceAvailableFeatures;
            }
        }

        /// <summary>
        /// Direct Access to Boolean MDD attributes (e.g. "TfpFtpOMSCommunication")
        /// </summary>
        /// <param name="value">only valid on value == MDDDirectAccessResult.Success</param>
        public MDDDirectAccessResult BooleanDirectAccess(string name, out bool value)
        {
            if(!TryGetMddProperty<bool>(name, out value))
            {
                return MDDDirectAccessResult.PropertyNotAvailableInCurrentContext;
            }

            return MDDDirectAccessResult.Success;

        }

        /// <summary>
        /// Direct Access to Integer MDD attributes (e.g. "IecplTisPerformanceCounterWidth")
        /// </summary>
        /// <param name="value">only valid on value == MDDDirectAccessResult.Success</param>
        public MDDDirectAccessResult IntegerDirectAccess(string name, out int value)
        {
            // A property that exists but is not an int also gives
            // PropertyNotAvailableInCurrentContext.
            if (!TryGetMddProperty<int>(name, out value))
            {
                return MDDDirectAccessResult.PropertyNotAvailableInCurrentContext;
            }

            return MDDDirectAccessResult.Success;
        }

        /// <summary>
        /// readonly property returns OBTypes on new plcs or null on classic plcs
        /// </summary>
        public IMDDServiceOBTypes OBTypes
        {
            get
            {
                if (m_MddServiceObTypes == null)
                {
                    // Classic controllers always get null, and nothing is cached for them, so each
                    // call returns null again.
                    if (m_Classic)
                        return null;
                    m_MddServiceObTypes = new MddServicePlusOBTypes(MddProperties);
                }
                return m_MddServiceObTypes;
            }
        }

        #endregion Implementation of IMDDService

        #region private methods

        /// <summary>
        /// Refreshes only the groups already created; groups created later read the new properties
        /// themselves.
        /// </summary>
        private void ReadProperties()
        {
            var props = MddProperties;

            m_MddServiceEdit?.Update(props);
            m_MddServiceCompile?.Update(props);
            m_MddServiceOptimize?.Update(props);
            m_MddServiceDownload?.Update(props);
            m_MddServiceTis?.Update(props);
            m_MddServiceWeb?.Update(props);
            m_MddServiceTechBmc?.Update(props);
            m_MddServiceTechNetCp?.Update(props);
            m_MddServiceTechHsc?.Update(props);
            m_MddServiceTechSmc?.Update(props);
            m_MddServiceAvailableFeatures?.Update(props);
            // The library group is updated after the edit, compile and communication groups, since
            // its patches read their values.
            m_MddServiceLibrary?.Update(props);
            if (m_MddServiceObTypes != null && !m_Classic)
                ((MddServicePlusOBTypes)m_MddServiceObTypes).Update(props);
        }

        /// <summary>
        /// Tries to the MDD property value with the specified name without any checks.
        /// </summary>
        /// <param name="propertyName">Name of the MDD property.</param>
        /// <param name="propertyValue">The value of the MDD property if the method returns <c>true</c>.</param>
        /// <returns><c>true</c> if the method succeeded; otherwise <c>false</c>.</returns>
        private bool TryGetMddProperty<T>(string propertyName, out T propertyValue)
        {
            return MddProperties.TryGetProperty<T>(propertyName, out propertyValue);
        }

        #endregion private methods
    }
}
