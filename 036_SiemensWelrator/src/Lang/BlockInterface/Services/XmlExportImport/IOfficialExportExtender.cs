/*
 * Adds one XML attribute, named by AttributeName, to export. For a member and dialect it returns a
 * single IOfficialExportImportInfo, and for a parent member a collection of infos for its
 * children.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport
{
    public interface IOfficialExportExtender
    {
        string AttributeName { get; }

        IOfficialExportImportInfo GetInfo(IMember member, OfficialXmlDialect dialect);

        ICollection<IOfficialExportImportInfo> GetChildrenInfos(IMember parentMember, OfficialXmlDialect dialect);
    }
}
