/*
 * Extends ident export and import with writing ident XML for given reference ids and net locations
 * into a caller-supplied XmlWriter, and with reporting the version of that XML.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.ExportImport;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;


namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.ExportImport {
    public interface IIdentManagerExportImportInternal : IIdentManagerExportImport {
        [ReaderMode_CallAllowed]
        void GetIdentXmlForLocations(XmlWriter writer, IEnumerable<int> refIds, IEnumerable<NetLocations> locations);
        Version GetXmlVersion();
    }
}
