using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.ExchangeInterface;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.RungModel.DataInterface
{
    /// <summary>
    /// Holds the rungs of one network and the wire numbering for branches.
    /// </summary>
    internal interface IRungManager
    {
        string Label { get; }

        IList<IRung> Rungs { get; }

        void AddLabel(string label);

        void AddRungElement(IRung rung, IRungElement element);

        /// <summary>
        /// Adds rung a index. If rung with index already exists a new one is created at the index.
        /// Every rung with higher index is shifted one index.
        /// </summary>
        /// <returns>The rung at index that was created</returns>
        IRung AddRungAtIndex(int index);
        /// <summary>
        /// add rung for single connection call such as the e0 pin
        /// </summary>
        /// <returns>The rung that was created</returns>
        IRung AddRungElement(IRungElement element);
        /// <summary>
        /// Add rung for open branch after a part with ENO
        /// </summary>
        /// <returns>The rung that was created</returns>
        IRung AddRung();

        /// <summary>
        /// Numbering for logic-O parts is tied to a rung.
        /// </summary>
        void AssignWireIdForLogicOPart(int partUid, IRung rung);

        int GetWireIdForLogicOPart(int partUid);

        /// <summary>
        /// Gives a new number and records it for the fork part.
        /// </summary>
        int AssignWireIdToForkPart(int partUid);

        void SetWireIdToForkPart(int partUid, int wireId);

        int GetWireIdForForkPart(int partUid);

        /// <summary>
        /// Parameter wires are keyed by part uid and parameter name together.
        /// </summary>
        int AssignWireIdToPartsParameter(int partUid, string parameterName);

        int GetWireIdForPartsParamerter(int partUid, string parameterName);

        /// <summary>
        /// Check this before Get, since Get is not shown to accept a missing entry.
        /// </summary>
        bool IsWireIdAssignedForPartsParamerter(int partUid, string parameterName);

        void SetWireIdToPartsParameter(int partUid, string parameterName, int wireId);
        /// <summary>
        /// The given part is the first part in the rung
        /// </summary>
        /// <returns>The rung that was assigned to the given uid if null then no rung was assigned</returns>
        IRung GetRungAssignedToPart(int partUid);

        IPowerrail CreateRungElementPowerrail(int powerrailUid);

        ICall CreateRungElementCall(int partUid);

        IWire CreateRungElementWire(int wireUid);

        IOpen CreateRungElementOpen();
    }
}
