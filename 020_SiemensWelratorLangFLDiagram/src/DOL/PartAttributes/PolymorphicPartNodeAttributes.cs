/*
 * Keeps the attributes of a polymorphic part node: EN/ENO flags, kind, compiler type, reference id
 * and template values grouped by TemplateType. GenericInterface must be set first, because the
 * source and destination types and the data type conditions all read that instruction. Setting it
 * also fills RefId while that is still zero and reloads the cached data type conditions.
 * GetOutPinID picks the output pin from the instruction's library parameters.
 * CreatePersistentPolymorphicPartAttribute copies the settings into a new
 * PolymorphicPartAttributes and passes the template values to a move algorithm.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.PartAttributes
{
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.FLDiagram.DOL;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.MoveTempValuesFromPartToIInstruction.Algorithm;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Implementation;
    using Siemens.Welrator.Lang.Toolbox;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
    using Siemens.Welrator.Lang.CrossReference.DOLExternal;
    using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
    using System;
    using System.Collections.Generic;
    using CompilerSettings = Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;

    internal class PolymorphicPartNodeAttributes : GenericTemplatedPartAttributes, IFLDPolymorphicPartAttributes
    {
        /// <summary>
        /// Zero means not yet set; the GenericInterface setter copies the instruction's RefId only
        /// while this is zero.
        /// </summary>
        private int m_refid;
        private int m_GenericInterfaceUId;
        /// <summary>
        /// Null means the flag was never set; GetOutPinID treats a null ENO differently from an
        /// explicit false.
        /// </summary>
        private bool? m_EN = null;
        private bool? m_ENO = null;
        /// <summary>
        /// This object only holds BlockIF, which this class forwards to it.
        /// </summary>
        private CallPartAttributes m_CallPartAttributes;
        /// <summary>
        /// Data type conditions keyed by TY template name, loaded by InitDataTypeConditions.
        /// </summary>
        private IDictionary<string, IList<DataTypeConditions>> m_DataTypeConditions;
        private IInstruction m_GenericInterface;
        private bool m_IsSequence = false;
        private string m_sCompilerType = "";
        private LREFState m_kind;
        private CrossRefLocation? m_GenericInterfaceTempXRefLocation;

        internal PolymorphicPartNodeAttributes(IFLDNet net, IFLDGate gate, int genericInterfaceUId)
            : base(net, gate)
        {
            this.m_CallPartAttributes = new CallPartAttributes(net);
            this.m_GenericInterfaceUId = genericInterfaceUId;
        }

        void IFLDPolymorphicPartAttributes.SetGate(IFLDGate gate)
        {
            this.SetGate(gate);
        }


        #region IFLDPolymorphicPartAttributes Members


        /// <summary>
        /// Set only by the constructor and used as the uId in the data type condition lookup.
        /// </summary>
        public int GenericInterfaceUId
        {
            get
            {
                return this.m_GenericInterfaceUId;
            }
        }

        public override IBlockInterfaceInfo BlockIF
        {
            get
            {
                return m_CallPartAttributes.BlockIF;
            }
            set
            {
                m_CallPartAttributes.BlockIF = value;
            }
        }


        public int RefId
        {
            get
            {
                return this.m_refid;
            }
            set
            {
                m_refid = value;
            }
        }


        public override bool? EN
        {
            get
            {
                return this.m_EN;
            }
            set
            {
                this.m_EN = value;
            }
        }

        public override bool? ENO
        {
            get
            {
                return this.m_ENO;
            }
            set
            {
                this.m_ENO = value;
            }
        }

        /// <summary>
        /// The source type lives in template position C6 of the instruction's template parameters
        /// and the destination type in C7. Both getters and setters dereference GenericInterface,
        /// so it must be set before either is used.
        /// </summary>
        public override TypeClass SrcType
        {
            get
            {
                TemplateParameter[] templateParameters = this.Instruction.TemplateParameterInfo;
                return GetTypeFromTemplateInfo(TemplatePos.C6, templateParameters);
            }
            set
            {
                TemplateParameter[] templateParameters = this.Instruction.TemplateParameterInfo;
                SetTypeForTemplatePos(TemplatePos.C6, templateParameters, value);
            }
        }

        public override TypeClass DestType
        {
            get
            {
                TemplateParameter[] templateParameters = this.Instruction.TemplateParameterInfo;
                return GetTypeFromTemplateInfo(TemplatePos.C7, templateParameters);
            }
            set
            {
                TemplateParameter[] templateParameters = this.Instruction.TemplateParameterInfo;
                SetTypeForTemplatePos(TemplatePos.C7, templateParameters, value);
            }
        }

        public override LREFState Kind
        {
            get
            {
                return this.m_kind;
            }
            set
            {
                this.m_kind = value;
            }
        }

        public override IInstruction GenericInterface
        {
            get
            {
                return this.m_GenericInterface;
            }
            set
            {
                this.m_GenericInterface = value;
                // An existing non-zero RefId is kept, so a later instruction does not overwrite
                // it.
                if (this.RefId == 0 && value != null)
                {
                    this.RefId = value.RefId;
                }
                // Every assignment reloads the data type conditions, using the compile unit's
                // RefID as the net id and GenericInterfaceUId as the uId.
                this.InitDataTypeConditions(value, this.Net.Dependency.CompileUnit.RefID, this.GenericInterfaceUId);
            }
        }

        private IInstruction Instruction
        {
            get
            {
                return this.m_GenericInterface;
            }
        }

        public override CrossRefLocation? GenericInterfaceTempXRefLocation
        {
            get
            {
                return this.m_GenericInterfaceTempXRefLocation;
            }
            set
            {
                this.m_GenericInterfaceTempXRefLocation = value;
            }
        }

        public bool IsSequence
        {
            get
            {
                return m_IsSequence;
            }
            set
            {
                m_IsSequence = value;
            }
        }

        public bool HasCard
        {
            get
            {
                return this.NumberOfCardinalities > 0;
            }
        }

        public override string CompilerType
        {
            get
            {
                return this.m_sCompilerType;
            }
            set
            {
                this.m_sCompilerType = value;
            }
        }

        /// <summary>
        /// Removes the TY entries, the ones AddType and HasType work on; other template kinds stay.
        /// </summary>
        public void ClearTypes()
        {
            Clear(TemplateType.TY);
        }

        internal int[] GetCardinalityArray()
        {
            // The array holds one entry per CardinalityTemplateDict key, in that dictionary's
            // enumeration order.
            int[] cards = new int[CardinalityTemplateDict.Count];
            int i = 0;
            foreach (var entry in CardinalityTemplateDict)
            {
                cards[i] = GetCardinality(entry.Key);
                i++;
            }
            return cards;
        }

        public bool HasType(string Name)
        {
            var map = TemplateKindNameValue;
            // Returns false when the map or its TY group is missing, instead of throwing.
            return map != null && map.ContainsKey(TemplateType.TY) && map[TemplateType.TY].ContainsKey(Name);
        }

        public override void AddType(string Name, ISplSwType ost)
        {
            // Only the type's Name is stored as the template value.
            Add(TemplateType.TY, Name, ost.Name);
        }

        public void RemoveType(string Name)
        {
            Remove(TemplateType.TY, Name);
        }

        public override void Add(TemplateType type, string templateName, string templateValue)
        {
            // The given name is matched case-insensitively against the instruction's parameters of
            // the same kind and replaced by the instruction's spelling; for example, "in" becomes
            // "IN" if the instruction declares IN. Without an instruction, the name is kept as
            // given.
            if (this.Instruction != null)
            {
                foreach (var tpl in this.Instruction.TemplateParameterInfo)
                {
                    if (tpl.Type == type && tpl.Name.Equals(templateName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        templateName = tpl.Name;
                    }
                }
            }
            IDictionary<TemplateType, IDictionary<string, string>> map = this.TemplateKindNameValue;
            if (!map.ContainsKey(type))
            {
                map.Add(type, new Dictionary<string, string>(1));
            }
            // Dictionary.Add throws an ArgumentException if the name is already stored for this
            // kind.
            map[type].Add(templateName, templateValue);
        }

        private void InitDataTypeConditions(IInstruction instruction, int netId, int uId)
        {
            // The dictionary is created once and cleared on each later load, so only the
            // conditions of the current instruction are kept.
            if (this.m_DataTypeConditions == null)
            {
                m_DataTypeConditions = new Dictionary<string, IList<DataTypeConditions>>();
            }
            else
            {
                m_DataTypeConditions.Clear();
            }
            // Only TY parameters get conditions, and the cast to IInstructionInternal throws an
            // InvalidCastException for an instruction that does not implement it.
            foreach (var tpl in instruction.TemplateParameterInfo)
            {
                if (tpl.Type == TemplateType.TY)
                {
                    m_DataTypeConditions.Add(tpl.Name, ((Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IInstructionInternal)instruction).GetDataTypeConditions(netId, uId, tpl.Name));
                }
            }
        }
        public override IList<DataTypeConditions> GetDataTypeConditions(string templateName)
        {
            // Returns a new empty list when nothing has been loaded or the template name is
            // unknown.
            if (this.m_DataTypeConditions != null && m_DataTypeConditions.ContainsKey(templateName))
            {
                return this.m_DataTypeConditions[templateName];
            }
            else
            {
                return new List<DataTypeConditions>();
            }
        }

        public override IFLDPartConnectionInternalUId GetOutPinID(CompilerSettings.TargetType targetType, IFLDGate gate)
        {
            IInstruction inst = this.Instruction;
            IFLDPartConnectionInternalUId ret = null;

            // ENO is chosen when the instruction supports EN/ENO or ENO is explicitly true, unless
            // ENO is explicitly false. EnEno with a null ENO gives the ENO pin, EnEno with ENO
            // false falls through to the output search, and no EnEno with ENO true gives the ENO
            // pin.
            var eno = this.ENO;
            if (inst.LibraryElementServices.EnEno || (eno.HasValue && eno.Value))
            {
                if (!eno.HasValue || eno.Value)
                {
                    return PinID.Get(PinNames.ENO);
                }
            }

            // For MC7Plus the gate's line output pin is used, falling back to the plain OUT pin
            // when the gate returns none.
            if (targetType == CompilerSettings.TargetType.MC7Plus)
            {
                ret = gate.GetLineOutPin(targetType, this)?.UId ?? PinID.Get(PinNames.OUT);
            }
            else
            {
                var cardinalityList = new Dictionary<string, int>(1);
                // The cardinality map holds values for VT templates. On classic PLCs every VT
                // template gets the library's template cardinality. Otherwise only the first VT
                // template is filled from TryGetSingleCard, and a failure there throws
                // PolymorphicPartException.
                if (this.Net.Dependency.Parent.PLC.IsClassicPLC)
                {
                    foreach (var tpl in inst.TemplateParameterInfo)
                    {
                        if (tpl.Type == TemplateType.VT)
                        {
                            var first = inst.LibraryElementServices.GetTemplateCardinality(tpl.Name, "Siemens.Welrator.IECPL");
                            cardinalityList.Add(tpl.Name, first);
                        }
                    }
                }
                else
                {
                    foreach (var tpl in inst.TemplateParameterInfo)
                    {
                        if (tpl.Type == TemplateType.VT)
                        {
                            var card = 0;
                            if (this.TryGetSingleCard(out card))//we can only calc the first one be the entry out the eq
                            {
                                cardinalityList.Add(tpl.Name, card);
                                break;
                            }
                            else
                            {
                                throw new PolymorphicPartException("TryGetSingleCard() failed for " + inst.Name);
                            }
                        }
                    }

                }

                // Parameters whose cardinality template maps to zero or less are left out;
                // parameters with no cardinality reference, or with one that is missing from the
                // map, are kept.
                var pins = new List<ILibraryParameterInfo>();

                for (int x = 0; x < inst.LibraryParameterInfo.Length; x++)
                {
                    var pin = inst.LibraryParameterInfo[x];
                    if (!string.IsNullOrEmpty(pin.TemplateReferenceCardinality) && cardinalityList.ContainsKey(pin.TemplateReferenceCardinality))
                    {
                        if (cardinalityList[pin.TemplateReferenceCardinality] > 0)
                        {
                            pins.Add(pin);
                        }
                    }
                    else
                    {
                        pins.Add(pin);
                    }
                }


                // The result is numbered by position in the filtered list, inputs included: if the
                // first connectable primitive output is the third kept parameter, the pin is OUT
                // with number 3. With no such output, ret stays null.
                for (int i = 0; i < pins.Count; i++)
                {
                    var libparam = pins[i];
                    if (libparam.IsConnectable && libparam.Section == Section.Output && libparam.Type.TypeClass == TypeClass.PrimitiveType)
                    {
                        ret = new NumberedPinID(PinNames.OUT, i + 1);
                        break;
                    }
                }
            }

            return ret;
        }

        public TypeOfCodeGeneration GetTypeOfCodeGeneration()
        {
            // Only Sequence and Call map to a generation type; every other kind yields None.
            TypeOfCodeGeneration ret = TypeOfCodeGeneration.None;
            LREFState kind = Kind;
            switch (kind)
            {
                case LREFState.Sequence:
                    ret = TypeOfCodeGeneration.Sequence;
                    break;
                case LREFState.Call:
                    ret = TypeOfCodeGeneration.Call;
                    break;
                default:
                    break;
            }
            return ret;
        }

        public void GetTemplateParameterDictionaries(out string typeOfCompiler, out IDictionary<string, ISplSwType> paramNameType, out IDictionary<string, string> operationNameType, out IDictionary<string, int> cardinalityNameValue)
        {
            // TY values are converted to software types through the net's operand type converter,
            // and OP values are returned as stored. VT values are parsed as integers, with -1 for
            // text that is not a number; for example, "4" gives 4 and "n" gives -1.
            typeOfCompiler = this.GetCompilerTypeOrDefault();
            paramNameType = new Dictionary<string, ISplSwType>();
            foreach (var entry in this.GetTemplateDict(TemplateType.TY))
            {
                paramNameType.Add(entry.Key, this.Net.Dependency.OperandTypeConverter.GetOperandSoftwareType(entry.Value));
            }
            operationNameType = this.GetTemplateDict(TemplateType.OP);
            cardinalityNameValue = new Dictionary<string, int>();
            foreach (var entry in this.GetTemplateDict(TemplateType.VT))
            {
                int card;
                if (!int.TryParse(entry.Value, out card))
                {
                    cardinalityNameValue.Add(entry.Key, -1);
                }
                else
                {
                    cardinalityNameValue.Add(entry.Key, card);
                }
            }
        }

        internal IFLDPartAttributes CreatePersistentPolymorphicPartAttribute(IFLDPart part)
        {
            IFLDPartAttributes newPart = new PolymorphicPartAttributes(part.Net, part.Gate, part.UId);
            // GenericInterface comes from the given part's attributes, while the other settings
            // come from this object.
            newPart.GenericInterface = part.PartAttributes.GenericInterface;
            newPart.BlockIF = this.BlockIF;
            newPart.Kind = this.Kind;
            newPart.EN = this.EN;
            newPart.ENO = this.ENO;
            newPart.DisableENO = this.DisableENO;

            //collect all template values of this part
            var typeDict = new List<TemplateValue>();
            // All template values of every kind are flattened into TemplateValue entries. They are
            // not set on newPart here; instead they are handed to the move algorithm together with
            // the instruction's RefId, the part UId and the compiler type.
            foreach (KeyValuePair<TemplateType, IDictionary<string, string>> entry in this.TemplateKindNameValue)
            {
                foreach (var valueEntry in entry.Value)
                {
                    TemplateValue tmpValue = new TemplateValue(entry.Key, valueEntry.Key, valueEntry.Value);
                    typeDict.Add(tmpValue);
                }
            }

            //move bound-parameters to the part
            new NetMoveTempValuesFromPartToIInstrAlgo(
                this.Net.Dependency.IdentManager,
                new ErrorFeedback(this.Net.Dependency.CompileUnit.Parent),
                this.Net.Dependency.CompileUnit)
                .Move(typeDict, this.Instruction.RefId, part.UId, CompilerType);
            return newPart;
        }
        #endregion
    }
}
