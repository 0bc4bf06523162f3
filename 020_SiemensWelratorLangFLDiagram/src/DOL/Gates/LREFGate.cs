using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockLogic.DebugInfo.Partition.Impl;
using Siemens.Welrator.Lang.CodeGenPlus.Compiler.Impl;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition;
using Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.ProDiag.NetworkChecks.Checks;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Toolbox.DotNet;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates
{
    /// <summary>
    /// The LREFGate implements the LREF (used to call the LAD funciton blocks
    /// from FBD).
    /// It contains the InnerGate that is described in the XML file (like Coil
    /// or Add).
    /// </summary>
    class LREFGate : BoxGate, IFLDLREFGate
    {
        /// <summary>
        /// Every member below forwards to this gate, and many dereference it without a null check.
        /// The constructor never lets it start null, but the InnerGate setter can later set it to
        /// null.
        /// </summary>
        private IFLDGate m_innerGate;
        /// <summary>
        /// Parallel to m_PinXmlNames: entry i of each list describes the same pin. Both lists are
        /// rebuilt together only in SavePinList. Assigning PinIds on its own breaks that pairing.
        /// </summary>
        private IList<IFLDPartConnectionInternalUId> m_PinIds;
        private IList<string> m_PinXmlNames;

        #region Ctor / Init

        /// <summary>
        /// Family and Type come from the inner gate. The null fallbacks only let the base call run
        /// before the ArgumentNullException below is thrown.
        /// </summary>
        public LREFGate(bool EN, bool ENO, IFLDGate innerGate)
            : base((innerGate != null ? innerGate.Family : null), 
            (innerGate != null ? innerGate.Type : GateTypeInternal.LREFC))
        {
            if (innerGate == null)
            {
                throw new ArgumentNullException("innerGate");
            }

            m_innerGate = innerGate;

            // A polymorphic call box is told about this wrapper so it can reach the outer gate.
            // Other inner gate kinds get no back reference.
            var box = m_innerGate as IFLDPolymorphicCallBoxGate;

            if (box != null)
            {
                box.OuterGate = this;
            }
        }

        #endregion Ctor / Init


        #region IFLDBoxGate Member

        public override PlusGenerator.PlusCommands[] Commands
        {
            get
            {
                return m_innerGate.Commands;
            }
        }

        /// <summary>
        /// Get number of nodes (ports) of Gate instance.
        /// </summary>
        /// <param name="partAttributes"></param>
        /// <returns>
        /// The number of nodes of the inner gate, 0 if there is no inner gate.
        /// </returns>
        public override int NoOfNodes(IFLDPartAttributes partAttributes)
        {
            // Returns 0 when the inner gate was later set to null, rather than throwing.
            return InnerGate?.NoOfNodes(partAttributes) ?? 0;
        }

        /// <summary>
        /// Create part instance with given uid.
        /// </summary>
        /// <param name="iPart">Uid of the part.</param>
        /// <param name="net">Net to be added to.</param>
        /// <param name="parts">Sorted lists of parts in which the new part
        /// should be added in.</param>
        /// <param name="attribs">Attributes of the IFLDPart instance, if null IFLDPartAttributes
        /// are created with Gate.NewPartAttributes()</param>
        /// <returns>The new created IFLDPart.</returns>
        public override DOLPrivate.FLDInterface.IFLDPart CreatePart(int iPart,
            IFLDNet net, ref IFLDDictionary<int, DOLPrivate.FLDInterface.IFLDPart> parts,
            IFLDPartAttributes attribs)
        {
            // The part is added to the sorted parts list before Net and Gate are set, so the list
            // holds it even if the later steps throw.
            PolymorphicPart newPart = new PolymorphicPart(iPart);
            parts.Add(newPart);

            newPart.Net = net;
            newPart.Gate = this;

            if (attribs != null)
            {
                newPart.PartAttributes = attribs; // attribs is already completely handled now don't call Expand()
                // With given attributes only the pins for their parameters are built. Calling
                // Expand here as well would reapply default pins over the imported settings.
                newPart.ExpandParametersToPins();
            }
            else
            {
                // Create PartAttributes to initialize default values
                newPart.PartAttributes = this.NewPartAttributes(net, iPart);

                // Default binary pins must exist before any settings are imported into the part.
                newPart.Expand(); // set the default pins for binary (before import of settings!)
            }
            return newPart;

        }

        /// <summary>
        /// Create IFLDPart from given XML part, this part has no PartID and no
        /// ParameterList yet.
        /// </summary>
        /// <param name="net">Net of the part.</param>
        /// <param name="iPart">PartID (resp. Uid for XML parts) for the new
        /// instance.</param>
        /// <returns>New instance of IFLDPart.</returns>
        public override DOLPrivate.FLDInterface.IFLDPart CreatePart(IFLDNet net, int iPart)
        {
            PolymorphicPart newPart = new PolymorphicPart(iPart);
            newPart.Net = net;
            // Unlike the overload above, this adds the part to the net's own part list, and no
            // pins are expanded yet.
            net.Parts.Add(newPart);
            newPart.Gate = this;

            newPart.PartAttributes = this.NewPartAttributes(net, iPart);

            return newPart;
        }

        public override IFLDPartAttributes NewPartAttributes(IFLDNet net, int partUID)
        {
            return new PartAttributes.PolymorphicPartAttributes(net, this, partUID);
        }

        public override INodeCheck GetSanityCheckForNode(ICheckImplFactory factory)
        {
            if (factory == null)
            {
                throw new ArgumentNullException("factory");
            }

            // Yields null when there is no inner gate, so callers must handle a missing check.
            return InnerGate?.GetSanityCheckForNode(factory);
        }

        #endregion IFLDBoxGate Member
 
        #region Inner Call Gate Implementation

        public IFLDGate InnerGate
        {
            get
            {
                return m_innerGate;
            }
            set
            {
                m_innerGate = value;
            }
        }

        private IFLDPolymorphicCallBoxGate InnerCallGate
        {
            get
            {
                // Null unless the inner gate is a polymorphic call box.
                return m_innerGate as IFLDPolymorphicCallBoxGate;
            }
        }

        #endregion Inner Call Gate Implementation

        #region LREF Implementation

        /// <summary>
        /// Contains the DOL fixed parameter UIDs of the inner gate.
        /// </summary>
        public IList<IFLDPartConnectionInternalUId> PinIds
        {
            get
            {
                return m_PinIds;
            }
            set
            {
                m_PinIds = value;
            }
        }

        public void SavePinList(IDictionary<IFLDPartConnectionInternalUId, IFLDPartConnection> list)
        {
            // Both lists are replaced, not appended to, so calling this again fully resets the pin
            // mapping. The two loops walk list.Values in the same order, which keeps the indexes
            // aligned.
            m_PinIds = new List<IFLDPartConnectionInternalUId>();

            foreach (var pin in list.Values)
            {
                m_PinIds.Add(pin.UId);
            }

            m_PinXmlNames = new List<string>();

            foreach (var pin in list.Values)
            {
                string xmlNames;

                // Name priority is the library parameter name, then the inner gate's XML name,
                // then the uid's ToString text.
                if (pin.Pin.LibParameter != null)
                {
                    xmlNames = pin.Pin.LibParameter.Name;
                }
                else
                {
                    if (InnerGate != null)
                    {
                        xmlNames = InnerGate.GetXMLParameterName(pin.UId);
                    }
                    else
                    {
                        xmlNames = pin.UId.ToString();
                    }
                }

                m_PinXmlNames.Add(xmlNames);
            }
        }

        /// <summary>
        /// Throws NullReferenceException if SavePinList has not yet run, because m_PinXmlNames is
        /// still null.
        /// </summary>
        public bool PinExistsInBox(string genericPinName)
        {
            if (genericPinName == null)
            {
                throw new ArgumentNullException("genericPinName");
            }

            // Matching ignores case with the invariant culture, so "en" and "EN" count as the same
            // pin.
            foreach (var stPinName in m_PinXmlNames)
            {
                if (String.Compare(genericPinName, stPinName,
                                   StringComparison.
                                       InvariantCultureIgnoreCase) == 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the id of the first name that matches, ignoring case, or null when none matches.
        /// The same index i is used in m_PinIds, which relies on the pairing kept by SavePinList.
        /// </summary>
        public IFLDPartConnectionInternalUId GetLREFCallPinID(string XmlPinname)
        {
            int i = 0;

            foreach (string pinName in m_PinXmlNames)
            {
                if (String.Compare(pinName, XmlPinname,
                    StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    return m_PinIds[i];
                }

                i++;
            }

            return null;
        }


        public override IList<IFLDPartConnectionInternalUId> GateOnlyParameters
        {
            get
            {
                // With no inner gate, the base gate's own list is read and written instead.
                if (InnerGate != null)
                {
                    return InnerGate.GateOnlyParameters;
                }
                else
                {
                    return base.GateOnlyParameters;
                }
            }
            set
            {
                if (InnerGate != null)
                {
                    InnerGate.GateOnlyParameters = value;
                }
                else
                {
                    base.GateOnlyParameters = value;
                }
            }
        }

        public override bool UpdateReferenceInformation(IFLDPart part)
        {
            if (part == null)
            {
                throw new ArgumentNullException("part");
            }

            bool bResult = false;

            // Only instruction parts carry a data block reference to refresh. The inner gate is
            // updated in every case, and a true from either side makes the result true.
            if (part is IFLDInstructionPart)
            {
                bResult |= this.UpdateReferenceInternal(part.AsInstructionPart.DataBlock);
            }

            bResult |= InnerGate.UpdateReferenceInformation(part);

            return bResult;
        }

        #endregion LREF Implementation

        #region Orig FLD

        public override OrigFldContentPartsType GetOrigFldPartsType(IFLDWire w)
        {
            if (InnerGate == null)
            {
                return OrigFldContentPartsType.None;
            }

            return InnerGate.GetOrigFldPartsType(w);
        }

        #endregion Orig FLD


        #region Tree

        public override void PostProcessInstructionCompilerStatementList(ref IList<IPlusStatement> pslist, IFLDPart part)
        {
            InnerGate.PostProcessInstructionCompilerStatementList(ref pslist, part);
        }

        #endregion Tree

        #region Checks

        public override IFLDPartConnectionInternalUId GetPinID(CompilerSettings.TargetType targetType, int sonNumber,
                                                               IFLDPartAttributes attribs)
        {
            IFLDPartConnectionInternalUId pinID = null;

            // Returns null before SavePinList or PinIds has supplied the ids.
            if (m_PinIds != null)
            {
                // When the first saved pin is EN, son numbers skip it. For example, son 0 maps to
                // m_PinIds[1]. The overflow check stops int.MaxValue from wrapping to a negative
                // index.
                if (m_PinIds[0].Name == PinNames.EN)
                {
                    if (sonNumber == int.MaxValue)
                    {
                        throw new OverflowException("sonNumber");
                    }
                    ++sonNumber;
                }

                // Throws ArgumentOutOfRangeException if sonNumber reaches past the saved pins, or
                // if the list is empty.
                pinID = m_PinIds[sonNumber];
            }

            return pinID;
        }

        public override IFLDPartConnection GetFirstInputConnection(CompilerSettings.TargetType targetType, IFLDPart part)
        {
            return InnerGate.GetFirstInputConnection(targetType, part);
        }

        public override IFLDPinInstance GetLineInPin(CompilerSettings.TargetType targetType, IFLDPartAttributes partAttributes)
        {
            if (partAttributes == null)
            {
                throw new ArgumentNullException("partAttributes");
            }

            // An enabled EN pin takes the line-in role from the inner gate's own input.
            if (partAttributes.EN != null && partAttributes.EN.Value)
            {
                return GetLineEnPin();
            }
            else
            {
                return InnerGate.GetLineInPin(targetType, partAttributes);
            }
        }

        public override IFLDPinInstance GetLineOutPin(CompilerSettings.TargetType targetType, IFLDPartAttributes partAttributes)
        {
            if (partAttributes == null)
            {
                throw new ArgumentNullException("partAttributes");
            }

            // An enabled ENO pin takes the line-out role from the inner gate's own output.
            if (partAttributes.ENO != null && partAttributes.ENO.Value)
            {
                return GetLineEnoPin();
            }
            else
            {
                return InnerGate.GetLineOutPin(targetType, partAttributes);
            }
        }

        public override bool IsPinConnectable(IFLDPartConnectionInternalUId pinID)
        {
            return InnerGate.IsPinConnectable(pinID);
        }

        public override bool IsInternalGate()
        {
            return InnerGate.IsInternalGate();
        }

        public override int GetFamilyPinNumber(int sonNumber)
        {
            return InnerGate.GetFamilyPinNumber(sonNumber);
        }

        public override bool HasLogicalOperators(IFLDPart part)
        {
            return InnerGate.HasLogicalOperators(part);
        }

        /// <summary>
        /// Returns the number of input/output sons of the box for the given instance
        /// parameters, as determined by the inner gate.
        /// </summary>
        /// <param name="size">number of actually used (logical) input of output
        /// parameters for instance.</param>
        /// <param name="partAttributes">Attributes of the part instance.</param>
        /// <returns>Number of possible input or output sons for the given instance.</returns>
        public override int NumberOfSons(int size, IFLDPartAttributes partAttributes)
        {
            return InnerGate.NumberOfSons(size, partAttributes);
        }

        /// <summary>
        /// Determines the number of sons connected
        /// in a visual representation, using the inner gate.
        /// </summary>
        public override int CalcCardinality(IFLDNode n)
        {
            if (n == null)
            {
                throw new ArgumentNullException("n");
            }

            return InnerGate.CalcCardinality(n);
        }

        public override IFLDPartConnection ExpandManyPins(IFLDPart part,
            IFLDPartConnection c, IFLDPinInstance p)
        {
            return InnerGate.ExpandManyPins(part, c, p);
        }

        #endregion Checks

        #region PLUS

        public override PlusOperator GetPlusLogicInOperator(bool bFirst, bool bNegated, Types.DOLExternal.TypeSystem.TypeClass ot)
        {
            return InnerGate.GetPlusLogicInOperator(bFirst, bNegated, ot);
        }

        public override void ConvertOperandTypes(IFLDPart part, IPlusStatement plusStatement)
        {
            InnerGate.ConvertOperandTypes(part, plusStatement);
        }

        public override TypeClass PlusTypeConversion(IIdentInfo identInfo, TypeClass partType, IList<TypeClass> allowedTypes)
        {
            return InnerGate.PlusTypeConversion(identInfo, partType, allowedTypes);
        }

        public override TypeClass ConvertVoidOperandType(IFLDPart part, IPlusStatement plusStatement)
        {
            return InnerGate.ConvertVoidOperandType(part, plusStatement);
        }

        public override int GetCardForPin(IFLDPinInstance pin, IFLDPartAttributes attribs)
        {
            return InnerGate.GetCardForPin(pin, attribs);
        }

        /// <summary>
        /// Convert XML parameter names to V5 resp. TIA parameter names, or
        /// from the V5 GUI names back to the XML parameter names.
        /// </summary>
        /// <param name="xmlParamName">XML parameter name.</param>
        /// <returns>Converted parameter name.</returns>
        public override String ConvertXmlPiname(String xmlParamName)
        {
            return InnerGate.ConvertXmlPiname(xmlParamName);
        }

        #endregion PLUS

        #region XML

        /// <summary>
        /// Returns PinName to given parameter UId.
        /// </summary>
        /// <param name="parameterUId">UId to return xml Pin name</param>
        /// <returns>Xml Pin name</returns>
        public override String GetXMLParameterName(IFLDPartConnectionInternalUId parameterUId)
        {
            int i = 0;
            // Throws if m_PinIds is null. An unknown uid gives an empty string rather than null.
            foreach (IFLDPartConnectionInternalUId uid in m_PinIds)
            {
                if (parameterUId.Equals(uid))
                {
                    return m_PinXmlNames[i];
                }
                i++;
            }

            return String.Empty;
        }


        #endregion XML

        #region Classic
        public override TypeClass GetPartType(IFLDPart part, int index
            , int totalTypes, IPlusStatement st)
        {
            return InnerGate.GetPartType(part, index, totalTypes, st);
        }

        /// <summary>
        /// Determines via the inner gate whether the given connection (node) can generate code.
        /// </summary>
        /// <param name="con">The connection which is processed in this step.</param>
        /// <returns>This method returns false, when a part, which is used in this connection, is not 
        /// visited yet.</returns>
        public override bool CanGenerateConnection(IFLDPartConnection con)
        {
            return InnerGate.CanGenerateConnection(con);
        }

        /// <summary>
        /// Checks the children of the passed node using the inner gate.
        /// </summary>
        /// <param name="current">The current tree to verify.</param>
        /// <returns>The error message of the inner gate's check.</returns>
        public override ErrorMessage CheckSubNodes(IFLDNode current)
        {
            return InnerGate.CheckSubNodes(current);
        }

        public override ErrorMessage CheckNode(IFLDNode current)
        {
            if (current == null)
            {
                throw new ArgumentNullException("current");
            }

            // Instruction parts are rejected early when their generic interface is missing or not
            // valid. Other parts go straight to the inner gate's check.
            var iPart = current.Part.AsInstructionPart;

            if (iPart != null)
            {
                var gen = iPart.GenericInterface;

                if (gen == null || !gen.IsValid())
                {
                    return new ErrorMessage(current.Part.UId, null,
                                           ErrorTypes.General,
                                           new [] { "Instruction" });
                }
            }

            return InnerGate.CheckNode(current);
        }

        
        public override void Parse(IFLDNode current, IFLDPlusFragment frag)
        {
            InnerGate.Parse(current, frag);
        }

        /// <summary>
        /// This member is used to generate code for classic blocks/elements.
        /// </summary>
        /// <param name="current">The tree that has to be parsed; at this point
        /// it uses the IFLDBinaryResult and IFLDBinaryParam interfaces.</param>
        /// <param name="genr">The classic generator that contains the symbol
        /// and binary tables.</param>
        public override ErrorMessage ClassicParse(IFLDNode current, ClassicGenerator.ClassicGenerator genr)
        {
            if (current == null)
            {
                throw new ArgumentNullException("current");
            }

            if (genr == null)
            {
                throw new ArgumentNullException("genr");
            }
            
            // A part whose kind is NonExisting has no code block to call, so it produces an error
            // instead of code.
            if (current.PartAttributes.Kind == LREFState.NonExisting)
            {
                return new ErrorMessage(current.Part.UId, null,
                                       ErrorTypes.General,
                                       new [] { "No CodeBlock" });
            }

            // Requires the inner gate to be a polymorphic call box. For any other gate kind
            // InnerCallGate is null and this throws NullReferenceException.
            return InnerCallGate.ClassicParse(current, genr);
        }
        #endregion Classic

        #region Diag
        public override bool IsFloatingCommentSupported()
        {
            return true;    // LREF has Enable and Enable_Out so support always
        }
        #endregion Diag

        #region ProDiag
        public override void GenerateProDiagClientStorage(IFLDNode current, IFLDPlusFragment frag, IStorageGenerator storageGenerator)
        {
            // IEC timers and counters build their own ProDiag storage. Other elements only get
            // storage here when they are failsafe timers or counters.
            if (InnerGate?.Family.Type == FamilyType.IecTimer || InnerGate?.Family.Type == FamilyType.IecCounter)
            {
                InnerGate.GenerateProDiagClientStorage(current, frag, storageGenerator);
            }
            else
            {
                var allowedLanguageElement = new CheckAllowedProDiagFailsafeLanguageElement();

                if (!allowedLanguageElement.IsFailsafeProgrammingLanguageElement(current))
                {
                    return;
                }

                if (allowedLanguageElement.IsFailsafeTimerElement(current) || allowedLanguageElement.IsFailsafeCounterElement(current))
                {
                    // A CTUD counter reports its state on QU, and every other timer or counter
                    // reports it on Q.
                    string outputPinName = allowedLanguageElement.IsFailsafeCounterCTUD(current) ? "QU" : "Q";

                    // get operand 
                    ISimaticStorage instructionElementarInstanceMemberAccess = frag.IdentInfo.GetTempMemberAccess(
                        (IIdent)current.GetFLDRef().Operand, // return instance Data-block 
                        outputPinName);                             // return Q or QU variable

                    // The output is loaded into the RLO before the RLO storage statements are
                    // appended, because those statements follow on from this access.
                    frag.Generate(PlusOperator.U, instructionElementarInstanceMemberAccess, current.GetFLDRef().UId);

                    // Generate RLO External-Storage
                    foreach (var plusStatement in storageGenerator.GenerateRLOStorage(new LanguageElement(current.Part.Net.UId, current.Part.UId)))
                    {
                        frag.Compiler.StatementArray.Add(plusStatement);
                    }
                }
            }
        }
        #endregion
    }
}
