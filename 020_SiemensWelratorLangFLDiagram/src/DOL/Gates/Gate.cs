using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.FLDiagram.DOL.Gates.NodeGates.DocuExceptions;
using System;
using System.Linq;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.PartAttributes;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDTemplate;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.CTableExport;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.Pins;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldPartsVector;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy;
using Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using IdentState = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates
{
    /// <summary>
    /// The base class for all FLD gates.
    /// new gates should be derived from this class.
    /// </summary>
    internal class Gate : IPartsSelectorProvider, IFLDGate
    {

        #region Members

        /// <summary>
        /// The family of the gate.
        /// </summary>
        private readonly IFLDFamily m_Family;

        /// <summary>
        /// The operator attribute.
        /// </summary>
        private PlusCommands[] m_Commands;

        /// <summary>
        /// The parameters only used by the gate.
        /// </summary>
        private IList<IFLDPartConnectionInternalUId> m_GateOnlyParameters;

        /// <summary>
        /// A list with parameter to pin mappings which are not identified with a normal mapping.
        /// </summary>
        private IList<IFLDMappedParameter> m_MappedParameters = null;

        /// <summary>
        /// the FLDInternalGate
        /// </summary>
        private IFLDInternalGate m_FLDInternalGate = null;

        /// <summary>
        /// The pins.
        /// </summary>
        private HardcodedLinePin m_HardcodedLinePin;

        /// <summary>
        /// Pin which - in some cases -  contains the result of a plus statement. In most cases SL-OUT.
        /// </summary>
        private IFLDPartConnectionInternalUId m_PlusCompileOutPin;

        /// <summary>
        /// Pin which - in some cases - contains the result of a plus statement. In most cases SL-IN.
        /// </summary>
        private IFLDPartConnectionInternalUId m_PlusCompilePin;

        /// <summary>
        /// The type of the gate.
        /// </summary>
        private readonly GateTypeInternal m_GateType = GateTypeInternal.Undef;

        /// <summary>
        /// The wire selector strategy.
        /// </summary>
        private IWireSelectorStrategy m_WireSelectorStrategy = new WireSelectorFirstWire();

        /// <summary>
        /// The part selector strategy.
        /// </summary>
        private IPartSelectorStrategy m_PartSelectorStrategy = new PartSelectorPartButNoNegatedPart();

        /// <summary>
        /// The reference selector strategy.
        /// </summary>
        private IReferenceSelectorStrategy m_ReferenceSelectorStrategy = new ReferenceSelectorTreeRefFirst();

        #endregion

        #region Properties



        /// <summary>
        /// Gets the family.
        /// </summary>
        /// <value>The family.</value>
        public IFLDFamily Family
        {
            get { return m_Family; }
        }

        /// <summary>
        /// Gets the type.
        /// </summary>
        /// <value>The type.</value>
        public virtual GateTypeInternal Type
        {
            get { return m_GateType; }
        }

        /// <summary>
        /// Gets the name.
        /// This makes no sense for base gate. 
        /// derived gates should override
        /// </summary>
        /// <value>The name.</value>
        public virtual string Name
        {
            get
            {
                // The name comes from the gate library by type, so an undefined type returns
                // whatever the library gives for Undef.
                return GateLib.Instance.GetXmlString(m_GateType);
            }
        }

        /// <summary>
        /// Gets Name of SrcType.
        /// </summary>
        /// <value>Name of SrcType.</value>
        public virtual string SrcTypeName
        {
            get
            {
                return "SrcType";
            }
        }


        /// <summary>
        /// Finds the operand pin of the gate.
        /// </summary>
        public IFLDPinInstance GetOperandPin(TargetType targetType)
        {
            IFLDDictionary<IFLDPartConnectionInternalUId, IFLDPinInstance> pins = m_Family.GetPins(targetType);
            if (pins == null) return null;
            for (int i = 0; i < pins.Count; i++)
            {
                IFLDPinInstance p = pins.Values[i];
                if (p.Dir == PinDirection.U)
                {
                    // Only the first U-direction pin is considered. If it has zero cardinality the
                    // gate has no operand pin, even when a later U pin exists.
                    if (p.Card == Cardinality.Zero) return null;
                    return pins.Values[i];
                }
            }
            return null;
        }



        /// <summary>
        /// Gets the operator attribute.
        /// </summary>
        /// <value>The operator attribute.</value>
        public virtual PlusCommands[] Commands
        {
            set 
            { 
                m_Commands = value; 
            }
            get 
            { 
                return m_Commands; 
            }
        }


        /// <summary>
        /// Useful debugginng information
        /// </summary>
        public virtual IList<IFLDPartConnectionInternalUId> GateOnlyParameters
        {
            get
            {
                return m_GateOnlyParameters;
            }
            set
            {
                m_GateOnlyParameters = value;
            }
        }

        /// <summary>
        /// Some gate have a parameter mapping which is not recognized through the plus mechanism.
        /// Examples are the relative counter-based math gates like CUP_LRI, CUP_CUP. In these cases the plus
        /// mapping is only left in the S7 pin and the mapping in the library must be defined manually.
        /// </summary>
        public IList<IFLDMappedParameter> MappedParameters
        {
            [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "ToDo: This issue should be solved in the long term.")]
            get
            {
                return m_MappedParameters;
            }
            set
            {
                m_MappedParameters = value;
            }
        }

        /// <summary>
        /// FL_Diagram element generateted from the XML library, as all historical information.
        /// Because some flag information are internal and no external.
        /// </summary>
        public IFLDInternalGate FLDInternalGate
        {
            get
            {
                return m_FLDInternalGate;
            }
            set
            {
                m_FLDInternalGate = value;
            }
        }


        /// <summary>
        /// Easy access for the Hardcoded Line.
        /// </summary>
        public HardcodedLinePin HardcodedLinePin
        {
            get
            {
                return m_HardcodedLinePin;
            }
            set
            {
                m_HardcodedLinePin = value;
            }
        }

        /// <summary>
        /// This might be only a temporary solution until all targed are always generating plus-es. PInName in case of OK/NOK pin.
        /// </summary>
        public IFLDPartConnectionInternalUId PlusCompileOutPinUId
        {
            get
            {
                return m_PlusCompileOutPin;
            }
            set
            {
                m_PlusCompileOutPin = value;
            }
        }

        /// <summary>
        /// This might be only a temporary solution until all targed are always generating plus-es. PInName in case of OK/NOK pin
        /// </summary>
        public IFLDPartConnectionInternalUId PlusCompilePinUId
        {
            get
            {
                return m_PlusCompilePin;
            }
            set
            {
                m_PlusCompilePin = value;
            }
        }


        /// <summary>
        /// Gets or sets the wire selector.
        /// </summary>
        /// <value>The wire selector.</value>
        public IWireSelectorStrategy WireSelector
        {
            get
            {
                return m_WireSelectorStrategy;
            }
            set
            {
                m_WireSelectorStrategy = value;
            }
        }

        /// <summary>
        /// Gets or sets the part selector.
        /// </summary>
        /// <value>The part selector.</value>
        public IPartSelectorStrategy PartSelector
        {
            get
            {
                return m_PartSelectorStrategy;
            }
            set
            {
                m_PartSelectorStrategy = value;
            }
        }

        /// <summary>
        /// Gets or sets the reference selector.
        /// </summary>
        /// <value>The reference selector.</value>
        public IReferenceSelectorStrategy ReferenceSelector
        {
            get
            {
                return m_ReferenceSelectorStrategy;
            }
            set
            {
                m_ReferenceSelectorStrategy = value;
            }
        }

        /// <summary>
        /// Gets or sets the wire selector.
        /// </summary>
        /// <value>The wire selector.</value>
        IWireSelectorStrategy IPartsSelectorProvider.WireSelector
        {
            get
            {
                return WireSelector;
            }
            set
            {
                WireSelector = value;
            }
        }

        /// <summary>
        /// Gets or sets the part selector.
        /// </summary>
        /// <value>The part selector.</value>
        IPartSelectorStrategy IPartsSelectorProvider.PartSelector
        {
            get
            {
                return PartSelector;
            }
            set
            {
                PartSelector = value;
            }
        }

        /// <summary>
        /// Gets or sets the reference selector.
        /// </summary>
        /// <value>The reference selector.</value>
        IReferenceSelectorStrategy IPartsSelectorProvider.ReferenceSelector
        {
            get
            {
                return ReferenceSelector;
            }
            set
            {
                ReferenceSelector = value;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new gate
        /// </summary>
        public Gate(IFLDFamily family, GateTypeInternal type)
        {
            m_Family = family;
            m_GateType = type;
            // The command array always has three slots, which start as the enum default until a
            // subclass or the library fills them.
            m_Commands = new PlusCommands[3];
        }
        #endregion

        #region Methods

        /// <summary>
        /// Determines whether the specified template name linked to the template type 
        /// of the gate is used by no other gate and can be used by the given template type.
        /// </summary>
        /// <param name="type">The type of the template.</param>
        /// <param name="templateName">Name of the template.</param>
        /// <returns>
        ///   <c>true</c> if the template name can be used as specified; otherwise, <c>false</c>.
        /// </returns>
        public virtual bool SupportsTemplateName(IdentManager.DOLExternal.Ident.TemplateType type, string templateName)
        {
            return Family.HasTemplate(type, templateName);
        }

        /// <summary>
        /// Determines whether this instance is a valid for plus targets].
        /// </summary>
        /// <returns>
        /// <c>true</c> if [is valid for plus targets]; otherwise, <c>false</c>.
        /// </returns>
        public bool ValidForPlusTargets()
        {
            // A reference gate with an inner gate is always valid for plus targets, no matter what
            // its own flags say. Without library data the answer is false.
            if (this is IFLDLREFGate && ((IFLDLREFGate)this).InnerGate != null)
                return true;
            if (m_FLDInternalGate == null) return false;

            return (m_FLDInternalGate.Flags & FLDInternalGateFlag.ValidForPlusTargets) == FLDInternalGateFlag.ValidForPlusTargets;
        }

        /// <summary>
        /// Determines whether this instance is valid for classic plus targets.
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance [is valid for classic plus targets]; otherwise, <c>false</c>.
        /// </returns>
        public bool ValidForClassicTargets()
        {
            // This uses the same rule as the plus check, but tests the classic-target flag.
            if (this is IFLDLREFGate && ((IFLDLREFGate)this).InnerGate != null)
                return true;
            if (m_FLDInternalGate == null) return false;

            return (m_FLDInternalGate.Flags & FLDInternalGateFlag.ValidForClassicTargets) == FLDInternalGateFlag.ValidForClassicTargets;

        }

        /// <summary>
        /// Determines whether [is valid for instruction compiling]. Only boxes are able to be compiled by the instruction compiler currently
        /// </summary>
        /// <returns>
        /// <c>true</c> if [is valid for instruction compiler]; otherwise, <c>false</c>.
        /// </returns>
        public bool UseInstructionCompiler()
        {
            // Flag queries on a reference gate delegate to its inner gate, so the wrapper's own
            // library flags are ignored while an inner gate is set.
            if (this is IFLDLREFGate && ((IFLDLREFGate)this).InnerGate != null)
                return ((IFLDLREFGate)this).InnerGate.UseInstructionCompiler();
            if (m_FLDInternalGate == null) return false;

            return (m_FLDInternalGate.Flags & FLDInternalGateFlag.UseInstructionCompiler) == FLDInternalGateFlag.UseInstructionCompiler;
        }

        /// <summary>
        /// Indicates whether dependency analysis and compiling needs to generate ENO always also for failable implicit converters (UASI).
        /// </summary>
        /// <returns><c>true</c> if failable conversion should generate ENO, otherwise, <c>false</c>.</returns>
        public bool AlwaysGenerateEnoForCanFailImplicitConverts()
        {
            if (this is IFLDLREFGate && ((IFLDLREFGate)this).InnerGate != null)
                return ((IFLDLREFGate)this).InnerGate.AlwaysGenerateEnoForCanFailImplicitConverts();

            if (m_FLDInternalGate == null)
                return false;

            return (m_FLDInternalGate.Flags & FLDInternalGateFlag.AlwaysGenerateEnoForCanFailImplicitConverts) == FLDInternalGateFlag.AlwaysGenerateEnoForCanFailImplicitConverts;
        }

        /// <summary>
        /// Some gates need to modify the generated list of plus statements after 
        /// processing by the instruction compiler.
        /// This is mainly because in XML/logical gate descriptions we cannot express
        /// see also Story 22064
        /// <param name="pslist"></param>
        /// <param name="part">the FLDiagram Part</param>
        /// </summary>
        public virtual void PostProcessInstructionCompilerStatementList(ref IList<IPlusStatement> pslist, IFLDPart part)
        {

        }


        /// <summary>
        /// Determines whether this instance is a math gate].
        /// </summary>
        /// <returns>
        ///   [true] if this instance is a math gate]; otherwise, [false].
        /// </returns>
        public bool IsMath()
        {
            if (this is IFLDLREFGate && ((IFLDLREFGate)this).InnerGate != null)
                return ((IFLDLREFGate)this).InnerGate.IsMath();
            if (m_FLDInternalGate == null) return false;

            return (m_FLDInternalGate.Flags & FLDInternalGateFlag.IsMath) == FLDInternalGateFlag.IsMath;
        }

        /// <summary>
        /// Determines whether [is floating comment supported].
        /// </summary>
        /// <returns></returns>
        public virtual bool IsFloatingCommentSupported()
        {
            // Unlike the other flag queries, this method has no null check and no inner-gate
            // delegation, so it throws when no internal gate is assigned.
            return (m_FLDInternalGate.Flags & FLDInternalGateFlag.SupportsFloatingComment) == FLDInternalGateFlag.SupportsFloatingComment;
        }

        /// <summary>
        /// Determines whether the gate is an internal gate
        /// </summary>
        /// <returns>
        ///   [true] if this instance is an internal gate
        /// </returns>
        public virtual bool IsInternalGate()
        {
            // This has no null guard for m_FLDInternalGate, the same as the floating comment
            // check.
            return (m_FLDInternalGate.Flags & FLDInternalGateFlag.InternalGateOnly) == FLDInternalGateFlag.InternalGateOnly;
        }

        /// <summary>
        /// Determines whether auto mode is supported
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance supports auto mode.
        /// </returns>
        public bool IsAutoModeSupported(FLDTarget fldTarget, Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage language)
        {
            return m_FLDInternalGate != null && m_FLDInternalGate.IsAutoModeSupported(fldTarget, language);
        }

        /// <summary>
        /// Determines whether enable deactivation is supported
        /// </summary>
        /// <returns>
        ///   true if this instance has enable deactivation support.
        /// </returns>
        public bool IsEnoDeactivationSupported(FLDTarget fldTarget, Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage language)
        {
            return m_FLDInternalGate != null && m_FLDInternalGate.IsEnoDeactivationSupported(fldTarget, language);
        }

        /// <summary>
        /// Get the FLDTarget from a specified target
        /// </summary>
        /// <returns>
        ///   <c>true</c> if succeeded
        /// </returns>
        public bool TryGetFLDTarget(VELVOTROInfo target, out FLDTarget fldTarget)
        {
            if (m_FLDInternalGate == null)
            {
                fldTarget = FLDTarget.Unknown;
                return false;
            }

            // Without library data the target is Unknown and the lookup fails.
            return m_FLDInternalGate.TryGetFLDTarget(target, out fldTarget);
        }

        /// <summary>
        /// Determines whether this instance can be used as contact].
        /// </summary>
        /// <returns>
        ///   [true] if this instance can be used as contact]; otherwise, [false].
        /// </returns>
        public bool CanUseAsContact()
        {
            if (this is IFLDLREFGate && ((IFLDLREFGate)this).InnerGate != null)
                return ((IFLDLREFGate)this).InnerGate.CanUseAsContact();
            if (m_FLDInternalGate == null) return false;

            return (m_FLDInternalGate.Flags & FLDInternalGateFlag.CanUseAsContact) == FLDInternalGateFlag.CanUseAsContact;
        }

        /// <summary>
        /// Determines whether [has negated output] [the specified part].
        /// </summary>
        /// <param name="part">The part.</param>
        /// <returns>
        ///   <c>true</c> if [has negated output] [the specified part]; otherwise, <c>false</c>.
        /// </returns>
        public virtual bool CanHaveNegatedOutput(IFLDPart part)
        {
            return false;
        }

        /// <summary>
        /// Determines whether this instance is coil type].
        /// </summary>
        /// <returns>
        /// [true] if this instance is coil type]; otherwise, [false].
        /// </returns>
        public bool IsCoilType()
        {
            if (this is IFLDLREFGate && ((IFLDLREFGate)this).InnerGate != null)
                return ((IFLDLREFGate)this).InnerGate.IsCoilType();

            if (m_FLDInternalGate == null) return false;

            return (m_FLDInternalGate.Flags & FLDInternalGateFlag.IsCoilType) == FLDInternalGateFlag.IsCoilType;
        }

        /// <summary>
        /// Determines whether this instance is box type].
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance is box type]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsBoxType()
        {
            if (this is IFLDLREFGate && ((IFLDLREFGate)this).InnerGate != null)
                return ((IFLDLREFGate)this).InnerGate.IsBoxType();
            if (m_FLDInternalGate == null) return false;

            return (m_FLDInternalGate.Flags & FLDInternalGateFlag.IsBoxType) == FLDInternalGateFlag.IsBoxType;
        }

        /// <summary>
        /// Determines whether this instance is internal leaf type] which won't be processed as a leaf then.
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance is internal leaf type]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsLeafType()
        {
            if (this is IFLDLREFGate && ((IFLDLREFGate)this).InnerGate != null)
                return ((IFLDLREFGate)this).InnerGate.IsLeafType();
            if (m_FLDInternalGate == null) return false;

            return (m_FLDInternalGate.Flags & FLDInternalGateFlag.IsLeafType) == FLDInternalGateFlag.IsLeafType;
        }

        /// <summary>
        /// Determines whether [can be not shorten] [the specified connection].
        /// </summary>
        /// <param name="pin">The connection.</param>
        /// <returns>
        ///   <c>true</c> if [can be not shorten] [the specified connection]; otherwise, <c>false</c>.
        /// </returns>
        public virtual bool CannotBeShortWire(IFLDPinInstance pin)
        {
            if (pin == null)
                throw new ArgumentNullException("pin");

            return false;
        }

        /// <summary>
        /// Gets the pin.
        /// </summary>
        /// <param name="sonNumber">The son number.</param>
        /// <returns></returns>
        public virtual int GetFamilyPinNumber(int sonNumber)
        {
            if (sonNumber == int.MaxValue)
                throw new ArgumentOutOfRangeException("sonNumber");

            // Family pin lists count the fixed part of the block at index 0, so son n maps to pin
            // n+1. int.MaxValue is rejected because the increment would overflow.
            return sonNumber = sonNumber + 1;


        }

        /// <summary>
        /// Determines whether the specified son number is out pin].
        /// It looks like this method is only used to find the output pin in case of 
        /// un existing instances of the part.
        /// </summary>
        /// <param name="targetType">The target type.</param>
        /// <param name="sonNumber">The son number.</param>
        /// <returns>
        ///   <c>true</c> if the specified son number is out pin]; otherwise, <c>false</c>.
        /// </returns>
        public virtual bool IsOutPin(int sonNumber, TargetType targetType)
        {
            if (sonNumber < 0)
                return true;
            // A negative son number counts as an out pin without consulting the pin list.
            // Otherwise the index is shifted by one, and a son past the end throws
            // IndexOutOfRangeException.
            return Family.GetPins(targetType).Values[GetFamilyPinNumber(sonNumber)].Dir == PinDirection.L;

        }


        /// <summary>
        /// Determines whether the [is out pin ID] [the specified target type].
        /// </summary>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="pid">The pid.</param>
        /// <param name="partAttributes">The part attributes.</param>
        /// <returns>
        ///   <c>true</c> if [is out pin ID] [the specified target type]; otherwise, <c>false</c>.
        /// </returns>
        public virtual bool IsOutPinID(TargetType targetType, IFLDPartConnectionInternalUId pid, IFLDPartAttributes partAttributes)
        {
            // When no line-out pin exists, the comparison falls back to the Undefined pin id, so
            // only a pid equal to that id matches.
            return pid.Equals( GetLineOutPin(targetType, partAttributes)?.UId ?? PinID.Get(PinNames.Undefined));
        }

        /// <summary>
        /// Returns the ID of the pin which contains the result of a plus statement.
        /// <returns></returns>
        /// </summary>
        public IFLDPartConnectionInternalUId PlusCompileOutPin()
        {
            return PlusCompileOutPinUId;
        }

        /// <summary>
        /// Returns the ID of the pin which contains the result of a plus statement. This is the input pin of logical operations, but e.g S_R/R_S is another exception.
        /// </summary>
        /// <returns></returns>
        public IFLDPartConnectionInternalUId PlusCompilePin()
        {
            return PlusCompilePinUId;
        }


        /// <summary>
        /// Determines whether [is pin connectable] [the specified pin ID].
        /// </summary>
        /// <param name="pinID">The pin ID.</param>
        /// <returns>
        ///   <c>true</c> if [is pin connectable] [the specified pin ID]; otherwise, <c>false</c>.
        /// </returns>
        public virtual bool IsPinConnectable(IFLDPartConnectionInternalUId pinID)
        {
            return true;
        }

        /// <summary>
        /// Gets the pin id.
        /// Warning: the enumeration of FL_Diagram pins doesn't count the fix part of a block as in Map file/PLCSim notation.
        /// Therefore we have to jump +1 to the first enumerated pin (variable part).
        /// </summary>
        /// <param name="targetType">The TargetType.</param>
        /// <param name="sonNumber">The son number.</param>
        /// <returns></returns>
        public virtual IFLDPartConnectionInternalUId GetPinID(TargetType targetType, int sonNumber, IFLDPartAttributes attribs)
        {
            // pNr already includes the +1 shift. The length check turns an out-of-range son into a
            // null result instead of an exception.
            int pNr = GetFamilyPinNumber(sonNumber);
            IFLDPinInstance[] tempPins = Family.GetPins(targetType).Values;
            IFLDPinInstance pin = null;
            if (tempPins != null && tempPins.Length > pNr)
                pin = tempPins[pNr];

            if (pin == null)
                return null;
            // A zero-cardinality pin is treated as absent, the same as a missing pin.
            if (pin.Card == Cardinality.Zero)
                return null;
            return pin.UId;
        }

        /// <summary>
        /// Returns the cardinality of a pin. For some gates the cardinality is stored in the pin. In other gates the cardinality 
        /// must be evaluated using the template mechanism.
        /// </summary>
        /// <param name="pin">The pin.</param>
        /// <param name="attribs">The attribs.</param>
        /// <returns></returns>
        public virtual int GetCardForPin(IFLDPinInstance pin, IFLDPartAttributes attribs)
        {
            string cardReference = pin.TemplateReferenceCardinality;
            if (!string.IsNullOrWhiteSpace(cardReference))
            {
                // Find the template instance for this cardinality
                string cardinalityValue = attribs.GetTemplateValue(TemplateType.Cardinality, cardReference);
                // -1 is returned when the template has no value for this reference. int.Parse
                // throws on a non-numeric value.
                int cardinality = -1; // One pin
                if (cardinalityValue != null)
                    cardinality = int.Parse(cardinalityValue);
                return cardinality;
            }
            // Pins without a cardinality template reference always report cardinality one.
            return 1; // use card one for pins which are not dependent of another pin.
        }

        /// <summary>
        /// Converts the name of the XML param.
        /// </summary>
        /// <param name="xmlParamName">Name of the XML param.</param>
        /// <returns></returns>
        public virtual string ConvertXmlPiname(string xmlParamName)
        {
            string ionName = xmlParamName;

            // Look in the pin definition for pins which are dependent of a template.
            if (m_FLDInternalGate != null && m_FLDInternalGate.Family != null)
            {
                string ionBaseName;
                int ionIndex;
                PLCLibraryUtilities.GetStartIndex(xmlParamName, out ionBaseName, out ionIndex);

                foreach (IInternalFamilyLibraryParameterInfo libraryParameter in m_FLDInternalGate.Family.LibraryParameterInfo)
                {
                    if (string.IsNullOrWhiteSpace(libraryParameter.TemplateReferenceCardinality))
                    {
                        // Non-templated parameters only normalise case to the library spelling;
                        // the name itself is unchanged.
                        if (string.Equals(libraryParameter.Name, ionName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            ionName = libraryParameter.Name;
                            break;
                        }
                    }
                    else
                    {
                        string baseName;
                        int startIndex;
                        libraryParameter.GetStartIndex(out baseName, out startIndex);
                        if (string.Equals(baseName, ionBaseName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            // Templated parameters are rebuilt from the library base name and the
                            // index taken from the XML name. For example "in3" against base "IN"
                            // gives "IN3", which normalises the case.
                            ionName = baseName + ionIndex;
                            break;
                        }
                    }
                }
            }

            // Mapped parameters are checked after the library and override any name found there,
            // because the loop keeps whatever matched last.
            if (MappedParameters != null)
            {
                foreach (IFLDMappedParameter parameter in MappedParameters)
                {
                    if (string.Equals(parameter.XMLParameterName, xmlParamName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        ionName = parameter.ParameterName.ToString();
                        break;
                    }
                }
            }

            return ionName;
        }


        /// <summary>
        /// Creates a new instance of a part of this gate.
        /// </summary>
        /// <param name="iPart">The i part.</param>
        /// <param name="net">The net.</param>
        /// <param name="parts">The parts.</param>
        /// <param name="attribs"></param>
        /// <returns></returns>
        public virtual IFLDPart CreatePart(int iPart, IFLDNet net, ref IFLDDictionary<int, IFLDPart> parts, IFLDPartAttributes attribs)
        {
            // The part is created through the virtual overload, so subclasses can supply their own
            // part. The cast requires a Part, and CreatePartObject already throws on a duplicate
            // UId.
            Part p = (Part)CreatePart(net, iPart);
            if (p == null)
                throw new NetException("Creating a Part using an already existing UId is INVALID/IMPOSSIBLE.");
            p.Net = net;
            p.Gate = this;
            // Null attributes keep the defaults that NewPartAttributes set during creation.
            if (attribs != null)
                p.PartAttributes = attribs;
            // Expand runs last, after net, gate and attributes are assigned, because expansion
            // relies on them.
            p.Expand();
            return p;
        }


        /// <summary>
        /// Creates a new instance of a part of this gate.
        /// </summary>
        /// <param name="net">The net.</param>
        /// <param name="iPart">The i part.</param>
        /// <returns></returns>
        public virtual IFLDPart CreatePart(IFLDNet net, int iPart)
        {
            Part p = (Part)CreatePartObject(net, iPart);
            p.Gate = this;
            p.PartAttributes = NewPartAttributes(net, iPart);
            return p;
        }

        /// <summary>
        /// Create a default instance of PartAttributes for the Part.
        /// Attributes are set by part extensions for example.
        /// </summary>
        /// <param name="net">the net</param>
        /// <param name="partUID">the UId of the part</param>
        /// <returns></returns>
        public virtual IFLDPartAttributes NewPartAttributes(IFLDNet net, int partUID)
        {
            return new PartAttributes.PartAttributes(net);
        }

        /// <summary>
        /// Determines whether this instance is set or reset type].
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance is set or reset type]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsSetBox()
        {
            if (this is IFLDLREFGate && ((IFLDLREFGate)this).InnerGate != null)
                return ((IFLDLREFGate)this).InnerGate.IsSetBox();
            if (m_FLDInternalGate == null) return false;

            return (m_FLDInternalGate.Flags & FLDInternalGateFlag.IsSetBox) == FLDInternalGateFlag.IsSetBox;
        }

        /// <summary>
        /// Determines whether [is last coil in rung] [the specified node].
        /// </summary>
        /// <param name="node">The node.</param>
        /// <returns>
        ///   <c>true</c> if [is last coil in rung] [the specified node]; otherwise, <c>false</c>.
        /// </returns>
        protected bool IsLastCoilInRung(IFLDNode node)
        {
            if (node == null)
                return false;

            // A coil is last in its rung when it is a root, or when its parent is the multi-root
            // node.
            return (node.Gate.Type == GateTypeInternal.Coil) && (node.Parent == null || node.Parent.Gate is Gates.NodeGates.MultiRootNodeGate);
        }

        /// <summary>
        /// Determines whether [is first rung right of tab] [the specified tab].
        /// </summary>
        /// <param name="tab">The tab.</param>
        /// <param name="son">The son.</param>
        /// <returns>
        ///   <c>true</c> if [is first rung right of tab] [the specified tab]; otherwise, <c>false</c>.
        /// </returns>
        protected bool IsFirstRungRightOfTab(IFLDNode tab, IFLDNode son)
        {
            // This assumes tab has a first son; a null tab or First throws.
            return son == tab.First.Right;
        }

        /// <summary>
        /// Gets the parameter connector of the parameterpart of the box.
        /// </summary>
        public virtual IFLDPinInstance GetLineInPin(TargetType targetType, IFLDPartAttributes partAttributes)
        {
            if (partAttributes == null)
                throw new ArgumentNullException("partAttributes");

            // An EN attribute overrides the library line-in parameter. The EN pin is built fresh
            // on every call and never taken from the family.
            if (partAttributes.EN == true)
                return GetLineEnPin();
            return GetLineInParameterPin(targetType);
        }

        /// <summary>
        /// REMARK: PartGeneratorFldBox overrides this method! If you change something here, maybe you have to adapt PartGeneratorFldBox too!
        /// </summary>
        public virtual IFLDPinInstance GetLineOutPin(TargetType targetType, IFLDPartAttributes partAttributes)
        {
            if (partAttributes == null)
                throw new ArgumentNullException("partAttributes");

            // An ENO attribute takes precedence over the OUT parameter pin in the same way.
            if (partAttributes.ENO == true)
                return GetLineEnoPin();

            return GetLineOutParameterPin(targetType, partAttributes);
        }



        /// <summary>
        /// Gets theWire of the first parameter connector.
        /// </summary>
        /// <returns>returns the wire of the first input parameter</returns>
        public virtual IFLDPartConnection GetFirstInputConnection(TargetType targetType, IFLDPart part)
        {
            if (part == null)
                throw new ArgumentNullException("part");
            IFLDPartConnection con;
            if (!part.AccessHelper.TryGetLineInConnection(out con ))
                con = null;
            return con;
        }


        /// <summary>
        /// Determines whether [has logical operators].
        /// </summary>
        /// <param name="part">The part.</param>
        /// <returns>
        /// <c>true</c> if [has logical operators]; otherwise, <c>false</c>.
        /// </returns>
        public virtual bool HasLogicalOperators(IFLDPart part)
        {
            return false;
        }

        /// <summary>
        /// Determine the number of sons which are still parameters of the box.
        /// because first son is the instruction and last son is contact to den next block.
        /// </summary>
        /// <returns>number of sons which are not the outputs</returns>
        public virtual int NumberOfSons(int size, IFLDPartAttributes partAttributes)
        {
            // int.MinValue is rejected because subtracting one would overflow. The first son is
            // the instruction, so size 5 gives 4 parameter sons.
            if (size == int.MinValue)
                throw new ArgumentOutOfRangeException("size");
            return size - 1;
        }

        /// <summary>
        /// get the first node behind the tab
        /// </summary>
        /// <param name="current">the first item behind the line</param>
        /// <returns></returns>
        public virtual IFLDNode InWireNode(IFLDNode current)
        {
            if (current == null)
                return null;

            // The base gate takes the first son as the node behind the tab.
            return current.First;
        }

        /// <summary>
        /// Determines whether the number of pins for the gate may be variable
        /// </summary>
        /// <returns>
        /// <c>true</c> if [has variable pin count]; otherwise, <c>false</c>.
        /// </returns>
        public bool HasVariablePinCount()
        {
            if (this is IFLDLREFGate && ((IFLDLREFGate)this).InnerGate != null)
                return ((IFLDLREFGate)this).InnerGate.HasVariablePinCount();
            if (m_FLDInternalGate == null) return false;

            return (m_FLDInternalGate.Flags & FLDInternalGateFlag.HasVariablePinCount) == FLDInternalGateFlag.HasVariablePinCount;
        }

        /// <summary>
        /// Fix node.
        /// </summary>
        /// <param name="node">The node to be fixed</param>
        public virtual void FixNode(IFLDNode node)
        {
        }

        /// <summary>
        /// Getter for the sanity check of the set node.
        /// </summary>
        /// <param name="factory">the factory creating checks</param>
        /// <returns>the sanity check</returns>
        public virtual INodeCheck GetSanityCheckForNode(ICheckImplFactory factory)
        {
            if (factory == null)
                throw new ArgumentNullException("factory");

            return factory.GetBaseCheck();
        }

        /// <summary>
        /// Calculates the number of sons the given node has.
        /// </summary>
        /// <param name="n">the node to count the sons</param>
        /// <returns>the number of sons</returns>
        /// <remarks>This method assumes that all sons are enumerated correctly (e.g. are sequential and have correct index).</remarks>
        public virtual int CalcCardinality(IFLDNode n)
        {
            if (n == null)
                throw new ArgumentNullException("n");
            return n.CountSons();
        }

        /// <summary>
        /// In case of min/max with variable pin count the generators/readers have to expand these ...
        /// </summary>
        /// <param name="part">the gate this generator belongs to</param>
        /// <param name="p">the current pin</param>
        /// <param name="c">the connection</param>
        /// <returns>the new connection that shall be used for further expansions</returns>
        public virtual IFLDPartConnection ExpandManyPins(IFLDPart part, IFLDPartConnection c, IFLDPinInstance p)
        {
            if (part == null)
                throw new ArgumentNullException("part");
            // The default expansion is one-based, covering zero or many pins.
            return part.ExpandZeroOrManyOneBased(c, p);
        }

        /// <summary>
        /// Get the Plus logical in operator.
        /// </summary>
        /// <param name="bFirst">is first logical connector</param>
        /// <param name="bNegated">does rising edge exist</param>
        /// <param name="ot">the TypeClass of the output</param>
        /// <returns>the Plus logical in operator</returns>
        public virtual PlusOperator GetPlusLogicInOperator(bool bFirst, bool bNegated, TypeClass ot)
        {
            PlusOperator op;
            // Word and double word outputs use the unsigned AND connectors; every other type uses
            // the plain bit AND.
            if (ot == TypeClass.Word)
                op = bNegated ? PlusOperator.And_Negated_UnsignedConnector : PlusOperator.And_UnsignedConnector;
            else if (ot == TypeClass.DoubleWord)
                op = bNegated ? PlusOperator.And_Negated_DoubleUnsignedConnector : PlusOperator.And_DoubleUnsignedConnector;
            else
                op = bNegated ? PlusOperator.And_Negated_Connector : PlusOperator.And_Connector;

            return op;
        }

        /// <summary>
        /// Get the Plus logical in operator if there is no reference The force flag should be used for hard coded, e.g. LD, CTU/CTD has Q connected to more than 1 boxes.
        /// if Q  is not soft RLO , then there is no mux/mov required to move out Q from the cell of DB.
        /// Q is still treated as soft RLO and triggers accounting flag. it is because the major difference between S_SD and SD.
        /// </summary>
        /// <param name="bNegated">does rising exist</param>
        /// <returns>the Plus logical in operator</returns>
        public virtual PlusOperator GetPlusLogicInOperator(bool bNegated)
        {
            return PlusOperator.None;
        }

        /// <summary>
        /// This Method is implemented in order to be able to deal with different types if more
        /// than one MemoryStatement of different type exists for one operation.
        /// Example L_SL(ret,int,int) and L_SL(ret,udint,int)
        /// </summary>
        /// <param name="part">the FLDiagram part to compile</param>
        /// <param name="st">The Plus statement to parse</param>
        public virtual void ConvertOperandTypes(IFLDPart part, IPlusStatement st)
        {
            if (st.Types != null && part != null)
            {

                int typesLength = st.Types.Length;
                for (int i = 0; i < typesLength; i++)
                {
                    IList<TypeClass> allowedTypesForOperand = part.Net.Dependency.InstructionInfoManager.GetAllowedTypes(st.Operation, i);

                    // Only operand types the instruction does not allow are rewritten; allowed
                    // types are left untouched.
                    if (!allowedTypesForOperand.Contains(st.Types[i]))
                    {
                        TypeClass partType = GetPartType(part, i, typesLength, st);
                        if (partType != TypeClass.Unknown)
                        {
                            if (!allowedTypesForOperand.Contains(partType))
                            {
                                // The part type is also disallowed, so a signedness or ordering
                                // conversion is tried. If none fits, PlusTypeConversion returns
                                // the part type unchanged.
                                TypeClass converted = PlusTypeConversion(part.Net.Dependency.IdentInfo, partType, allowedTypesForOperand);
                                st.Types[i] = converted;
                            }
                            else
                            {
                                st.Types[i] = partType;
                            }
                        }
                        else
                        {
                            // An unknown part type is treated as a void operand, and the base
                            // implementation yields Unknown.
                            st.Types[i] = ConvertVoidOperandType(part, st);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The method is called, if the part type cannot be the used as operands for the Plus statement.
        /// This method trys to convert the part type into a supported one.
        /// </summary>
        /// <param name="identInfo">identInfo</param>
        /// <param name="partType">Part type</param>
        /// <param name="allowedTypes">Voided/allowed Types</param>
        /// <returns>A converted type for the given operand.</returns>
        public virtual TypeClass PlusTypeConversion(IIdentInfo identInfo, TypeClass partType, IList<TypeClass> allowedTypes)
        {
            if (identInfo == null)
                throw new ArgumentNullException("identInfo");

            TypeClass convertedType;
            // Unsigned types are mapped to their unordered form, and unordered types to their
            // ordered form. Every other type is also tried as unordered. The first candidate in
            // the allowed list wins.
            if (identInfo.IsUnsignedType(partType))
            {
                convertedType = identInfo.UnorderedTypeFromType(partType);
                if (allowedTypes.Contains(convertedType))
                {
                    return convertedType;
                }
            }
            else if (identInfo.IsUnorderedType(partType))
            {
                convertedType = identInfo.OrderedTypeFromType(partType);
                if (allowedTypes.Contains(convertedType))
                {
                    return convertedType;
                }
            }
            else
            {
                convertedType = identInfo.UnorderedTypeFromType(partType);
                if (allowedTypes.Contains(convertedType))
                {
                    return convertedType;
                }
            }
            // With no allowed conversion the original type comes back, so the operand can remain
            // disallowed.
            return partType;
        }

        /// <summary>
        /// The method is called, if the part type of an void operand cannot be the used as operands 
        /// for the Plus statement.
        /// This method trys to convert the part type into a supported one.
        /// </summary>
        /// <param name="part">Part</param>
        /// <param name="plusStatement">The Plus statement to parse</param>
        /// <returns>A converted type for the given operand.</returns>
        public virtual TypeClass ConvertVoidOperandType(IFLDPart part, IPlusStatement plusStatement)
        {
            return TypeClass.Unknown;
        }

        /// <summary>
        /// Returns the part type to be determined by accessHelper
        /// updateTypeInfoCallerType set to false by Default for gates
        /// index and totalTypes are not used for the default gate.
        /// However subclasses may deal with multiple operands.
        /// </summary>
        /// <param name="part">FLDiagram part</param>
        /// <param name="index">the index of the operand</param>
        /// <param name="totalTypes">total number of types</param>
        /// <param name="st">the PlusStatement</param>
        /// <returns>The TypeClass of the part.</returns>
        public virtual TypeClass GetPartType(IFLDPart part, int index, int totalTypes, IPlusStatement st)
        {
            if (part == null)
                throw new ArgumentNullException("part");

            return part.SrcType;
        }

        /// <summary>
        /// Determines whether this instance is non interuptable.
        /// </summary>
        /// <returns></returns>
        public bool NonInteruptable()
        {
            if (this is IFLDLREFGate && ((IFLDLREFGate)this).InnerGate != null)
                return ((IFLDLREFGate)this).InnerGate.NonInteruptable();
            if (m_FLDInternalGate == null) return false;

            return (m_FLDInternalGate.Flags & FLDInternalGateFlag.NonInteruptable) == FLDInternalGateFlag.NonInteruptable;
        }



        /// <summary>
        /// gererates Code for a connection
        /// ask Part.
        /// </summary>
        /// <param name="con">The connection to the part</param>
        /// <param name="frag">The fragment on which the generation of the code is based on</param>
        public void GenerateConnection(IFLDPartConnection con, IFLDPlusFragment frag)
        {
            if (con == null)
                throw new ArgumentNullException("con");
            // Connections without a pin or wire, flagged GenerateNothing, or on a non-code layer
            // produce no code at all.
            if (!CanGenerateConnection(con))
                return;

            //Retrieve if we parse Classic or Plus/Struct code
            TargetType target = con.Net.GetTargetType();

            // IL and MAP targets generate nothing here. Only MC7 and MC7Plus produce code.
            switch (target)
            {
                case TargetType.IL:
                case TargetType.MAP:
                    break;
                case TargetType.MC7://ClassicTargets

                    con.GenerateAwl();
                    break;
                case TargetType.MC7Plus:
                    //Plus-Generation, ask connection
                    con.GeneratePlus(frag);
                    break;

            }

        }

        /// <summary>
        /// Determines whether this instance can generate a connection].
        /// Nothing to generate if...
        /// - pin is null
        /// - connection has no wire
        /// - connection explicitly generates nothing
        /// </summary>
        /// <param name="con">the connection to generate</param>
        /// <returns>
        /// <c>true</c> if this instance can generate a connection]; otherwise, <c>false</c>.
        /// </returns>
        public virtual bool CanGenerateConnection(IFLDPartConnection con)
        {
            if (con.Pin == null)
                return false;

            if (((con.Wire == null) || (con.GenerateNothing)))
                return false;

            // Story 39573: Because some classic gates don't have real parameters,
            // but instead need INT values (e.g. ABS), FLDCompiler sets attributes to
            // constant parameters that are shorted to parameters.
            // This leads to part of wire with non-code layer connections,
            // which shouldn't be parsed.

            if (con.Wire != null && !con.Wire.Layer.IsLayerCode && !(this is IFLDReturnBaseGate))
                return false;

            return true;

        }



        /// <summary>
        /// Determines whether gate is capable to interpret the given part].
        /// </summary>
        /// <param name="part">the part to check</param>
        /// <returns>
        ///   <c>true</c> if this instance is able to check the part]; otherwise, <c>false</c>.
        /// </returns>
        public virtual bool CheckPart(IFLDPart part)
        {
            return true;
        }

        /// <summary>
        /// Checks this node for errors. Errors are...
        /// - something which cannot be translated to a MC7+ statement
        /// - something which cannot be translated to a classic statement
        /// - something which doesn't work in MC7+
        /// - something which doesn't work in Classic
        /// </summary>
        /// <param name="current">
        /// the node to be checked
        /// </param>
        /// <returns>
        /// the first error found or null if no error exists
        /// </returns>
        public virtual ErrorMessage CheckNode(IFLDNode current)
        {
            if (current == null)
                throw new ArgumentNullException("current", "The node to be checked must not be null!");

            ErrorMessage errMsg = null;

            // offer node check to sub nodes.
            if (errMsg == null)
                errMsg = current.Gate.CheckSubNodes(current);

            return errMsg;
        }

        /// <summary>
        /// Check subelemnts of the current node.
        /// </summary>
        /// <param name="current">the node to check the sons from</param>
        /// <returns>null if everything is ok | an error message if an issue found</returns>
        public virtual ErrorMessage CheckSubNodes(IFLDNode current)
        {
            if (current == null)
                throw new ArgumentNullException("current");

            foreach (IFLDNode son in current.GetSonNodes())
            {
                ErrorMessage errMsg = son.Gate.CheckNode(son);
                if (errMsg != null)
                    return errMsg;
            }

            return null;
        }

        /// <summary>
        /// Number of Nodes the Gate-Node has.
        /// </summary>
        /// <returns>partAttributes – The part</returns>
        public virtual int NoOfNodes(IFLDPartAttributes partAttributes)
        {
            return 0;
        }

        /// <summary>
        /// Processes all code-relevant sub-nodes of the given node
        /// </summary>
        /// <param name="current">the node to process</param>
        /// <param name="genr">the generator for the output</param>
        /// <returns>an error message or null if no errors has been found</returns>
        public virtual ErrorMessage ClassicParse(IFLDNode current, ClassicGenerator.ClassicGenerator genr)
        {
            // The base classic parse only checks the node and emits no code.
            return CheckNode(current);
        }

        /// <summary>
        /// Processes all code-relevant sub-nodes of the given node
        /// </summary>
        /// <param name="current">the node to process</param>
        /// <param name="frag">the plus fragment for the output</param>
        public virtual void Parse(IFLDNode current, IFLDPlusFragment frag)
        {
            if (current == null)
                throw new ArgumentNullException("current");

            //Story 11290, must be called before parsing the input network, 
            //because the result can influence the first "owning" connection of a network
            HandleDisableEnoOnPowerline(current, frag);

            // The line-in pin resolved for MC7Plus decides which connection is treated as the
            // input. A gate with no line-in pin throws here.
            PinNames pn = GetLineInPin(TargetType.MC7Plus, current.PartAttributes).UId.Name;

            ParseInputLogic(current, frag, pn);

            ParseBody(current, frag);

            // The output is parsed last, so its code follows the input logic and the body.
            ParseOutputPin(current, frag, PlusCompileOutPin());
        }

        /// <summary>
        /// Generates client storage in diagnosis db (comparable to PlcSim storage) for gate instances
        /// </summary>
        /// <param name="current">The current node for which the generation should occur.</param>
        /// <param name="frag">The fragment for the generation process.</param>
        /// <param name="storageGenerator">The generator to use for generation of the client storage</param>
        public virtual void GenerateClientStorage(IFLDNode current, IFLDPlusFragment frag, IStorageGenerator storageGenerator)
        {
            int nSons = current.CountSons();
            IFLDNode son = current.First;
            int iSon = 0;

            // AdjustFirstSon lets subclasses skip leading sons; the base leaves the first son
            // unchanged.
            AdjustFirstSon(nSons, ref son, ref iSon);
            while (son != null)
            {

                // The base gate stores nothing itself and only recurses into its sons.
                son.Gate.GenerateClientStorage(son, frag, storageGenerator);
                son = son.Right;
            }
        }

        /// <summary>
        /// Generates "client storage" for ProDiag db for gate instances which corresponds to "PlcSim storage".
        /// </summary>
        /// <param name="current">The node for which the generation should occur.</param>
        /// <param name="frag">The fragment for generation.</param>
        /// <param name="storageGenerator">The generator to use for generation of ProDiag client storage.</param>
        public virtual void GenerateProDiagClientStorage(IFLDNode current, IFLDPlusFragment frag, IStorageGenerator storageGenerator)
        {
        }

        /// <summary>
        /// In case a part specifies that it should disable ENO, but no other ENO sources are available in the network,
        /// we rely on the compiler to provide us an ENO-going bit. There are two possibilities what that bit could look like:
        /// 1. A bit that is on Power
        /// 2. A bit that has been produced by a literal conversion (e.g. 0 => BOOL) or a promotion of a literal operand (NOT => NOT 0)
        /// 
        /// We ignore the second case here when handling this - since there shouldn't be any boxes disabling ENO which then proceed 
        /// to becoming constant (id est: producing a literal via constant operands or producing a Power via Power operands).
        /// </summary>
        /// <param name="current">Gate node for which to handle the logic.</param>
        /// <param name="frag">The fragment for generation.</param>
        public virtual void HandleDisableEnoOnPowerline(IFLDNode current, IFLDPlusFragment frag)
        {
            // This applies only when ENO is disabled and the input wire is a power rail. The RLO
            // is then stored through the wire's second connection, and the debug RLO is forced to
            // true.
            if (IsDisabledEnoOnPowerline(current))
            {
                IFLDWire inWire;
                if (!current.Part.AccessHelper.TryGetWire(PinNames.EN, out inWire) || inWire == null)
                    return;
                // This assumes the EN wire has at least two connections.
                frag.Generates(PlusOperator.Store_Rlo_To_Top, inWire.Connections[1] as IFLDPartConnection);
                frag.DebugRlo = frag.PartStatusCalculator.GetTrue();
            }
        }

        /// <summary>
        /// Getter for the name provider.
        /// </summary>
        /// <param name="net">the net containing the part</param>
        /// <returns>the provider</returns>
        public static ICompilerTempIdentProvider GetNewCompilerTempIdentProvider(IFLDNet net)
        {
            // Each call returns a new provider from the net's container with virtual natives set
            // to Auto.
            return net.TempIdentContainer.GetNewCompilerTempIdentProvider(UseVirtualNatives.Auto);
        }

        /// <summary>
        /// Store result in a bit type NF or Key.
        /// </summary>
        /// <param name="frag">The fragment.</param>
        /// <param name="con">The connection.</param>
        /// <param name="NFs">The provider for temporary idents.</param>
        /// <returns>just the ident if result stored</returns>
        public virtual IIdent StoreResultInNF(IFLDPlusFragment frag, IFLDPartConnection con, ICompilerTempIdentProvider NFs)
        {
            if (frag == null)
                throw new ArgumentNullException("frag");
            if (con == null)
                throw new ArgumentNullException("con");

            IIdent nf = null;
            IPlusGeneratorWireData cd = con.Wire.PlusGeneratorWireData();
            // A negative RefId marks an ident the generator created automatically, and that ident
            // is reused. Otherwise a new temporary bit is allocated and the RLO is loaded into it.
            if (cd != null && cd.Reference?.Operand != null && cd.Reference.Operand.RefId < 0)
            {
                nf = cd.Reference.Ident;
            }
            else
            {
                nf = NFs.GetTempIdent(TypeClass.Bit);
                // If cd is null, execution reaches this branch and throws, because the null check
                // only guards the reuse path.
                cd.Reference = con.Net.TempIdentContainer.NewCompilerBitReference(nf);
                frag.Generates(PlusOperator.Load_Rlo, con, nf);
            }

            return nf;
        }

        #region Protected methods


        /// <summary>
        /// Parse the input logic.
        /// Default behavior is to parse the first son unless it is a leaf -> in that case use pin directly.
        /// </summary>
        /// <param name="current">the node in the network</param>
        /// <param name="frag">the plus fragment for the result</param>
        /// <param name="pn">the parameter name</param>
        protected virtual bool ParseInputLogic(IFLDNode current, IFLDPlusFragment frag, PinNames pn)
        {
            int nSons = current.CountSons();

            IFLDNode son = current.First;
            int iSon = 0;

            AdjustFirstSon(nSons, ref son, ref iSon);

            if (son != null)
            {
                // Sons that are not code relevant emit no code, but power rail wires still need
                // debug info.
                if (son.IsCodeRelevant())
                {
                    if (son.IsSetLeaf())
                    {

                        ParseLeaf(current, pn, son, frag);
                    }
                    else
                    {
                        son.Gate.Parse(son, frag);
                    }
                    return true;
                }
                else // Story 17769: Need to generate debug info for power rail wires because they should be parsed even if there are no significant statements.
                {
                    IFLDPartConnection c = current.Part.AccessHelper.GetConnection(pn);
                    // A missing connection for pn would throw here, because GetConnection's result
                    // is used without a check.
                    if (IsPowerRailWire(c.Wire))
                    {
                        frag.CreateDebugInfoForPowerrail();
                    }
                }
            }

            return false;
        }
        /// <summary>
        /// Adjust the first son of input logic.
        /// </summary>
        /// <param name="nSon">number of all sons</param>
        /// <param name="son">the first son of the node</param>
        /// <param name="iSon">the counter for sons</param>
        protected virtual void AdjustFirstSon(int nSon, ref IFLDNode son, ref int iSon)
        {
            return;
        }

        /// <summary>
        /// Parse the deepest noded connected to the IN pin.
        /// Leaf-parsing is used to take care of AND_PF statements in more complex FLD instructions.
        /// The alternative f parsing is to have all input operands to an FLD instruction calculated as variable
        /// and then to block them all via RESET_PF/SET_PF.
        /// </summary>
        /// <param name="current">the node in the network</param>
        /// <param name="pn"></param>
        /// <param name="son"></param>
        /// <param name="frag">the plus fragment for the result</param>
        protected virtual void ParseLeaf(IFLDNode current, PinNames pn, IFLDNode son, IFLDPlusFragment frag)
        {
            //Bugfix - 503864, first statement in tab which has no counter of width > 1 has to set the tab operand
            if (!son.FirstTabOperandToLoad || ShouldGenTabOp(son, frag))
            {
                IFLDPartConnection con;
                current.Part.AccessHelper.TryGetConnection(pn, out con);
                if (con != null && con.Wire != null)
                {

                    // Story 12029: In plusGeneratorWire, only assign a reference if the generation process
                    // didn't auto-generate an ident (RefId == -1, see IdentManager).
                    // This is only important when parsing a single block – there, the generation sets a temporary ident
                    // as the reference.
                    // If we now assign the new reference (which has a higher counter), the parsing gets a little out of sync.
                    if (con.Wire.PlusGeneratorWireData().Reference == null && son.TreeReference != null)
                        con.Wire.PlusGeneratorWireData().Reference = son.TreeReference.FLDRef;

                    ParseInputCon(con, frag);
                    if (son.LastTabOperandToLoad)
                    {
                        // During PD generation we create a temp for each FLD instruction input operand which is an OR (CTU/CTD)
                        son.Tree.Net.TempIdentContainer.ReturnCompilerBit(son.TreeReference.Ident);
                    }
                }
            }
            if (son.FirstTabOperandToLoad)
            {
                if (!ShouldGenTabOp(son, frag))
                {
                    IFLDPartConnection con;
                    current.Part.AccessHelper.TryGetConnection(pn, out con);
                    if (con?.Wire != null)
                    {
                        // Debug-RLO at the tab-connection via getRloAtTab is only valid if the current FLD instruction actually wrote an entry to the DI,
                        // if that‘s not the case the debug-RLO needs to be set to TRUE manually.
                        // see story 7876 and related discussion in that story regarding these issues.
                        frag.DebugRlo = frag.DebugLogic.GetRloAtTab(con.Wire.UId);
                    }
                }
            }
        }

        /// <summary>
        /// Parse a single incoming connection to the display's body 
        /// by asking the connection to do so
        /// </summary>
        /// <param name="con">the incoming connection</param>
        /// <param name="frag">the plus fragment for the result</param>
        protected virtual void ParseInputCon(IFLDPartConnection con, IFLDPlusFragment frag)
        {
            con.GeneratePlus(frag);
        }

        /// <summary>
        /// Parse the body of the display.
        /// </summary>
        /// <param name="current">the node in the network</param>
        /// <param name="frag">returns a PLInstruction</param>
        protected virtual void ParseBody(IFLDNode current, IFLDPlusFragment frag)
        {
            IFLDPartConnection con;
            if (current.Part.AccessHelper.TryGetConnection(PlusCompilePin(), out con))
            {
                if (con != null)
                {
                    if (con.Wire != null)
                    {
                        // Story 11108: In plusGeneratorWire, only assign a reference if the generation process
                        // didn't auto-generate an ident (RefId == -1, see IdentManager).
                        // This is only important when parsing a single block – there, the generation sets a temporary ident
                        // as the reference.
                        // If we now assign the new reference (which has a higher counter), the parsing gets a little out of sync.
                        if (con.Wire.PlusGeneratorWireData().Reference == null)
                            con.Wire.PlusGeneratorWireData().Reference = current.TreeReference.FLDRef;
                        ((IPlusGeneratorWireData)con.Wire.ClientData).Short = true;
                    }
                    con.GeneratePlus(frag);
                }
            }
        }

        /// <summary>
        /// Parse body out pin.
        /// </summary>
        /// <param name="current">the node in the network</param>
        /// <param name="frag">returns a PLInstruction</param>
        /// <param name="pinID"></param>
        public virtual void ParseOutputPin(IFLDNode current, IFLDPlusFragment frag, IFLDPartConnectionInternalUId pinID)
        {
            if (current == null)
                throw new ArgumentNullException("current");

            IFLDPartConnection con;
            if (current.Part.AccessHelper.TryGetConnection(pinID, out con))
            {
                if (con != null)
                {
                    if (con.Wire != null)
                    {
                        Shorten(con);
                        con.GeneratePlus(frag);
                        frag.CreateDebugInfoForConnectedLineOut(con);
                    }
                    else
                    {
                        // Unconnected outputs get debug info only while ENO is enabled.
                        if (!current.Part.DisableENO)
                            CreateDebugInfoForUnconnectedLineOut(con, frag);
                    }
                }
            }

            return;
        }

        /// <summary>
        /// Returns the OrigFldContentPartsType of the given part.
        /// </summary>
        /// <param name="p">
        ///   IFLDPart.
        /// </param>
        /// <returns>
        ///   Returns the correct OrigFldContentPartsType:
        /// OrigFldContentPartsType.Part
        /// OrigFldContentPartsType.Part_Negation
        /// </returns>
        public virtual OrigFldContentPartsType GetOrigFldPartsType(IFLDPart p)
        {
            if (p == null)
                return OrigFldContentPartsType.None;
            if (p.GateFacade.GateType == GateTypeInternal.Not)
                return OrigFldContentPartsType.Part_Negation;

            return OrigFldContentPartsType.Part;
        }

        /// <summary>
        /// Returns the OrigFldContentPartsType of the given wire.
        /// </summary>
        /// <param name="w">
        ///   IFLDWire.
        /// </param>
        /// <returns>
        ///   Returns the correct OrigFldContentPartsType.
        /// </returns>
        public virtual OrigFldContentPartsType GetOrigFldPartsType(IFLDWire w)
        {
            return OrigFldContentPartsType.None;
        }

        /// <summary>
        /// Returns XML Pin/Parameter name for the given unique id.
        /// </summary>
        /// <param name="parameterUId">
        ///   The id of the parameter that's name should be returned.
        /// </param>
        /// <returns>
        ///   The name of the parameter in the XML library.
        /// </returns>
        public virtual string GetXMLParameterName(IFLDPartConnectionInternalUId parameterUId)
        {
            if (parameterUId == null)
                throw new ArgumentNullException("parameterUId");

            string xmlParamName = null;

            // An undefined pin name has no library entry, so its unique id string serves as the
            // XML name.
            if (parameterUId.Name == PinNames.Undefined)
                xmlParamName = parameterUId.ToString();
            else
            {
                bool templatedParameter = false;
                if (m_FLDInternalGate != null && m_FLDInternalGate.Family != null &&
                    m_FLDInternalGate.Family.LibraryParameterInfo != null)
                {
                    // Remove drops the first three characters of the pin name, so a name of
                    // fewer than three characters becomes empty. For a
                    // templated pin, "INxx" becomes "xx" and is compared against the library name.
                    string parameterUIdName = parameterUId.Name.ToString();
                    parameterUIdName = parameterUIdName.Remove(0, Math.Min(3, parameterUIdName.Length));
                    // skip IN/OUT
                    string parmUIdUniqueName = parameterUId.ToString();

                    //1. try to find pin name in library
                    foreach (IInternalFamilyLibraryParameterInfo param in m_FLDInternalGate.Family.LibraryParameterInfo)
                    {
                        bool matched = false;
                        // A non-templated library parameter must match the full unique id string,
                        // while a templated one matches the shortened name, because only templated
                        // pins carry a pin number.
                        if (string.IsNullOrWhiteSpace(param.TemplateReferenceCardinality))
                        {
                            matched = string.Equals(parmUIdUniqueName, param.Name, StringComparison.InvariantCultureIgnoreCase);
                        }
                        else
                        {
                            matched = string.Equals(parameterUIdName, param.Name,
                                        StringComparison.InvariantCultureIgnoreCase);

                        }

                        if (matched)
                        {
                            xmlParamName = param.Name;
                            templatedParameter = !string.IsNullOrWhiteSpace(param.TemplateReferenceCardinality);
                            break;
                        }
                    }
                }

                {
                    //2. if not found - try to find pin name in MappedParameters
                    if (MappedParameters != null)
                    {
                        foreach (IFLDMappedParameter iParameter in MappedParameters)
                        {
                            // A templated parameter matches on the pin name alone, so every
                            // numbered instance maps to one XML name whose pin-number digits are
                            // then replaced and re-added below. A non-templated parameter needs an
                            // exact UId match.
                            if (templatedParameter && iParameter.ParameterName.Name == parameterUId.Name)
                            {
                                xmlParamName = iParameter.XMLParameterName;

                                // templated parameter: remove pin number
                                if (iParameter.ParameterName.PinNumber != null)
                                {
                                    // Replace removes every occurrence of the pin-number text in
                                    // the XML name, not only a trailing one.
                                    xmlParamName = xmlParamName.Replace(iParameter.ParameterName.PinNumber.ToString(), "");
                                }
                                break;
                            }
                            else if (!templatedParameter && iParameter.ParameterName.CompareTo(parameterUId) == 0)
                            {
                                xmlParamName = iParameter.XMLParameterName;
                                break;
                            }
                        }
                    }

                    // The pin number is appended only for templated parameters, which turns the
                    // base XML name back into the per-instance name.
                    if (!string.IsNullOrWhiteSpace(xmlParamName))
                    {
                        if (templatedParameter)
                        {
                            // templated parameter: add pin number
                            if (parameterUId.PinNumber != null)
                            {
                                xmlParamName = xmlParamName + parameterUId.PinNumber.ToString();
                            }
                        }
                    }
                    //2. if not found - use unique ID as parameter name
                    else if (string.IsNullOrWhiteSpace(xmlParamName))
                    {
                        // This is the last fallback, so the method never returns null or
                        // whitespace for a non-null parameterUId.
                        xmlParamName = parameterUId.ToString();
                    }
                }
            }

            return xmlParamName;
        }

        /// <summary>
        /// Returns the EN-Pin of the gate. This function is used by GetLineInPin only if the
        /// EN-parameter of the gate is connected.
        /// Don't override this function to declare EN as unnormal(like operator pins) parameter in special gates.
        /// In MC7+/Struct editor we don't want that transition contactor share the EN pin with others.
        /// Instead all source require helper pin.
        /// This function is also used by PartGeneratorBoxPP during compiling the library.
        /// </summary>
        /// <returns>
        ///   EN-pin
        /// </returns>
        protected virtual IFLDPinInstance GetLineEnPin()
        {

            // Each call creates a new instance, so reference comparisons between two EN pins never
            // match.
            return new Pin(PinID.Get(PinNames.EN), false)
            {
                Card = Cardinality.ZeroOrOne,
                Dir = PinDirection.R,
                Type = TypeClass.Bit
            };

        }

        /// <summary>
        /// Returns pin of gate which is normally used as parameter In or Enable.
        /// REMARK: PartGeneratorBoxPP and PartGeneratorFldBox overrides this method! If you change something here, maybe you have to adapt
        /// PartGeneratorBoxPP or PartGeneratorFldBox too!
        /// </summary>
        /// <param name="targetType"></param>
        /// <returns>
        ///   EN-pin
        /// </returns>
        protected virtual IFLDPinInstance GetLineInParameterPin(TargetType targetType)
        {
            IFLDDictionary<IFLDPartConnectionInternalUId, IFLDPinInstance> pinDict = m_Family.GetPins(targetType);

            if (pinDict == null)
                return null;

            // Without a hardcoded line pin name there is no line-in pin, and callers receive null.
            if (this.HardcodedLinePin?.LineParamInName == null)
                return null;

            foreach (KeyValuePair<IFLDPartConnectionInternalUId, IFLDPinInstance> kvp in pinDict)
            {
                //Find suitable pin by name
                if (object.Equals(kvp.Key, this.HardcodedLinePin.LineParamInName))
                    return kvp.Value;

                // Story 20792: Also hand out if e.g. "hardcodedLinePin"s is "IN" but kvp's key is "IN11".
                // This needs to be handled since all paths toward getting flad files from blocks work with
                // keys like "IN11", e.g. getting cconnection from pinname.
                if (!string.IsNullOrEmpty(kvp.Value.TemplateReferenceCardinality) && kvp.Key.Name == this.HardcodedLinePin.LineParamInName.Name)
                {
                    // The templated match returns a copy carrying the hardcoded name, so callers
                    // see the short name, such as "IN", instead of the indexed key.
                    return CreateNewPin(kvp.Value, this.HardcodedLinePin.LineParamInName);
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the ENO-Pin of the gate.
        /// </summary>
        /// <returns>
        ///   ENO-pin
        /// </returns>
        protected virtual IFLDPinInstance GetLineEnoPin()
        {

            return new Pin(PinID.Get(PinNames.ENO), false)
            {
                Card = Cardinality.ZeroOrOne,
                Dir = PinDirection.L,
                Type = TypeClass.Bit
            };
        }

        /// <summary>
        /// Returns pin of gate which is normally used as parameter Out.
        /// </summary>
        /// <param name="targetType"></param>
        /// <param name="partAttributes"></param>
        /// <returns>
        ///   OUT-pin
        /// </returns>
        protected virtual IFLDPinInstance GetLineOutParameterPin(TargetType targetType, IFLDPartAttributes partAttributes)
        {
            IFLDDictionary<IFLDPartConnectionInternalUId, IFLDPinInstance> pinDict = Family.GetPins(targetType);

            if (pinDict == null)
                return null;

            if (this.HardcodedLinePin?.LineParamOutName == null)
                return null;

            // Unlike the line-in lookup, the out pin matches only on exact key equality and has no
            // templated fallback.
            foreach (KeyValuePair<IFLDPartConnectionInternalUId, IFLDPinInstance> kvp in pinDict)
            {
                //Find suitable pin by name
                if (object.Equals(kvp.Key, this.HardcodedLinePin.LineParamOutName))
                    return kvp.Value;
            }

            return null;
        }

        /// <summary>
        /// Creates a pin based on an existing but differently named pin (name is only the name)
        /// </summary>
        /// <param name="qdPin">pin to take  attributes from</param>
        /// <param name="pinId">Id to set</param>
        /// <returns>a new pin. Think about IsParameter</returns>
        protected IFLDPinInstance CreateNewPin(IFLDPinInstance qdPin, IFLDPartConnectionInternalUId pinId)
        {
            // Type, cardinality, direction, family and array flag are copied; only the id differs
            // from the source pin.
            return new Pin(pinId, qdPin.IsParameter)
            {
                Type = qdPin.Type,
                Card = qdPin.Card,
                Dir = qdPin.Dir,
                Family = qdPin.Family,
                GenerateArray = qdPin.GenerateArray
            };
        }

        /// <summary>
        /// Creates debug information for unconnected LineOut connections.
        /// </summary>
        /// <param name="lineOutConnection">The LineOut connection.</param>
        /// <param name="frag">The fragment.</param>
        protected virtual void CreateDebugInfoForUnconnectedLineOut(IFLDPartConnection lineOutConnection, IFLDPlusFragment frag)
        {

        }

        /// <summary>
        /// Shortens connecting wires
        /// </summary>
        /// <param name="con"></param>
        protected static void Shorten(IFLDPartConnection con)
        {
            if (con == null)
                throw new ArgumentNullException("con");
            // Only a point-to-point wire, one with exactly two connections, can be shortened.
            if ((con.Wire != null) && (con.Wire.AccessHelper.ConnectionCount == 2))
                con.Wire.PlusGeneratorWireData().Short = true;
        }

        /// <summary>
        /// Determines whether generate tab operand].
        /// </summary>
        /// <param name="son">the son node</param>
        /// <param name="frag">The fragment for the generation.</param>
        /// <returns>
        ///   <c>true</c> if [generate tab operand] [the specified frag]; otherwise, <c>false</c>.
        /// </returns>
        public bool ShouldGenTabOp(IFLDNode son, IFLDPlusFragment frag)
        {
            if (son == null)
                throw new ArgumentNullException("son");
            if (frag == null)
                throw new ArgumentNullException("frag");

            //First case: NOT modifier
            if (son.Negated)
                return true;

            if (son.FirstTabOperandToLoad)
            {
                IPlusStatement lastStatement = frag.LastStatement;

                //Adjust, since STORE Tab sometimes required
                if (lastStatement.Operation == PlusOperator.Comments)
                {
                    List<IBaseStatement> statementList = frag.Compiler.StatementArray;
                    int size = statementList.Count - 1;
                    // Trailing comment statements are skipped to reach the last real statement.
                    // The scan stops at index 1, so the first entries are never examined.
                    while (lastStatement.Operation == PlusOperator.Comments && size > 1)
                        lastStatement = statementList[--size] as IPlusStatement;
                }


                // When the last statement already addresses this son's tab ident, the operand is
                // already in place and is not loaded again.
                if (lastStatement != null && lastStatement.Operands != null && lastStatement.Operands.Length > 0 && lastStatement.Operands[0] != null && lastStatement.Operands[0].Operand == son.TreeReference.Ident)
                    return false;
            }

            // Otherwise generation depends on whether the son is determined.
            return son.Determined;
        }

        /// <summary>
        /// Gets the information on the wire and updates the reference 
        /// </summary>
        /// <param name="part">the associated part</param>
        /// <returns>true if Reference has been updated</returns>
        public virtual bool UpdateReferenceInformation(IFLDPart part)
        {
            if (part == null)
                throw new ArgumentNullException("part");

            bool hasChanged = false;
            foreach (IFLDPartConnection con in part.AccessHelper.GetConnections())
            {
                // Only the first reference on each connection's wire is updated; unwired
                // connections pass null and change nothing.
                IFLDReference reference = con.Wire?.AccessHelper.GetReferences().FirstOrDefault();

                hasChanged |= UpdateReferenceInternal(reference);
            }
            return hasChanged;
        }

        /// <summary>
        /// Implementation of UpdateReferenceInformation
        /// </summary>
        /// <param name="reference"></param>
        /// <returns></returns>
        protected virtual bool UpdateReferenceInternal(IFLDReference reference)
        {
            bool hasChanged = false;

            if (reference != null)
            {
                // update the reference ident states
                if (reference.Ident != null)
                {
                    IIdent ident = reference.Ident;

                    // Protected or disabled idents move their reference and wire to the
                    // unprotected layer. A disabled ident sets the state to Unknown, and a
                    // protected one sets it to Write.
                    if ((ident.IdentState & (IdentState.Protected | IdentState.Disabled)) != 0)
                    {
                        if ((ident.IdentState & IdentState.Disabled) == IdentState.Disabled)
                        {
                            if (reference.State != OperandState.Unknown)
                            {
                                reference.State = OperandState.Unknown;
                                hasChanged = true;
                            }
                        }
                        else
                        {
                            if (reference.State != OperandState.Write)
                            {
                                reference.State = OperandState.Write;
                                hasChanged = true;
                            }
                        }

                        // Unlike the other branches, a null reference layer stays null here.
                        if (reference.Layer != null)
                        {
                            if (reference.Layer.ElementLayer != ElementLayer.Unprotected)
                            {
                                reference.Layer = new Layer(ElementLayer.Unprotected);
                                hasChanged = true;
                            }
                        }

                        IFLDWire refWire = reference.Wire;
                        if (refWire != null)
                        {
                            if (refWire.Layer != null && refWire.Layer.ElementLayer != ElementLayer.Unprotected)
                            {
                                refWire.Layer = new Layer(ElementLayer.Unprotected);
                                hasChanged = true;
                            }
                        }

                    }
                    else
                    {
                        // Ordinary idents are ignored and kept on the default layer.
                        if (reference.State != OperandState.Ignore)
                        {
                            reference.State = OperandState.Ignore;
                            hasChanged = true;
                        }

                        if (reference.Layer == null || reference.Layer.ElementLayer != ElementLayer.Default)
                        {
                            reference.Layer = new Layer(ElementLayer.Default);
                            hasChanged = true;
                        }

                        IFLDWire refWire = reference.Wire;
                        if (refWire != null)
                        {
                            if (refWire.Layer != null && refWire.Layer.ElementLayer != ElementLayer.Default)
                            {
                                refWire.Layer = new NetElement.Layer(ElementLayer.Default);
                                hasChanged = true;
                            }
                        }

                    }
                }
                else //has no ident
                {
                    // A reference without an ident becomes Unknown on the default layer.
                    if (reference.State != OperandState.Unknown)
                    {
                        reference.State = OperandState.Unknown;
                        hasChanged = true;
                    }

                    if (reference.Layer == null || reference.Layer.ElementLayer != ElementLayer.Default)
                    {
                        reference.Layer = new Layer(ElementLayer.Default);
                        hasChanged = true;
                    }

                    IFLDWire refWire = reference.Wire;

                    if (refWire != null)
                    {
                        if (refWire.Layer != null && refWire.Layer.ElementLayer != ElementLayer.Default)
                        {
                            refWire.Layer = new Layer(ElementLayer.Default);
                            hasChanged = true;
                        }
                    }
                }
            }

            return hasChanged;
        }

        /// <summary>
        /// Getter for a new template attribute
        /// </summary>
        /// <param name="net">the net</param>
        /// <returns>template attribute</returns>
        protected IFLDPartAttributes GetNewGenericTemplatedPartAttributes(IFLDNet net)
        {
            return new GenericTemplatedPartAttributes(net, this);
        }

        /// <summary>
        /// Determines whether [is power rail wire] [the specified wire].
        /// </summary>
        /// <param name="wire">The wire.</param>
        /// <returns>
        ///   <c>true</c> if [is power rail wire] [the specified wire]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsPowerRailWire(IFLDWire wire)
        {
            // A missing wire counts as a power rail, and so does a non-code layer, so both are
            // handled like the power rail.
            return wire == null || wire.Powerline || !wire.Layer.IsLayerCode;
        }

        /// <summary>
        /// Creates a new part object.
        /// </summary>
        /// <param name="net">The net containing the part.</param>
        /// <param name="uId">The u id.</param>
        /// <returns></returns>
        private static IFLDPart CreatePartObject(IFLDNet net, int uId)
        {
            if (net == null)
                throw new ArgumentNullException("net");

            // Part UIds must be unique within a net, so a duplicate raises an exception here
            // before anything is added.
            if (net.Parts.ContainsKey(uId))
                throw new System.ArgumentException("UID is already used by a already existing part.", "uId");

            Part p = new Part(uId);
            p.Net = net;
            // The part is registered in the net before its layer is set; callers get it back
            // already in net.Parts.
            net.Parts.Add(p);
            p.Layer = new Layer(Layer.Default);

            return p;
        }

        private bool IsDisabledEnoOnPowerline(IFLDNode current)
        {
            // This applies only to parts with ENO disabled whose line-in wire is a power rail or
            // missing.
            if (current.Part != null && current.Part.DisableENO)
            {
                IFLDWire inWire;
                current.Part.AccessHelper.TryGetWire(current.Part.GateFacade.GetLineInPinID(), out inWire);
                return IsPowerRailWire(inWire);
            }
            return false;
        }
        #endregion

        #endregion
    }
}
