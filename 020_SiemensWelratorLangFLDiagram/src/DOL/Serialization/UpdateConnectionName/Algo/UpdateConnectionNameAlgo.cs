/*
 * Makes connection names on parts and wires match the exact spelling of the pins that the
 * referenced part exposes. Update first maps each box UId to its expected pin names. These come
 * from the gate library for gates, from block parameters for call parts and from library parameter
 * infos for instructions, and each list also gets the negated-connection gate's pins. It then
 * checks box negated connections and wire connections against that map, rewriting names that
 * differ only in case and logging an error when no pin matches. Gate pin lists without
 * cardinality-dependent pins are cached in a static dictionary shared by all instances under a
 * static lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Service.Impl.Context;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateConnectionName.Interface;
using Siemens.Welrator.Lang.Types.DOLInternal.WellKnownTypes;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateConnectionName.Algo
{
    internal class UpdateConnectionNameAlgo
    {
        /// <summary>
        /// Static cache from gate name, compared case-insensitively, to its pin names; it is shared
        /// by every instance and is only read or written while holding m_syn. It holds only lists
        /// that do not depend on a part's template cardinality.
        /// </summary>
        private static readonly IDictionary<string, IList<string>> m_GateToPinNames = new Dictionary<string, IList<string>>(StringComparer.InvariantCultureIgnoreCase);

        private static readonly object m_syn = new object();
        private readonly IFLDGateLib m_GateLib;
        private readonly IIdentManager m_IdentManager;
        private readonly int m_CompileUnitRefId;
        private readonly string m_OpenbranchName;

        private readonly IErrorFeedback m_ErrorFeedback;

        public UpdateConnectionNameAlgo(IIdentManager identManager, IFLDGateLib gateLib, int compileUnitRefId, IErrorFeedback errorFeedback)
        {
            if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }
            if (gateLib == null)
            {
                throw new ArgumentNullException("gateLib");
            }
            if (errorFeedback == null)
            {
                throw new ArgumentNullException("errorFeedback");
            }

            m_IdentManager = identManager;
            m_GateLib = gateLib;
            m_CompileUnitRefId = compileUnitRefId;
            // Open-branch pin name, accepted for connections whose part UId is 0, which the
            // current-version connection adapter also reports when no part UId is set.
            m_OpenbranchName = PinID.Get(PinNames.OpenBranch).ToString();
            m_ErrorFeedback = errorFeedback;
        }

        public void Update(IList<IUpdateConnectionNameBox> parts, IList<IUpdateConnectionNameWire> wires)
        {
            // With both lists null or empty, nothing is registered and nothing changes.
            if ( ((parts != null) && (parts.Count > 0)) ||
                 ((wires != null) && (wires.Count > 0)) )
            {
                // All ident lookups below run inside this registration scope, which is disposed
                // when the using block ends.
                using (m_IdentManager.Register(IdentManagerRegisterMode.NameIdent))
                {
                    IDictionary<int, IList<string>> partUidToConnectionNames = 
                        new Dictionary<int, IList<string>>(parts != null ? parts.Count : 0);

                    // The map must be complete before any connection is checked, because negated
                    // box connections may point at other boxes and wires read the same map. With
                    // no parts the map stays empty, so each wire connection that is not an open
                    // branch on UId 0 logs an error.
                    if ((parts != null) && (parts.Count > 0))
                    {
                        GetExpectedConnectionNames(parts, partUidToConnectionNames);
                        UpdateConnectionNamesInParts(parts, partUidToConnectionNames);
                    }

                    if ((wires != null) && (wires.Count > 0))
                    {
                        UpdateConnectionNamesInWires(wires, partUidToConnectionNames);
                    }
                }
            }
        }

        void UpdateConnectionNamesInParts(IList<IUpdateConnectionNameBox> parts, 
            IDictionary<int, IList<string>> partUidToConnectionNames)
        {
            // Only non-null boxes with at least one negated connection are visited; a null
            // NegatedConnections makes ?.Count > 0 false.
            foreach (var negatedConnectionBox in parts.Where((box) =>
                {
                    if (box == null)
                    {
                        return false;
                    }

                    return box.NegatedConnections?.Count > 0;
                }))
            {
                foreach (var con in negatedConnectionBox.NegatedConnections)
                {
                    // The box itself is passed so that its own UId can serve as a fallback when
                    // the connection's part UId is not in the map.
                    UpdateConnectionName(partUidToConnectionNames, con, false, true, negatedConnectionBox);
                }
            }
        }

        void UpdateConnectionNamesInWires(IList<IUpdateConnectionNameWire> wires,
            IDictionary<int, IList<string>> partUidToConnectionNames)
        {
            foreach (var wire in wires.Where((wire) =>
                {
                    if (wire == null)
                    {
                        return false;
                    }

                    return wire.Connections?.Count > 0;
                }))
            {
                foreach (var con in wire.Connections)
                {
                    // Wire connections get no box fallback, so an unknown part UId is logged as an
                    // error.
                    UpdateConnectionName(partUidToConnectionNames, con, true, false, null);
                }
            }
        }

        /// <summary>
        /// Branches are tried in order: a part UId found in the map, an open branch on UId 0, a
        /// wire connection to an unknown part, and a box connection looked up by the box's own UId.
        /// Names that are null, whitespace or already an exact member of the list are left as they
        /// are. Example: with expected IN1, IN2 and OUT, the name "in1" becomes "IN1", while "IN3"
        /// logs RequestedConnectionDoesNotExistAtPart and keeps its name.
        /// </summary>
        void UpdateConnectionName(IDictionary<int, IList<string>> partUidToConnectionNames,
            IUpdateConnectionNameConnection con, bool isConnectionInWire, bool isConnectionInPart,
            IUpdateConnectionNameBox part)
        {
            var partUId = con.PartUId;
            IList<string> expectedNames;

            if (partUidToConnectionNames.TryGetValue(partUId, out expectedNames))
            {
                var connectionName = con.ConnectionName;
                if ((!string.IsNullOrWhiteSpace(connectionName)) &&
                    (!expectedNames.Contains(connectionName)))
                {
                    var expectedName = GetExpectedName(expectedNames, connectionName);
                    if (expectedName != null)
                    {
                        con.ConnectionName = expectedName;
                    }
                    else
                    {
                        m_ErrorFeedback.LogPartError(ErrorKind.RequestedConnectionDoesNotExistAtPart);
                    }
                }
            }
            else if ((partUId == 0) &&
                    (string.Equals(m_OpenbranchName, con.ConnectionName, StringComparison.InvariantCultureIgnoreCase)))
            {
                if (!string.Equals(m_OpenbranchName, con.ConnectionName, StringComparison.Ordinal))
                {
                    con.ConnectionName = m_OpenbranchName;
                }
            }
            else if (isConnectionInWire)
            {
                m_ErrorFeedback.LogPartError(ErrorKind.RequestedConnectionDoesNotExistAtPart);
            }
            else if ( (isConnectionInPart) && (part != null))
            {
                if (partUidToConnectionNames.TryGetValue(part.UId, out expectedNames))
                {
                    var connectionName = con.ConnectionName;
                    if ((!string.IsNullOrWhiteSpace(connectionName)) &&
                    (!expectedNames.Contains(connectionName)))
                    {
                        var expectedName = GetExpectedName(expectedNames, connectionName);
                        if (expectedName != null)
                        {
                            con.ConnectionName = expectedName;
                        }
                        else
                        {
                            m_ErrorFeedback.LogPartError(ErrorKind.RequestedConnectionDoesNotExistAtPart);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Scans the whole list, so the last case-insensitive match wins; for example, with en and
        /// EN and input En it returns EN. Null means that no pin matches.
        /// </summary>
        private static string GetExpectedName(IList<string> expectedNames, string isName)
        {
            string expectedName = null;

            foreach(var name in expectedNames)
            {
                if (string.Equals(name, isName, StringComparison.InvariantCultureIgnoreCase))
                {
                    expectedName = name;
                }
            }

            return expectedName;
        }

        #region Get-Connection-Names-From-Part

        /// <summary>
        /// Null boxes are skipped and every other box gets a list. The list stays empty for a box
        /// that is none of the three known kinds, so any non-blank name on such a box logs an
        /// error. When two boxes share a UId, only the first box's list is kept.
        /// </summary>
        void GetExpectedConnectionNames(
            IList<IUpdateConnectionNameBox> parts, IDictionary<int, IList<string>> partUidToConnectionNames)
        {
            foreach (var box in parts)
            {
                if (box == null)
                {
                    continue;
                }

                IList<string> connNames = new List<string>();

                if (box is IUpdateConnectionNamePart)
                {
                    var part = (IUpdateConnectionNamePart)box;
                    // Plain gates pass their own gate name and the part, whose template
                    // cardinality values decide how many indexed pins are generated.
                    AddExpectedConnectionNamesForPart(part, connNames, part.Gate);

                }
                else if (box is IUpdateConnectionNameCallPart)
                {
                    AddExpectedConnectionNamesForCallPart((IUpdateConnectionNameCallPart)box, connNames);

                }
                else if (box is IUpdateConnectionNameInstruction)
                {
                    AddExpectedConnectionNamesForInstruction((IUpdateConnectionNameInstruction)box, connNames);
                }

                // map
                var partUid = box.UId;

                if(!partUidToConnectionNames.ContainsKey(partUid))
                {
                    partUidToConnectionNames.Add(partUid, connNames);
                }
            }
        }

        /// <summary>
        /// Adds the block's parameter names, then the negated-connection gate's pins with no part,
        /// so any cardinality-dependent pin there expands with a count of 1. The direct cast throws
        /// InvalidCastException if the ident manager returns an object that is not an
        /// IBlockInterfaceInfo; a null result adds only the negated-connection pins.
        /// </summary>
        void AddExpectedConnectionNamesForCallPart(IUpdateConnectionNameCallPart box,
            IList<string> connectionNames)
        {
            // add pins from block
            var blockInterfaceInfo = (IBlockInterfaceInfo)m_IdentManager.Get(box.BlockInterfaceInfoRefId);
            if (blockInterfaceInfo != null)
            {
                if (blockInterfaceInfo.BlockParameterInfos != null)
                {
                    foreach (var param in blockInterfaceInfo.BlockParameterInfos)
                    {
                        connectionNames.Add(param.Name);
                    }
                }
            }

            // add pins from negated connections
            AddExpectedConnectionNamesForPart(null, connectionNames, GateType.NegConnection.ToString());
        }

        /// <summary>
        /// Same pattern for instructions: library parameter names for this usage location come
        /// first, then the negated-connection gate's pins; a null instruction yields only the
        /// latter.
        /// </summary>
        void AddExpectedConnectionNamesForInstruction(IUpdateConnectionNameInstruction box,
            IList<string> connectionNames)
        {
            var instruction = (IInstruction)m_IdentManager.Get(box.InstructionRefId);
            if (instruction != null)
            {
                var libs = GetLibraryParameterInfosFromInstruction(box, instruction);

                foreach (var p in libs)
                {
                    connectionNames.Add(p.Name);
                }
            }

            // add pins from negated connections
            AddExpectedConnectionNamesForPart(null, connectionNames, GateType.NegConnection.ToString());
        }

        /// <summary>
        /// Picks the parameter list in steps. Without template parameters, or when this usage has
        /// no cardinality values, the plain LibraryParameterInfo is used; otherwise the list is
        /// expanded with the usage's type and cardinality values. If that expansion returns null,
        /// missing cardinalities are filled from the library element services and the expansion is
        /// tried once more. A null final result becomes an empty array, so callers can always
        /// enumerate it.
        /// </summary>
        ILibraryParameterInfo[] GetLibraryParameterInfosFromInstruction(IUpdateConnectionNameInstruction box, IInstruction instruction)
        {
            ILibraryParameterInfo[] lib;

            if ( (instruction.TemplateParameterInfo == null) || 
                 (instruction.TemplateParameterInfo.Length == 0))
            {
                lib = instruction.LibraryParameterInfo;
            }
            else
            {
                IDictionary<string, int> templateCardinalityValues;
                IDictionary<string, ISplSwType> templateTypeValues;

                GetTemplateValuesFromInstruction(instruction, box.UId, out templateCardinalityValues,
                        out templateTypeValues);

                // Type-only template values do not trigger an expansion; the unexpanded list is
                // used.
                if (templateCardinalityValues.Count == 0)
                {
                    lib = instruction.LibraryParameterInfo;
                }
                else
                {
                    lib = instruction.GetLibraryParameterInfosAfterExpand(templateTypeValues.Keys.ToArray(),
                            templateTypeValues.Values.ToArray(),
                            templateCardinalityValues.Keys.ToArray(), templateCardinalityValues.Values.ToArray());

                    if (lib == null)
                    {
                        // The compiler selector comes from this instruction's usage at the compile
                        // unit and box location; when any step in the chain yields null, a fixed
                        // default selector is used.
                        var privateCompilerSelector = instruction?.GetInstructionUsageForLocation(
                                                    m_CompileUnitRefId, 
                                                    box.UId)?.PrivateCompilerSelector?.GetPrivateCompilerSelector();
                        if (privateCompilerSelector == null)
                        {
                            privateCompilerSelector = "Siemens.Welrator.IECPL";
                        }
                        var privateTypesel = privateCompilerSelector;

                        // Counts the cardinality templates that the instruction declares, to
                        // compare with the values the usage supplied.
                        var cntCardinalityKeys = instruction.TemplateParameterInfo.Count(tp => tp.Type == TemplateType.TEMPLATE_CARDINALITY);
                        if (cntCardinalityKeys == 0)
                        {
                            // With no declared cardinality templates, the supplied cardinality
                            // values are dropped before the second expansion.
                            templateCardinalityValues.Clear();
                        }
                        else
                        {
                            // Missing declared names are added only when the counts differ, and
                            // only those that the library element services report as set in a PLC
                            // array; the cast to IInstructionInternal throws if the instruction
                            // does not implement it.
                            if (templateCardinalityValues.Count != cntCardinalityKeys)
                            {
                                foreach (var name in instruction.TemplateParameterInfo.Where(tp => tp.Type == TemplateType.TEMPLATE_CARDINALITY).Select(tp => tp.Name))
                                {
                                    if (!templateCardinalityValues.ContainsKey(name) && ((IInstructionInternal)instruction).LibraryElementServices.IsCardinalitySetInPlcArray(name, privateTypesel))
                                    {
                                        templateCardinalityValues.Add(name, instruction.LibraryElementServices.GetTemplateCardinality(name, privateTypesel));
                                    }
                                }
                            }
                        }
                        // Second expansion with the completed values; a null result still ends up
                        // as an empty array at the return.
                        lib = instruction.GetLibraryParameterInfosAfterExpand(templateTypeValues.Keys.ToArray(),
                               templateTypeValues.Values.ToArray(),
                               templateCardinalityValues.Keys.ToArray(), templateCardinalityValues.Values.ToArray());
                    }
                }
            }

            return lib ?? new ILibraryParameterInfo[0];
        }

        /// <summary>
        /// Both output dictionaries are always created, even for a null instruction or a missing
        /// usage or value handler, and in those cases they stay empty. Cardinality values that do
        /// not parse as int are skipped, and each type template is mapped to a newly created type
        /// of class Any. Add throws if the same template name occurs twice within a kind.
        /// </summary>
        void GetTemplateValuesFromInstruction(IInstruction instruction, int uId,
            out IDictionary<string, int> templateCardinalityValues,
            out IDictionary<string, ISplSwType> templateTypeValues)
        {
            templateCardinalityValues = new Dictionary<string, int>();
            templateTypeValues = new Dictionary<string, ISplSwType>();
            if (instruction != null)
            {
                var templValues = instruction.GetInstructionUsageForLocation(
                                                    m_CompileUnitRefId, uId)?.TemplateValueHandler?.GetTemplateValues()
                                                ?? new TemplateValue[0];
                foreach (var tplValue in templValues)
                {
                    if (tplValue.Type == TemplateType.TEMPLATE_CARDINALITY)
                    {
                        int tval;
                        if (int.TryParse(tplValue.Value, out tval))
                        {
                            templateCardinalityValues.Add(tplValue.Name, tval);
                        }
                    }
                    else if (tplValue.Type == TemplateType.TEMPLATE_TYPE)
                    {
                        templateTypeValues.Add(tplValue.Name,
                            SplTypes.GetCompatibilityWrapperFactory().CreateType(TypeClass.Any, 0u, null));
                    }
                }
            }
        }

        /// <summary>
        /// Find the pin name of the referenced part with the TemplateCardinality name, 
        /// like TemplateCardinality Numerator in Mul gate
        /// </summary>
        /// There is only one case where the Template Cardinality is used as suffix of a pin name, e.g. "IN1"
        /// It will be analysed, what the template cardinality is, and according to this number 
        /// all inputs with suffix will be generated
        private void AddExpectedConnectionNamesForPart(IUpdateConnectionNamePart part,
                    IList<string> connectionNames, string gateName)
        {
            // The lock covers lookup, build and insert, so two instances cannot both miss the
            // cache and both Add the same gate name, which would throw.
            lock(m_syn)
            {
                IList<string> expectedConnectionNames;

                // Use cache to store data of gate
                if (m_GateToPinNames.TryGetValue(gateName, out expectedConnectionNames))
                {
                    expectedConnectionNames = m_GateToPinNames[gateName];
                }
                else
                {
                    // An unknown gate leaves expectedConnectionNames null, so no pins are added
                    // and nothing is cached.
                    IFLDGate gateInst = m_GateLib.Get(gateName);
                    if (gateInst != null)
                    {
                        bool canSave = false;
                        // A mapped XML parameter name replaces the library parameter name;
                        // unmapped parameters keep their own name.
                        IDictionary<string, string> mappedParameters = GetMappedPins(gateInst);

                        expectedConnectionNames = new List<string>();
                        foreach (IInternalFamilyLibraryParameterInfo libParam in gateInst.Family.FLDInternalFamily.LibraryParameterInfo)
                        {
                            string pinName;
                            if (!mappedParameters.TryGetValue(libParam.Name, out pinName))
                            {
                                pinName = libParam.Name;
                            }

                            if (string.IsNullOrWhiteSpace(libParam.TemplateReferenceCardinality))
                            {
                                expectedConnectionNames.Add(pinName);
                            }
                            else
                            {
                                // Once any parameter depends on cardinality, the list varies per
                                // part, so this flag keeps it out of the cache.
                                canSave = true;
                                // The template cardinality is set and so we generate parameter with index
                                int n;
                                // The count comes from the part's value for the referenced
                                // cardinality name and defaults to 1 when there is no part, no
                                // values or no entry.
                                if ((part == null) || (part.TemplateCardinalityValues == null) ||
                                    !part.TemplateCardinalityValues.TryGetValue(libParam.TemplateReferenceCardinality, out n))
                                {
                                    n = 1;
                                }
                                // Indexes normally run from 1 to n inclusive; for DEMUX, MUX,
                                // JmpList and Switch, matched with case ignored, they start at 0.
                                // Example: pin IN with n = 3 gives IN1, IN2 and IN3, but for MUX
                                // it gives IN0 to IN3. With n = 0 a normal gate gets no IN pin at
                                // all, while MUX gets IN0.
                                int startIdx = 1;

                                // Check exceptions which have LibraryParameterInfo with template cardinality, e.g demultiplexer gate,
                                // but really only 0 index is available
                                if (string.Equals("DEMUX", gateName, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    startIdx = 0;
                                }
                                else if (string.Equals("MUX", gateName, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    startIdx = 0;
                                }
                                else if (string.Equals("JmpList", gateName, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    startIdx = 0;
                                }
                                else if (string.Equals("Switch", gateName, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    startIdx = 0;
                                }

                                for (int index = startIdx; index <= n;
                                    index++)
                                {
                                    expectedConnectionNames.Add(pinName + index.ToString());
                                }
                            }
                        }

                        // Special case
                        // The library for CTUD, CTU has not template parameter info (EN and ENO) needed for setting in XML and in ElementInfo
                        if (string.Equals(gateName, "CTUD", StringComparison.InvariantCultureIgnoreCase) ||
                            string.Equals(gateName, "CTU", StringComparison.InvariantCultureIgnoreCase))
                        {
                            // CTUD and CTU always get LOAD and Counter appended, and these become
                            // part of the cached list when it is cached.
                            expectedConnectionNames.Add("LOAD");
                            expectedConnectionNames.Add("Counter");
                        }

                        // Save datas into cache?
                        if (!canSave)
                        {
                            // The same list object is stored and later reused; callers receive
                            // copies of its names below, so their lists never share it.
                            m_GateToPinNames.Add(gateName, expectedConnectionNames);
                        }
                    }
                }

                if (expectedConnectionNames != null)
                {
                    foreach (var name in expectedConnectionNames)
                    {
                        connectionNames.Add(name);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a case-insensitive map from library parameter name to XML pin name. It is empty
        /// when the gate has no mapped parameters, and Add throws on a repeated parameter name.
        /// </summary>
        private static IDictionary<string, string> GetMappedPins(IFLDGate gateInst)
        {
            IDictionary<string, string> mappedParameterDict = new Dictionary<string, string>(
                StringComparer.InvariantCultureIgnoreCase);

            if (gateInst.MappedParameters?.Count > 0)
            {
                foreach (var mapP in gateInst.MappedParameters)
                {
                    mappedParameterDict.Add(mapP.ParameterName.ToString(), mapP.XMLParameterName);
                }
            }

            return mappedParameterDict;
        }
        #endregion
    }
}
