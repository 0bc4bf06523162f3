using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider;

// ReSharper disable once CheckNamespace - maps with the whole set of C# files belonging to this project, see Team Wiki: Convention for Namespaces
namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox
{
    /// <summary>
    /// Generic approach to provide Umac metadata for the Umac outer loop ACP. 
    /// Acts as command target and wraps the actual target command.
    /// <para>
    /// It only supports "SpecialAcpRootObjectRetriever".
    /// Other roots, root properties and expressions are ruled out by the plc language architecture in VSTA.
    /// </para>
    /// <para>
    /// It returns an implementation of AcpMappingProvider that maps to a metadata acp object which in turn calls a special acp root object provider,
    /// which especially applies to tech objects from PML.
    /// </para>
    /// </summary>
    public class RelayCommandWithAcpService : RelayCommand, IServiceProvider
    {
        private readonly MappingProvider m_MappingProvider = new MappingProvider();

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RelayCommandWithAcpService"/> class.
        /// </summary>
        /// <param name="commandID">The command ID for which it should be routed.</param>
        /// <param name="payload">The payload.</param>
        /// <param name="newCommandID">The new command ID.</param>
        /// <param name="acpOperationName">The ACP operation to use for Acp metadata - has to match one defined in Acp metadata xml file.</param>
        public RelayCommandWithAcpService(string commandID, object payload, string newCommandID, string acpOperationName) : base(commandID, payload, newCommandID)
        {
            // Null and empty are both refused; the null case gets the more specific exception.
            if (acpOperationName == null)
            {
                throw new ArgumentNullException(nameof(acpOperationName));
            }

            if (string.IsNullOrEmpty(acpOperationName))
            {
                throw new ArgumentException("acpOperationName must not be null!");
            }

            // The operation name is fixed at construction; only the retriever and the toggle check
            // can be changed later.
            this.m_MappingProvider.AcpOperationName = acpOperationName;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the Func for FeatureTogglingCheck. If not set or the return value is true, feature toggling is ensured.
        /// Leave default in ACP metadata for the ACP operation.
        /// </summary>
        public Func<bool> FeatureToggleCheckFunc
        {
            get => this.m_MappingProvider.FeatureToggleCheckFunc;
            set => this.m_MappingProvider.FeatureToggleCheckFunc = value;
        }

        /// <summary>
        /// Retriever for Acp Root Object for which full ACP metadata mapping exists.
        /// CommonCore is "ApplicationRevisionId.PlcSystem1500.{PlcTypename}.ControllerAccessLevel".
        /// </summary>
        public Func<AcpRootObject> AcpRootObjectRetriever
        {
            get => this.m_MappingProvider.AcpRootObjectRetriever;
            set => this.m_MappingProvider.AcpRootObjectRetriever = value;
        }
        #endregion

        #region IServiceProvider members

        /// <summary>
        /// Gets the service.
        /// </summary>
        /// <param name="serviceType">Type of the service.</param>
        /// <returns>
        /// The service object.
        /// </returns>
        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(IAcpMappingProvider))
            {
                // The factory receives the method itself, so changes to the retriever or toggle
                // check made after this call still take effect.
                return AcpMappingProviderFactory.Create(this.m_MappingProvider.GetAcpOperationInfo);
            }

            return null;
        }

        #endregion

        #region internals

        /// <summary>
        /// Internal mapping provider implementation to make sure this only works for the specific commands that matter.
        /// </summary>
        private class MappingProvider : IAcpMappingProvider
        {
            #region Properties

            public Func<bool> FeatureToggleCheckFunc { get; set; }

            public Func<AcpRootObject> AcpRootObjectRetriever { get; set; }

            public string AcpOperationName { get; set; }

            #endregion

            #region Interface Implementations

            /// <summary>
            /// Provides the supported name of the operation, possibly ACP root object and a feature toggling representation.
            /// </summary>
            /// <param name="command"></param>
            public IEnumerable<AcpOperationInfo> GetAcpOperationInfo(ICommand command)
            {
                // With no root retriever, no operation info is produced, so the command has no
                // access-control mapping.
                if (AcpRootObjectRetriever != null)
                {
                    // A null check counts as enabled; only a check that returns false suppresses
                    // the mapping.
                    if (FeatureToggleCheckFunc == null || FeatureToggleCheckFunc.Invoke())
                    {
                        var specialRootObject = this.AcpRootObjectRetriever.Invoke();
                        // The feature toggle is passed as null, so the default from the metadata
                        // for this operation applies.
                        var featureToggle = new AcpOperation(AcpOperationName, null);
                        yield return new AcpOperationInfo(specialRootObject, featureToggle);
                    }
                }
            }

            #endregion
        }
        #endregion
    }
}
