/*
 * Models a diagram part whose instruction becomes either a call box or an inline sequence,
 * depending on the code-generation type its attributes report. SequenceOrCall chooses the gate and
 * Kind from the generic interface. ExpandParametersToPins then builds connections from the family
 * pins or from the instruction's library parameters and template cardinalities, adds EN/ENO pins
 * on request and saves the pin list on the LREF gate. Almost all state lives in the shared
 * PartAttributes object, seen through the typed LREFAttributes view, so most properties here only
 * forward to it. Template parameter lists gathered here feed block-interface creation and the
 * expanded parameter infos, and explicit interface members adapt the part for migration and
 * net-update workflows.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.NetElement
{
    using Siemens.Automation.CommonServices.SettingsService;
    using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
    using Siemens.Welrator.Lang.CrossReference.DOLExternal;
    using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Check;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.LREFUpdate;
    using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Gates;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Gates.CallBoxGates;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Graph;
    using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.Pins;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization;
    using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
    using Siemens.Welrator.Lang.FLDiagram.DOL.XRefLocationExpected;
    using Siemens.Welrator.Lang.FLDiagram.DOLInternal.PLCMigration;
    using Siemens.Welrator.Lang.FLDiagram.DOLInternal.PlusCompile;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
    using Siemens.Welrator.Lang.Symbols.DOLInternal.Editor;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Lang.Types.Factory.DOLExternal;
    using Siemens.Welrator.PlcLanguages.BlockLogic.ConsistencyCheck;
    using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
    using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Migration;
    using BlockLogicError = Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using Siemens.Welrator.PlcLanguages.PLInternal;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// The part class that stands for calls and sequences (polymorphic)
    /// </summary>
    internal class PolymorphicPart : CallPart, IFLDInstructionPart, VELVOTROMigrationInstructionPart, IPolymorphicPartForGraph, INetDebugInformationProvider, IFLDNetUpdateInstructionPart
    {
        /// <inheritdoc />
        public int GenericInterfaceUId => this.LREFAttributes.GenericInterfaceUId;

        /// <inheritdoc />
        public override IFLDGate Gate
        {
            // Reading the gate adds nothing of its own; the value comes from the base part.
            get
            {
                return base.Gate;
            }

            set
            {
                // The gate is stored on the base part first, so the attributes below receive the
                // same instance the part now reports.
                base.Gate = value;

                // When PartAttributes is not a polymorphic attribute object, the LREFAttributes
                // cast yields null and only the base part stores the gate.
                if (this.LREFAttributes != null)
                {
                    this.LREFAttributes.SetGate(value);
                }
            }
        }

        /// <summary>
        /// Gets the gate as l ref gate
        /// </summary>
        internal IFLDLREFGate LGate
        {
            get
            {
                // This is an as-cast, so it is null for a gate that is not an LREF gate. Members
                // that dereference LGate need the gate set by SequenceOrCall, because GetLREFGate
                // wraps every gate it returns in an LREFGate.
                return this.Gate as IFLDLREFGate;
            }
        }

        /// <inheritdoc />
        public override string GateName
        {
            // The name is read from the wrapped inner gate, not from the LREF wrapper, so it shows
            // the instruction gate or call box underneath.
            get { return this.LGate.InnerGate.Name; }
        }

        /// <summary>
        /// Gets or sets the GenericInterface
        /// </summary>
        public IInstruction GenericInterface
        {
            get
            {
                // The value lives on PartAttributes, the same object the LREFAttributes view
                // reads, so replacing the attributes also replaces the instruction.
                return this.PartAttributes.GenericInterface;
            }

            set
            {
                // Assigning the instruction does not change Kind or the gate; SequenceOrCall has
                // to run again for those to follow.
                this.PartAttributes.GenericInterface = value;
            }
        }

        /// <summary>
        /// Gets or sets the kind.
        /// </summary>
        /// <value>
        /// The Kind.
        /// </value>
        public LREFState Kind
        {
            // Kind is set by SequenceOrCall. Its values Call, Sequence and NotAllowed choose the
            // branches in ExpandFromFamily and ExpandParametersToPins.
            get { return this.PartAttributes.Kind; }
            // Setting Kind here does not update IsSequence, which is stored separately.
            set { this.PartAttributes.Kind = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is sequence.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is sequence; otherwise, <c>false</c>.
        /// </value>
        public bool IsSequence
        {
            // IsSequence is stored apart from Kind; SequenceOrCall keeps the two in step, but
            // direct assignment of either one does not.
            get { return this.LREFAttributes.IsSequence; }
            set { this.LREFAttributes.IsSequence = value; }
        }

        /// <inheritdoc />
        public override bool IsCall
        {
            get
            {
                // Only Kind Call counts as a call, so Sequence and NotAllowed parts skip the
                // block-interface check in CheckPolymorphicInterface.
                return this.Kind == LREFState.Call;
            }
        }

        /// <inheritdoc />
        public override bool IsLREFCall
        {
            get
            {
                // IsLREFCall gives the same answer as IsCall; ToTree uses it to collect calls
                // whose EN is switched off.
                return this.Kind == LREFState.Call;
            }
        }

        /// <summary>
        /// Gets or sets the LREF attributes.
        /// </summary>
        /// <value>
        /// The LREF attributes.
        /// </value>
        internal IFLDPolymorphicPartAttributes LREFAttributes
        {
            get
            {
                // This is an as-cast view of PartAttributes, so it is null when the attributes are
                // not the polymorphic kind. RefId, IsSequence and GetTypeOfCodeGeneration
                // dereference it without a check.
                return this.PartAttributes as IFLDPolymorphicPartAttributes;
            }

            set
            {
                // The setter replaces the whole PartAttributes object, so GenericInterface, Kind,
                // EN and ENO change along with it.
                this.PartAttributes = value;
            }
        }

        /// <summary>
        /// Gets or sets the ref id.
        /// </summary>
        /// <value>
        /// The ref id.
        /// </value>
        public int RefId
        {
            // The ref id is kept on the polymorphic attributes, not on the part.
            get { return this.LREFAttributes.RefId; }
            set { this.LREFAttributes.RefId = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this EN.
        /// </summary>
        /// <value>
        /// <c>true</c> if EN; otherwise, <c>false</c>.
        /// </value>
        public bool? EN
        {
            // EN is three-state. SequenceOrCall treats null as true when choosing the gate, while
            // pin expansion adds TEN only when EN is explicitly true.
            get { return this.PartAttributes.EN; }
            set { this.PartAttributes.EN = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this ENO.
        /// </summary>
        /// <value>
        /// <c>true</c> if ENO; otherwise, <c>false</c>.
        /// </value>
        public bool? ENO
        {
            // ENO follows the same three-state rule: HandleOutputPin and TENO creation act only
            // when it is explicitly true.
            get { return this.PartAttributes.ENO; }
            set { this.PartAttributes.ENO = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PolymorphicPart"/> class.
        /// </summary>
        /// <param name="key">The key.</param>
        public PolymorphicPart(int key)
            : base(key)
        {
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // GenericInterface may be null; the null-conditional then yields null, which the
            // string concatenation treats as empty text.
            var label = "UId = " + this.UId.ToString()
                    + ", GateName = " + this.GateName
                    + ", Instruction = " + this.GenericInterface?.Display()
                    + ", PartIndexInPartsList = " + this.PartIndexInNetPartsList.ToString()
                    + ", {" + this.GetType().ToString() + "}";
            return label;
        }

        /// <summary>
        /// Expand
        /// </summary>
        /// <returns>True if some new connections where added</returns>
        public override bool Expand()
        {
            // Both Expand and ExpandFromFamily end up in the same family-based logic, so callers
            // of either get the same connections.
            return this.ExpandFromFamily();
        }

        /// <inheritdoc />
        public override bool ExpandFromFamily()
        {
            // The instruction is used only by the Sequence branch below, to look up its library
            // parameters.
            var ins = this.GenericInterface;

            // Calls use the base family expansion. Sequences pair each family pin with a library
            // parameter. NotAllowed creates nothing but still returns true.
            if (this.Kind is LREFState.Call)
            {
                return base.ExpandFromFamily();
            }
            else if (this.Kind == LREFState.Sequence)
            {
                // c holds the most recently created connection, so that ExpandManyPins can
                // continue from it for multi-cardinality pins.
                IFLDPartConnection c = null;

                // The parameters are walked in step with the family pins through index, so family
                // pin order is expected to follow parameter order, with name-based matching as the
                // fallback.
                var parameters = ins.LibraryParameterInfo;
                int index = 0;
                foreach (var pin in this.GateFacade.FamilyFacade.GetPins().Values)
                {
                    // TEN and TENO are connected straight from the family pin, without a parameter
                    // lookup and without advancing index, because they have no library parameter.
                    if (pin.UId.Name == PinNames.TEN ||
                        pin.UId.Name == PinNames.TENO)
                    {
                        c = this.PartBuilder.CreateConnection(pin.UId);
                        c.Set(this, pin);
                        continue;
                    }

                    // The parameter at the current position is offered first. With family pins
                    // IN1, IN2 and parameters [IN1, IN2], IN1 is offered parameters[0] and IN2 is
                    // offered parameters[1].
                    var libraryParameterInfo = this.GetLibraryParameterInfoForFamilyPin(parameters, parameters[index], pin);

                    var pinToUse = pin;
                    // When no library parameter matches, the plain family pin is used with its
                    // family typing.
                    if (libraryParameterInfo != null)
                    {
                       // The LREFPin binds the family pin to its library parameter and
                       // instruction, and SetType then applies the part's template types to it.
                       pinToUse = new LREFPin(pin, libraryParameterInfo, ins).SetType(this.PartAttributes);
                    }

                    // Cardinalities not named in this switch create no connection for the pin, but
                    // index still advances.
                    switch (pinToUse.Card)
                    {
                        case Cardinality.One:
                        case Cardinality.Optional:
                        case Cardinality.ZeroOrOne:
                            {
                                // Single pins get exactly one connection keyed by the pin's UId.
                                c = this.PartBuilder.CreateConnection(pinToUse.UId);
                                c.Set(this, pinToUse);

                                break;
                            }

                        case Cardinality.ZeroOrMany:
                        case Cardinality.OneOrMany:
                        case Cardinality.XOneOrMany:
                            {
                                // Pins that allow many instances go through the gate facade, which
                                // may create several numbered connections and returns the last one
                                // for chaining.
                                c = this.GateFacade.ExpandManyPins(c, pinToUse);
                                break;
                            }
                    }

                    ++index;
                    // This clamp keeps index on the last parameter once the parameters run out.
                    // With two parameters and four non-enable pins, the third and fourth pins are
                    // both offered parameters[1] and rely on the name lookup.
                    if (parameters.Length <= index)
                    {
                        --index;
                    }
                }
            }

            // The result is true for Sequence and NotAllowed whether or not any connection was
            // added.
            return true;
        }

        /// <summary>
        /// Tries to find the appropriate library parameter info for the family pin
        /// </summary>
        /// <param name="libraryParameterInfos">all parameters for the indstruction</param>
        /// <param name="suggestedLibraryParameterInfo">the parameter in the lib</param>
        /// <param name="familyPin">the pin in the family</param>
        /// <returns>The matching library parameter info or null.</returns>
        private ILibraryParameterInfo GetLibraryParameterInfoForFamilyPin(ILibraryParameterInfo[] libraryParameterInfos, ILibraryParameterInfo suggestedLibraryParameterInfo, IFLDPinInstance familyPin)
        {
            // Matches are tried in this order: pin UId text against the offered name, the gate's
            // XML parameter name against the offered name, the offered name parsed as a PinID
            // against the pin's name, then a scan of all parameters. The first hit wins and null
            // means no match.
            ILibraryParameterInfo pinToUse = null;
            var suggestedLibraryParameterInfoName = suggestedLibraryParameterInfo.Name;
            // All name comparisons here ignore case and use the invariant culture, so "in1" and
            // "IN1" count as the same parameter.
            if (string.Equals(familyPin.UId.ToString(), suggestedLibraryParameterInfoName, StringComparison.InvariantCultureIgnoreCase))
            {
                pinToUse = suggestedLibraryParameterInfo;
            }
            else
            {
                // The XML parameter name comes from the inner gate and is reused by the full scan
                // below.
                var xmlParameterName = this.LGate.InnerGate.GetXMLParameterName(familyPin.UId);
                if (string.Equals(xmlParameterName, suggestedLibraryParameterInfoName, StringComparison.InvariantCultureIgnoreCase))
                {
                    pinToUse = suggestedLibraryParameterInfo;
                }
                else
                {
                    var pinID = PinID.FromString(suggestedLibraryParameterInfoName);
                    // Parsed names that carry the default PinNames value are excluded, so they
                    // cannot match every family pin that also carries the default.
                    if (pinID != null && pinID.Name != default(PinNames) &&
                        pinID.Name == familyPin.UId.Name)
                    {
                        pinToUse = suggestedLibraryParameterInfo;
                    }
                    else
                    {
                        // The scan returns the first parameter, in array order, whose name equals
                        // either the XML parameter name or the pin UId text.
                        foreach (var libraryParameterInfo in libraryParameterInfos)
                        {
                            if (string.Equals(xmlParameterName, libraryParameterInfo.Name, StringComparison.InvariantCultureIgnoreCase) ||
                                string.Equals(familyPin.UId.ToString(), libraryParameterInfo.Name, StringComparison.InvariantCultureIgnoreCase))
                            {
                                pinToUse = libraryParameterInfo;
                                break;
                            }
                        }
                    }
                }
            }

            return pinToUse;
        }

        /// <inheritdoc />
        public override void GetFldReferenceFromNode(IFLDNode node)
        {
            // DataBlock is filled only while it is empty and the node has a tree reference, so an
            // instance reference already assigned is never overwritten.
            if (null == this.DataBlock && node.TreeReference != null)
            {
                this.DataBlock = node.TreeReference.FLDRef;
            }
        }

        /// <inheritdoc />
        public override int HandleOutputPin(int pinNumber, ref IFLDPartConnection con, IFLDPartConnection lineOutConOfPart)
        {
            // Only an explicit ENO of true changes anything: if the current connection is the
            // part's line-out, the caller is moved on to the next connection.
            if (this.ENO != null)
            {
                if (this.ENO == true && con == lineOutConOfPart)
                {
                    // With pinNumber 2 and the line-out at position 2, the number becomes 3 and
                    // con becomes Connections.Values[3]. A following connection must exist at that
                    // position.
                    pinNumber++;
                    con = this.Connections.Values[pinNumber];
                }
            }

            // The number is returned unchanged when ENO is null or false, or when con is not the
            // line-out connection.
            return pinNumber;
        }

        /// <summary>
        /// Expands the template parameters of the call
        /// e.g. a pin gets a single number connected -> it has to be expanded
        /// e.g. variant pins
        /// </summary>
        public virtual void ExpandParametersToPins()
        {
            // Sequence expands from the family and saves the pins here. Call and NotAllowed both
            // use template-driven expansion, which saves its own pin list.
            switch (this.Kind)
            {
                case LREFState.Sequence:
                    {
                        this.Expand();
                        this.LGate.SavePinList(this.Connections);
                        break;
                    }

                case LREFState.Call:
                    {
                        this.ExpandParametersToPinsInnerForCalls();
                        break;
                    }

                case LREFState.NotAllowed:
                    {
                        this.ExpandParametersToPinsInnerForCalls();
                        break;
                    }
            }

            // The TEN check only adds the enable pin when EN is explicitly true and no TEN
            // connection exists, so repeated expansion does not duplicate it.
            if (this.EN != null && this.EN == true)
            {
                if (!this.Connections.ContainsKey(PinID.Get(PinNames.TEN)))
                {
                    // The enable pin is a Boolean optional input with read access, placed in the
                    // input section of the gate's family.
                    var ten = new Pin(
                        PinID.Get(PinNames.TEN),
                        false)
                    {
                        Dir = PinDirection.Input,
                        Card = Cardinality.ZeroOrOne,
                        Type = TypeClass.Boolean,
                        Family = this.Gate.Family,
                        Section = Section.Input,
                        AccessKind = CrossRefAccessKind.RD,
                    };

                    // Taking the existing connections, clearing, creating TEN and then adding the
                    // earlier ones back is the order of steps meant to put TEN ahead of all other
                    // connections.
                    var oldConnections = this.Connections.Values;
                    this.Connections.Clear();
                    this.PartBuilder.GetOrCreateConnection(ten.UId).Set(this, ten);
                    this.Connections.AddBulk(oldConnections);

                    // The gate's stored pin list is refreshed after each change, so it matches
                    // Connections.
                    this.LGate.SavePinList(this.Connections);
                }
            }

            if (this.ENO != null && this.ENO == true)
            {
                // TENO is added only when ENO is explicitly true and no TENO connection exists
                // yet.
                if (!this.Connections.ContainsKey(PinID.Get(PinNames.TENO)))
                {
                    var teno = new Pin(
                        PinID.Get(PinNames.TENO),
                        false)
                    {
                        Dir = PinDirection.Output,
                        Card = Cardinality.ZeroOrOne,
                        Type = TypeClass.Boolean,
                        Family = this.Gate.Family,
                        Section = Section.Output,
                        AccessKind = CrossRefAccessKind.WR,
                    };

                    // Unlike TEN, no clear-and-re-add is done for TENO, so the order of the
                    // existing connections is left as it is.
                    this.PartBuilder.GetOrCreateConnection(teno.UId).Set(this, teno);

                    // The pin list is saved again so the gate reflects the new enable-output pin.
                    this.LGate.SavePinList(this.Connections);
                }
            }
        }

        /// <inheritdoc />
        public virtual IFLDPartConnection ExpandZeroOrManyFromBase(IFLDPartConnection c, IFLDPinInstance pin, int baseNum, string XMLbase, int templateCardinaltiyForPin)
        {
            // The base number is the first pin number, so one less than the base is added to the
            // loop index; a base of 3 with a cardinality of 2 gives pins 3
            // and 4.
            var startNum = baseNum - 1;
            ILibraryParameterInfo libraryParameterInfo;
            IInstructionInternal instruction;
            string baseName;

            // Library parameter, instruction and base name are resolved once before the loop, and
            // every created pin shares them.
            this.InitNewLibraryParameterInformationCreation(pin, out libraryParameterInfo, out instruction, out baseName);

            // The loop runs templateCardinaltiyForPin times. A count of zero or less creates
            // nothing and returns the incoming c.
            for (var i = 1; i <= templateCardinaltiyForPin; ++i)
            {
                // The parameter name uses the 1-based loop index while the connection number adds
                // startNum. With base name IN, base 3 and count 2, the names are IN1 and IN2 on
                // connections 3 and 4.
                var pinToUse = this.GetOrCreatePinToUse(pin, libraryParameterInfo, instruction, baseName, i);
                c = this.PartBuilder.CreateConnection(pinToUse.UId.Name, i + startNum);
                c.Set(this, pinToUse);
            }

            // The last connection created is returned, or the incoming c when the loop did not
            // run.
            return c;
        }

        /// <inheritdoc />
        public override IFLDPartConnection ExpandZeroOrManyFromBase(IFLDPartConnection c, IFLDPinInstance pin, int baseNum)
        {
            // This overload takes its upper bound from the gate facade's cardinality for the pin,
            // and uses the loop value both for the name suffix and for the connection number.
            var baseCard = this.GateFacade.GetCardForPin(pin);
            ILibraryParameterInfo libraryParameterInfo;
            IInstructionInternal instruction;
            string baseName;

            this.InitNewLibraryParameterInformationCreation(pin, out libraryParameterInfo, out instruction, out baseName);

            // The loop runs from baseNum up to baseCard inclusive: baseNum 2 with baseCard 4
            // creates connections 2, 3 and 4, and baseNum above baseCard creates none.
            for (var i = baseNum; i <= baseCard; ++i)
            {
                var pinToUse = this.GetOrCreatePinToUse(pin, libraryParameterInfo, instruction, baseName, i);
                c = this.PartBuilder.CreateConnection(pinToUse.UId.Name, i);
                c.Set(this, pinToUse);
            }

            return c;
        }

        /// <summary>
        /// Initializes the libraryParameterInfo, instruction and baseName for the creation of a new library parameter.
        /// </summary>
        /// <param name="pin">The pin.</param>
        /// <param name="libraryParameterInfo">The library parameter information.</param>
        /// <param name="instruction">The instruction.</param>
        /// <param name="baseName">Name of the base.</param>
        private void InitNewLibraryParameterInformationCreation(IFLDPinInstance pin, out ILibraryParameterInfo libraryParameterInfo, out IInstructionInternal instruction, out string baseName)
        {
            // Without a library parameter the base name stays null, and GetOrCreatePinToUse then
            // returns the original pin, so the base name is never used.
            libraryParameterInfo = pin.LibParameter;
            // This is a direct cast, so a generic interface that is not an IInstructionInternal
            // throws InvalidCastException, while null passes through.
            instruction = (IInstructionInternal)this.GenericInterface;
            baseName = null;
            if (libraryParameterInfo != null)
            {
                // Only the base name is kept; the start index reported alongside it is ignored,
                // because callers supply their own numbering.
                libraryParameterInfo.GetStartIndex(out baseName, out var startIndex);
            }
        }

        /// <summary>
        /// Gets the pin information.
        /// </summary>
        /// <param name="pin">The pin.</param>
        /// <param name="libraryParameterInfo">The library parameter information.</param>
        /// <param name="instruction">The instruction.</param>
        /// <param name="baseName">Name of the base.</param>
        /// <param name="i">The i.</param>
        private IFLDPinInstance GetOrCreatePinToUse(IFLDPinInstance pin, ILibraryParameterInfo libraryParameterInfo, IInstructionInternal instruction, string baseName, int i)
        {
            var pinToUse = pin;
            // Without a library parameter the family pin is returned as it is.
            if (libraryParameterInfo != null)
            {
                // A new library parameter info is created for each index from the template
                // parameter, named base name plus the index.
                var newPar = instruction.CreateNewLibraryParameterInfo(libraryParameterInfo, baseName + i);
                pinToUse = new LREFPin(pin, newPar, instruction).SetType(this.PartAttributes);
            }

            return pinToUse;
        }

        /// <summary>
        /// Checks the template and generic interface consistency
        /// </summary>
        /// <exception cref="PartException">Calls with no block interface not allowed.</exception>
        public void CheckPolymorphicInterface()
        {
            // The block-interface checks run only for calls, while the section check at the end
            // runs for every kind.
            if (this.IsCall)
            {
                // A missing block interface is created from the template parameter lists first,
                // and the null test below applies to the result.
                this.CreateBlockInterfaceIdent();

                if (null == this.BlockIF)
                {
                    // The setting is off when the settings service cannot be loaded or the setting
                    // does not exist.
                    bool isShowingExtendedConsistencyErrorsEnabled = false;
                    ISettingsService settingsService = this.Net.Dependency.WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.SettingsService") as ISettingsService;
                    if (settingsService != null && settingsService.SettingExists("Simatic/Lang/Consistency/IECPLDeveloperChecksCheckOnCompile"))
                    {
                        isShowingExtendedConsistencyErrorsEnabled = settingsService.GetValue<bool>("Simatic/Lang/Consistency/IECPLDeveloperChecksCheckOnCompile");
                    }

                    // With the setting on, a missing block interface is recorded as a
                    // BlockIFNotDefined error in the net check and processing continues. With it
                    // off, a PartException stops the check.
                    if (isShowingExtendedConsistencyErrorsEnabled)
                    {
                        this.Net.NetCheck.GenerateError(this.UId, BlockLogicError.BlockIFNotDefined, this.AsCallPart.GateName);
                    }
                    else
                    {
                        throw new PartException("This call does not have a block interface");
                    }
                }

                // The generic interface is compared against the block interface the part now
                // holds.
                new CheckGenericInterfaceAgainstBlockInterface().Check(this.GenericInterface, this.BlockIF, null);
            }

            new CheckGenericInterfaceSections().Check(this.GenericInterface);
        }

        /// <inheritdoc />
        internal override PartSerializationHelper GetNewSerializationHelper()
        {
            // Serialization of this part goes through a helper specific to polymorphic parts.
            return new PolymorphicPartSerializationHelper(this);
        }

        /// <summary>
        /// Checks the consistency and adds the call an call checks to the root
        /// Checks missing blockif etc.
        /// </summary>
        /// <param name="current">The current tree node</param>
        /// <param name="con">The connection</param>
        /// <param name="node">The node that is returned.</param>
        /// <returns>The root node</returns>
        /// <exception cref="ArgumentNullException">
        /// current
        /// or
        /// current - is null
        /// or
        /// the  con - is null
        /// </exception>
        public override IFLDNode ToTree(IFLDNode current, IFLDPartConnection con, ref IFLDNode node)
        {
            if (current == null)
            {
                throw new ArgumentNullException("current");
            }

            if (con == null)
            {
                throw new ArgumentNullException("con");
            }

            // The tree must implement IFLDFldToTree, because the cast result is dereferenced right
            // away.
            var fldfldTree = current.Tree as IFLDFldToTree;

            var net = fldfldTree.Net;
            if (this.BlockIF != null)
            {
                // The callee type is looked up only when a block interface exists; its result is
                // not kept here.
                net.Dependency.IdentInfo.GetCalleeType(net.Dependency.IdentManager, this.BlockIF);
            }

            if (this.IsLREFCall)
            {
                // Only an EN explicitly false puts the node into LREFCallsWithoutEN; a null EN
                // does not.
                if (this.EN != null && this.EN == false)
                {
                    fldfldTree.LREFCallsWithoutEN.Add(node);
                }
            }

            // The node passed in is returned unchanged, because this override builds no new tree
            // nodes.
            return node;
        }

        /// <summary>
        /// Sequences or calls.
        /// </summary>
        public void SequenceOrCall()
        {
            // Without an instruction the part becomes NotAllowed, is not a sequence, and keeps its
            // current gate.
            if (this.GenericInterface == null)
            {
                this.Kind = LREFState.NotAllowed;
                this.IsSequence = false;
                return;
            }

            // A null EN or ENO counts as true when the gate is chosen. Assigning Gate also pushes
            // the new gate into the LREF attributes.
            this.Gate = GetLREFGate(this.GenericInterface.Name, this.Net.Dependency.GateLib, this.GetTypeOfCodeGeneration(), (this.EN ?? true), (this.ENO ?? true), out var lreState);
            this.Kind = lreState;
            // IsSequence follows the final kind, which GetLREFGate may have lowered to NotAllowed.
            this.IsSequence = this.Kind == LREFState.Sequence;
        }

        /// <summary>
        /// Gets the l ref gate.
        /// </summary>
        /// <param name="gateName">Name of the gate.</param>
        /// <param name="gateLib">The gate lib.</param>
        /// <param name="typeOfCodeGeneration">The type of code generation.</param>
        /// <param name="en">if set to <c>true</c> [en].</param>
        /// <param name="eno">if set to <c>true</c> [eno].</param>
        /// <param name="kind">The kind.</param>
        /// <returns>
        /// a call gate
        /// </returns>
        public static IFLDGate GetLREFGate(string gateName, IFLDGateLib gateLib, TypeOfCodeGeneration typeOfCodeGeneration, bool en, bool eno, out LREFState kind)
        {
            // The starting kind comes only from the code-generation type; later steps can lower it
            // to NotAllowed but never raise it.
            kind = GetLRefStateFromTypeOfCodeGeneration(typeOfCodeGeneration);

            var gate = gateLib.Get(gateName);

            // For NotAllowed or Sequence, a missing library gate forces NotAllowed. A Call keeps
            // its kind even when no library gate exists, and the call box then wraps a null inner
            // gate.
            if (LREFState.NotAllowed == kind || LREFState.Sequence == kind)
            {
                if (null == gate)
                {
                    gate = gateLib.Get(gateName);
                }

                if (null == gate)
                {
                    kind = LREFState.NotAllowed;
                }
            }

            // Every kind other than Sequence ends up in a call box built on the library's callbox
            // family.
            if (LREFState.Sequence != kind) // callbox gate
            {
                var family = gateLib.Get("callbox");

                // The name test ignores case. That instruction always gets the macro call box,
                // whatever EN is; for the others, EN true selects the standard call box and false
                // the no-ENO variant.
                if (string.Equals("s_conv", gateName, StringComparison.InvariantCultureIgnoreCase))
                {
                    gate = new PolymorphicMacroCallBoxGate(family.Family, GateTypeInternal.PolymorphicCallBoxGate, gate);
                }
                else if (en)
                {
                    gate = new PolymorphicCallBoxGate(family.Family, GateTypeInternal.PolymorphicCallBoxGate, gate);
                }
                else
                {
                    gate = new PolymorphicNoENOCallBoxGate(family.Family, GateTypeInternal.PolymorphicCallBoxGate, gate);
                }

                ((Gate)gate).FLDInternalGate = family.FLDInternalGate;
                ((Gate)gate).PlusCompileOutPinUId = family.PlusCompileOutPin();
                ((Gate)gate).PlusCompilePinUId = family.PlusCompilePin();
            }

            // The result is always an LREFGate carrying the EN and ENO flags around the inner
            // gate, and LGate relies on that.
            return new LREFGate(en, eno, gate);
        }

        /// <summary>
        /// Maps the type of code generation to the LREF state.
        /// </summary>
        /// <param name="typeOfCodeGeneration">The type of code generation.</param>
        /// <returns>The LREF state.</returns>
        private static LREFState GetLRefStateFromTypeOfCodeGeneration(TypeOfCodeGeneration typeOfCodeGeneration)
        {
            // Code-generation types not listed below fall back to NotAllowed.
            var kind = LREFState.NotAllowed;

            switch (typeOfCodeGeneration)
            {
                case TypeOfCodeGeneration.CallExtern:
                    kind = LREFState.Call;
                    break;

                case TypeOfCodeGeneration.Nothing:
                    kind = LREFState.NotAllowed;
                    break;

                case TypeOfCodeGeneration.Sequence:
                    kind = LREFState.Sequence;
                    break;
            }

            return kind;
        }

        /// <summary>
        /// Creates the block interface ident.
        /// </summary>
        public IBlockInterfaceInfo CreateBlockInterfaceIdent()
        {
            // The block interface is built only once: later calls return the cached BlockIF. With
            // no instruction and no block interface, null is returned.
            if (this.BlockIF == null && this.GenericInterface != null)
            {
                // Names and types of the TYPE and OPERATION templates go to the factory together
                // with the compiler type.
                this.GetTemplateParameterLists(out var paramNameP, out var paramTypeP, out var operationNameP, out var operationTypeP, out var cardinality, out var cardValue, out string typeOfCompiler);

                this.BlockIF = this.IdentManager.IdentFactory.CreateBlockInterfaceInfo(
                    this.GenericInterface,
                    paramNameP.ToList(),
                    paramTypeP.ToList(),
                    operationNameP,
                    operationTypeP,
                    typeOfCompiler);
            }

            return this.BlockIF;
        }

        /// <summary>
        /// Gets the cardinality for the unexpanded param name
        /// </summary>
        /// <param name="unexpandedParamName">Name of the unexpanded param.</param>
        /// <returns>
        /// -1 or the
        /// </returns>
        public int GetCardinalityForUnexpandedParamName(string unexpandedParamName)
        {
            // -1 is returned both when there is no instruction and when no valid cardinality value
            // is stored.
            var card = -1;

            if (this.GenericInterface != null)
            {
                // When no parameter matches, the placeholder name notfound is looked up as a
                // template name.
                string cardName = GetCardinalityNameForUnexpandedParamName(unexpandedParamName, this.GenericInterface);
                card = this.GetCardinalityForTemplateName(cardName);
            }

            return card;
        }

        /// <summary>
        /// Gets the cardinality name for the unexpanded param name
        /// </summary>
        /// <param name="unexpandedParamName">Name of the unexpanded param.</param>
        /// <param name="ins">The ins.</param>
        /// <returns>
        /// notfound or the readable card name e.g. "eingabe" "ausgabe" etc
        /// </returns>
        public static string GetCardinalityNameForUnexpandedParamName(string unexpandedParamName, IInstruction ins)
        {
            var cardName = "notfound";

            if (ins != null)
            {
                var libraryParameterInfos = ins.LibraryParameterInfo;
                if (libraryParameterInfos != null)
                {
                    foreach (var libraryParameterInfo in libraryParameterInfos)
                    {
                        // The first parameter whose name matches, ignoring case, supplies its
                        // cardinality reference, which may be null or empty.
                        if (unexpandedParamName.Equals(libraryParameterInfo.Name, StringComparison.InvariantCultureIgnoreCase))
                        {
                            cardName = libraryParameterInfo.TemplateReferenceCardinality;
                            break;
                        }
                    }
                }
            }

            return cardName;
        }

        /// <summary>
        /// Gets the cardinality for the template name
        /// </summary>
        /// <param name="templateName">Name of the template.</param>
        /// <returns>the cardinality</returns>
        public int GetCardinalityForTemplateName(string templateName)
        {
            var card = -1;

            // Template values are stored as text, so the cardinality has to be parsed.
            var result = this.PartAttributes.GetTemplateValue(TemplateType.CARDINALITY, templateName);

            if (result != null)
            {
                // Text that is not a number gives -1, as does a missing value: "4" gives 4 while
                // "x" gives -1.
                if (int.TryParse(result, out card))
                {
                    return card;
                }
            }

            return -1;
        }

        /// <summary>
        /// Returns true if the type and template are in the GenericInterface.TemplateParameterInfo
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="templateName">Name of the template.</param>
        /// <returns>
        /// Returns true if the type and template are in the GenericInterface.TemplateParameterInfo
        /// </returns>
        public override bool SupportsTemplateName(TemplateType type, string templateName)
        {
            // Both the template type and the exact, case-sensitive name must match one entry of
            // the instruction's template parameters.
            if ((this.GenericInterface != null) && (this.GenericInterface.TemplateParameterInfo != null))
            {
                foreach (var templateParameter in this.GenericInterface.TemplateParameterInfo)
                {
                    if (templateParameter.Type == type &&
                        templateParameter.Name == templateName)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the compilerSelector of the currently used implementation if available.
        /// </summary>
        /// <returns>
        /// The compiler of the current implementation.
        /// </returns>
        public string GetCompilerTypeOrDefault()
        {
            // Null is returned when the part has no attributes.
            return PartAttributes?.GetCompilerTypeOrDefault();
        }

        /// <summary>
        /// Gets the template parameter lists.
        /// </summary>
        /// <param name="paramNameP">The parameter name p.</param>
        /// <param name="paramTypeP">The parameter type p.</param>
        /// <param name="operationNameP">The operation name p.</param>
        /// <param name="operationTypeP">The operation type p.</param>
        /// <param name="cardinalityName">Name of the card.</param>
        /// <param name="cardinalityValue">The card value.</param>
        /// <param name="typeOfCompiler">The type of compiler.</param>
        public void GetTemplateParameterLists(out IList<string> paramNameP, out IList<ISplSwType> paramTypeP, out IList<string> operationNameP, out IList<string> operationTypeP, out IList<string> cardinalityName, out IList<int> cardinalityValue, out string typeOfCompiler)
        {
            // Every output starts as an empty list and the compiler type as an empty string, so
            // callers always get usable values even when no template applies.
            paramNameP = new List<string>();
            paramTypeP = new List<ISplSwType>();
            operationNameP = new List<string>();
            operationTypeP = new List<string>();
            cardinalityName = new List<string>();
            cardinalityValue = new List<int>();
            typeOfCompiler = string.Empty;

            // Lists are filled only when polymorphic attributes, an instruction and template
            // parameter info are all present.
            if (LREFAttributes != null && this.GenericInterface != null && this.GenericInterface.TemplateParameterInfo != null)
            {
                this.GetTemplateParameterDictionaries(
                    out typeOfCompiler,
                    out var paramNameType,
                    out var operationNameType,
                    out var cardinalityNameValue);
                string xmlCard = null;
                // With more than one stored cardinality, each CARDINALITY template takes its
                // stored value if one exists. With one or none, a single template chosen from the
                // parameter order is resolved specially and the rest take the library default.
                var isMultipleCardinalityNameValues = cardinalityNameValue.Count > 1;

                // only support the first instanceCount for now
                if (!isMultipleCardinalityNameValues)
                {
                    // The chosen template is the cardinality reference of the first templated
                    // parameter, taking sections in the order input, in/out, static and output.
                    xmlCard = GetTemplateParameterCardNameForFLGXmlCard(this.GenericInterface.LibraryParameterInfo);
                }

                foreach (var templateParameterInfo in this.GenericInterface.TemplateParameterInfo)
                {
                    switch (templateParameterInfo.Type)
                    {
                        case TemplateType.CARDINALITY:
                            if (!isMultipleCardinalityNameValues)
                            {
                                // The name comparison is case-sensitive under the invariant
                                // culture.
                                if (string.Compare(templateParameterInfo.Name, xmlCard, false, CultureInfo.InvariantCulture) == 0)
                                {
                                    this.TryGetSingleCard(out var value1);

                                    // A value of -1 means no single cardinality was found for this
                                    // part.
                                    if (value1 == -1)
                                    {
                                        // For the instruction named CONCAT, an unresolved
                                        // cardinality adds nothing to the lists.
                                        if (this.GenericInterface.Name != "CONCAT")
                                        {
                                            if (this.GenericInterface.Name == "TRCV")
                                            {
                                                // The instruction named TRCV gets a cardinality of 0
                                                // here, both in the returned lists and stored in the
                                                // LREF attributes.
                                                value1 = 0;
                                                cardinalityName.Add(templateParameterInfo.Name);
                                                cardinalityValue.Add(value1);
                                                this.LREFAttributes.Add(
                                                    TemplateType.CARDINALITY,
                                                    templateParameterInfo.Name,
                                                    value1.ToString());
                                            }

                                            // Otherwise a stored value from the attributes is
                                            // used, unless the name was already added just above.
                                            if (!cardinalityName.Contains(templateParameterInfo.Name) && cardinalityNameValue.ContainsKey(templateParameterInfo.Name))
                                            {
                                                cardinalityName.Add(templateParameterInfo.Name);
                                                cardinalityValue.Add(cardinalityNameValue[templateParameterInfo.Name]);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        cardinalityName.Add(templateParameterInfo.Name);
                                        cardinalityValue.Add(value1);
                                    }
                                }
                                else
                                {
                                    // Cardinality templates other than the chosen one take the
                                    // library's default cardinality for the current compiler type.
                                    var templateCardinality = this.GenericInterface.LibraryElementServices.GetTemplateCardinality(templateParameterInfo.Name, typeOfCompiler);
                                    cardinalityName.Add(templateParameterInfo.Name);
                                    cardinalityValue.Add(templateCardinality);
                                }
                            }
                            else
                            {
                                // In multi-cardinality mode, templates without a stored value are
                                // left out.
                                if (cardinalityNameValue.TryGetValue(templateParameterInfo.Name, out var value))
                                {
                                    cardinalityName.Add(templateParameterInfo.Name);
                                    cardinalityValue.Add(value);
                                }
                            }

                            break;
                        case TemplateType.OPERATION:
                            // Operations and types are included only when a value is stored in the
                            // attributes, which keeps each name list aligned by index with its
                            // value list.
                            if (operationNameType.ContainsKey(templateParameterInfo.Name))
                            {
                                operationNameP.Add(templateParameterInfo.Name);
                                operationTypeP.Add(operationNameType[templateParameterInfo.Name]);
                            }

                            break;
                        case TemplateType.TYPE:
                            if (paramNameType.ContainsKey(templateParameterInfo.Name))
                            {
                                paramNameP.Add(templateParameterInfo.Name);
                                paramTypeP.Add(paramNameType[templateParameterInfo.Name]);
                            }

                            break;
                        // Any other template type clears every list and returns at once, so
                        // callers never get a partial result.
                        default:
                            paramNameP.Clear();
                            paramTypeP.Clear();
                            operationNameP.Clear();
                            operationTypeP.Clear();
                            cardinalityName.Clear();
                            cardinalityValue.Clear();
                            return;
                    }
                }
            }

            return;
        }

        /// <summary>
        /// Gets the template parameter dictionaries.
        /// </summary>
        /// <param name="typeOfCompiler">The type of compiler.</param>
        /// <param name="paramNameType">Type of the parameter name.</param>
        /// <param name="operationNameType">Type of the operation name.</param>
        /// <param name="cardinalityNameValue">The card name value.</param>
        public void GetTemplateParameterDictionaries(out string typeOfCompiler, out IDictionary<string, ISplSwType> paramNameType, out IDictionary<string, string> operationNameType, out IDictionary<string, int> cardinalityNameValue)
        {
            // The dictionaries come straight from the polymorphic attributes.
            this.LREFAttributes.GetTemplateParameterDictionaries(out typeOfCompiler, out paramNameType, out operationNameType, out cardinalityNameValue);
        }

        /// <summary>
        /// Gets the name of the template parameter card for FLG XML card.
        /// </summary>
        /// <param name="libraryParameterInfo">The library parameter information.</param>
        /// <returns>
        /// the name of the template parameter card for FLG XML file
        /// </returns>
        public string GetTemplateParameterCardNameForFLGXmlCard(ILibraryParameterInfo[] libraryParameterInfo)
        {
            // A null or empty parameter array has no cardinality name.
            if (libraryParameterInfo == null || libraryParameterInfo.Length == 0)
            {
                return null;
            }
            else
            {
                List<ILibraryParameterInfo> inputspins = new List<ILibraryParameterInfo>();
                List<ILibraryParameterInfo> inout = new List<ILibraryParameterInfo>();
                List<ILibraryParameterInfo> outputpins = new List<ILibraryParameterInfo>();
                List<ILibraryParameterInfo> localpins = new List<ILibraryParameterInfo>();

                for (int i = 0; i < libraryParameterInfo.Length; i++)
                {
                    // Only parameters that reference a cardinality are grouped; parameters in
                    // other sections are dropped.
                    if (!string.IsNullOrEmpty(libraryParameterInfo[i].TemplateReferenceCardinality))
                    {
                        switch (libraryParameterInfo[i].Section)
                        {
                            case Section.Input:
                                {
                                    inputspins.Add(libraryParameterInfo[i]);

                                    break;
                                }

                            case Section.InOut:
                                {
                                    inout.Add(libraryParameterInfo[i]);

                                    break;
                                }

                            case Section.Static:
                                {
                                    outputpins.Add(libraryParameterInfo[i]);

                                    break;
                                }

                            case Section.Output:
                                {
                                    localpins.Add(libraryParameterInfo[i]);

                                    break;
                                }
                        }
                    }
                }

                // The groups are joined in the order input, in/out, static, output. With an Output
                // parameter referencing c2 and an Input parameter referencing c1, c1 is returned.
                var newXMLOrderedList = new List<ILibraryParameterInfo>();
                newXMLOrderedList.AddRange(inputspins.ToArray());
                newXMLOrderedList.AddRange(inout.ToArray());
                newXMLOrderedList.AddRange(outputpins.ToArray());
                newXMLOrderedList.AddRange(localpins.ToArray());

                // Null is returned when no parameter references a cardinality.
                if (newXMLOrderedList.Count <= 0)
                {
                    return null;
                }
                else
                {
                    return newXMLOrderedList[0].TemplateReferenceCardinality;
                }
            }
        }

        /// <summary>
        /// Gets the library parameter info after expand.
        /// </summary>
        /// <returns>parameterInfo of the instruction.</returns>
        public ILibraryParameterInfo[] GetLibraryParameterInfosAfterExpand()
        {
            // Without an instruction the result is null, not an empty array.
            ILibraryParameterInfo[] libraryParameters = null;

            if (this.GenericInterface != null)
            {
                this.GetTemplateParameterLists(
                    out var paramNameP,
                    out var paramTypeP,
                    out var operationNameP,
                    out var operationTypeP,
                    out var cardinalityName,
                    out var cardinalityValue,
                    out var typeOfCompiler);
                // Only the type and cardinality lists are passed; the instruction expands its
                // parameter infos from them.
                libraryParameters = this.GenericInterface.GetLibraryParameterInfosAfterExpand(
                        paramNameP.ToArray(),
                        paramTypeP.ToArray(),
                         cardinalityName.ToArray(),
                        cardinalityValue.ToArray());
            }

            return libraryParameters;
        }

        /// <summary>
        /// Gets the type of code generation.
        /// </summary>
        /// <returns>
        /// the type of code generation
        /// </returns>
        public TypeOfCodeGeneration GetTypeOfCodeGeneration()
        {
            // The code-generation type comes from the polymorphic attributes and decides the kind
            // in SequenceOrCall.
            return this.LREFAttributes.GetTypeOfCodeGeneration();
        }

        /// <summary>
        /// Updates callers from instruction.
        /// </summary>
        public void UpdateImplementationDetailsOfIInstruction()
        {
            // update on instruction for callers template values
            IInstruction ins = this.GenericInterface;
            if (ins != null)
            {
                // The usage location is identified by the compile unit's ref id together with the
                // part UId.
                var compileUnitId = this.Net.Dependency.CompileUnit.RefID;

                IInstructionUsage iInstructionUsage = ins.GetInstructionUsageForLocation(compileUnitId, this.UId);
                // Because of the null-conditionals, a missing usage gives null template values and
                // a null selector, and both are still passed on below.
                List<TemplateValue> templateValues = iInstructionUsage?.TemplateValueHandler?.GetTemplateValues()?.ToList();
                var selectorString = iInstructionUsage?.PrivateCompilerSelector?.GetPrivateCompilerSelector();
                ins.SetTemplateValueCompilerSelectorAndImplementation(compileUnitId, this.UId, templateValues, selectorString, true, false);
            }
        }

        /// <summary>
        /// Expands the parameters to pins for all elements.
        /// e.g. a pin gets a single number connected -> it has to be expanded
        /// e.g. variant pins
        /// </summary>
        private void ExpandParametersToPinsInnerForCalls()
        {
            // When EN is explicitly true, family expansion runs first; for Call this uses the base
            // expansion, while for NotAllowed it adds nothing.
            if (this.EN != null && this.EN == true)
            {
                this.Expand();
            }

            this.GetTemplateParameterDictionaries(
                    out var typeOfCompiler,
                    out var paramNameType,
                    out var operationNameType,
                    out var cardinalityNameValue);
            // i is the running 1-based pin number across all parameters, and multi-pin parameters
            // advance it by their pin count.
            BasePin cand = null;
            IFLDPartConnection c = null;
            int i = 1;

            var pinDictionary = this.Connections;
            var lineOutPinID = this.GateFacade.GetLineOutPinID();
            IFLDPartConnection lineOutConOfPart = null;
            if (lineOutPinID != null)
            {
                pinDictionary.TryGetValue(lineOutPinID, out lineOutConOfPart);
            }

            // With EN true, an existing line-out connection is taken out now and added back after
            // all parameter pins.
            if (this.EN != null && this.EN == true)
            {
                if (lineOutConOfPart != null)
                {
                    pinDictionary.Remove(lineOutPinID);
                }
            }

            var instruction = this.GenericInterface;

            // this should exist because the polymorphic check was before
            // e.g. simple part
            for (int o = 0; o < instruction.LibraryParameterInfo.Length; ++o)
            {
                var parameter = instruction.LibraryParameterInfo[o];
                // Each parameter first gets an LREFPin with an empty name and the current number,
                // typed from the part's template values.
                cand = new LREFPin((IFLDPartConnectionInternalUId)new NumberedPinID(PinNames.Empty, i), parameter, instruction) { Family = this.Gate.Family }.SetType(this.PartAttributes);

                 // e.g. (first) for move block the input has a count of 1 o 8
                var moreThanOneParamPinNumber = false;
                int paramPinCount = 0;
                // Parameters without a cardinality reference always become single pins.
                if (!string.IsNullOrEmpty(parameter.TemplateReferenceCardinality))
                {
                    // the cardinality name of the LIBParameter is within the present
                    // names - set cardinality to this value
                    if (cardinalityNameValue.ContainsKey(parameter.TemplateReferenceCardinality))
                    {
                        // A reference whose name has no stored value keeps a count of 0 and is
                        // skipped below.
                        paramPinCount = cardinalityNameValue[parameter.TemplateReferenceCardinality];
                    }

                    if (paramPinCount == 0)
                    {
                        // Skipped parameters get no pin and do not advance the pin number.
                        continue;
                    }

                    if (paramPinCount > 1)
                    {
                        moreThanOneParamPinNumber = true;
                    }
                    else if (paramPinCount == 1)
                    {
                    }
                    else if (paramPinCount == 0)
                    {
                        continue;
                    }
                    else
                    {
                        // A negative stored cardinality aborts the expansion with a
                        // PolymorphicPartException.
                        throw new PolymorphicPartException("The template cardinality of this pin is negative.");
                    }
                }

                if (moreThanOneParamPinNumber)
                {
                    // With a stored count of 3 and i equal to 2, connections 2, 3 and 4 are
                    // created and i becomes 5.
                    this.ExpandZeroOrManyFromBase(c, cand, i, parameter.Name, paramPinCount);
                    i += paramPinCount;
                }
                else
                {
                    // GetOrCreateConnection reuses a connection with the same UId, for example one
                    // created by the family expansion.
                    c = this.PartBuilder.GetOrCreateConnection(cand.UId);
                    c.Set(this, cand);

                    if (this.EN != null && this.EN == true)
                    {
                        // When the single pin just created is the line-out pin, it is remembered
                        // and taken out so it ends up last.
                        if (lineOutPinID != null && lineOutPinID.Equals(cand.UId))
                        {
                            lineOutConOfPart = c;
                            pinDictionary.Remove(lineOutPinID);
                        }
                    }

                    i += 1;
                }
            }

            if (this.EN != null && this.EN == true)
            {
                if (lineOutConOfPart != null)
                {
                    // Push puts the line-out connection back after every parameter pin; this
                    // happens only when EN is true.
                    pinDictionary.Push(lineOutConOfPart);
                }
            }

            // The final pin dictionary is saved on the LREF gate.
            this.LGate.SavePinList(pinDictionary);
        }

        Siemens.Welrator.Lang.FLDiagram.DOLInternal.PLCMigration.VELVOTROMigrationReference VELVOTROMigrationInstructionPart.InstanceData
        {
            // The getter uses a direct cast, so a DataBlock of another reference type throws
            // InvalidCastException while null passes.
            get => (VELVOTROMigrationReference)this.DataBlock;
            set => this.DataBlock = (IFLDReference)value;
        }

        bool? VELVOTROMigrationInstructionPart.EN
        {
            // The migration view turns a null EN into false, but the setter stores the value as
            // given, including null.
            get => this.EN == true;
            set => this.EN = value;
        }

        bool? VELVOTROMigrationInstructionPart.ENO
        {
            // ENO follows the same rule: null reads as false, while the setter stores the value as
            // given.
            get => this.ENO == true;
            set => this.ENO = value;
        }

        /// <summary>
        /// Operand types are parsed by the net's operand type converter.
        /// </summary>
        ISplSwType VELVOTROMigrationInstructionPart.ParseOperandType(string typeAsString) => this.Net.Dependency.OperandTypeConverter.GetOperandSoftwareType(typeAsString);

        void VELVOTROMigrationInstructionPart.Expand()
        {
            // Migration expansion is allowed only on a part with no connections yet.
            if (this.AccessHelper.ConnectionsCount != 0)
            {
                throw new InvalidOperationException("Part is already expanded.");
            }

            // SequenceOrCall has to run first, because ExpandParametersToPins branches on Kind and
            // uses the LREF gate that it sets.
            this.SequenceOrCall();
            this.ExpandParametersToPins();
        }

        CrossRefLocation VELVOTROMigrationInstructionPart.GetExpectedXRefLocation()
        {
            FLDXRefLocationCreator xrefCreator = new FLDXRefLocationCreator(this.Net.Dependency.CompileUnit.RefID, this.Net, this.Net.Dependency.CompileUnit);
            // When the creator finds no location, a minimal location with only the part UId and
            // the compile unit's ref id is returned.
            return xrefCreator.TryGetNewLocation((IFLDInstructionPart)this) ?? new CrossRefLocation() { UId = this.UId, NetId = this.Net.Dependency.CompileUnit.RefID };
        }

        IInstruction IFLDNetUpdateInstructionPart.Instruction
        {
            // The net-update view of the instruction is the part's generic interface.
            get => this.GenericInterface;
            set => this.GenericInterface = value;
        }

        void IFLDNetUpdateInstructionPart.DoUpdateConnectionsForConsistencyReason()
        {
            // The consistency update of the connections is handed to the update helper, which
            // receives the whole part.
            UpdateElementHelper.DoUpdateConnectionsForConsistencyReason(this);
        }

        string IFLDNetUpdateInstructionPart.GetCompilerTypeOrDefault()
        {
            // Unlike the public GetCompilerTypeOrDefault, this has no null-conditional and
            // requires PartAttributes to be set.
            return PartAttributes.GetCompilerTypeOrDefault();
        }

        void IFLDNetUpdateInstructionPart.SavePinList()
        {
            // The part's current connections are saved as the gate's pin list.
            LGate.SavePinList(Connections);
        }

        /// <summary>
        /// The net-update view gets the whole PartAttributes object, not the polymorphic
        /// LREFAttributes view.
        /// </summary>
        IFLDPartAttributes IFLDNetUpdateInstructionPart.LREFAttributes => PartAttributes;

        IFLDLREFGate IFLDNetUpdateInstructionPart.LGate => LGate;

        /// <inheritdoc />
        public override string PartName
        {
            get
            {
                // The instruction's display text is preferred when one exists; otherwise the base
                // part name is used.
                if (this.PartAttributes?.GenericInterface != null)
                    return PartAttributes.GenericInterface.Display();
                return base.PartName;
            }
        }
    }
}
