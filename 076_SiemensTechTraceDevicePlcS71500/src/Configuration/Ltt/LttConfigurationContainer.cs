using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.UI.Controls.TypeEditors;
using Siemens.Welrator.PlcLanguages.Bridge;
using Siemens.Welrator.PlcLanguages.TypeSystem;
using Siemens.TechTrace.Device.Plc.CultureVariant;
using Siemens.TechTrace.Device.Plc.Model.PropertiesExtension;
using Siemens.TechTrace.Device.Plc.S71500.Configuration.Shared;
using Siemens.TechTrace.Device.Plc.S71500.Configuration.V1;
using Siemens.TechTrace.Device.Plc.S71500.ValueDereferencing;
using Siemens.TechTrace.Editor.Common;
using Siemens.TechTrace.Editor.Common._Helper;
using Siemens.TechTrace.Editor.Common.DataBinding;
using Siemens.TechTrace.Editor.Common.ExportXmlSupport._Helper;
using Siemens.TechTrace.Editor.Interfaces.Presentation;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;

namespace Siemens.TechTrace.Device.Plc.S71500.Configuration.Ltt
{
    /// <summary>
    /// Configuration container for the LTT.
    /// </summary>
    internal sealed class LttConfigurationContainer : BaseConfigurationContainer, ILttConfigurationContainer
    {
        #region Constants

        /// <summary>
        /// Length of the underscore that joins device name and configuration name in the trace file
        /// name.
        /// </summary>
        private const int s_UnderscoreCharLength = 1;

        #endregion

        #region readonly Ltt property container

        #region Readonly fields

        /// <summary>
        /// The instance of the folder path validation helper implementation.
        /// </summary>
        private readonly IFolderPathValidationHelper m_FolderPathValidationHelper;
        #endregion

        #region Properties

        /// <summary>
        /// Gets the Ltt configuration folder.
        /// </summary>
        public ILttConfigurationFolderPath LttConfigurationFolderPath { get; }

        #endregion

        #endregion

        #region Fields
        
        /// <summary>
        /// The client data provider.
        /// </summary>
        private ClientData.IClientDataProvider m_ClientDataProvider;
        #endregion


        #region Properties

        /// <summary>
        /// Gets the client data provider.
        /// </summary>
        protected override ClientData.IClientDataProvider ClientDataProvider
        {
            get
            {
                // Created on first access and then reused for the lifetime of the container.
                return m_ClientDataProvider ?? (m_ClientDataProvider = new ClientData.LttClientDataProvider(this,
                           Configuration, false));
            }
        }

        #region FolderPathPropertyContainer

        #region FolderPathPropertyContainer

        /// <summary>
        /// Gets the folder path property container.
        /// </summary>
        private IPropertyContainer FolderPathPropertyContainer
        {
            get
            {
                // Null if the folder path object does not implement IPropertyContainer.
                var propertyContainer = LttConfigurationFolderPath as IPropertyContainer;

                return propertyContainer;
            }
        }

        #endregion
        #endregion


