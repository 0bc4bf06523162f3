using System.Collections.Generic;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using System;


namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
  /// <summary>
  /// This class of xml ident serialization and relevant ident data.
  /// It contains the common ident xml attributes and a "Access" item,
  /// which contains the ident specific xml element type 
  /// (like SimpleAccessXmlType, StructuredTagAccessXmlType)
  /// </summary>
  internal class IdentXmlType
  {
    /// <summary>
    /// Cross-reference locations of the ident; copy/paste import requires exactly one entry here.
    /// </summary>
    public IList<CrossRefLocation> XRefLocations { get; set; }
    public AccessXmlType Access { get; set; }
    public string Name { get; set; }
    public bool Failsafe { get; set; }
    public OperandScope Scope { get; set; }
    public int RefId { get; set; }
    public Version Version { get; set; }
    /// <summary>
    /// Defaults to AttributeNotSet so an ident without a state attribute is distinguishable from
    /// any set state.
    /// </summary>
    public IdentStates IdentState { get; set; } = IdentStates.AttributeNotSet;
    public bool CFTagsFormat { get; set; }
  }
}
