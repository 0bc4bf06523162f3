using System;
using System.Globalization;
using System.Xml;
using System.Xml.XPath;

using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Openness.ObjectModel.DataExchange;
using Siemens.Automation.DataExchange.Import;
using Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.Openness.State;

namespace Siemens.Welrator.Lang.BlockInterface.ExportImport.Official.Importer
{
    /// <summary>
    /// This is the base class for block interface importers.
    /// </summary>
    internal abstract class BlockInterfaceImporter
    {
        #region attributes
        /// <summary>
        /// Declaration of the instance being imported into
        /// </summary>
        public readonly IDeclaration Declaration;

        /// <summary>
        /// The data view of the imported interface
        /// used to set/access values during the import
        /// </summary>
        public readonly IMemberDataView DataView;

        /// <summary>
        /// The ITEC view of the block interface instance
        /// </summary>
        protected readonly IMemberStructuralView View;

        /// <summary>
        /// The IXpathNavigator against which one can exectue xpath queries.
        /// </summary>
        protected readonly XPathNavigator Navigator;

        /// <summary>
        /// Culture manager for the block, initialized by calls to EnsureCultureExists
        /// </summary>
        private ICultureManager m_CultureManager;
        #endregion attributes

        #region Properties

        /// <summary>
        /// A cached version of the culture manager.
        /// </summary>
        protected ICultureManager CultureManager
        {
            // The culture manager is resolved on first use and then cached for the lifetime of the
            // importer.
            get { return m_CultureManager ?? (m_CultureManager = CommentUtilities.GetCultureManager(View.BlockBL.PLC)); }
        }

        public bool IsInstanceDB
        {
            get { return Declaration.IsInstanceDB; }
        }

        public VELVOTROInfo PLC
        {
            get
            {
                return Declaration.BlockLogicObject.PLC;
            }
        }
        #endregion


        #region methods

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="view">The ITEC view of the block interface instance to import into</param>
        /// <param name="reader">The reader positioned at the root node of the block interface XML import file</param>
        protected BlockInterfaceImporter(IMemberStructuralView view, XmlReader reader)
        {
            // Both arguments are required, because the data view and the XML document are built
            // from them at once.
            if (view is null)
            {
                throw new ArgumentNullException("view");
            }
            if (reader is null)
            {
                throw new ArgumentNullException("reader");
            }

            this.View = view;
            this.DataView = this.View.CreateDataView(ViewElements.Data);
            // Versioning checks stay enabled on the data view while values are set during import.
            this.DataView.DisableVersioningChecks = false;

            Declaration = Utilities.GetDeclaration(View);

            // The whole reader is loaded into a document, so XPath queries can move freely through
            // the file afterwards.
            XmlDocument doc = reader.LoadSecureXmlDocument();
            this.Navigator = doc.CreateNavigator();

            // A namespace manager is necessary for the xpath queries against xml instances with namespace.
            XmlNamespaceManager nm = new XmlNamespaceManager(doc.NameTable);
            nm.AddNamespace("SPL", OpennessXmlHandling.Instance.RootNamespace);
        }

        /// <summary>
        /// Ensures there exists a culture named like the specified culture.
        ///
        /// Throws a RecoverableOpennessXmlException if the culture is not supported.
        /// </summary>
        /// <param name="ci">the culture to check for</param>
        protected void EnsureCultureExists(CultureInfo ci)
        {
            try
            {
                // A culture that is not yet used is only added when the import options allow
                // activating inactive cultures. Otherwise it is silently left out.
                if (!CultureManager.GetUsedCultures().Contains(ci))
                {
                    // Enabled multilanguage data exchange?
                    if (ActivateInactiveCultures())
                    {
                        CultureManager.AddUsedCulture(ci);
                    }
                }
            }
            catch (ArgumentException)
            {
                // An ArgumentException from the culture manager is turned into a recoverable
                // import error that names the culture.
                throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage, ci.Name, " - culture is not supported by IxsaLor ");
            }
        }

        /// <summary>
        /// Read extended import options to determine whether to activate inactive cultures or not.
        /// </summary>
        /// <returns>true if the bit ImportOptions.ActivateInactivCultures is set in options</returns>
        private bool ActivateInactiveCultures()
        {
            IWorkingContext workingContext = Declaration.CoreObject.GetWorkingContext();
            IImportState state = workingContext.DlcResolver.Get<IImportState>();
            // The flag is read from the import state of the current working context on every call,
            // not cached.
            return state.Options.HasFlag(ImportOptions.ActivateInactiveCultures);
        }
        #endregion methods
    }
}
