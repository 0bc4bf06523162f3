/*
 * Checks an FLD net for rule violations and logs each finding through NetCheckErrorLogger keyed by
 * part or wire UId: operand types against the types a gate allows, template and variant type
 * settings, switch gates, free space for branch bits, open branches, reachability of all parts,
 * feedback through shared references, bool wiring and output pin design. The coherence checks
 * share the Visited flags on parts and wires, so CheckCoherentNet clears them before its
 * depth-first walk over wires and clears them again after the unvisited parts have been reported.
 * Reference checks grow plain arrays one slot at a time to collect the reference ids already seen,
 * the pins and the reference UIds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.PossiblePinTypes;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck
{
    /// <summary>
    /// Syntax check of an FLD net.
    /// </summary>    
    partial class FldNetCheck : NetCheckBase, IFLDNetCheck, INetCheckForFLDPossiblePinTypes, IForPossiblePinTypeBase
    {
        #region privat methods

        /// <summary>
        /// The method checks whether there is a type error FLD_E_INVALIDOPERANDTYPE.
        /// </summary>
        /// <param name="part"><see cref="IFLDPart"/>Part to check.</param>
        /// <param name="partType"><see cref="TypeClass"/> Type of the part to check.</param>
        /// <param name="typeOpdNumber">Operandnummer of the type to check. E.g. type of the FiBox.</param>
        /// <param name="isPlusTarget">Is the network checked as a Plus target.</param>
        void CheckPartTypeIsAllowed(IFLDPart part, TypeClass partType, int typeOpdNumber, bool isPlusTarget)
        {
            //is Auto mode activated and the part has a template type (e.g. Generic type "Any")
            if (part.PartAttributes.IsAutoModeIsActivatedForAnyTemplateType())
            {
                //when the type is not compareable (Int UInt Real UInt) the type is parsed in to any and the type checking is skipped.
                if (partType != TypeClass.VOID && partType != TypeClass.Any)
                {
                    // Types that are neither integer, unsigned or unordered nor real are widened
                    // to Any here, and the Any test further down then skips the whole type check
                    // for them.
                    if (!IdentInfo.IsIntOrUnsignedIntOrUnorderedType(partType) && !IdentInfo.IsAnyReal(partType))
                    {
                        // For example, in auto mode a part whose type falls outside these groups
                        // ends up as Any and gets no FLD_E_INVALIDOPERANDTYPE error at all.
                        partType = TypeClass.Any;
                    }
                }
            }

            // The check runs only when the part has a gate, its type is not Any and it carries at
            // least one type setting.
            if (part.Gate != null && partType != TypeClass.Any && part.NumberOfTypes > 0)
            {
                GateTypeInternal gateType = part.Gate.Type;
                // no type check for call boxes and jump labels
                if (
                    gateType == GateTypeInternal.CallBox ||
                    gateType == GateTypeInternal.JumpLabel ||
                    gateType == GateTypeInternal.JumpLabelClosingBranch)
                {
                    // Call boxes and jump labels leave before any allowed-type list is fetched.
                    return;
                }

                // The list is fetched per gate type, operand number and Plus target flag, and the
                // steps below change this instance by adding or removing entries.
                List<TypeClass> allowedTypes = IdentInfoForSyntaxCheck.GetAllowedTypesForGate(part.Gate.Type, typeOpdNumber, isPlusTarget);

                if (allowedTypes.Contains(TypeClass.DB_ANY))
                {
                    // DB_ANY stays allowed only when both conditions hold: a coded failsafe block
                    // or lib writer mode, and a failsafe parent.
                    if (!(SyntaxChecker.IsCodedFailsafeBlockOrLibWriterMode && SyntaxChecker.IsParentFailsafe))
                    {
                        allowedTypes.Remove(TypeClass.DB_ANY);
                    }
                }

                // A Convert gate accepts DB_ANY_KNOW_LRECORD as well, but only when the PLC of the
                // parent target works in instance DB scope; the cast assumes Parent implements
                // ITargetInfoProvider.
                if (part.Gate.Type == GateTypeInternal.Convert &&
                    ((ITargetInfoProvider)Parent).PLC.PlcScope == PlcScope.InstanceDB)
                {
                    allowedTypes.Add(TypeClass.DB_ANY_KNOW_LRECORD);
                }
                else if (part.Gate.Type == GateTypeInternal.Deco)
                {
                    PolymorphicPart deco = part as PolymorphicPart;
                    // Only operand 0 of a polymorphic Deco part with a generic interface is looked
                    // at, and VOID is allowed only for the one interface version id compared
                    // below.
                    if (deco != null && typeOpdNumber == 0 && deco.GenericInterface != null)
                    {
                        if (deco.GenericInterface.VersionId.Equals(new Guid("ffbbe2f5-73c0-4e3e-8bfd-184ce6342e5a")))
                        {
                            allowedTypes.Add(TypeClass.VOID);
                        }
                    }
                }

                // An empty allowed list means no restriction, so an error is raised only when the
                // list has entries and the part type is not among them.
                if (allowedTypes.Count > 0 && !allowedTypes.Contains(partType))
                {
                    // A Generic part type first gets its template types checked with -1, which
                    // skips the count comparison and only checks each template value.
                    if (partType == TypeClass.Generic)
                    {
                        CheckTemplateTypesOnPart(part, -1);
                    }
                    if (!NetCheckErrorLogger.IsMessageAlreadyLogged(part.UId, BlockLogicError.FLD_E_INVALIDCONTACTTYPEFORGATE, null))
                    {
                        NetCheckErrorLogger.GenerateError(
                            part.UId,
                            BlockLogicError.FLD_E_INVALIDOPERANDTYPE,
                            OperandTypeUtilites.AsString(partType));
                    }
                }
            }
        }

        /// <summary>
        /// The method checks a part with a variant type.
        /// </summary>
        /// <param name="variantPart"><see cref="IFLDPart"/> The variant part to check.</param>
        /// <param name="expectedNumOfTypes">Number of types.</param>
        /// <param name="expectedNumOfCardinality">Number of cardinalities.</param>
        void CheckVariantPart(IFLDPart variantPart, int expectedNumOfTypes, int expectedNumOfCardinality)
        {
            // Missing part attributes count as a wrong type: the error is logged and the template
            // check is skipped.
            if (variantPart.PartAttributes != null)
            {
                // A cardinality mismatch is logged and the check goes on, whereas a type count
                // mismatch below ends the method before the template check.
                if (variantPart.PartAttributes.NumberOfCardinalities != expectedNumOfCardinality)
                {
                    NetCheckErrorLogger.GenerateError(
                        variantPart.UId,
                        BlockLogicError.FLD_E_INVALIDOPNUM,
                        expectedNumOfCardinality);
                }
                if (variantPart.PartAttributes.NumberOfTypes != expectedNumOfTypes)
                {
                    NetCheckErrorLogger.GenerateError(
                        variantPart.UId,
                        BlockLogicError.FLD_E_INVALIDTYPE,
                        variantPart.GateName.ToUpperInvariant());
                    return;
                }
            }
            else
            {
                NetCheckErrorLogger.GenerateError(
                    variantPart.UId,
                    BlockLogicError.FLD_E_INVALIDTYPE,
                    variantPart.GateName.ToUpperInvariant());
                return;
            }

            CheckTemplateTypesOnPart(variantPart, expectedNumOfTypes);
        }

        /// <summary>
        /// The method makes a tpye check for all template types of the given part.
        /// </summary>
        /// <param name="part">IFLDPart The part to check.</param>
        /// <param name="expectedNumOfTypes">The expected number of types.</param>
        void CheckTemplateTypesOnPart(IFLDPart part, int expectedNumOfTypes)
        {
            // When the gate facade, its family facade or the template parameter info is missing,
            // the part passes without any log entry.
            if (part.GateFacade != null && part.GateFacade.FamilyFacade != null &&
                part.GateFacade.FamilyFacade.TemplateParameterInfo != null)
            {
                List<string> templateNameList = new List<string>();
                foreach (IFamilyTemplateInfo item in part.GateFacade.FamilyFacade.TemplateParameterInfo)
                {
                    // Only template parameters of kind Type are collected; other template kinds
                    // are not checked here.
                    if (item.Type == TemplateType.Type)
                    {
                        templateNameList.Add(item.Name);
                    }
                }

                // An expected count of -1 turns off the count comparison, so only the template
                // values are checked.
                if (templateNameList.Count != expectedNumOfTypes && expectedNumOfTypes != -1)
                {
                    NetCheckErrorLogger.GenerateError(
                        part.UId,
                        BlockLogicError.FLD_E_INVALIDTYPE,
                        part.GateName.ToUpperInvariant());
                    return;
                }

                // Each type template name must have a non-empty value on the part attributes that
                // Enum.TryParse can turn into a TypeClass, and every failing name logs its own
                // error.
                foreach (var templateName in templateNameList)
                {
                    string templateValue = part.PartAttributes.GetTemplateValue(TemplateType.Type, templateName);
                    if (string.IsNullOrEmpty(templateValue))
                    {
                        NetCheckErrorLogger.GenerateError(
                            part.UId,
                            BlockLogicError.FLD_E_INVALIDTYPE,
                            part.GateName.ToUpperInvariant());
                    }
                    else
                    {
                        TypeClass typeCl;
                        // Enum.TryParse is case sensitive in this overload and also accepts
                        // numeric strings, so a digit string passes as a TypeClass value.
                        if (!Enum.TryParse(templateValue, out typeCl))
                        {
                            NetCheckErrorLogger.GenerateError(
                                part.UId,
                                BlockLogicError.FLD_E_INVALIDOPERANDTYPE,
                                templateValue);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Check the switch part.
        /// </summary>
        /// <param name="switchPart"><see cref="IFLDPart"/> Switch part to check.</param>
        /// <param name="logCriticalErrorsOnly">Indicates whether only critical issues should be reported</param>
        void CheckSwitchPart(IFLDPart switchPart, bool logCriticalErrorsOnly)
        {

            // Only parts whose gate facade reports SwitchGate are checked, and the gate is cast to
            // IFLDSwitchGate for the overload that does the work.
            if (switchPart.GateFacade.GateType == GateTypeInternal.SwitchGate)
            {
                int numOfCases;
                // The number of cases comes from the single cardinality of the part; the result of
                // TryGetSingleCard is not tested, so numOfCases keeps whatever value the out
                // parameter received.
                switchPart.TryGetSingleCard(out numOfCases);

                // Missing part attributes give an empty dictionary of operation template values
                // instead of null, so the overload always receives a dictionary.
                CheckSwitchPart(
                    (IFLDSwitchGate)switchPart.Gate,
                    switchPart.UId,
                    numOfCases,
                    switchPart.SrcType,
                    switchPart.PartAttributes?.OperationTemplateValues ?? new Dictionary<string, string>(0),
                    logCriticalErrorsOnly,
                    m_MaxOperandForJL);
            }
        }

        /// <summary>
        /// The method checks, whether there is enough free space for the BLink instruction.<br></br>
        /// One bit is needed for each branching wire that is not a power line.
        /// </summary>
        void CheckExistFreeBit()
        {
            int numOfWires = 0;
            int maxDbOffset = 0;
            int errUid = 0;

            foreach (var wire in Net.Wires.Values)
            {
                // A wire counts as a branch when it has more than two connections and is not a
                // power line; each such wire needs one bit.
                if (wire.AccessHelper.ConnectionCount > 2 && !wire.Powerline)
                {
                    numOfWires += 1;
                }
            }

            // Bits are rounded up to whole bytes: 9 branching wires give (9 + 7) >> 3 = 2, 8 give
            // 1 and 0 give 0.
            int numOfWireSegmentsRequiredFreeBits = (numOfWires + 7) >> 3; //NUM_OF_WIRES_NEEDED_FREE_BITS

            foreach (var element in Net.References.Values)
            {
                if (element.Operand != null)
                {
                    IInterfaceAccess op = element.Ident as IInterfaceAccess;
                    // Only interface accesses without access objects are measured; the largest
                    // value of byte offset (AbsOffset / 8) plus the integer value of the type
                    // class is kept, along with the UId of its element, which then carries the
                    // error.
                    if (op != null && op.AccessObjects == null && maxDbOffset < ((op.AbsOffset / 8) + (int)op.Type.TypeClass))
                    {
                        maxDbOffset = ((int)op.AbsOffset / 8) + (int)op.Type.TypeClass;
                        errUid = element.UId;
                    }
                }
            }
            // The error is raised only when at least one byte is needed; for example a largest
            // value of 65534 plus 2 required bytes gives 65536, which exceeds 65535.
            if (maxDbOffset + numOfWireSegmentsRequiredFreeBits > 65535 && numOfWireSegmentsRequiredFreeBits != 0)
            {
                NetCheckErrorLogger.GenerateError(errUid, BlockLogicError.FLD_E_BLINK_NOT_ENOUGH_SPACE_ALLOCATED);
            }
        }

        /// <summary>
        /// checks if wire is dead or open branch
        /// </summary>
        /// <returns></returns>
        bool CheckWireForOpenbranch()
        {
            // The parameterless form always uses FBD rules, so it only returns a result and logs
            // no errors.
            return CheckWireForOpenbranch(ProgrammingLanguage.Fbd);
        }

        /// <summary>
        /// Check wire for open branch depending on given ProgLan
        /// </summary>
        /// <param name="language"></param>
        /// <returns></returns>
        bool CheckWireForOpenbranch(ProgrammingLanguage language)
        {
            // In FBD the method only returns true when an open branch or dead output is found; in
            // other languages it logs FLD_E_NO_CONNECTION or FLD_E_NO_OUTPUT and leaves ret false.
            bool ret = false;
            foreach (var item in Net.Wires.Values)
            {
                if (!CheckConnections(item.Connections, false, true))
                {
                    if (language == ProgrammingLanguage.Fbd)
                    {
                        ret = true;
                    }
                    else
                    {
                        NetCheckErrorLogger.GenerateError(
                            item.UId,
                            BlockLogicError.FLD_E_NO_CONNECTION);
                    }
                }
            }

            // In FBD, one bad wire is enough to answer true, so the part scan below is skipped.
            if (ret && language == ProgrammingLanguage.Fbd)
            {
                return true;
            }

            foreach (var p in Net.Parts.Values)
            {
                foreach (var connection in p.AccessHelper.GetConnections())
                {
                    bool optional = connection.Optional;

                    // in LREF calls the optional flag is taken from the library parameter
                    if (p is IFLDInstructionPart && p.AsInstructionPart.IsLREFCall && connection.Pin.LibParameter != null)
                    {
                        // For LREF calls the library parameter decides: a pin counts as optional
                        // exactly when its library parameter is not required.
                        optional = !connection.Pin.LibParameter.IsRequired;
                    }

                    // A required, non-parameter output pin with no wire is a dead output; Joker
                    // parts are left out of the logged error but still set ret in FBD.
                    if (!optional && connection.Wire == null && connection.Pin.Dir == PinDirection.Out && !connection.Pin.IsParameter)
                    {
                        if (language == ProgrammingLanguage.Fbd)
                        {
                            ret = true;
                        }
                        else if (p.GateFacade.GateType != GateTypeInternal.Joker)
                        {
                            NetCheckErrorLogger.GenerateError(p.UId, BlockLogicError.FLD_E_NO_OUTPUT);
                        }
                    }
                    else if (!optional && connection.Wire != null && connection.Pin.Dir == PinDirection.Out && !connection.Pin.IsParameter && connection.Wire.AccessHelper.ConnectionCount < 2)
                    {
                        if (language == ProgrammingLanguage.Fbd)
                        {
                            ret = true;
                        }
                        else
                        {
                            NetCheckErrorLogger.GenerateError(
                                p.UId,
                                BlockLogicError.FLD_E_NO_OUTPUT);
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// check network for coherency (reachability).
        /// </summary>
        /// <param name="isPlusTarget"></param>
        /// <param name="language"></param>
        void CheckCoherentNet(bool isPlusTarget, ProgrammingLanguage language)
        {
            BlockLogicError errorNumber = BlockLogicError.NONE;

            // Coherence is checked only on a net that has no logged errors yet and, below, only
            // when it is not a Plus target.
            if (NetCheckErrorLogger.ErrorLogContainsError())
            {
                return;
            }

            if (isPlusTarget)
            {
                return;
            }

            // Visited flags drive the recursive walk, so they are cleared first so that earlier
            // runs do not make parts look reachable.
            foreach (IFLDPart part in Net.Parts.Values)
            {
                part.Visited = false;
            }

            foreach (IFLDWire wire in Net.Wires.Values)
            {
                wire.Visited = false;
            }

            // The walk starts at the first part of the dictionary, so the net needs at least one
            // part; First throws on an empty collection.
            if (language.IsAnyFBD())
            {
                errorNumber = BlockLogicError.FLD_W_NOT_COHERENT_RUNG_FBD;
                // In FBD a failed walk from the first part gives one net-level warning with UId 0
                // and no warnings for single parts.
                if (!CheckPartCoherentFup(Net.Parts, Net.Parts.Values.First()))
                {
                    NetCheckErrorLogger.GenerateError(0, BlockLogicError.FLD_W_NOT_COHERENT_NW);
                    return;
                }
            }
            else if (language.IsAnyLAD())
            {
                errorNumber = BlockLogicError.FLD_W_NOT_COHERENT_RUNG;
                // The LAD result is ignored; unreachable parts are found through their Visited
                // flags in GenerateCoheredPartErrors.
                CheckPartCoherentLad(Net.Parts, Net.Parts.Values.First());
            }

            // If the language is neither FBD nor LAD, no walk runs and errorNumber stays NONE.
            GenerateCoheredPartErrors(errorNumber);

            // The flags are cleared again so that later checks that use Visited start from a clean
            // state.
            foreach (IFLDPart part in Net.Parts.Values)
            {
                part.Visited = false;
            }

            foreach (IFLDWire wire in Net.Wires.Values)
            {
                wire.Visited = false;
            }
        }

        /// <summary>
        /// Recursive method to check part subnet structure (coherent).
        /// </summary>
        /// <param name="pList"></param>
        /// <param name="part"></param>
        /// <returns></returns>
        bool CheckPartCoherentFup(IDictionary<int, IFLDPart> pList, IFLDPart part)
        {
            bool ret = false;

            if (part == null)
            {
                return false;
            }

            // Counts the parts already visited; when all but one are visited, the current part is
            // the last one missing, so it is marked and the walk succeeds without following its
            // wires.
            int noVisited = 0;
            foreach (IFLDPart item in pList.Values)
            {
                if (item.Visited)
                {
                    noVisited++;
                }
            }
            if (noVisited == pList.Count - 1)
            {
                part.Visited = true;
                SetPartConnectionVisited(part);
                ret = true;
            }
            else
            {
                for (int connCount = 0; connCount < part.AccessHelper.ConnectionsCount; connCount++)
                {
                    if (part.Connections.Values[connCount].Wire != null)
                    {
                        IFLDList<IFLDWireConnection> conn = part.Connections.Values[connCount].Wire.Connections;
                        // For each wire of the part that passes CheckConnections, every other end
                        // is a part connection: an unvisited neighbor is reached by recursion and
                        // a visited one counts as reached at once.
                        if (CheckConnections(conn, true, false))
                        {
                            for (int j = 0; j < conn.Count; j++)
                            {
                                if (((IFLDPartConnection)conn[j]).Part != part && !((IFLDPartConnection)conn[j]).Part.Visited)
                                {
                                    // The part is marked before the recursion so that the
                                    // neighbor's walk does not come back into it, and it is
                                    // unmarked again if that branch fails.
                                    part.Visited = true;
                                    if (CheckPartCoherentFup(pList, ((IFLDPartConnection)conn[j]).Part))
                                    {
                                        SetPartConnectionVisited(part);
                                        ret = true;
                                    }
                                    else
                                    {
                                        part.Visited = false;
                                    }
                                }
                                else if (((IFLDPartConnection)conn[j]).Part != part && ((IFLDPartConnection)conn[j]).Part.Visited)
                                {
                                    SetPartConnectionVisited(part);
                                    part.Visited = true;
                                    ret = true;
                                }
                            }
                        }
                    }
                    // In FBD a part with only one connection, or whose current connection is
                    // optional, counts as reached even when no wire on that connection leads to a
                    // visited part.
                    if (part.Connections.Count == 1 || part.Connections.Values[connCount].Optional)
                    {
                        ret = true;
                        part.Visited = true;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Recursive method to check part subnet structure (coherent).
        /// </summary>
        /// <param name="pList"></param>
        /// <param name="p"></param>
        /// <returns></returns>
        bool CheckPartCoherentLad(IDictionary<int, IFLDPart> pList, IFLDPart p)
        {
            // Follows the same depth-first scheme as the FBD walk, with two differences: power
            // line wires are never followed, and there is no shortcut for parts with one or
            // optional connections.
            bool ret = false;

            if (p == null)
            {
                return false;
            }

            int noVisited = 0;
            foreach (IFLDPart item in pList.Values)
            {
                if (item.Visited)
                {
                    noVisited++;
                }
            }
            // The part that would complete the walk, with all others visited, is marked and ends
            // the recursion.
            if (noVisited == pList.Count - 1)
            {
                p.Visited = true;
                SetPartConnectionVisited(p);
                ret = true;
            }
            else
            {
                for (int i = 0; i < p.AccessHelper.ConnectionsCount; i++)
                {
                    if (p.Connections.Values[i].Wire != null)
                    {
                        IFLDList<IFLDWireConnection> conn = p.Connections.Values[i].Wire.Connections;
                        // Power line wires are skipped, so in LAD parts linked only through the
                        // power line are not counted as reaching each other.
                        if (CheckConnections(conn, true, false) && !p.Connections.Values[i].Wire.Powerline)
                        {
                            for (int j = 0; j < conn.Count; j++)
                            {
                                // An unvisited neighbor is walked recursively with the current
                                // part marked, and the mark is removed when that branch fails to
                                // connect.
                                if (((IFLDPartConnection)conn[j]).Part != p && !((IFLDPartConnection)conn[j]).Part.Visited)
                                {
                                    p.Visited = true;
                                    if (CheckPartCoherentLad(pList, ((IFLDPartConnection)conn[j]).Part))
                                    {
                                        SetPartConnectionVisited(p);
                                        ret = true;
                                    }
                                    else
                                    {
                                        p.Visited = false;
                                    }
                                }
                                else if (((IFLDPartConnection)conn[j]).Part != p && ((IFLDPartConnection)conn[j]).Part.Visited)
                                {
                                    SetPartConnectionVisited(p);
                                    p.Visited = true;
                                    ret = true;
                                }
                            }
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Set visited true for all wires connected to this part.
        /// </summary>
        /// <param name="p"></param>
        void SetPartConnectionVisited(IFLDPart p)
        {
            // Connections without a wire are skipped; each wire that is found is marked visited,
            // but the parts at its other ends are not.
            foreach (IFLDPartConnection con in p.AccessHelper.GetConnections())
            {
                if (con != null && con.Wire != null)
                {
                    con.Wire.Visited = true;
                }
            }
        }

        /// <summary>
        /// Generate errors for not coherent parts.
        /// </summary>
        /// <param name="errorNr"></param>
        void GenerateCoheredPartErrors(BlockLogicError errorNr)
        {
            // Each part the walk did not reach gets its own entry with the given error number.
            foreach (IFLDPart part in Net.Parts.Values)
            {
                if (!part.Visited)
                {
                    NetCheckErrorLogger.GenerateError(part.UId, errorNr);
                }
            }
        }

        /// <summary>
        /// Check all reference-wires if there is a feedback loop
        /// </summary>
        /// <param name="language">PB-language</param>
        void CheckNoFeedback(string language)
        {
            // Feedback is checked only through reference wires; the language name is passed
            // through to the error text.
            CheckNoFeedbackReference(language);
        }

        /// <summary>
        /// Check all reference-wires if there is a feedback loop
        /// </summary>
        /// <param name="language">PB-language</param>
        void CheckNoFeedbackReference(string language)
        {
            int[] refIdStorage = null;
            foreach (IFLDWire wire in Net.Wires.Values)
            {

                if (CheckIsWireReference(wire.Connections))
                {
                    // Only the first reference on a reference wire is looked at, and only operands
                    // used at more than one location can form feedback.
                    IFLDReference reference = wire.AccessHelper.GetReferences().FirstOrDefault();
                    // IsRefIdChecked records the id as it tests it, so each reference id is
                    // checked for direction at most once, whichever wire comes first.
                    if (reference != null && reference.Operand != null && reference.Operand.NumLocations > 1 && !IsRefIdChecked(reference.Operand.RefId, ref refIdStorage))
                    {
                        CheckReferenceDirection(reference.Operand.RefId, language);
                    }
                }
            }
        }

        /// <summary>
        /// Check if Reference is already checked.
        /// </summary>
        /// <param name="refId">Id to check.</param>
        /// <param name="refIdArray">Array of checked ids.</param>
        /// <returns>true if item is allready in array false overwise.</returns>
        bool IsRefIdChecked(int refId, ref int[] refIdArray)
        {
            bool flag = false;
            // A null array is created with one slot for the first id, so the first call always
            // returns false.
            if (refIdArray == null)
            {
                refIdArray = new int[1];
            }
            else
            {
                for (int i = 0; i < refIdArray.Length; i++)
                {
                    if (refIdArray[i] == refId)
                    {
                        flag = true;
                        break;
                    }
                }
                if (flag == false)
                {
                    // An unseen id gets a new array one slot longer with the old entries copied
                    // into it; for example [3] with id 5 becomes [3, 5] and the call returns
                    // false.
                    refIdArray.CopyTo(refIdArray = new int[refIdArray.Length + 1], 0);
                }
            }
            if (flag == false)
            {
                refIdArray[refIdArray.Length - 1] = refId;
            }
            return flag;
        }

        /// <summary>
        /// Check reference by id if there is a feedback loop
        /// </summary>
        /// <param name="refId">Id from reference.</param>
        /// <param name="language">Language</param>
        void CheckReferenceDirection(int refId, string language)
        {
            IFLDPinInstance[] pinArray = null;
            int[] uidArray = null;
            bool inIOpin = false;

            // Pins and reference UIds for this id are gathered from all reference wires, and each
            // wire adds at most one pin.
            foreach (IFLDWire wire in Net.Wires.Values)
            {
                if (CheckIsWireReference(wire.Connections))
                {
                    pinArray = GetPinDirection(refId, wire.Connections, pinArray, ref uidArray);
                }
            }

            if (pinArray != null)
            {
                for (int i = 0; i < pinArray.Length; i++)
                {
                    for (int j = 0; j < pinArray.Length; j++)
                    {
                        // Any two collected pins with different directions, such as one In and one
                        // Out on the same operand, count as a mix of input and output.
                        if (pinArray[i].Dir != pinArray[j].Dir)
                        {
                            inIOpin = true;
                            break;
                        }
                    }
                    if (inIOpin)
                    {
                        break;
                    }
                }

                if (inIOpin)
                {
                    // When directions are mixed, every collected reference of this id gets
                    // FLD_E_INOUT_BIT with the language name.
                    for (int i = 0; i < uidArray.Length; i++)
                    {
                        NetCheckErrorLogger.GenerateError(
                            uidArray[i],
                            BlockLogicError.FLD_E_INOUT_BIT,
                            language);
                    }
                }
            }
        }

        /// <summary>
        /// Looks at the part connections of the wire, searches each one's wire for a reference with
        /// the given id, appends that connection's pin to pinArray and the reference UId to
        /// uidArray, and returns after the first match.
        /// </summary>
        IFLDPinInstance[] GetPinDirection(int refId, IFLDList<IFLDWireConnection> conn, IFLDPinInstance[] pinArray, ref int[] uidArray)
        {
            for (int i = 0; i < conn.Count; i++)
            {
                IFLDPartConnection partConn = null;
                if (conn[i].AsPartConnection != null)
                {
                    partConn = conn[i].AsPartConnection;
                }
                if (partConn != null)
                {
                    for (int j = 0; j < partConn.Wire.AccessHelper.ConnectionCount; j++)
                    {
                        IFLDReference refWire = null;
                        if (partConn.Wire.Connections[j].AsReference != null)
                        {
                            refWire = partConn.Wire.Connections[j].AsReference;
                        }
                        if (refWire != null && refWire.Operand != null && refWire.Operand.RefId == refId)
                        {
                            // Both arrays grow by one slot per match, so pinArray and uidArray
                            // always have the same length and matching indexes.
                            if (pinArray == null)
                            {
                                pinArray = new IFLDPinInstance[1];
                            }
                            else
                            {
                                pinArray.CopyTo(pinArray = new IFLDPinInstance[pinArray.Length + 1], 0);
                            }
                            pinArray[pinArray.Length - 1] = partConn.Pin;
                            if (uidArray == null)
                            {
                                uidArray = new int[1];
                            }
                            else
                            {
                                uidArray.CopyTo(uidArray = new int[uidArray.Length + 1], 0);
                            }
                            uidArray[uidArray.Length - 1] = refWire.UId;
                            return pinArray;
                        }
                    }
                }
            }
            return pinArray;
        }

        /// <summary>
        /// The method covers the checks FLD_REAL_SHORT_WIRED_BOOL_NOT_ALLOWED (5098) and
        /// FLD_REAL_WIRED_BOOL_NOT_ALLOWED (5099).
        /// </summary>
        void CheckBoolConnection(bool canShortWireNonBool)
        {
            // Precedence of messages for a failing wire: an IO pin error first, then a warning
            // when shortening of non-bool pins is allowed, otherwise an error.
            foreach (IFLDWire wire in Net.Wires.Values)
            {
                bool isIopinConnected;
                if (CheckConnections(wire.Connections, true, true) &&
                    !CheckBoolWire(wire.Connections, canShortWireNonBool, out isIopinConnected))
                {
                    if (isIopinConnected)
                    {
                        NetCheckErrorLogger.GenerateError(wire.UId, BlockLogicError.FLD_E_BOOL_WIRE_TO_IOPIN);
                    }
                    else if (canShortWireNonBool)
                    {
                        NetCheckErrorLogger.GenerateError(wire.UId, BlockLogicError.FLD_W_NONBOOL_TO_BOOL_NOT_ALLOWED);
                    }
                    else
                    {
                        NetCheckErrorLogger.GenerateError(wire.UId, BlockLogicError.FLD_E_NONBOOL_TO_BOOL_NOT_ALLOWED);
                    }
                }
            }
        }

        /// <summary>
        /// The method checks, whether the bool wire is only connected to bool pins that are not IO pins.
        /// </summary>
        /// <param name="conn">List of connections.</param>
        /// <param name="canShortWireNonBool">Indicates that there are nonbool connections to short.</param>
        /// <param name="isIoPinConnected">Indicates whether an IO pin was connected.</param>
        /// <returns>True, the connection is correct, false otherwise.</returns>
        bool CheckBoolWire(IFLDList<IFLDWireConnection> conn, bool canShortWireNonBool, out bool isIoPinConnected)
        {
            isIoPinConnected = false;
            bool ret = true;
            // Joker parts are left out; every other end of the wire must be a part connection,
            // because the result of AsPartConnection is used without a null test.
            foreach (IFLDPartConnection connection in
                conn.Select(a => a.AsPartConnection).Where(
                    (a) => !(a.Part.GateFacade.GateType == GateTypeInternal.Joker)))
            {
                // A pin fails the bool test when its type is not BOOL or when its data type
                // conditions contain IsDWord.
                if (connection.Pin.Type != TypeClass.BOOL ||
                    (connection.Pin.DataTypeConditions != null &&
                     connection.Pin.DataTypeConditions.Contains(DataTypeConditions.IsDWord)))
                {
                    // Such a pin is accepted only when shortening is allowed and the Plus
                    // generator data on the wire marks the wire as short; the cast assumes
                    // ClientData is IPlusGeneratorWireData.
                    if (
                        (canShortWireNonBool && !((IPlusGeneratorWireData)connection.Wire.ClientData).Short) ||
                        !canShortWireNonBool)
                    {
                        ret = false;
                    }
                }
                else
                {
                    // A BOOL pin with IO direction fails and sets the out flag, which makes the
                    // caller log FLD_E_BOOL_WIRE_TO_IOPIN.
                    if (connection.Pin.Dir == PinDirection.IO)
                    {
                        isIoPinConnected = true;
                        ret = false;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Check wire for design
        /// </summary>
        void CheckDesignedWire(BlockLogicError errNumber)
        {
            // Each wire that passes CheckConnections with both flags set is handed to
            // CheckIsOutputPinDesigned, which receives the error number to log.
            foreach (IFLDWire item in Net.Wires.Values)
            {
                if (CheckConnections(item.Connections, true, true))
                {
                    CheckIsOutputPinDesigned(item.Connections, errNumber);
                }
            }
        }
        #endregion
    }
}
