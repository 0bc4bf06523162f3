using Siemens.Automation.SearchReplace.BL;
using Siemens.Automation.SearchReplace.Util.BL.DocumentCreation;
using Siemens.Welrator.Safety.Editors.GlobalSearch.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Editors.GlobalSearch.DocumentBuilder
{
    /// <summary>
    /// A <see cref="GlobalSearchDocumentBuilderBase"/> implementation to build the document of a safety configuration
    /// (the failsafe CPU): besides its name, the Safety Administration editor entry and the names of the runtime
    /// groups of its failsafe program (the failsafe info links them, see FailsafeInfoLinkChangedFilter).
    /// </summary>
    internal class GlobalSearchSafetyDocumentBuilder : GlobalSearchDocumentBuilderBase
    {
        private const string NameField = "Name";

        private readonly IFObject m_FObject;
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;
        private readonly IGlobalSearchFactory m_GlobalSearchFactory;

        internal GlobalSearchSafetyDocumentBuilder(IFObject fObject, IFailsafeObjectFactory failsafeObjectFactory, IGlobalSearchFactory globalSearchFactory)
            : base(fObject)
        {
            m_FObject = fObject;
            m_FailsafeObjectFactory = failsafeObjectFactory;
            m_GlobalSearchFactory = globalSearchFactory;
        }

        /// <summary>
        /// An object that is no valid failsafe CPU gets the name and the Safety Administration entry only.
        /// </summary>
        public override IDocument Build()
        {
            BrowsableDocumentBuilder documentBuilder = GetMainPropertyBuilder();
            documentBuilder.AddField(m_GlobalSearchFactory.CreateSafetyAdministrationEditorField(NameField));

            IFCpu fCpu;
            if (m_FailsafeObjectFactory.TryCreate(m_FObject, out fCpu) && fCpu.IsValid && fCpu.FailsafeProgram != null)
            {
                foreach (IFRuntimegroup runtimegroup in fCpu.FailsafeProgram.Runtimegroups)
                {
                    documentBuilder.AddField(m_GlobalSearchFactory.CreateRuntimegroupField(runtimegroup.Name, NameField));
                }
            }

            return documentBuilder.Build();
        }
    }
}
