/*
 * Holds an instruction ident read from XML: library object and version ids, whether it needs an
 * instance, its library parameters, template parameters, symbol information and its usages per
 * location.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Enums;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Model.Idents;
using TemplateParameter = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.TemplateParameter;

namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
  internal class InstructionXmlType
  {
    public IList<LibParameter> Parameter { get; set; }
    public Guid LibraryObjId { get; set; }
    public Guid VersionId { get; set; }
    public Guid CompatibleVersionId { get; set; }
    public bool NeedsInstance { get; set; }
    /// <summary>
    /// Keyed by network id and UId; XmlImportOfInstructionUsage applies each entry's values to the
    /// instruction usage at that location.
    /// </summary>
    public IDictionary<InstructionUsageKey, InstructionUsageValue> IdentUsages { get; set; }
    public TemplateParameter[] TemplateParameterInfo { get; set; }
    public TypeOfSymbolInformation SymbolInformation { get; set; }
  }
}
