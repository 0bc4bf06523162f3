using System;

using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FacadesInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FamilyFacade;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.GateFacade {
    /// <summary>
    /// Thin facade over the gate of one part: every call forwards to Part.Gate, filling in the
    /// part's own target type and attributes so callers only pass what varies.
    /// </summary>
    internal class PartGateFacade : IPartGateFacade {
        public PartGateFacade(Part part) {
            if (part == null) {
                throw new ArgumentNullException("part");
            }
            Part = part;
            FamilyFacade = new PartFamilyFacade(Part);
        }

        public GateTypeInternal GateType {
            get { return Gate.Type; }
        }

        public IPartFamilyFacade FamilyFacade { get; }

        /// <summary>
        /// Null when the part is not yet placed in a network; the chained getters below propagate
        /// that null.
        /// </summary>
        private IFLDNetDependency Dependency {
            get {
                if (Part != null && Part.Net != null)
                    return Part.Net.Dependency;
                return null;
            }
        }

        private ICompileUnit CompileUnit {
            get { return Dependency != null ? Dependency.CompileUnit : null; }
        }

        private IFLGFeatureSet FLGFeatureSet {
            get { return Dependency?.FLGFeatureSet; }
        }

        /// <summary>
        ///     Gets the linein pin.
        /// </summary>
        /// <returns>Linein Pin</returns>
        public IFLDPinInstance GetLineInPin() {
            return Gate.GetLineInPin(TargetType, PartAttributes);
        }

        /// <summary>
        ///     Gets the linein pin ID.
        /// </summary>
        /// <returns>LineinPin ID</returns>
        public IFLDPartConnectionInternalUId GetLineInPinID() {
            IFLDPinInstance pin = GetLineInPin();
            if (pin != null) {
                // The pin instance also carries its connection key, so its own UId is preferred
                // over the generic name lookup.
                return pin.UId;
            }

            // With no concrete pin the ID falls back to the generic line pin name.
            return PinID.Get(PinNames.LinePin);
        }

        /// <summary>
        ///     Gets the lineout pin.
        /// </summary>
        /// <returns>Lineout Pin</returns>
        public IFLDPinInstance GetLineOutPin() {
            return Gate.GetLineOutPin(TargetType, PartAttributes);
        }

        /// <summary>
        ///     Gets the lineout pin ID.
        /// </summary>
        /// <returns>LineoutPin ID</returns>
        public IFLDPartConnectionInternalUId GetLineOutPinID() {
            IFLDPinInstance pin = GetLineOutPin();
            if (pin != null) {
                return pin.UId;
            }

            // Shares the same fallback name as the line-in pin, so with no pin both IDs are equal.
            return PinID.Get(PinNames.LinePin);
        }

        /// <summary>
        ///     Check if the output can be negated.
        /// </summary>
        /// <returns>True if possible.</returns>
        public bool CanHaveNegatedOutput() {
            return Gate.CanHaveNegatedOutput(Part);
        }

        /// <summary>
        ///     Run the gates part check function.
        /// </summary>
        /// <returns>True, if check ok.</returns>
        public bool CheckPart() {
            return Gate.CheckPart(Part);
        }

        /// <summary>
        ///     Convert the operand types of the Plus Statement.
        /// </summary>
        /// <param name="st">Plus Statement.</param>
        public void ConvertOperandTypes(IPlusStatement st) {
            Gate.ConvertOperandTypes(Part, st);
        }

        /// <summary>
        ///     Expand out connections for many pin instances.
        /// </summary>
        /// <param name="c">Part connection.</param>
        /// <param name="p">Pin instance.</param>
        /// <returns>New part connection.</returns>
        public IFLDPartConnection ExpandManyPins(IFLDPartConnection c, IFLDPinInstance p) {
            return Gate.ExpandManyPins(Part, c, p);
        }

        /// <summary>
        ///     Get the first wire that comes in the part.
        /// </summary>
        /// <returns>Part connection.</returns>
        public IFLDPartConnection GetFirstInputConnection() {
            return Gate.GetFirstInputConnection(TargetType, Part);
        }

        /// <summary>
        ///     Get the pin that is the operand.
        /// </summary>
        public IFLDPinInstance GetOperandPin() {
            return Gate.GetOperandPin(TargetType);
        }

        /// <summary>
        ///     Determine if the gate has logical operators.
        /// </summary>
        public bool HasLogicalOperators() {
            return Gate.HasLogicalOperators(Part);
        }

        /// <summary>
        ///     Get the card count for the pin.
        /// </summary>
        /// <param name="pin">The FLDPin</param>
        /// <returns>Card count.</returns>
        public int GetCardForPin(IFLDPinInstance pin) {
            return Gate.GetCardForPin(pin, PartAttributes);
        }

        /// <summary>
        ///     Determine if the gate is a coil type.
        /// </summary>
        /// <returns>True if coil type.</returns>
        public bool IsCoilType() {
            return Gate.IsCoilType();
        }

        /// <summary>
        /// Writes go straight to the shared gate object, so every part using that gate sees the
        /// change.
        /// </summary>
        public PlusCommands[] Commands {
            get { return Gate.Commands; }
            set { Gate.Commands = value; }
        }

        /// <summary>
        ///     Gets the Plus Logic in operator.
        /// </summary>
        /// <returns>Plus Operator.</returns>
        public PlusOperator GetPlusLogicInOperator(bool bFirst, bool bNegated, TypeClass ot) {
            return Gate.GetPlusLogicInOperator(bFirst, bNegated, ot);
        }

        public bool NonInteruptable() {
            return Gate.NonInteruptable();
        }

        public void GenerateConnection(IFLDPartConnection con, IFLDPlusFragment frag) {
            Gate.GenerateConnection(con, frag);
        }

        public bool IsPinConnectable(IFLDPartConnectionInternalUId pinID) {
            return Gate.IsPinConnectable(pinID);
        }

        public bool ValidForPlusTargets() {
            return Gate.ValidForPlusTargets();
        }

        public bool ValidForClassicTargets() {
            return Gate.ValidForClassicTargets();
        }

        public bool CanUseAsContact() {
            return Gate.CanUseAsContact();
        }

        public bool IsAutoModeSupportedByGateAndCurrentBlockAndTemplateType(
            string templateVariableName) {
            // Throws if the compile unit is missing or its parent is not an ITargetInfoProvider;
            // the guarded Dependency and CompileUnit getters do not protect this cast.
            VELVOTROInfo targetInfo = ((ITargetInfoProvider)CompileUnit.Parent).PLC;

            FLDTarget gateSupportedTarget;
            // Auto mode needs the gate to map the current controller to an FLD target first; a
            // gate without that mapping reports false before any other check runs.
            if (Gate != null && Gate.TryGetFLDTarget(targetInfo, out gateSupportedTarget)) {
                // Only the template variable named exactly "SrcType" can use auto mode; the
                // comparison is ordinal and case-sensitive, so any other name, including null,
                // gives false.
                if (!string.Equals("SrcType", templateVariableName)) {
                    return false;
                }

                // Gate support is judged per target and per language of the owning network, so the
                // same gate can answer differently in different networks.
                if (!Gate.IsAutoModeSupported(gateSupportedTarget, Part.Net.Language)) {
                    return false;
                }

                // The feature set of the current block has the last word; this dereferences it
                // without a null check, so a part outside a network throws here.
                if (!FLGFeatureSet.IsAutoModeSupported()) {
                    return false;
                }

                // True only when the gate supports the target, the variable is "SrcType", and both
                // gate and block allow auto mode.
                return true;
            }

            return false;
        }

        public bool IsEnoDeactivationSupportedByGateAndCurrentBlock() {
            // The gate check runs first so that an unsupported gate returns false without touching
            // the block feature set.
            if (!IsEnoDeactivationSupportedByGate()) {
                return false;
            }

            // Like auto mode, this assumes a feature set is present once the gate check passed.
            return FLGFeatureSet.IsEnoDeactivationSupported();
        }

        public bool IsEnoDeactivationSupportedByGate() {
            VELVOTROInfo targetInfo = ((ITargetInfoProvider)CompileUnit.Parent).PLC;

            FLDTarget gateSupportedTarget;
            // Short-circuit order matters: the target lookup must succeed before its out value is
            // passed to the gate.
            return Gate != null && Gate.TryGetFLDTarget(targetInfo, out gateSupportedTarget) && Gate.IsEnoDeactivationSupported(gateSupportedTarget, Part.Net.Language);
        }

        private Part Part { get; }

        private IFLDGate Gate {
            // Not cached; the facade always reflects the part's current gate.
            get { return Part.Gate; }
        }

        private IFLDPartAttributes PartAttributes {
            get { return Part.PartAttributes; }
        }

        private CompilerSettings.TargetType TargetType {
            // Read through Part.Net, so it throws for a part without a network.
            get { return Part.Net.TargetType; }
        }
    }
}
