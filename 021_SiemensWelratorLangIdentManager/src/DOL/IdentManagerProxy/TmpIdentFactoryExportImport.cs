/*
 * Writes temporary idents as XML and refuses every import, path lookup, location and online
 * request by throwing TempIdentManagerNotSupportedException; only the ident count for XML is
 * handed to the base class. Each export path turns ref ids or enumerated idents into Ident objects
 * and funnels them into one writer, which emits an Ident element holding its attributes, a Version
 * and an Access child. The tag repository passed to the constructor is used only while serialising
 * that Access content. Lookups and the type serializer come from the base class, which receives
 * the inner manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.TagServiceEncapsulatingModule;
using Siemens.Welrator.Lang.IdentManager.DOL.ExportImport;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.ExportImport;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.ExportImport;

using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;

using IIdentManagerExportImportInternal = Siemens.Welrator.Lang.IdentManager.DOLInternal.ExportImport.IIdentManagerExportImportInternal;
using IIdentManagerExportImport = Siemens.Welrator.Lang.IdentManager.DOLExternal.ExportImport.IIdentManagerExportImport;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentManagerProxy
{
    /// <summary>
    /// All members are explicit interface implementations except GetIdentXmlForLocations, so most
    /// of them can only be reached through an interface reference.
    /// </summary>
    internal class TmpIdentFactoryExportImport: GeneralIdentManagerXml, IIdentManagerExportImportInternal, IIdentManagerExportImport
    {
        readonly IEamtzTagRepository m_EamtzTagRepository;

        public TmpIdentFactoryExportImport(TmpIdentManager   innerIdentManager, IEamtzTagRepository tagRepo)
            : base(innerIdentManager)
        {
            m_EamtzTagRepository = tagRepo;
        }

        #region IIdentManagerExportImport members

        /// <summary>
        /// Only refId is used; compileUnitId, uId and flags are ignored, and no IdentContainer
        /// wrapper is written around the single element.
        /// </summary>
        void IIdentManagerExportImport.GetXmlForIdent(XmlWriter writer, int refId, int compileUnitId, int uId, ImportExportFlags flags)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            // A refId that is unknown, or that maps to something other than Ident, gives null
            // through the cast, so nothing is written and no error is raised.
            var ident = ParentBaseIdentManager.Get(refId) as Ident;
            if (ident != null)
            {
                WriteXmlForIdent(writer, ident);
            }
        }

        void IIdentManagerExportImport.GetXmlForIdents(XmlWriter writer, List<int> refIds)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            // A null list means "all temporary idents", minus those removed by
            // IsIdentSubjectToExport.
            if (refIds == null)
            {
                var pOut = ParentBaseIdentManager.IdentDictionaryFacade.GetEnumeratorForTemporaryIdents();
                WriteXmlForIdents(writer, pOut.Where(IsIdentSubjectToExport));
            }
            else
            {
                // An explicit list skips the IDepDBBlock filter, so a DB block named by refId is
                // still exported.
                WriteXmlForIdents(writer, refIds);
            }
        }

        void IIdentManagerExportImport.GetXmlForIdentsOnline(XmlWriter writer)
        {
            throw new TempIdentManagerNotSupportedException("This IdentManager does not support online-scenarios!");
        }

        void IIdentManagerExportImport.GetXmlForBisIdentsOnline(XmlWriter writer)
        {
            throw new TempIdentManagerNotSupportedException("This IdentManager does not support online-scenarios!");
        }

        void IIdentManagerExportImport.GetIdentRefIdUidForXml(XmlReader reader, int compileUnitRefId, int uIdOffset, out int refId, out int uId, ImportExportFlags flags)
        {
            throw new TempIdentManagerNotSupportedException();
        }

        void IIdentManagerExportImport.GetIdentRefIdUidForXml(XmlReader reader, int compileUnitRefId, int uIdOffset, out int refId, out int uId, out OperandUpdateInfo? updateInfo, ImportExportFlags flags)
        {
            throw new TempIdentManagerNotSupportedException();
        }

        IList<int> IIdentManagerExportImport.GetIdentsForXml(string externalXml, ImportExportFlags flags)
        {
            throw new TempIdentManagerNotSupportedException();
        }

        IList<int> IIdentManagerExportImport.GetIdentsForXmlOnline(string externalXml, out IList<OperandUpdateInfo> updateInfos, ImportExportFlags flags)
        {
            throw new TempIdentManagerNotSupportedException("This IdentManager does not support online-scenarios!");
        }

        int IIdentManagerExportImport.GetNumberofIdentsForXml(string externalXml)
        {
            return GetNumberofIdentsForXml(externalXml);
        }

        protected override void CreateEmbeddedIdentFromXml(out int refId, ImportExportFlags flags, IdentXmlType embeddedIdentData, bool isIndex = false)
        {
            throw new TempIdentManagerNotSupportedException();
        }

        IList<string> IIdentManagerExportImport.GetIdentPathsForXml(string externalXml)
        {
            throw new TempIdentManagerNotSupportedException();
        }

        public void GetIdentXmlForLocations(XmlWriter writer, IEnumerable<int> refIds, IEnumerable<NetLocations> locations)
        {
            throw new TempIdentManagerNotSupportedException();
        }

        #endregion

        /// <summary>
        /// Only IDepDBBlock instances are excluded, and only on the null-refIds path.
        /// </summary>
        private static bool IsIdentSubjectToExport(IIdent ident)
        {
            return !(ident is IDepDBBlock);
        }

        void WriteXmlForIdents(XmlWriter writer, IEnumerable<IIdent> identList)
        {
            writer.WriteStartElement("IdentContainer");
            // Entries that are not Ident become null through the cast and are dropped by
            // WriteXmlForIdent. An empty or fully filtered sequence still yields an empty
            // IdentContainer element.
            foreach (var ident in identList)
            {
                WriteXmlForIdent(writer, ident as Ident);
            }
            writer.WriteEndElement();
        }

        void WriteXmlForIdents(XmlWriter writer, IEnumerable<int> refIds)
        {
            writer.WriteStartElement("IdentContainer");
            foreach (var refId in refIds)
            {
                var ident = ParentBaseIdentManager.Get(refId) as Ident;
                WriteXmlForIdent(writer, ident);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Every export path ends here, so this null check is what makes missing or non-Ident
        /// entries silently skipped.
        /// </summary>
        private void WriteXmlForIdent(XmlWriter writer, Ident ident)
        {
            if (ident == null)
            {
                return;
            }

            writer.WriteStartElement("Ident");
            ExternalIdentXmlWriter.WriteIdentAttributes(ident, writer);
            // Attributes must be written before the Access start element, because XmlWriter cannot
            // add attributes to Ident once child content has begun.
            writer.WriteAttributeString("Version", GetXmlVersion().ToString());
            writer.WriteStartElement("Access");

            ExternalIdentXmlWriter.WriteXml(ident, writer, m_EamtzTagRepository, TypeSerializerFactory, null);
            // The two end calls close Access and then Ident; dropping either leaves the writer's
            // element nesting unbalanced for the caller.
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
    }
}
