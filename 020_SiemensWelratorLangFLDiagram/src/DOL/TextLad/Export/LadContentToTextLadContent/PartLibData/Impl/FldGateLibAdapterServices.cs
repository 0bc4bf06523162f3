using System;
using System.Collections.Generic;

using DO = Siemens.Welrator.Lang.FLDiagram.DOL;
using DOInternal = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartLibData.Impl
{
  /// <summary>
  /// Supplies the part-library services for one gate library, language and PLC info, which are
  /// fixed at construction and passed on to every pin-instance service it creates.
  /// </summary>
  internal class FldGateLibAdapterServices: FldGateLibAdapter.IServices
  {
    public FldGateLibAdapterServices(DOInternal.FLDInterface.IFLDGateLib gateLib, Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage language, Siemens.Welrator.PlcLanguages.BlockLogic.VELVOTROInfo plcInfo)
    {
      this.GateLib = gateLib ?? throw new ArgumentNullException(nameof(gateLib));
      this.Language = language;
      this.PLCInfo = plcInfo ?? throw new ArgumentNullException(nameof(plcInfo));
    }

    public DO.TextLad.Export.LadContentToTextLadContent.PartLibData.InternalInterface.IGetPartLibPinInstanceService GetPartLibPinInstanceService(string gateName)
    {
      if (String.IsNullOrWhiteSpace(gateName))
      {
        // Empty and whitespace-only names are rejected with the same exception type as null.
        throw new ArgumentNullException(nameof(gateName));
      }

      string gateNameWithSubstitution = gateName;
      // The Scale_X gate name, matched without regard to case, is looked up under the Scale name
      // instead; any other name is looked up unchanged.
      if (String.Equals(DO.Serialization.PartScale_XToScale.Constants.Scale_X, gateName, StringComparison.InvariantCultureIgnoreCase))
      {
        gateNameWithSubstitution = DO.Serialization.PartScale_XToScale.Constants.Scale;
      }

      DOInternal.GateInterface.IFLDGate gate = this.GateLib.Get(gateNameWithSubstitution);
      // An unknown gate yields null rather than an exception, so callers must check the result.
      if (gate == null)
      {
        return null;
      }

      return new DO.TextLad.Export.LadContentToTextLadContent.PartLibData.InternalImpl.GetPartLibPinInstanceService(gate, this.Language, this.PLCInfo);
    }

    public DO.TextLad.Export.LadContentToTextLadContent.PartLibData.InternalInterface.INamedPinExpandService GetNamedPinExpandService(string gateName, IEnumerable<DO.TextLad.Export.LadContentToTextLadContent.PartLibData.Interface.ITemplateCardinality> templateCardinalities, IEnumerable<DO.TextLad.Export.LadContentToTextLadContent.PartLibData.Interface.IPartLibPinInstance> namedPins)
    {
      // No validation happens here; the arguments go to the expand service unchanged.
      return new DO.TextLad.Export.LadContentToTextLadContent.PartLibData.InternalImpl.NamedPinExpandService(gateName, templateCardinalities, namedPins);
    }

    private DOInternal.FLDInterface.IFLDGateLib GateLib { get; }

    private Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage Language { get; }

    private Siemens.Welrator.PlcLanguages.BlockLogic.VELVOTROInfo PLCInfo { get; }

  }
}
