/*
 * Carries one parameter pin for the external object model: its name, interface section, type,
 * template reference, optional operand data and attached comments. Only UId can be reassigned
 * after construction.
 */
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation
{
  internal class ParameterDataEOM : IParameterDataEOM
  {
    public string PinName { get; }

    public Section Section { get; }

    public string Type { get; }

    public string TemplateReference { get; }

    public int UId { get; set; }

    public IIdentDataEOM OperandData { get; }

    public IEnumerable<ICommentItemEOM> Comments { get; }

    public ParameterDataEOM(
      string pinName,
      Section section,
      string type,
      string templateReference,
      int uid,
      IEnumerable<ICommentItemEOM> comments,
      IIdentDataEOM operandData = null)
    {
      this.PinName = pinName;
      this.Section = section;
      this.Type = type;
      this.TemplateReference = templateReference;
      this.UId = uid;
      this.OperandData = operandData;
      // A null comment sequence becomes an empty one, so Comments is never null and can be
      // enumerated directly.
      this.Comments = comments ?? Enumerable.Empty<ICommentItemEOM>();
    }
  }
}