        /// <summary>
        /// Gets the trace file name prefix.
        /// </summary>
        /// <value>
        /// The trace file name prefix.
        /// </value>
        public string FileNamePrefix
        {
            get { return ((ILttConfiguration)Configuration).FileNamePrefix; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LttConfigurationContainer" /> class.
        /// </summary>
        /// <param name="services">The services.</param>
        /// <param name="deviceInformation">The device information.</param>
        /// <param name="readOnly">True, if readonly.</param>
        /// <param name="shareRecordProperties">Defines if the signal configuration properties are shared.</param>
        /// <param name="useIdents">Defines if the idents shall be used for referencing or not.</param>
        public LttConfigurationContainer(IServiceProvider services, ITraceDeviceInformation deviceInformation,
            bool readOnly, bool shareRecordProperties, bool useIdents) : base(services, deviceInformation, readOnly,
            shareRecordProperties, useIdents)
        {
            // Created before the base class can ask for adapters or properties that forward to it.
            LttConfigurationFolderPath = new LttConfigurationFolderPath(this, services);

            #region Initializes members

            // Gets the FolderPathValidationHelper
            m_FolderPathValidationHelper = FolderPathValidationHelper.Instance;

            #endregion
        }

        #endregion


        #region Methods

        #region Public Methods

        /// <summary>
        /// Reads the configuration.
        /// </summary>
        /// <param name="currentConfiguration">The current configuration.</param>
        /// <param name="useIdentPersistency">if set to <c>true</c> [use ident persistency].</param>
        public override Version ReadConfiguration(ITraceConfigurationReadOnly currentConfiguration,
            bool useIdentPersistency)
        {
            // The folder path is taken over only from LTT configurations; other configuration
            // types leave it as it is.
            var currentLttConfiguration = currentConfiguration as ILttConfiguration;

            if (currentLttConfiguration != null)
            {
                // The folder path is set before the base reads the rest, so the values it reads
                // meet the current folder.
                LttConfigurationFolderPath.InitializeFolderPath(currentLttConfiguration);
            }

            return base.ReadConfiguration(currentConfiguration, useIdentPersistency);
        }

        #endregion

        #region Protected Methods

        protected override IBaseDeviceConfigurationSampleEvent CreateSampleEvent()
        {
            return new BaseDeviceConfigurationSampleEvent(this, Services, ReadOnly, UseIdents, Signals,
                DeviceInformation.CoreObject);
        }

        protected override IBaseDeviceXmlSerializer CreateDeviceXmlSerializer(IdentManagerXmlFlag flag)
        {
            return new LttDeviceXmlSerializer(this, flag, GetVersion(false).ToString(),
                s_XmlDeviceSubtype);
        }

        /// <summary>
        /// Called when [create adapter].
        /// </summary>
        /// <param name="name">Name of the property.</param>
        /// <returns>
        /// A new property adapter or null.
        /// </returns>
        protected override IPropertyAdapter OnCreateAdapter(string name)
        {
            // Folder path properties are served by the folder path container; any other name falls
            // through to the base.
            var propertyAdapterForwarder = CreatePropertyAdapterForwarder(FolderPathPropertyContainer, name);
            if (propertyAdapterForwarder != null)
            {
                return propertyAdapterForwarder;
            }

            return base.OnCreateAdapter(name);
        }

        /// <summary>
        /// Called when [get properties].
        /// </summary>
        /// <returns>
        /// The properties.
        /// </returns>
        protected override IList<string> OnGetProperties()
        {
            // Folder path properties are appended after the base properties so both sets are
            // exposed as one list.
            var propertyNames = new List<string>(base.OnGetProperties());
            propertyNames.AddRange(FolderPathPropertyContainer.Properties);

            return propertyNames;
        }


        /// <summary>
        /// Called when [error description collected].
        /// </summary>
        /// <param name="errorDescriptions">The error descriptions.</param>
        protected override void OnErrorDescriptionCollected(ref ICollection<MultiLanguageString> errorDescriptions)
        {
            // Same file name length rule as the folder path validator: device name, underscore and
            // configuration name.
            var lttFileNameLength =DeviceName.Length + s_UnderscoreCharLength
                                                                         + ConfigurationName.Length;

            // One generic message covers a bad length, a missing folder and missing access alike.
            if (!m_FolderPathValidationHelper.IsValid(LttConfigurationFolderPath.FolderPath,
                lttFileNameLength))
            {
                errorDescriptions.Add(
                    new MultiLanguageString("Validation_LttFolderPathInvalidOrNotAccessible",
                        typeof(Resources)));
            }
        }

        protected override void OnDispose()
        {
            // The folder path object is owned by this container and is released before the base
            // cleans up.
            DisposeHelper.CallDispose(LttConfigurationFolderPath);

            base.OnDispose();
        }

        #endregion
        #endregion
    }
}
