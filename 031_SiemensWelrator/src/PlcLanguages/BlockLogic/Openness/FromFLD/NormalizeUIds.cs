/*
 * Renumbers the UIds held in a FlgNetOpnsImpl so that the same content always gets the same
 * sequence of numbers. Normalize first collects the UIds in a fixed order: label declarations,
 * then all Access elements, then each Part with its instance and each Call with its CallInfo
 * instance, then wire connections, then the wires themselves. From that list it builds an
 * old-to-new map in which position n becomes n + 21, with 0 kept as 0. If any entry changes, the
 * data is rewritten in place by a second walk over the same structures. Both walks must apply the
 * same guards, because every UId the update pass touches is looked up in the map.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness.FromFLD
{
    /// <summary>
    /// This class is responsible for normalizing UIds.
    /// </summary>
    /// <remarks>
    /// To avoid confusion when comparing FlgNet.BlockLogicData.xml files created 
    /// at different times it is very important that the UIds always start from the same number.
    /// This counter should be unique across all UId objects.
    /// </remarks>
    internal class NormalizeUIds
    {
        /// <summary>
        /// Net data that Normalize reads and then changes in place; the constructor makes sure it
        /// is never null.
        /// </summary>
        private FlgNetOpnsImpl m_FlgNetOpnsImpl;

        /// <summary>
        /// Initializes a new instance of the NormalizeUIds class.
        /// </summary>
        /// <param name="flgNetOpnsImpl">The current <see cref="Siemens.Welrator.PlcLanguages.BlockLogic.Openness.FromFLD.FlgNetOpnsImpl">FlgNetOpnsImpl</see>.</param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="flgNetOpnsImpl">flgNetOpnsImpl</paramref> == null.
        /// </exception>
        public NormalizeUIds(FlgNetOpnsImpl flgNetOpnsImpl)
        {
            m_FlgNetOpnsImpl = flgNetOpnsImpl ?? throw new ArgumentNullException("flgNetOpnsImpl");
        }

        #region Private Methods.

        /// <summary>
        /// The position of each UId in the collected list sets its new value, so changing the
        /// collection order renumbers everything. Example: collected [5, 9, 7] gives the map 5→21,
        /// 9→22, 7→23 and 0→0.
        /// </summary>
        private bool TryGetOldToNewUIdDict(out IDictionary<int, int> oldToNewUId)
        {
            bool isSuccess = true;

            oldToNewUId = new Dictionary<int, int>();

            IList<int> usedUIds;
            if (TryGetUsedUIds(out usedUIds))
            {
                // The loop stops at the first repeated UId, leaving the map partly filled;
                // Normalize then skips the update entirely, so the net is never renumbered
                // halfway.
                for (int index = 0; index < usedUIds.Count; index++)
                {
                    int key = usedUIds[index];
                    // A repeat means two elements share one old UId, and the map could not tell
                    // them apart.
                    if (oldToNewUId.ContainsKey(key))
                    {
                        isSuccess = false;
                        break;
                    }
                    else
                    {
                        // indexes 0..19 are used to store the place holder constants.
                        oldToNewUId.Add(key, index + 20 + 1);
                    }
                }

                // Add zero explicitly since part can reference to 0, e.g. not connected CallInfo or EN,
                // or RelatedTo and IdentData of not connected ParameterIdent's.
                oldToNewUId.Add(0, 0);
            }
            else
            {
                // Reports failure when the used UIds cannot be gathered; the map then stays empty.
                isSuccess = false;
            }

            return isSuccess;
        }
        /// <summary>
        /// The order of the three calls (labels, parts, wires) is what fixes the numbering, and
        /// UpdateUIds keeps the same order. Parts are always visited; a null parts object is
        /// handled inside the overload.
        /// </summary>
        private bool TryGetUsedUIds(out IList<int> usedUIds)
        {
            usedUIds = new List<int>();

            // Labels are skipped unless flagged as defined, and the update pass checks the same
            // flag.
            if (m_FlgNetOpnsImpl.IsLabelsDefined)
            {
                AddUsedUIds(usedUIds, m_FlgNetOpnsImpl.Labels);
            }

            AddUsedUIds(usedUIds, m_FlgNetOpnsImpl.Parts);

            if (m_FlgNetOpnsImpl.IsWiresDefined)
            {
                AddUsedUIds(usedUIds, m_FlgNetOpnsImpl.Wires);
            }

            return true;
        }

        /// <summary>
        /// Adds one UId for each label declaration that has attributes, in list order; declarations
        /// without attributes keep no number.
        /// </summary>
        private static void AddUsedUIds(IList<int> usedUIds, LabelsOpns labelsOpns)
        {
            if (labelsOpns != null && labelsOpns.IsLabelDeclarationsDefined && labelsOpns.LabelDeclarations != null)
            {
                // UId of the Label.
                foreach (LabelDeclarationOpns lbl in labelsOpns.LabelDeclarations)
                {
                    if (lbl.Attributes != null)
                    {
                        usedUIds.Add(lbl.Attributes.UId);
                    }
                }
            }
        }
        /// <summary>
        /// Two passes over PartsTypesList put the UIds of all Access elements ahead of any Part or
        /// Call UId, whatever the order in which they are mixed in the list.
        /// </summary>
        private static void AddUsedUIds(IList<int> usedUIds, PartsOpns partsOpns)
        {
            if (partsOpns != null && partsOpns.IsPartsTypesDefined && partsOpns.PartsTypesList != null)
            {
                // UId of the Access, Part and instance of Part.
                foreach (PartsTypeOpns partsTypeOpns in partsOpns.PartsTypesList)
                {
                    if (partsTypeOpns.IsAccessDefined && partsTypeOpns.Access != null && partsTypeOpns.Access.Attributes != null)
                        usedUIds.Add(partsTypeOpns.Access.Attributes.UId);
                }

                // the UIds of the Part, SymbolInstance and of the Call, CallInfo and Instance
                // must be normalized after the UIds of the Access elements. This is because the 
                // UIds of the Access elements are expected to start from step 1 and increment 1 by 1,
                // but this is not checked. The normalized values of the Part UIds start right after.
                foreach (PartsTypeOpns partsTypeOpns in partsOpns.PartsTypesList)
                {
                    if (partsTypeOpns.IsPartDefined && partsTypeOpns.Part != null && partsTypeOpns.Part.Attributes != null)
                    {
                        // The instance UId of a part is taken right after the part's own UID and
                        // only when the part qualifies, so it numbers next to its part.
                        usedUIds.Add(partsTypeOpns.Part.Attributes.UId);
                        if (partsTypeOpns.Part.IsInstanceDefined && partsTypeOpns.Part.Instance != null
                            && partsTypeOpns.Part.Instance.SymbolTInstanceT != null
                            && partsTypeOpns.Part.Instance.SymbolTInstanceT.Attributes != null)
                        {
                            usedUIds.Add(partsTypeOpns.Part.Instance.SymbolTInstanceT.Attributes.UId);
                        }
                    }
                    // For a call, its own UId is added first and then the UId of its CallInfo
                    // instance, which gives the call instance the next number.
                    if (partsTypeOpns.IsCallDefined && partsTypeOpns.Call != null)
                    {
                        CallOpns call = partsTypeOpns.Call;
                        if (call != null)
                            usedUIds.Add(call.Attributes.UId);

                        // Like the update pass, this also checks IsInstanceDefined. An instance
                        // that is present but not flagged as defined is neither collected nor
                        // renumbered.
                        if (call.CallInfo != null
                            && call.CallInfo.IsInstanceDefined && call.CallInfo.Instance != null
                            && call.CallInfo.Instance.SymbolTInstanceT != null
                            && call.CallInfo.Instance.SymbolTInstanceT.Attributes != null)
                        {
                            usedUIds.Add(call.CallInfo.Instance.SymbolTInstanceT.Attributes.UId);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Connection UIds are checked with Contains because the same connection UId can appear in
        /// more than one wire type, and it must map to a single new value rather than count as a
        /// repeat. Wire UIds get no such check, so a wire whose UId equals a connection UId makes
        /// the whole normalization fail.
        /// </summary>
        private static void AddUsedUIds(IList<int> usedUIds, WiresOpns wiresOpns)
        {
            if (wiresOpns != null && wiresOpns.IsWiresListDefined && wiresOpns.WiresList != null)
            {
                foreach (WireOpns wire in wiresOpns.WiresList)
                {
                    if (wire.IsWireTypeDefined && wire.WireTypesList != null)
                    {
                        foreach (WireTypeOpns wireType in wire.WireTypesList)
                        {
                            if (wireType.IsNameConDefined && wireType.NameCon != null
                                && wireType.NameCon.Attributes != null)
                            {
                                // Contains scans the list, so this step costs time in proportion
                                // to the number of UIds already collected.
                                int uId = wireType.NameCon.Attributes.UId;
                                if (!usedUIds.Contains(uId))
                                    usedUIds.Add(uId);
                            }
                            if (wireType.IsIdentConDefined && wireType.IdentCon != null
                                && wireType.IdentCon.Attributes != null)
                            {
                                int uId = wireType.IdentCon.Attributes.UId;
                                if (!usedUIds.Contains(uId))
                                    usedUIds.Add(uId);
                            }
                            if (wireType.IsOpenConDefined && wireType.OpenCon != null
                                && wireType.OpenCon.Attributes != null)
                            {
                                int uId = wireType.OpenCon.Attributes.UId;
                                if (!usedUIds.Contains(uId))
                                    usedUIds.Add(uId);
                            }
                        }
                    }
                }
                // A second loop over the same wires places every wire UId after all the connection
                // UIds. A wire without attributes adds nothing.
                foreach (WireOpns wireOpns in wiresOpns.WiresList)
                {
                    if (wireOpns.Attributes != null)
                    {
                        usedUIds.Add(wireOpns.Attributes.UId);
                    }
                }
            }
        }
        /// <summary>
        /// Follows the same label, parts and wires order and the same IsLabelsDefined and
        /// IsWiresDefined checks as TryGetUsedUIds; as shown, the result is always true.
        /// </summary>
        private bool UpdateUIds(IDictionary<int, int> oldToNewUId)
        {
            bool isSuccess = true;

            if (m_FlgNetOpnsImpl.IsLabelsDefined)
            {
                UpdateUIds(oldToNewUId, m_FlgNetOpnsImpl.Labels);
            }

            UpdateUIds(oldToNewUId, m_FlgNetOpnsImpl.Parts);

            if (m_FlgNetOpnsImpl.IsWiresDefined)
            {
                UpdateUIds(oldToNewUId, m_FlgNetOpnsImpl.Wires);
            }

            return isSuccess;
        }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for a UId that was never collected,
        /// so any guard added here must also be added to the matching AddUsedUIds overload.
        /// </summary>
        private static void UpdateUIds(IDictionary<int, int> oldToNewUId, LabelsOpns labelsOpns)
        {
            if (labelsOpns != null && labelsOpns.IsLabelDeclarationsDefined && labelsOpns.LabelDeclarations != null)
            {
                // UId of the Label.
                foreach (LabelDeclarationOpns lbl in labelsOpns.LabelDeclarations)
                {
                    if (lbl.Attributes != null)
                    {
                        lbl.Attributes.UId = oldToNewUId[lbl.Attributes.UId];
                    }
                }
            }
        }
        /// <summary>
        /// The new values come from the finished map, so the order of the two passes here does not
        /// change the result; it only mirrors the collection pass.
        /// </summary>
        private static void UpdateUIds(IDictionary<int, int> oldToNewUId, PartsOpns partsOpns)
        {
            if (partsOpns != null && partsOpns.IsPartsTypesDefined && partsOpns.PartsTypesList != null)
            {
                foreach (PartsTypeOpns partsTypeOpns in partsOpns.PartsTypesList)
                {
                    if (partsTypeOpns.IsAccessDefined && partsTypeOpns.Access != null
                        && partsTypeOpns.Access.Attributes != null)
                    {
                        partsTypeOpns.Access.Attributes.UId = oldToNewUId[partsTypeOpns.Access.Attributes.UId];
                    }
                }

                foreach (PartsTypeOpns partsTypeOpns in partsOpns.PartsTypesList)
                {
                    if (partsTypeOpns.IsPartDefined && partsTypeOpns.Part != null
                        && partsTypeOpns.Part.Attributes != null)
                    {
                        partsTypeOpns.Part.Attributes.UId = oldToNewUId[partsTypeOpns.Part.Attributes.UId];
                    }

                    // The check repeats IsPartDefined and Part != null because it stands apart
                    // from the block above, matching the nesting used in collection.
                    if (partsTypeOpns.IsPartDefined && partsTypeOpns.Part != null && partsTypeOpns.Part.IsInstanceDefined && partsTypeOpns.Part.Instance != null
                        && partsTypeOpns.Part.Instance.SymbolTInstanceT != null
                        && partsTypeOpns.Part.Instance.SymbolTInstanceT.Attributes != null)
                    {
                        partsTypeOpns.Part.Instance.SymbolTInstanceT.Attributes.UId = oldToNewUId[partsTypeOpns.Part.Instance.SymbolTInstanceT.Attributes.UId];
                    }

                    if (partsTypeOpns.IsCallDefined && partsTypeOpns.Call != null)
                    {
                        CallOpns call = partsTypeOpns.Call;
                        if (call != null)
                            call.Attributes.UId = oldToNewUId[call.Attributes.UId];

                        if (call.CallInfo != null
                            && call.CallInfo.IsInstanceDefined && call.CallInfo.Instance != null
                            && call.CallInfo.Instance.SymbolTInstanceT != null
                            && call.CallInfo.Instance.SymbolTInstanceT.Attributes != null)
                        {
                            call.CallInfo.Instance.SymbolTInstanceT.Attributes.UId =
                                oldToNewUId[call.CallInfo.Instance.SymbolTInstanceT.Attributes.UId];
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Unlike collection, wire and connection UIds are rewritten in one loop. This is enough
        /// because the numbering was already fixed; a connection UId shared by several wire types
        /// maps to the same new value each time.
        /// </summary>
        private static void UpdateUIds(IDictionary<int, int> oldToNewUId, WiresOpns wiresOpns)
        {
            if (wiresOpns != null && wiresOpns.IsWiresListDefined && wiresOpns.WiresList != null)
            {
                foreach (WireOpns wire in wiresOpns.WiresList)
                {
                    if (wire.Attributes != null)
                    {
                        wire.Attributes.UId = oldToNewUId[wire.Attributes.UId];
                    }

                    if (wire.IsWireTypeDefined && wire.WireTypesList != null)
                    {
                        foreach (WireTypeOpns wireType in wire.WireTypesList)
                        {
                            if (wireType.IsNameConDefined && wireType.NameCon != null
                                && wireType.NameCon.Attributes != null)
                            {
                                wireType.NameCon.Attributes.UId = oldToNewUId[wireType.NameCon.Attributes.UId];
                            }
                            if (wireType.IsIdentConDefined && wireType.IdentCon != null
                                && wireType.IdentCon.Attributes != null)
                            {
                                wireType.IdentCon.Attributes.UId = oldToNewUId[wireType.IdentCon.Attributes.UId];
                            }
                            if (wireType.IsOpenConDefined && wireType.OpenCon != null
                                && wireType.OpenCon.Attributes != null)
                            {
                               wireType.OpenCon.Attributes.UId = oldToNewUId[wireType.OpenCon.Attributes.UId];
                            }
                        }
                    }

                }
            }
        }
        #endregion

        #region Public Methods.
        /// <summary>
        /// Normalize the UIds from the <see cref="Siemens.Welrator.PlcLanguages.BlockLogic.Openness.FromFLD.FlgNetOpnsImpl">FlgNetOpnsImpl</see>
        /// that corresponds to the NetFromFLD.
        /// </summary>
        /// <returns>True if the normalize operation completes successfully.</returns>
        public bool Normalize()
        {
            bool isSuccess = true;

            // After construction the field cannot be null, so this branch is always taken.
            if (m_FlgNetOpnsImpl != null)
            {
                IDictionary<int, int> oldToNewUId;
                // When building the map fails, for example because of a repeated UId, nothing is
                // rewritten and false is returned.
                if (!TryGetOldToNewUIdDict(out oldToNewUId))
                {
                    isSuccess = false;
                }
                else
                {
                    // Check if all key-value pairs are same then no need to update UId's.
                    bool isValuesChanged = false;
                    // The map is an identity only when every collected UId already equals its
                    // position plus 21. Example: a second run on normalized data collects [21, 22,
                    // 23] in the same order and finds nothing to change. An empty net gives only
                    // 0→0, which also counts as unchanged.
                    foreach (KeyValuePair<int, int> pair in oldToNewUId)
                    {
                        if (pair.Key != pair.Value)
                        {
                            isValuesChanged = true;
                            break;
                        }
                    }

                    if (isValuesChanged)
                    {
                        // Combined with &= so that a false result from the update is not lost if
                        // more steps are added.
                        isSuccess &= UpdateUIds(oldToNewUId);
                    }
                }
            }
            return isSuccess;
        }
        #endregion
    }
}
