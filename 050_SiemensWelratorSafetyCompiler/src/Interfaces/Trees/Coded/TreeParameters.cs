/*
 * Holds named tree section definitions, a base visitor that reduces instruction trees to a bool,
 * and a pair type for macro parameters. Each definition pairs a display name with a section type
 * and an instruction type. The visitor descends through blocks, generic instructions and sections
 * down to macros, and derived classes decide the result for each macro. A composite passes only
 * when all of its visited children pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded
{
    internal static class TreeSectionNames
    {
        /// <summary>
        /// This named false is passed as the fourth constructor argument for InnerCall, where the
        /// sections before it pass true.
        /// </summary>
        private const bool NotSplitable = false;

        /// <summary>
        /// Builds a new definition on each call, and its name embeds the target label. For example,
        /// Jump("L1") is named "JumpCorrection to L1".
        /// </summary>
        public static TreeSectionDefinition Jump(string label)
        {
            return new TreeSectionDefinition("JumpCorrection to " + label, SectionType.ControlFlow, InstructionType.Normal, true);
        }

        /// <summary>
        /// Static readonly fields, so every user of one of these names shares the same instance.
        /// </summary>
        public static readonly TreeSectionDefinition DynamizeEnd = new TreeSectionDefinition("DynamizeEnd", SectionType.StateWriting, InstructionType.Normal, true);

        public static readonly TreeSectionDefinition DynamizeStart = new TreeSectionDefinition("DynamizeStart", SectionType.DataFlow, InstructionType.Normal, true);

        public static readonly TreeSectionDefinition Propagation = new TreeSectionDefinition("Propagation", SectionType.DataFlow, InstructionType.Normal, true);

        public static readonly TreeSectionDefinition GlobalContextImport = new TreeSectionDefinition("GlobalContextImport", SectionType.DataFlow, InstructionType.Normal, true);

        public static readonly TreeSectionDefinition DCastSection = new TreeSectionDefinition("Initialize D-Signatures",SectionType.Unassigned, InstructionType.Normal, true);

        public static readonly TreeSectionDefinition EmptyBlock = new TreeSectionDefinition("Empty Block", SectionType.Main, InstructionType.InterfaceInstruction, true);

        public static readonly TreeSectionDefinition Call = new TreeSectionDefinition("Call", SectionType.Main, InstructionType.InterfaceInstruction, true);
        public static readonly TreeSectionDefinition GenericMacro = new TreeSectionDefinition("GenericMacro", SectionType.Main, InstructionType.InterfaceInstruction, true);

        /// <summary>
        /// This is the only definition in this group built with false as its fourth argument.
        /// </summary>
        public static readonly TreeSectionDefinition InnerCall = new TreeSectionDefinition("InnerCall", SectionType.Main, InstructionType.InterfaceInstruction, NotSplitable);

        // BasicBlock
        public static readonly TreeSectionDefinition BasicBlockInit = new TreeSectionDefinition("Initialize BasicBlock", SectionType.DataFlow, InstructionType.Normal);

        /// <summary>
        /// The BasicBlock definitions and LoopEnd use the three-argument constructor call.
        /// </summary>
        public static readonly TreeSectionDefinition BasicBlockInitBlockLevel = new TreeSectionDefinition("Initialize BasicBlock on block level", SectionType.DataFlow, InstructionType.Normal);

        public static readonly TreeSectionDefinition BasicBlockFinish = new TreeSectionDefinition("Finish BasicBlock", SectionType.StateWriting, InstructionType.Normal);

        public static readonly TreeSectionDefinition BasicBlockFinishBlockLevel = new TreeSectionDefinition("Finish BasicBlock on block level", SectionType.StateWriting, InstructionType.Normal);

        //End

        //Loop

        public static readonly TreeSectionDefinition LoopEnd = new TreeSectionDefinition("Loop end", SectionType.Unassigned, InstructionType.Normal);

        //End        
    }

    /// <summary>
    /// Each Accept reduces a node to a bool; derived classes must supply the macro case and may
    /// override the others.
    /// </summary>
    internal abstract class InstructionVisitorRecursiveBoolBase<TIn> : IInstructionVisitor<TIn, bool>
    {
        /// <summary>
        /// The null check and the ToList snapshot of the children run when this is called. The
        /// Select is deferred, so children are visited only as the caller enumerates the result.
        /// </summary>
        private IEnumerable<bool> VisitChildrenOf(IInstructionComposite target, TIn data)
        {
            if (target == null) throw new ArgumentNullException("target");

            return from instruction in target.Instructions.ToList()
                   select instruction.Visit(this, data);
        }

        /// <summary>
        /// The explicit interface members forward to protected overloads, which derived visitors
        /// override without exposing them as public.
        /// </summary>
        bool IInstructionVisitor<TIn, bool>.Accept(TIn data, IMacroInstruction macro)
        {
            return Accept(data, macro);
        }

        /// <summary>
        /// Macros are the leaves; each derived visitor decides what a macro yields.
        /// </summary>
        protected abstract bool Accept(TIn data, IMacroInstruction macro);

        bool IInstructionVisitor<TIn, bool>.Accept(TIn data, IGenericInstruction generic)
        {
            return Accept(data, generic);
        }

        protected virtual bool Accept(TIn data, IGenericInstruction generic)
        {
            // By default a generic instruction is judged by its section, so the result comes from
            // the section's children.
            return Accept(data, generic.Section);
        }

        bool IInstructionVisitor<TIn, bool>.Accept(TIn data, IInstructionBlock block)
        {
            return Accept(data, block);
        }

        protected virtual bool Accept(TIn data, IInstructionBlock block)
        {
            // All stops at the first false, so later children are never visited; a block with no
            // instructions yields true.
            return VisitChildrenOf(block, data).All(x => x);
        }

        bool IInstructionVisitor<TIn, bool>.Accept(TIn data, IInstructionSection section)
        {
            return Accept(data, section);
        }

        protected virtual bool Accept(TIn data, IInstructionSection section)
        {
            // The same short-circuit rule applies; a section with no instructions passes.
            return VisitChildrenOf(section, data).All(x => x);
        }

    }

    /// <summary>
    /// Pairs a macro instruction with an interface parameter; both are stored exactly as given,
    /// including null.
    /// </summary>
    internal class ParameterInstructionData
    {
        public ParameterInstructionData(IMacroInstruction macroInstruction, IInterfaceParameter interfaceParameter)
        {
            MacroInstruction = macroInstruction;
            InterfaceParameter = interfaceParameter;
        }

        public IMacroInstruction MacroInstruction { get; }
        public IInterfaceParameter InterfaceParameter { get; }
    }

}
