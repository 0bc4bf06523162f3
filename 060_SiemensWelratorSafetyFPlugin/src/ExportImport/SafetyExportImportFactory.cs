/*
 * Passes safety export and import straight through to another implementation. After attaching, it
 * registers the export/import interface under a safety-specific key, then resolves an
 * implementation of that interface and keeps it. From then on it forwards each pre/post export and
 * import hook, each per-object additional-data call and both block classification calls to that
 * implementation unchanged. The resolved object must also implement
 * IFBlockCreationClassificationHandler for the classification calls to work.
 */
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;


namespace Siemens.Welrator.Safety.FPlugin.ExportImport
{
    internal class SafetyExportImportFactory : AbstractDlc, VelvoTroDataExportImport, IFBlockCreationClassificationHandler
    {
        private VelvoTroDataExportImport m_PlcDataExportImportImplementation;

        /// <summary>
        /// This must run before any forwarding member is called; until then the stored
        /// implementation is null and every forwarding call throws a NullReferenceException.
        /// </summary>
        protected override void OnPostAttach()
        {
            Register<VelvoTroDataExportImport>(Dlcs.SafetyExportImportImplementation);
            this.m_PlcDataExportImportImplementation = Resolve<VelvoTroDataExportImport>();
        }

        private SafetyExportImportFactory() : base()
        {
        }

        #region Plc Data Export Import Implementation
        public void PreExport(NameObjectCollection arguments)
        {
            m_PlcDataExportImportImplementation.PreExport(arguments);
        }

        public void PostExport(NameObjectCollection arguments)
        {
            m_PlcDataExportImportImplementation.PostExport(arguments);
        }

        public void PreImport(NameObjectCollection arguments)
        {
            m_PlcDataExportImportImplementation.PreImport(arguments);
        }

        public void PostImport(NameObjectCollection arguments)
        {
            m_PlcDataExportImportImplementation.PostImport(arguments);
        }

        public void ExportAdditonalDataFor(ICoreObject coreObject, XmlWriter writer)
        {
            m_PlcDataExportImportImplementation.ExportAdditonalDataFor(coreObject, writer);
        }

        public void ImportAdditionalDataFor(ICoreObject coreObject, XmlReader reader)
        {
            m_PlcDataExportImportImplementation.ImportAdditionalDataFor(coreObject, reader);
        }
        #endregion

        #region IFBlockCreationClassificationHandler Implementation
        public FBlockIdentity ClassifyBlock(ICoreObject block)
        {
            // The direct cast throws InvalidCastException if the resolved implementation does not
            // also implement this handler interface, and the same holds for
            // SetAdditionalInformation.
            return ((IFBlockCreationClassificationHandler)m_PlcDataExportImportImplementation).ClassifyBlock(block);
        }

        public void SetAdditionalInformation(ICoreObject block)
        {
            ((IFBlockCreationClassificationHandler)m_PlcDataExportImportImplementation).SetAdditionalInformation(block);
        }
        #endregion
    }
}
