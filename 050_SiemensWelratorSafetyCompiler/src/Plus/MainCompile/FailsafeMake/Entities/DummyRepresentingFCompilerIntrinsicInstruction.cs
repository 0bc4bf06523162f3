/*
 * Describes a compiler intrinsic instruction whose target code is unknown. The constructor copies
 * the identifying values, builds a gate macro description from the target and gate, and reads the
 * F-CPU from the target. The compiled macro, propagations and wiring restrictions cannot be read
 * and throw on access, so callers may use only the identifying properties, Interface, FCpu,
 * CompilerMacroInformation and Flags.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.MacroContent;
using Siemens.Welrator.Safety.Interface.Technology;
using Siemens.Welrator.Safety.Interface.Trees.CodeTree;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    internal class DummyRepresentingFCompilerIntrinsicInstruction : IFCompilerIntrinsicInstruction
    {
        public DummyRepresentingFCompilerIntrinsicInstruction(Guid blockVersionGuid, int functionalSignature, string displayName, string name, IContainedMembersBase<IInterfaceMember> blockInterface, ICompilerMacroTargetInformation target, GateType gate)
        {
            BlockVersionGuid = blockVersionGuid;
            FunctionalSignature = functionalSignature;
            DisplayName = displayName;
            Name = name;
            Interface = blockInterface;
            // The macro is always created with the selector NotInSafeObjectsNotAssigned, whatever
            // gate is passed.
            CompilerMacroInformation = Siemens.Welrator.Safety.Interface.CodeGeneration.CompilerMacroInformation.CreateGateMacro(target, gate, MacroSelectorIds.NotInSafeObjectsNotAssigned);
            // target is dereferenced here, so a null target fails no later than this line.
            FCpu = target.FCpu;
        }
        public Guid BlockVersionGuid { get; }
        public int FunctionalSignature { get; }
        public string DisplayName { get; }
        public string Name { get; }
        public IContainedMembersBase<IInterfaceMember> Interface { get; }
        public IFCpu FCpu { get; }
        public ICompilerMacroInformation CompilerMacroInformation { get; }
        /// <summary>
        /// Every read throws InvalidOperationException, as do Propagations and
        /// ParameterWiringRestrictions below.
        /// </summary>
        public ICompiledMacro CompiledMacro { get { throw new InvalidOperationException(); } }
        public IEnumerable<ICompilerMacroPropagation> Propagations { get { throw new InvalidOperationException(); } }
        public Dictionary<string, WiringRestrictionsEnum> ParameterWiringRestrictions { get { throw new InvalidOperationException(); } }
        /// <summary>
        /// This is constant, which tells consumers that no generated target code exists for this
        /// instruction.
        /// </summary>
        public MacroFlags  Flags { get { return MacroFlags.TargetCodeUnknown; } }
    }
}
