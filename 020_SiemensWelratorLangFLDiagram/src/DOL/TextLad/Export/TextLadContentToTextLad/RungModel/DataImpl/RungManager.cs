/*
 * Holds the ordered rungs of one network and its label, plus lookups from part uids to the wire
 * ids that connect them. One WireIdProvider serves every Assign method, so ids are unique across
 * logic-O parts, fork parts and part parameters, starting at 1. The Get methods index the
 * dictionaries directly and throw KeyNotFoundException for an uid or name never assigned, so
 * Assign or Set must come first. The Create methods only build elements; they are placed into
 * rungs through AddRungElement.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.RungModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.RungModel.DataImpl
{
    /// <summary>
    /// Shows the label and the number of rungs in the debugger.
    /// </summary>
    [DebuggerDisplay("RungManager: Label = {" + nameof(Label) + "}, Rungs = {" + nameof(Rungs) + ".Count}")]
    internal class RungManager : IRungManager
    {
        private readonly IDictionary<int, int> m_LogicOPartToWireId = new Dictionary<int, int>();
        private readonly IDictionary<int, IRung> m_LogicOPartToRung = new Dictionary<int, IRung>();
        private readonly IDictionary<int, int> m_ForkPartToWireId = new Dictionary<int, int>();
        /// <summary>
        /// Outer key is the part uid; the inner key is the parameter name, compared
        /// case-insensitively.
        /// </summary>
        private readonly IDictionary<int, IDictionary<string, int>> m_PartToNamedParToWireNumber = new Dictionary<int, IDictionary<string, int>>();
        private readonly IWireIdProvider m_WireIdProvider = new WireIdProvider();

        public IList<IRung> Rungs { get; } = new List<IRung>();
        public string Label { get; private set; }

        public int GetWireIdForLogicOPart(int partUid)
        {
            return m_LogicOPartToWireId[partUid];
        }

        public void AddRungElement(IRung rung, IRungElement element)
        {
            // Appends to the given rung whether or not it is in Rungs.
            rung.Elements.Add(element);
        }

        /// <summary>
        /// With three rungs, index 0 inserts at the front, 3 appends, and -1 or 4 throw.
        /// </summary>
        public IRung AddRungAtIndex(int index)
        {
            // <= instead of < for ability for appending a rung
            if (index < 0 || index > Rungs.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(index));
            }
            var newRung = new Rung();
            Rungs.Insert(index, newRung);
            return newRung;
        }

        public IRung AddRungElement(IRungElement element)
        {
            // The collection initializer calls Rung's Add, so the new rung already holds the
            // element when appended.
            var rung = new Rung { element };
            Rungs.Add(rung);
            return rung;
        }

        public IRung AddRung()
        {
            var rung = new Rung();
            Rungs.Add(rung);
            return rung;
        }

        public void AssignWireIdForLogicOPart(int partUid, IRung rung)
        {
            // The first assignment wins: for uid 7, the first call takes the next id and records
            // the rung, and later calls for uid 7 change nothing and use no id.
            if (!m_LogicOPartToWireId.ContainsKey(partUid))
            {
                var wireId = m_WireIdProvider.GetNextId();
                m_LogicOPartToWireId.Add(partUid, wireId);
                m_LogicOPartToRung.Add(partUid, rung);
            }
        }

        /// <summary>
        /// A new id is always drawn; if the part already has a fork wire id, Set throws
        /// ArgumentException after that id has been used up.
        /// </summary>
        public int AssignWireIdToForkPart(int partUid)
        {
            var wireId = m_WireIdProvider.GetNextId();
            SetWireIdToForkPart(partUid, wireId);

            return wireId;
        }

        public void SetWireIdToForkPart(int partUid, int wireId)
        {
            m_ForkPartToWireId.Add(partUid, wireId);
        }

        public int GetWireIdForForkPart(int partUid)
        {
            return m_ForkPartToWireId[partUid];
        }

        public IRung GetRungAssignedToPart(int partUid)
        {
            // Only parts passed to AssignWireIdForLogicOPart have a rung here; others throw
            // KeyNotFoundException.
            return m_LogicOPartToRung[partUid];
        }

        public int AssignWireIdToPartsParameter(int partUid, string parameterName)
        {
            var wireId = m_WireIdProvider.GetNextId();
            SetWireIdToPartsParameter(partUid, parameterName, wireId);

            return wireId;
        }

        public void SetWireIdToPartsParameter(int partUid, string parameterName, int wireId)
        {
            if(m_PartToNamedParToWireNumber.ContainsKey(partUid))
            {
                // Dictionary.Add throws ArgumentException for a repeated name, and because of the
                // case-insensitive comparer "EN" and "en" count as the same name.
                m_PartToNamedParToWireNumber[partUid].Add(parameterName, wireId);
            }
            else
            {
                var paraDic = new Dictionary<string, int>(StringComparer.InvariantCultureIgnoreCase)
                {
                    { parameterName, wireId }
                };

                m_PartToNamedParToWireNumber.Add(partUid, paraDic);
            }
        }

        public int GetWireIdForPartsParamerter(int partUid, string parameterName)
        {
            return m_PartToNamedParToWireNumber[partUid][parameterName];
        }

        public bool IsWireIdAssignedForPartsParamerter(int partUid, string parameterName)
        {
            // A null or empty name reports false without a lookup, which also avoids the
            // dictionary throwing on a null key.
            return !string.IsNullOrEmpty(parameterName) && 
                   m_PartToNamedParToWireNumber.TryGetValue(partUid, out var values) &&
                   values.ContainsKey(parameterName);
        }

        public IPowerrail CreateRungElementPowerrail(int powerrailUid)
        {
            return new Powerrail(powerrailUid);
        }

        public ICall CreateRungElementCall(int partUid)
        {
            return new Call(partUid);
        }

        public IWire CreateRungElementWire(int wireUid)
        {
            return new Wire(wireUid);
        }

        public IOpen CreateRungElementOpen()
        {
            return new Open();
        }

        public void AddLabel(string label)
        {
            // Null is rejected; a later call replaces the earlier label.
            Label = label ?? throw new ArgumentNullException(nameof(label));
        }
    }
}
