/*
 * Exposes one web application of the web server configuration as a node in the Openness browse
 * tree. A node is identified by the application's Name, used as its context, and by its index in
 * the list. The injected parameterless constructor leaves the data and context unset with index 0.
 * Initialize registers four attribute providers, each of which reaches the data through this
 * parent node, plus a navigator up to the parent feature. Only IsDefault runs commands: reading it
 * compares against the current default, and setting it true makes this application the default and
 * logs telemetry.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.CommonInterface.Commands.SystemWebPages.CommandItems;
using Siemens.Welrator.HwConfiguration.Basics.Services.Openness.Configurable;
using Siemens.Welrator.HwConfiguration.CommonInterface.Commands;
using Siemens.Welrator.HwConfiguration.CommonInterface.Commands.SystemWebPages;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.NewSystemPages.Telemetry;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.Telemetry;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SystemWebPagesOpenness.DefaultWebApplication
{
    /// <summary>
    /// Class that describes a browsable object aka element in a tree structure 
    /// </summary>
    [DlcServiceId("Siemens.Welrator.HwConfiguration.XddBusinessLogic.SystemWebPagesOpenness.DefaultWebApplication.WebApplicationDataBrowsable")]
    internal class WebApplicationDataBrowsable : IHwcnOpennessBrowsablePlugin
    {
        /// <summary>
        /// Captured once at construction from the web application's Name; it identifies the node.
        /// </summary>
        readonly string m_Context;
        readonly int m_Index;
        readonly IWebApplicationData m_WebApplicationData;

        /// <summary>
        /// Default Constructor
        /// </summary>
        [Inject]
        public WebApplicationDataBrowsable()
        {
            m_Index = 0;
        }
        /// <summary>
        /// Constructor that json data requires
        /// </summary>
        /// <param name="webApp">WebApplicationData providing attribut values</param>
        /// <param name="index">Index in the webAppData list</param>
        public WebApplicationDataBrowsable(IWebApplicationData webApp, int index)
        {
            // A null web application is rejected at construction.
            m_WebApplicationData = webApp ?? throw new ArgumentNullException(nameof(webApp));
            m_Context = webApp.Name;
            m_Index = index;
        }
        /// <summary>
        /// Object Identifiers in browse tree
        /// </summary>
        public IReadOnlyCollection<(string Key, object Value)> Identifiers
        {
            get
            {
                // A new array is built on every read, pairing the context name with the list
                // index.
                return new (string Key, object Value)[]
                {
                    ("Context", m_Context),
                    ("Index", this.m_Index)
                };
            }
        }
        /// <summary>
        /// Attribute to describe the object type
        /// </summary>
        public string PublicApiType => "Siemens.Engineering.HW.WebApplicationConfiguration";

        /// <summary>
        /// Attribut for Openness api layer providing the type to link business logic to Json "TypeName"
        /// </summary>
        public string BrowsableTypeName => GetType().FullName;

        /// <summary>
        /// Initialize method called upon creation of the browsable item.
        /// </summary>
        /// <param name="properties">Properties of the browsable object</param>
        public void Initialize(IHwcnOpennessConfigurableBrowsable properties)
        {
            //Attributes
            properties.ProvideAttribute(new NameAttributeProvider(this));
            properties.ProvideAttribute(new IsDefaultAttributeProvider(this));
            properties.ProvideAttribute(new ApplicationTypeAttributeProvider(this));
            properties.ProvideAttribute(new MyIndexAttributeProvider(this));
            // Registered after the attributes; lets clients move from this node up to the
            // DefaultWebPagesFeature.
            properties.ProvideNavigator(new DefaultWebPagesFeatureNavigatorProvider());
        }
        /// <summary>
        /// Attribute provider for "Name".
        /// </summary>
        private sealed class NameAttributeProvider : IHwcnOpennessAttributeExtension
        {
            private readonly WebApplicationDataBrowsable m_Parent;
            public NameAttributeProvider(WebApplicationDataBrowsable parent)
            {
                m_Parent = parent;
            }
            public string Name => "Name";

            public Type Type => typeof(string);

            public object GetAttribute(ICoreObject coreObject)
            {
                // Reads DisplayName, not the Name that serves as this node's context.
                return m_Parent.m_WebApplicationData.DisplayName;
            }

            /// <summary>
            /// Writes to Name are accepted and ignored, whereas Index and ApplicationType throw.
            /// </summary>
            public void SetAttribute(ICoreObject coreObject, object value)
            {
            }
        }
        /// <summary>
        /// Attribute provider for "IsDefault".
        /// </summary>
        private sealed class IsDefaultAttributeProvider : IHwcnOpennessAttributeExtension
        {
            private readonly WebApplicationDataBrowsable m_Parent;
            public IsDefaultAttributeProvider(WebApplicationDataBrowsable parent)
            {
                m_Parent = parent;
            }
            public string Name { get { return "IsDefault"; } }

            public Type Type { get { return typeof(bool); } }

            public object GetAttribute(ICoreObject coreObject)
            {
                // Asks for the current default through a command. The returned item is read only
                // after Execute reports Done, and the match is by DisplayName: if the selected
                // default is named "Shop", every node whose DisplayName is "Shop" reports true.
                var cmd = SystemWebPagesOpennessProviderHelper.PrepareCommand<IWebApplicationCommand>(coreObject);
                var item = cmd.GetDefault(coreObject);
                if (cmd.Execute() == CommonCommandResult.Done)
                {
                    return m_Parent.m_WebApplicationData.DisplayName == item.SelectedWebApplication.DisplayName;
                }

                // If the command does not finish with Done, falls back to the IsDefault flag
                // stored in the web application data.
                return m_Parent.m_WebApplicationData.IsDefault;
            }

            public void SetAttribute(ICoreObject coreObject, object value)
            {
                // Runs before the value is checked, so even a false value goes through the web
                // server check.
                SystemWebPagesOpennessProviderHelper.EnsureWebServerIsEnabled(coreObject);

                // True only for a boxed bool true. Null, false or any other type leave the default
                // unchanged, so this attribute cannot clear a default.
                var isDefault = value is bool _ && (bool)value;
                if (isDefault)
                {
                    var cmd = SystemWebPagesOpennessProviderHelper.PrepareCommand<IWebApplicationCommand>(coreObject);
                    cmd.SetDefault(coreObject, m_Parent.m_WebApplicationData);
                    // Telemetry is sent only when the command finishes with Done.
                    if (cmd.Execute() == CommonCommandResult.Done)
                        TelemetryLogging(coreObject);
                }
            }

            private void TelemetryLogging(ICoreObject coreObject)
            {
                // Supplies the order number, CPU id and project id for the event, which records
                // "Openness API" as the source of the change.
                ProjectDataAccess projectDataAccess = new ProjectDataAccess(coreObject);
                WebserverSettingsEventSource.Logger.DefaultWebApplication(m_Parent.m_WebApplicationData.DisplayName,
                        projectDataAccess.OrderNumber, 
                        projectDataAccess.CpuId, 
                        projectDataAccess.ProjectId,
                        "Openness API");
            }
        }
        /// <summary>
        /// Attribute provider for "Index".
        /// </summary>
        private sealed class MyIndexAttributeProvider : IHwcnOpennessAttributeExtension
        {
            private readonly WebApplicationDataBrowsable m_Parent;
            public MyIndexAttributeProvider(WebApplicationDataBrowsable parent)
            {
                m_Parent = parent;
            }

            public string Name {  get { return "Index"; } }

            public Type Type {  get { return typeof(int); } }

            public object GetAttribute(ICoreObject coreObject)
            {
                // The index fixed at construction; setting it throws.
                return m_Parent.m_Index;
            }

            public void SetAttribute(ICoreObject coreObject, object value)
            {
                throw new InvalidOperationException("Cannot set the index");
            }
        }
        /// <summary>
        /// Attribute provider for "ApplicationType".
        /// </summary>
        private sealed class ApplicationTypeAttributeProvider : IHwcnOpennessAttributeExtension
        {
            private readonly WebApplicationDataBrowsable m_Parent;
            public ApplicationTypeAttributeProvider(WebApplicationDataBrowsable parent)
            {
                m_Parent = parent;
            }

            public string Name { get { return "ApplicationType"; } }

            public Type Type { get { return typeof(UInt32); } }

            public object GetAttribute(ICoreObject coreObject)
            {
                // Returned as stored; the attribute declares its type as UInt32.
                return m_Parent.m_WebApplicationData.ApplicationType; ;
            }

            public void SetAttribute(ICoreObject coreObject, object value)
            {
                throw new InvalidOperationException("Cannot set the applicationType");
            }
        }
        /// <summary>
        /// DefaultWebPages feature navigator provider
        /// </summary>
        internal class DefaultWebPagesFeatureNavigatorProvider : IHwcnOpennessNavigatorExtension
        {
            public string Name => "Parent";

            public string TargetType => "Siemens.Engineering.HW.Features.DefaultWebPagesFeature";

            /// <summary>
            /// With the GetParent type, GetChildObjects supplies the parent object rather than
            /// children.
            /// </summary>
            public OpnsNavigatorType NavigatorType => OpnsNavigatorType.GetParent;

            public IEnumerable<ICoreObject> GetChildObjects(ICoreObject coreObject)
            {
                // The parent is the same core object that was passed in, returned as a one-element
                // list.
                return new List<ICoreObject> { coreObject };
            }
        }
    }
}
