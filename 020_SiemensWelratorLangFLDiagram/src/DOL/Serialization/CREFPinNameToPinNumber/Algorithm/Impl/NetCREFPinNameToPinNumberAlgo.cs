/*
 * Rewrites named pin connections into numbered ones for call parts and for the wires attached to
 * them. Update runs inside an AlgoData registration of the ident manager. For each call part it
 * resolves the block interface ident into a map from lowercase parameter name to a 1-based pin
 * number, rewrites the part's negated and invisible connections, and keeps the map under the
 * part's UId. A second pass uses those maps to rewrite wire connections that end on such a part.
 * En and eno pins are skipped, and unknown names are logged. An ident of the wrong type stops the
 * first pass and skips the wire pass.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CREFPinNameToPinNumber.Algorithm.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Exception;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.SCAPI.Workflow;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CREFPinNameToPinNumber.Algorithm.Impl
{
    internal class NetCREFPinNameToPinNumberAlgo
    {
        /// <summary>
        /// Resolves a call part's BlockInterfaceInfoIdentRefId to its ident; Update registers it in
        /// AlgoData mode around the whole run.
        /// </summary>
        private IIdentManager m_IdentManager;
        /// <summary>
        /// Receives an entry for every pin name that cannot be mapped and for an ident of the wrong
        /// type; processing continues after a name lookup fails.
        /// </summary>
        private IErrorFeedback m_ErrorFeedback;

        #region construction
        /// <summary>
        /// Both collaborators are required, so a null argument throws here instead of on first use
        /// in Update.
        /// </summary>
        public NetCREFPinNameToPinNumberAlgo(IIdentManager identManager, IErrorFeedback errorFeedback)
        {
            if (identManager == null) { throw new ArgumentNullException("identManager"); }
            if (errorFeedback == null) { throw new ArgumentNullException("errorFeedback"); }

            m_IdentManager = identManager;
            m_ErrorFeedback = errorFeedback;
        }
        #endregion construction

        #region private methods

        /// <summary>
        /// Rewrites one call part's own negated and invisible connections using its name-to-number
        /// map, and returns false if any name was missing from the map.
        /// </summary>
        private bool ChangePinNameToPinNumber(ICallPartCREFPinNameToPinNumberAlgo cref, IDictionary<string, int> pinNameToPinNumberDict)
        {
            bool success = true;

            // get connections to change
            IList<IConCREFPinNameToPinNumberAlgo> negatedConnections = GetListOf(cref.NegatedConnections);
            IList<IConCREFPinNameToPinNumberAlgo> invisibleConnections = GetListOf(cref.InvisibleConnections);

            // With no such connections the map is never read, so a null map is harmless and the
            // result stays true.
            if (negatedConnections.Count + invisibleConnections.Count > 0)
            {
                // fall back
                if (pinNameToPinNumberDict == null) { pinNameToPinNumberDict = new Dictionary<string, int>(0); }

                // &= instead of && so the invisible list is still processed after a failure in the
                // negated list.
                success &= this.ChangePinNameToPinNumberInConnectionsList(cref, pinNameToPinNumberDict, negatedConnections);
                success &= this.ChangePinNameToPinNumberInConnectionsList(cref, pinNameToPinNumberDict, invisibleConnections);
            }

            return success;
        }

        /// <summary>
        /// Copies the sequence into a list so it is enumerated once and its Count can be read; null
        /// yields an empty list, so callers need no null check.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private static IList<IConCREFPinNameToPinNumberAlgo> GetListOf(IEnumerable<IConCREFPinNameToPinNumberAlgo> connections)
        {
            if (connections != null)
            {
                return connections.ToList();
            }
            else
            {
                return new List<IConCREFPinNameToPinNumberAlgo>(0);
            }
        }

        /// <summary>
        /// Looks up each non-null connection's lowercase name in the map and has the call part
        /// renumber it. A missing name sets the result to false and logs an error, but the loop
        /// goes on with the remaining connections.
        /// </summary>
        private bool ChangePinNameToPinNumberInConnectionsList(ICallPartCREFPinNameToPinNumberAlgo cref
                                                             , IDictionary<string, int> pinNameToPinNumber
                                                             , IEnumerable<IConCREFPinNameToPinNumberAlgo> connection
                                                              )
        {
            bool success = true;
            if (connection != null)
            {
                foreach (IConCREFPinNameToPinNumberAlgo connectonItem in connection)
                {
                    if (connectonItem != null)
                    {
                        // Map keys are stored lowercase, so a connection named IN1 finds the key
                        // in1.
                        string pinName = connectonItem.ConnectionName.ToLowerInvariant();
                        if (!IsEnOrEnoPinName(pinName))
                        {
                            if (pinNameToPinNumber.ContainsKey(pinName))
                            {
                                cref.ChangeNameConToNumberedCon(connectonItem, pinNameToPinNumber[pinName]);
                            }
                            else
                            {
                                success = false;
                                m_ErrorFeedback.LogPartError(ErrorKind.RequestedConnectionDoesNotExistAtPart);
                            }
                        }
                        // else en and eno are already numbered as 0 -> leave them alone
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// Builds the name-to-number map for one call part from its block interface info. It
        /// returns false only when the referenced ident exists but is not an IBlockInterfaceInfo,
        /// and the out map is non-null on every return.
        /// </summary>
        private bool TryGetPinNameToPinNumberDict(ICallPartCREFPinNameToPinNumberAlgo cref
                                                , out IDictionary<string, int> pinNumberToPinName
                                                 )
        {
            bool success = true;
            pinNumberToPinName = null;

            if (cref != null)
            {
                // get intf
                int? blockInterfaceInfoIdentRefId = cref.BlockInterfaceInfoIdentRefId;
                // Without a ref id no lookup happens, so the part ends up with an empty map and no
                // error.
                IIdent callPartIdent = blockInterfaceInfoIdentRefId.HasValue ? m_IdentManager.Get(blockInterfaceInfoIdentRefId.Value) : null;
                IBlockInterfaceInfo blockInterfaceInfo
                    = blockInterfaceInfoIdentRefId.HasValue
                    ? callPartIdent as IBlockInterfaceInfo
                    : null;

                // check ident type
                if (callPartIdent != null
                    && !(callPartIdent is IBlockInterfaceInfo)
                    )
                {
                    // Reached only when the ident exists with another type. A missing ident falls
                    // to the else branch and, like a null parameter list, leaves the map empty
                    // without an error.
                    success = false;
                    m_ErrorFeedback.LogPartError(ErrorKind.WrongIdentType
                                               , ErrorFeedbackExtension.GetNewExtendedErrorInfo(
                                                 partUId: cref.UId.GetValueOrDefault()
                                               , refId: blockInterfaceInfoIdentRefId.GetValueOrDefault()
                                               , xMLAttribute: "BlockInterfaceInfoIdentRefId"
                                                 )
                                                );
                }
                else
                {
                    if (blockInterfaceInfo?.BlockParameterInfos != null)
                    {
                        // create end return dct
                        pinNumberToPinName = new Dictionary<string, int>(blockInterfaceInfo.BlockParameterInfos.Count);

                        // Pin numbers follow the parameter order starting at 1: parameters IN1,
                        // IN2, OUT give in1 to 1, in2 to 2, out to 3.
                        for (int i = 0; i < blockInterfaceInfo.BlockParameterInfos.Count; i++)
                        {
                            string name = blockInterfaceInfo.BlockParameterInfos[i].Name;
                            // Runs before Add, so a repeated name, even one differing only in case
                            // such as Start and START, throws a TextLadException naming it instead
                            // of the dictionary's own exception.
                            ValidateDuplicatePinName(pinNumberToPinName, name);
                            pinNumberToPinName.Add(name.ToLowerInvariant(), i + 1);
                        }
                    }
                }
            }

            // Makes the out map non-null on every path, including the wrong-type case.
            if (pinNumberToPinName == null) { pinNumberToPinName = new Dictionary<string, int>(0); }
            return success;
        }

        /// <summary>
        /// Rewrites one wire's connections using the maps collected per call part UId. Connections
        /// that are not part connections, or that lead to a part without a map, are left unchanged
        /// and count as success.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private bool ChangePinNameToPinNumber(IWireCREFPinNameToPinNumberAlgo wire
                                            , IDictionary<int, IDictionary<string, int>> cRefToPinNameToPinNumber
                                             )
        {
            bool success = true;

            // get connections
            IList<IConCREFPinNameToPinNumberAlgo> conns = GetListOf(wire.Connections);

            // An empty map collection means no call part was registered, so the wire is left
            // untouched.
            if (cRefToPinNameToPinNumber != null
                && cRefToPinNameToPinNumber.Count > 0
                && conns != null
                )
            {
                // change connections of wire
                for (var i = 0; i < conns.Count; i++)
                {
                    IConCREFPinNameToPinNumberAlgo conn = conns[i];
                    if (conn != null
                        && conn.IsPartConnection
                        )
                    {
                        // A connection without PartUId becomes 0, and Update never stores a map
                        // under 0, so such connections are skipped.
                        var partUId = conn.PartUId.GetValueOrDefault();
                        if (cRefToPinNameToPinNumber.ContainsKey(partUId))
                        {
                            // Lowercased to match the stored keys; the original spelling is kept
                            // for the error report.
                            string pinName = conn.ConnectionName.ToLowerInvariant();
                            if (!IsEnOrEnoPinName(pinName))
                            {
                                if (cRefToPinNameToPinNumber.ContainsKey(partUId) &&
                                    cRefToPinNameToPinNumber[partUId].ContainsKey(pinName)
                                    )
                                {
                                    wire.ChangeNameConToNumberedCon(conn, cRefToPinNameToPinNumber[partUId][pinName]);
                                }
                                else
                                {
                                    // The error carries the wire UId, the part UId and the
                                    // original connection name; the loop continues with the next
                                    // connection.
                                    success = false;
                                    m_ErrorFeedback.LogPartError(ErrorKind.RequestedConnectionDoesNotExistAtPart
                                                               , ErrorFeedbackExtension.GetNewExtendedErrorInfo(
                                                                 wire.UId,
                                                                 partUId,
                                                                 null,
                                                                 null,
                                                                 conn.ConnectionName)
                                                                );
                                }
                            }
                            // else en and eno are already numbered as 0 -> leave them alone
                        }
                    }
                }
            }

            return success;
        }
        #endregion

        #region methods
        /// <summary>
        /// Scans the existing keys case-insensitively; since keys are stored lowercase, Start
        /// collides with an earlier start or START.
        /// </summary>
        private void ValidateDuplicatePinName(IDictionary<string, int> pinNumberToPinName, string parameterName)
        {
            // Check if pin name already exists
            bool exists = pinNumberToPinName.Any(a => a.Key.Equals(parameterName, StringComparison.OrdinalIgnoreCase));
            if (exists == true)
            {
                throw new TextLadException("Duplicate pin name '" + parameterName + "' found.");
            }
        }

        /// <summary>
        /// Compares without regard to case, so it also matches names that were not lowercased
        /// first.
        /// </summary>
        private static bool IsEnOrEnoPinName(string pinName)
        {
            return string.Equals("en", pinName, StringComparison.InvariantCultureIgnoreCase)
                   || string.Equals("eno", pinName, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Builds a map per call part and rewrites that part's connections, then rewrites the wires
        /// against those maps. The result is false only when a call part references an ident of the
        /// wrong type; missing pin names are reported through error feedback without changing it. A
        /// null call part sequence makes ToList throw ArgumentNullException.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public bool Update(IEnumerable<ICallPartCREFPinNameToPinNumberAlgo> cRefsIterator
                         , IEnumerable<IWireCREFPinNameToPinNumberAlgo> wires
                          )
        {
            // The registration is disposed when Update returns, so every ident lookup of both
            // passes happens inside it.
            using (m_IdentManager.Register(IdentManagerRegisterMode.AlgoData))
            {
                bool success = true;

                // get callpart properties
                IList<ICallPartCREFPinNameToPinNumberAlgo> cRefs = cRefsIterator.ToList();

                // algorithm contract: if no callParts are existing -> no pin correction necessesary
                if (cRefs != null && cRefs.Count > 0)
                {
                    // create dictionarys of pin name to pin number for each callPart
                    var cRefToParameter = new Dictionary<int, IDictionary<string, int>>(cRefs.Count);

                    // iterate over all callparts
                    foreach (ICallPartCREFPinNameToPinNumberAlgo cref in cRefs)
                    {
                        // get parameter infos
                        IDictionary<string, int> pinNameToPinNumber;
                        // The first failure stops the loop. Parts already handled keep their
                        // rewritten connections, later parts are not touched, and success false
                        // skips the wire pass below.
                        if (!TryGetPinNameToPinNumberDict(cref, out pinNameToPinNumber))
                        {
                            // ABORT
                            success = false;
                            break;
                        }

                        // correct connections
                        int cUId = cref.UId.GetValueOrDefault();
                        // A part without a UId (0) gets neither a map entry nor rewritten
                        // connections; two parts with the same UId make Add throw
                        // ArgumentException.
                        if (pinNameToPinNumber != null && cUId != default(int))
                        {
                            cRefToParameter.Add(cUId, pinNameToPinNumber);
                            ChangePinNameToPinNumber(cref, pinNameToPinNumber);
                        }
                    }

                    // phase 2:
                    if (success && wires != null)
                    {
                        foreach (IWireCREFPinNameToPinNumberAlgo wire in wires)
                        {
                            // Each wire is rewritten on its own; a connection leading to a part
                            // missing from cRefToParameter keeps its name.
                            ChangePinNameToPinNumber(wire, cRefToParameter);
                        }
                    }
                }

                return success;
            }
        }
        #endregion
    }
}
