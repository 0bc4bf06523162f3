/*
 * Keeps debug information aligned with a network while the network is rebuilt during conversion.
 * SetNet, SetTree and their Update variants point it at the current net or tree. The remaining
 * hooks are named after the rewiring steps they follow, so the debug information can move from old
 * parts and wires to new ones. KopToFupDone, FdToLdConvertCheckSucceeded and FdToLdDone mark
 * stages, and Save closes the process. Two getters hand out helpers, one for copying net debug
 * information to tree nodes and one for Fup conversion.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
  /// <summary>
  /// States a debug information convert -  suitable for convert from FBD to LAD/STL code of a network
  /// This is not complete and is subject to further changes
  /// </summary>
  internal interface IDebugInformationLangConvInsideFBD : IDebugInformationLangConvStlFbd
  {
    bool SetTree(IFLDTree tree);
    bool UpdateTree(IFLDTree tree);

    bool SetNet(IFLDNet net);
    bool UpdateNet(IFLDNet net);
    ICopyDIFromNetToTree GetCopyDIFromNetToTreeInstance();
    IDebugInformationLangConvToFup GetLanguageConvertToFupInstance();

    bool KopToFupDone();

    bool FdToLdConvertCheckSucceeded(bool kop);

    /// <summary>
    /// The NOT build is reported in two steps: first with the new NOT part and its connection, then
    /// once that connection is wired.
    /// </summary>
    bool BuildNot_AfterNotPartInstanceCreation(IFLDPartConnection connection, IFLDPart notPart);
    bool BuildNot_AfterNotPartIsWired(IFLDPartConnection connection);
    /// <summary>
    /// Like the NOT hooks, contact building is reported first at instance creation, with the start
    /// wire, the contact and the new wire, and again after the contact is wired.
    /// </summary>
    bool BuildContact_AfterContactPartAndWireInstanceCreation(IFLDWire start, IFLDPart contact, IFLDWire wire);
    bool BuildContact_AfterContactPartIsWired(IFLDPart contact);
    bool ReduceChainedGate_UpdateDIForNewPartDuringRewire(IFLDPart oldPart, IFLDPart newPart, IFLDWire oldWire);
    bool HangOut_DefaultFamily_ShortWireOrNotNegatedPart(IFLDPart part);
    bool TransformInner_AfterTransformationOfANDConnectionSons(IFLDPart andPart);
    /// <summary>
    /// Receives the original output wire, the negated connection, the list of connections and the
    /// last wire, so debug information can be remapped after the AND parts are transformed.
    /// </summary>
    bool TransformAnds_AfterTransformInner(IFLDPart and, IFLDWire origWireOut, IFLDPartConnection negWireCon, System.Collections.Generic.IList<IFLDWireConnection> connections, IFLDWire last);

    /// <summary>
    /// The RebuildAnd hooks follow the rebuild of an AND: start, each contact removed, creation of
    /// the new AND, each input connected to it, and finally its pin one.
    /// </summary>
    bool RebuildAnd_Start(IFLDPart start);
    bool RebuildAnd_InTheRemoveContactLoop(IFLDPart rightPart);
    bool RebuildAnd_AfterCreationOfNewANDObject(IFLDPart newAndPart);
    bool RebuildAnd_InsideTheConnectInputsOfNewANDLoop(IFLDPart newAndPart, IFLDWire outWire);
    bool RebuildAnd_UpdatePinOne(IFLDPart newAndPart);

    bool FdToLdDone();

    void Save();
  }
}
