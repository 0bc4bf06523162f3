/*
 * Holds the pin layout of one part library gate as read-only values fixed at construction. The
 * constructor rejects a null name, a null line pin or a null pin sequence with
 * ArgumentNullException. The two flags need no such check. The sequences are kept as the passed
 * references, so later changes to a caller's collection show through here.
 */
using System;
using System.Collections.Generic;

using cns = Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartLibData;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartLibData.Impl
{
  internal class PartLibPinData: cns.Interface.IPartLibPinData
  {
    public PartLibPinData(string gateName,
                          IEnumerable<cns.Interface.IPartLibPinInstance> operandPins,
                          IEnumerable<cns.Interface.IPartLibPinInstance> namedPins,
                          IEnumerable<cns.Interface.IPartLibPinInstance> expandedNamedPins,
                          string lineInPin,
                          string lineOutPin,
                          bool isAutoModeSupported,
                          bool isEnoDeactivationSupported)
    {
      // Empty strings pass this check, because only null is rejected.
      this.Name = gateName ?? throw new ArgumentNullException(nameof(gateName));
      this.OperandPins = operandPins ?? throw new ArgumentNullException(nameof(operandPins));
      this.NamedPins = namedPins ?? throw new ArgumentNullException(nameof(namedPins));
      this.LineInPin = lineInPin ?? throw new ArgumentNullException(nameof(lineInPin));
      this.LineOutPin = lineOutPin ?? throw new ArgumentNullException(nameof(lineOutPin));
      // Checked after the line pins. When several arguments are null, the exception names the
      // first one in this order: name, operand, named, line in, line out, expanded.
      this.ExpandedNamedPins = expandedNamedPins ?? throw new ArgumentNullException(nameof(expandedNamedPins));
      this.IsAutoModeSupported = isAutoModeSupported;
      this.IsEnoDeactivationSupported = isEnoDeactivationSupported;
    }

    public string Name { get; }
    public IEnumerable<cns.Interface.IPartLibPinInstance> OperandPins { get; }
    public IEnumerable<cns.Interface.IPartLibPinInstance> NamedPins { get; }
    public string LineInPin { get; }
    public string LineOutPin { get; }
    public IEnumerable<cns.Interface.IPartLibPinInstance> ExpandedNamedPins { get; }
    public bool IsAutoModeSupported { get; }
    public bool IsEnoDeactivationSupported { get; }
  }
}
