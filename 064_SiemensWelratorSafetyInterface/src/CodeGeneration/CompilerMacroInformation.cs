/*
 * Builds the full compiler macro description used during actual compilation. It pairs the
 * target-independent gate, lookup, selector and type data held by the base class with a target's
 * CPU, PLC type and safety system version. The constructor is protected, so the static factories
 * are the only way to create one. The gate overloads turn a gate or F-gate into a lookup id
 * through the GateRelations maps and throw NoMacroFoundException when no entry exists. CreateMacro
 * takes a lookup id directly or copies a pre-information. HasGateType is fixed once in the
 * constructor.
 */
namespace Siemens.Welrator.Safety.Interface.CodeGeneration
{
    using System;

    using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.Trees.Coded;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

    /// <summary>
    /// Serves as its own ICompilerMacroTargetInformation by forwarding to the target given at
    /// creation, so an instance can be passed wherever a target is expected.
    /// </summary>
    internal class CompilerMacroInformation:
        CompilerMacroPreInformation,
        ICompilerMacroInformation,
        ICompilerMacroTargetInformation
    {
        #region methods

        /// <summary>
        /// Stores FGateType.DefinedOverIepl next to the mapped gate, so every macro created here
        /// ends up with HasGateType true, even when gate is GateType.Undef.
        /// </summary>
        public static ICompilerMacroInformation CreateGateMacro(
            ICompilerMacroTargetInformation target, GateType gate, MacroSelectorIds selector,
            TypeClass sourceType, TypeClass destinationType, Boolean enoIsEnabled)
        {
            MacroLookupIds lookupId;
            if (!GateRelations.GateSelectorMap.TryGetValue(gate, out lookupId))
            {
                // The message names the gate, selector and both types, so a missing map entry can
                // be traced back to the requested combination.
                throw new NoMacroFoundException(
                    String.Format(
                        "No {0} found for {1} @{2} from {3} to {4}.",
                        typeof(MacroLookupIds).Name,
                        gate, selector, sourceType, destinationType));
            }
            var macro = new CompilerMacroInformation(target, gate, FGateType.DefinedOverIepl, lookupId,
                selector, sourceType, destinationType, enoIsEnabled);
            return macro;
        }
        /// <summary>
        /// A gate macro with no source or destination type (Undefined) and ENO off: what 050's stand-in for an F-compiler
        /// intrinsic instruction carries (its macro is looked up by gate and selector alone).
        /// </summary>
        public static ICompilerMacroInformation CreateGateMacro(
            ICompilerMacroTargetInformation target, GateType gate, MacroSelectorIds selector)
        {
            return CreateGateMacro(target, gate, selector, TypeClass.Undefined, TypeClass.Undefined, false);
        }
        public static ICompilerMacroInformation CreateGateMacro(
            ICompilerMacroTargetInformation target, FGateType fgate, MacroSelectorIds selector,
            TypeClass sourceType, TypeClass destinationType, Boolean enoIsEnabled)
        {
            MacroLookupIds lookupId;
            if (!GateRelations.FGateSelectorMap.TryGetValue(fgate, out lookupId))
            {
                throw new NoMacroFoundException(
                    String.Format(
                        "No {0} found for {1} @{2} from {3} to {4}.",
                        typeof(MacroLookupIds).Name,
                        fgate, selector, sourceType, destinationType));
            }
            // GateType.Undef is stored, so HasGateType depends on fgate alone: ClusterPropagation
            // and Undef give false, and any other F-gate gives true.
            var macro = new CompilerMacroInformation(target, GateType.Undef, fgate, lookupId, selector,
                sourceType, destinationType, enoIsEnabled);
            return macro;
        }
        public static ICompilerMacroInformation CreateMacro(ICompilerMacroTargetInformation target,
            MacroLookupIds lookupId, MacroSelectorIds selector,
            TypeClass sourceType, TypeClass destinationType)
        {
            // Neither gate kind is set and ENO is off, so HasGateType is false for every macro
            // made here.
            var macro = new CompilerMacroInformation(target, GateType.Undef, FGateType.Undef, lookupId,
                selector, sourceType, destinationType, false);
            return macro;
        }

        public static ICompilerMacroInformation CreateMacro(ICompilerMacroTargetInformation target, CompilerMacroPreInformation preInformation)
        {
            // Copies every base value of preInformation, including EnoIsEnabled, and binds it to
            // target.
            return new CompilerMacroInformation(target, preInformation.GateType,
                preInformation.FGateType, preInformation.LookupId,
                preInformation.SelectorId, preInformation.SourceType, preInformation.DestinationType,
                preInformation.EnoIsEnabled);
        }

        #endregion // methods

        #region fields

        /// <summary>
        /// Read on every access to FCpu, TargetType and SafetySystemVersion, so those values follow
        /// the target object.
        /// </summary>
        readonly ICompilerMacroTargetInformation m_TargetInformation;

        #endregion // fields

        #region c'tors
        protected CompilerMacroInformation(ICompilerMacroTargetInformation targetInformation,
            GateType gateType, FGateType fGateType,
            MacroLookupIds lookupId, MacroSelectorIds selectorId,
            TypeClass sourceType, TypeClass destinationType, Boolean enoIsEnabled)
            : base(gateType, fGateType, lookupId, selectorId, sourceType, destinationType, enoIsEnabled)
        {
            // Rejecting null here keeps the delegating properties from failing later on a null
            // target.
            if (targetInformation == null)
            {
                throw new ArgumentNullException("targetInformation");
            }
            m_TargetInformation = targetInformation;

            // && binds tighter than ||, so this reads as: gate set, OR F-gate neither
            // ClusterPropagation nor Undef. For example, Undef with ClusterPropagation gives
            // false, and Undef with DefinedOverIepl gives true.
            HasGateType = gateType != GateType.Undef || fGateType != FGateType.ClusterPropagation && fGateType != FGateType.Undef;
        }
        #endregion // c'tors

        public override string ToString()
        {
            var baseString = base.ToString();
            // Appends the target's PLC type and safety system version to the base description.
            return String.Format("{0}. CPU: {1}@{2}", baseString, TargetType, SafetySystemVersion);
        }

        #region ICompilerMacroTargetInformation members

        public IFCpu FCpu
        {
            get { return m_TargetInformation.FCpu; }
        }

        public PlcType TargetType
        {
            get { return m_TargetInformation.TargetType; }
         }

        public MacroSafetySystemVersion SafetySystemVersion
        {
            get { return m_TargetInformation.SafetySystemVersion; }
        }

        public Boolean HasGateType { get; }

        #endregion // ICompilerMacroTargetInformation members
    }
}
