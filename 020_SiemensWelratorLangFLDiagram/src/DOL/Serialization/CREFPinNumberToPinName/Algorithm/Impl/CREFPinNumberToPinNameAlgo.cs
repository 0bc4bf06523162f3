/*
 * Converts numbered pin connections back to named ones, both on call parts and on the wires
 * attached to them. Update holds a read registration on the ident manager while it works. For each
 * call part it builds a pin-number-to-name table from the block parameter list of the referenced
 * interface info, rewrites that part's negated and invisible connections, and stores the table
 * under the part's UId. The wires are processed only after all tables are built, because a wire
 * connection is resolved through the table of the part it points to. Numbers that cannot be
 * resolved are logged and count as failures.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CREFPinNumberToPinName.Algorithm.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CREFPinNumberToPinName.Algorithm.Impl
{
    /// <summary>
    /// Algorithm that replace numbered connection to named connetion
    /// </summary>
    internal class CREFPinNumberToPinNameAlgo
    {
        private IIdentManager m_IdentManager;

        private IErrorFeedback m_ErrorFeedback;

        public CREFPinNumberToPinNameAlgo(IIdentManager identManager, IErrorFeedback errorFeedback)
        {
            if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }

            if (errorFeedback == null)
            {
                throw new ArgumentNullException("errorFeedback");
            }

            m_IdentManager = identManager;
            m_ErrorFeedback = errorFeedback;
        }

        /// <summary>
        /// Returns false only when the referenced ident exists but is not an IBlockInterfaceInfo;
        /// that case is logged with the part UId and the ref id. A null part, a missing ref id, an
        /// unknown ident or a null parameter list all succeed with an empty table, so every
        /// numbered connection of such a part later fails lookup.
        /// </summary>
        private bool TryGetPinNumberToPinNameDict(ICallPartCREFPinNumberToPinNameAlgo cref, out IDictionary<int, string> pinNumberToPinName)
        {
            var ret = true;
            pinNumberToPinName = null;
            if (cref != null && cref.BlockInterfaceInfoIdentRefId != null)
            {
                var blockInterfaceInfoIdentRefId = cref.BlockInterfaceInfoIdentRefId.Value;
                var identMaybeInterfaceInfo = m_IdentManager.Get(blockInterfaceInfoIdentRefId);
                var blockInterfaceInfo = identMaybeInterfaceInfo as IBlockInterfaceInfo;
                if (identMaybeInterfaceInfo != null && !(identMaybeInterfaceInfo is IBlockInterfaceInfo))
                {
                    ret = false;
                    m_ErrorFeedback.LogPartError(
                        ErrorKind.DictionaryReferenceNotFoundForCREF,
                        ErrorFeedbackExtension.GetNewExtendedErrorInfo(null, cref.UId ?? 0, null, null, null, blockInterfaceInfoIdentRefId, null, "BlockInterfaceInfoIdentRefId", null, null, null, null, null));
                }
                else if (blockInterfaceInfo?.BlockParameterInfos != null)
                {
                    // because the Assignable list doesn't contain info about at pin position; 
                    pinNumberToPinName = new Dictionary<int, string>(blockInterfaceInfo.BlockParameterInfos.Count);
                    // Pins are numbered by their position in BlockParameterInfos. With parameters
                    // A, B and C the table maps 1 to A, 2 to B and 3 to C. Keys cannot repeat,
                    // because each index is added once.
                    for (var i = 0; i < blockInterfaceInfo.BlockParameterInfos.Count; i++)
                    {
                        pinNumberToPinName.Add(i + 1, blockInterfaceInfo.BlockParameterInfos[i].Name); // pinNumber starts from the 1
                    }
                }
            }

            if (pinNumberToPinName == null)
            {
                pinNumberToPinName = new Dictionary<int, string>(0);
            }

            return ret;
        }

        private bool ChangePinNumberToPinName(ICallPartCREFPinNumberToPinNameAlgo cref, IDictionary<int, string> pinNumberToPinName)
        {
            var ret = true;
            // Both enumerations are turned into lists first, so a null enumeration becomes an
            // empty list and the count check can skip parts that have no such connections.
            var negated = GetListOf(cref.NegatedConnections);
            var invisible = GetListOf(cref.InvisibleConnections);

            if (negated.Count + invisible.Count > 0)
            {
                if (pinNumberToPinName == null)
                {
                    pinNumberToPinName = new Dictionary<int, string>(0);
                }

                ret &= ChangePinNumberToPinNameInConnectionsList(cref, pinNumberToPinName, negated);
                ret &= ChangePinNumberToPinNameInConnectionsList(cref, pinNumberToPinName, invisible);
            }

            return ret;
        }

        private static List<IConCREFPinNumberToPinNameAlgo> GetListOf(IEnumerable<IConCREFPinNumberToPinNameAlgo> connections)
        {
            if (connections != null)
            {
                return connections.ToList();
            }

            return new List<IConCREFPinNumberToPinNameAlgo>(0);
        }

        /// <summary>
        /// Only numbered part connections are changed; all others are skipped without error. A name
        /// that is not an integer, or a number outside the table (e.g. 4 when the block has three
        /// parameters), is logged and makes the result false, but the loop goes on with the
        /// remaining connections.
        /// </summary>
        private bool ChangePinNumberToPinNameInConnectionsList(ICallPartCREFPinNumberToPinNameAlgo cref, IDictionary<int, string> pinNumberToPinName, IEnumerable<IConCREFPinNumberToPinNameAlgo> connection)
        {
            var ret = true;
            if (connection != null)
            {
                foreach (var con in connection)
                {
                    if (con != null && con.IsNumberedPartConnection)
                    {
                        int pinNumber;
                        if (int.TryParse(con.ConnectionName, out pinNumber) && pinNumberToPinName.ContainsKey(pinNumber))
                        {
                            cref.ChangeNumberedConToNamedCon(con, pinNumberToPinName[pinNumber]);
                        }
                        else
                        {
                            ret = false;
                            m_ErrorFeedback.LogPartError(ErrorKind.RequestedConnectionDoesNotExistAtPart, null);
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Each numbered part connection on the wire is resolved through the table of the part
        /// named by its PartUId. A null PartUId is looked up as 0, which Update never stores, so
        /// that lookup fails. Nothing happens when there are no tables.
        /// </summary>
        private bool ChangePinNumberToPinName(IWireCREFPinNumberToPinNameAlgo wire, IDictionary<int, IDictionary<int, string>> cRefToPinNumberToPinName)
        {
            var ret = true;
            var connectionsList = GetListOf(wire.Connections);
            if (cRefToPinNumberToPinName != null && cRefToPinNumberToPinName.Count > 0 && connectionsList != null)
            {
                // The list is a snapshot taken before any replacement, so swapping connections in
                // the wire does not disturb this index loop.
                for (var i = 0; i < connectionsList.Count; i++)
                {
                    var con = connectionsList[i];
                    if (con != null && con.IsNumberedPartConnection)
                    {
                        var stringPinNumber = con.ConnectionName;
                        int conPinNumber;
                        var partUId = con.PartUId ?? 0;
                        if (int.TryParse(stringPinNumber, out conPinNumber) && cRefToPinNumberToPinName.ContainsKey(partUId) &&
                            cRefToPinNumberToPinName[partUId].ContainsKey(conPinNumber))
                        {
                            wire.ChangeNameConToNumberedCon(con, cRefToPinNumberToPinName[partUId][conPinNumber]);
                        }
                        else
                        {
                            ret = false;
                            m_ErrorFeedback.LogPartError(ErrorKind.RequestedConnectionDoesNotExistAtPart, null);
                        }
                    }
                }
            }

            return ret;
        }

        public bool Update(IEnumerable<ICallPartCREFPinNumberToPinNameAlgo> cRefsIterator, IEnumerable<IWireCREFPinNumberToPinNameAlgo> wires)
        {
            using (m_IdentManager.Register(IdentManagerRegisterMode.Read))
            {
                var ret = true;
                // cRefsIterator must not be null, because ToList is called on it directly.
                var cRefsList = cRefsIterator.ToList();
                if (cRefsList != null && cRefsList.Count > 0)
                {
                    IDictionary<int, IDictionary<int, string>> cRefToPinNumberToPinName = new Dictionary<int, IDictionary<int, string>>(cRefsList.Count);
                    foreach (var cRef in cRefsList)
                    {
                        // We have to get it firstly because the wire connections depends of other calls parameter names
                        IDictionary<int, string> pinNumberToPinName;
                        // The first part whose ident has the wrong type stops the loop. Later
                        // parts are left unconverted, and the whole wire pass is skipped.
                        if (!TryGetPinNumberToPinNameDict(cRef, out pinNumberToPinName))
                        {
                            ret = false;
                            break;
                        }

                        // Parts with no UId, or with UId 0, are neither converted nor registered,
                        // so wire connections to them fail lookup. A UId that appears twice makes
                        // Dictionary.Add throw.
                        var uid = cRef.UId ?? 0;
                        if (pinNumberToPinName != null && uid != 0)
                        {
                            cRefToPinNumberToPinName.Add(uid, pinNumberToPinName);
                            // Failures from converting this part, and later from converting the
                            // wires, are reported only through the error feedback. Here ret
                            // reflects just the dictionary lookups.
                            ChangePinNumberToPinName(cRef, pinNumberToPinName);
                        }
                    }

                    if (ret && wires != null)
                    {
                        foreach (var wire in wires)
                        {
                            ChangePinNumberToPinName(wire, cRefToPinNumberToPinName);
                        }
                    }
                }

                return ret;
            }
        }
    }
}
