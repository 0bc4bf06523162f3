/*
 * Finds and caches the propagation macros of a macro instruction. GetPropagationMacrosFor computes
 * the list once per instruction through GetMacros. GetMacros keeps only those propagations of the
 * instruction's intrinsic macro that match its source and destination types, and wraps each one in
 * a propagation macro from the coded tree factory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Interfaces.Compiler;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Factory;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using IFCompilerIntrinsicInstruction = global::Siemens.Welrator.Safety.Interface.FailsafeLibrary.IFCompilerIntrinsicInstruction;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BasicBlock
{
    internal class PropagationMacros : IPropagationMacros
    {
        private readonly ICodedTreeFactory m_CodedTreeFactory;
        /// <summary>
        /// Uses the key type's own equality since no comparer is passed; an empty result is cached
        /// too, so such an instruction is not searched again.
        /// </summary>
        private readonly Dictionary<IMacroInstruction, IEnumerable<IPropagationMacro>> m_Cache;

        public PropagationMacros(ICodedTreeFactory codedTreeFactory)
        {
            if (codedTreeFactory == null)
            {
                throw new ArgumentNullException("codedTreeFactory");
            }
            m_CodedTreeFactory = codedTreeFactory;
            m_Cache = new Dictionary<IMacroInstruction, IEnumerable<IPropagationMacro>>();
        }

        public IEnumerable<IPropagationMacro> GetPropagationMacrosFor(IMacroInstruction macro)
        {
            // A null macro makes the dictionary lookup throw ArgumentNullException.
            if (!m_Cache.ContainsKey(macro))
            {
                m_Cache.Add(macro, GetMacros(macro).AsEnumerable());
            }

            return m_Cache[macro];
        }

        private IEnumerable<IPropagationMacro> GetMacros(IMacroInstruction instruction)
        {
            var propagationMacros = new List<IPropagationMacro>();
            MakeCompilerMacroPropagations(instruction.Macro, propagationMacros);

            return propagationMacros;
        }

        private void MakeCompilerMacroPropagations(IFCompilerIntrinsicInstruction macro,
                                                   List<IPropagationMacro> propagationMacros)
        {
            // Propagations whose IsPropagationOfType fails for the macro's source and destination
            // types are dropped, so the result can be empty.
            IEnumerable<ICompilerMacroPropagation> propagations =
                macro.Propagations.Where(
                    z =>
                    z.IsPropagationOfType(macro.CompilerMacroInformation.SourceType,
                                          macro.CompilerMacroInformation.DestinationType));

            foreach (ICompilerMacroPropagation propagation in propagations)
            {
                // Each kept propagation is wrapped together with the macro's
                // CompilerMacroInformation, in the order the macro lists them.
                propagationMacros.Add(m_CodedTreeFactory.CreatePropagationMacro(macro.CompilerMacroInformation,
                                                                                propagation));
            }
        }
    }
}
