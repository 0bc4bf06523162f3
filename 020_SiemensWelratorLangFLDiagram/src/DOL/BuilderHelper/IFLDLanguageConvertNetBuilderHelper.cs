using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

using GateInterface = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;


namespace Siemens.Welrator.Lang.FLDiagram.DOL.BuilderHelper
{
  /// <summary>
  /// Used when a net is converted from another language: builds an FLD part from a gate.
  /// </summary>
  internal interface IFLDLanguageConvertNetBuilderHelper
  {
    /// <summary>
    /// creates a part from the gate and fills in the parts attributes.
    /// </summary>
    /// <param name="uId"></param>
    /// <param name="gate"></param>
    /// <param name="partAttributes"></param>
    /// <returns></returns>
    IFLDPart CreatePart(int uId, GateInterface.IFLDGate gate, IFLDPartAttributes partAttributes);
  }
}
