using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.SearchReplace.BL;
using Siemens.Automation.SearchReplace.Util.BL.DocumentCreation;
using Siemens.Welrator.Safety.Editors.GlobalSearch.DocumentBuilder;
using Siemens.Welrator.Safety.Editors.GlobalSearch.Interface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.ServiceContainer;

namespace Siemens.Welrator.Safety.Editors.GlobalSearch
{
    /// <summary>
    /// This class holds functionality that is needed to provide Global Search.
    /// </summary>
    internal class GlobalSearchFactory : AbstractFactory, IGlobalSearchFactory
    {
        /// <summary>
        /// A fresh localized string is built on every read, so the current UI language is used.
        /// </summary>
        internal static string SafetyAdministrationEditorText =>
            new MultiLanguageString("MsgGlobalSearchSaeInfoText", typeof(GlobalSearchRes)).ToString();

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="serviceContainer">The service container.</param>
        public GlobalSearchFactory(IServiceContainer serviceContainer)
            : base(serviceContainer)
        {
        }

        /// <summary>
        /// Registers services.
        /// </summary>
        protected override void RegisterServices()
        {
            // Core persistence must be registered here because the notification service resolves
            // it.
            Register<ICorePersistence>(Dlcs.CorePersistence);
        }

        /// <summary>
        /// Creates a global search data provider.
        /// </summary>
        /// <returns>The data provider.</returns>
        public ISafetySearchDataProvider CreateSafetySearchDataProvider()
        {
            return new SafetySearchDataProvider(this);
        }

        /// <summary>
        /// Creates a notification service for data change events. This is the
        /// service that will notify the global search about changed data.
        /// </summary>
        /// <returns>The new notification service.</returns>
        public ISearchDataChangeSafetyNotificationService CreateSearchDataChangeSafetyNotificationService()
        {
            return new SearchDataChangeSafetyNotificationService(Resolve<ICorePersistence>());
        }
        /// <summary>
        /// Creates a document for an FObject (Failsafe CPU or Runtimegroup).
        /// </summary>
        /// <param name="fObject">The FObject.</param>
        /// <returns>The document.</returns>
        public ISafetySearchDocumentWrapper CreateFailsafeDocument(IFObject fObject)
        {
            // Runtime groups get their own builder, which needs no object factory; every other
            // FObject is treated as a safety configuration.
            if (fObject is IFRuntimegroup)
            {
                return new GlobalSearchRuntimegroupDocumentBuilder(fObject);
            }
            
            return new GlobalSearchSafetyDocumentBuilder(
                fObject,
                Resolve<IFailsafeObjectFactory>(),
                this);
        }

        /// <summary>
        /// Creates a field for the given runtimegroup.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="fieldNameInDocument">The field name in document.</param>
        /// <returns>The field.</returns>
        public IField CreateRuntimegroupField(string name, string fieldNameInDocument)
        {
            // Only the Name field is supported; any other field name gets a placeholder value.
            if (fieldNameInDocument == "Name")
            {
                MultilingualText multilingualText =
                    MultilingualTextFactory.CreateStringBased(fieldNameInDocument);

                FieldDisplayInfo fieldDisplayInfo =
                    new FieldDisplayInfo(
                        multilingualText,
                        new ImageResource(
                            "Siemens.Automation.Basics.dll",
                            "Siemens.Automation.Basics.Icons",
                            "ICO_PE_Pres_FRuntimeGroup")
                    );

                // The display info is captured once and returned for every browsable and field
                // name.
                return new MultiValueFieldFactory()
                    .CreateStringField(
                        fieldNameInDocument,
                        new[] { name },
                        (Browsable, FieldNameInDocument) => fieldDisplayInfo);
            }

            return CreateNotYetImplementedField(fieldNameInDocument);
        }

        /// <summary>
        /// Creates a field for the Safety Administration editor.
        /// The Safety Administration Editor only supports Property searches.
        /// The users do not have to be able to search for EditorInterop. For
        /// the sae it is enough to provide the same search functionality with
        /// which it was used in the global object list before.
        /// </summary>
        /// <param name="fieldNameInDocument">The field name in document.</param>
        /// <returns>The field.</returns>
        public IField CreateSafetyAdministrationEditorField(string fieldNameInDocument)
        {
            if (fieldNameInDocument == "Name")
            {
                // This literal is only the display label; the searchable value is the localized
                // editor text below.
                MultilingualText multilingualText = MultilingualTextFactory.CreateStringBased("Safety Administration");

                ImageResource imageResource = CommonFieldIconFactory.CreateForNameField();

                FieldDisplayInfo fieldDisplayInfo = new FieldDisplayInfo(
                    multilingualText,
                    imageResource);

                return new MultiValueFieldFactory()
                        .CreateStringField(
                            fieldNameInDocument,
                            new[]
                            {
                                SafetyAdministrationEditorText
                            }, (b, s) => fieldDisplayInfo);
            }

            return CreateNotYetImplementedField(fieldNameInDocument);
        }

        /// <summary>
        /// Placeholder for field names not supported yet; the value is a fixed marker string, never
        /// null.
        /// </summary>
        private IField CreateNotYetImplementedField(string fieldNameInDocument)
        {
            return new SingleValueFieldFactory()
                .CreateStringField(fieldNameInDocument,
                    "Safety:NotYetImplemented");
        }
    }
}
