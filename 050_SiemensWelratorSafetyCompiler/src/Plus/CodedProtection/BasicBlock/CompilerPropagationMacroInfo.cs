/*
 * Wraps one compiler macro propagation and a macro target as an IPropagationMacro. Each macro
 * property asks the propagation for the macro information of one PropagationUsageType at the
 * stored target and passes it through GetMacro to the macro code generator, so nothing is cached
 * and every read generates again. The coded data type comes from the plain-coded variable
 * conventions, except that ANY_32 is passed through unchanged. The coded variable and the
 * B-signature name are optional and must be checked through their Has properties before being
 * read.
 */
using System;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Compiler.Interfaces.Compiler;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BasicBlock
{
    internal class CompilerPropagationMacroInfo : IPropagationMacro
    {
        /// <summary>
        /// Source of every value exposed here; the other fields only turn its information into
        /// macros and types.
        /// </summary>
        private readonly ICompilerMacroPropagation m_Propagation;
        private readonly ICompilerMacroTargetInformation m_Target;
        private readonly IMacroCodeGenerator m_MacroCodeGenerator;
        private readonly IPlainCodedVariableConventions m_PlainCodedVariableConventions;

        public CompilerPropagationMacroInfo(ICompilerMacroPropagation propagation,
                                            ICompilerMacroTargetInformation target,
                                            IMacroCodeGenerator macroCodeGenerator,
                                            IPlainCodedVariableConventions plainCodedVariableConventions)
        {
            // All four dependencies are required and are checked in parameter order, so the first
            // null one is named in the exception.
            if (propagation == null)
            {
                throw new ArgumentNullException("propagation");
            }
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }
            if (macroCodeGenerator == null)
            {
                throw new ArgumentNullException("macroCodeGenerator");
            }
            if (plainCodedVariableConventions == null)
            {
                throw new ArgumentNullException("plainCodedVariableConventions");
            }
            m_Propagation = propagation;
            m_Target = target;
            m_MacroCodeGenerator = macroCodeGenerator;
            m_PlainCodedVariableConventions = plainCodedVariableConventions;
        }

        public bool HasCodedVariable
        {
            get { return m_Propagation.CodedVariable != null; }
        }

        public string CodedVariable
        {
            get 
            {
                // A null coded variable is reported as InvalidOperationException rather than
                // returned, so callers test HasCodedVariable first.
                if (!HasCodedVariable)
                {
                    throw new InvalidOperationException("This PropagationMacro has no coded variable. Please ask HasCodedVariable before accessing!");
                }

                return m_Propagation.CodedVariable;
            }
        }

        public IFCompilerIntrinsicInstruction CorrectionMacro
        {
            get
            {
                // The four macro properties differ only in the PropagationUsageType they pass;
                // each read calls GetMacroInformation and the generator again.
                return GetMacro(m_Propagation.GetMacroInformation(PropagationUsageType.CorrectionMacro, m_Target));
            }
        }

        public IFCompilerIntrinsicInstruction PropagationMacro
        {
            get
            {
                return GetMacro(m_Propagation.GetMacroInformation(PropagationUsageType.Propagation, m_Target));
            }
        }

        public IFCompilerIntrinsicInstruction PropagationSimulationMacro
        {
            get
            {
                return GetMacro(m_Propagation.GetMacroInformation(PropagationUsageType.PropagationSimulation,
                                                                  m_Target));
            }
        }

        public IFCompilerIntrinsicInstruction PropagationEliminationMacro
        {
            get
            {
                return GetMacro(m_Propagation.GetMacroInformation(PropagationUsageType.PropagationElimination,
                                                                  m_Target));
            }
        }

        public PropagationType PropagationType
        {
            get { return m_Propagation.PropagationType; }
        }

        public TypeClass CodedDataType
        {
            get 
            {
                // ANY_32 skips the conventions: a source type of ANY_32 gives ANY_32, while any
                // other source type is mapped by GetCodedOperandType.
                if (m_Propagation.SourceDataType == TypeClass.ANY_32)
                {
                    return TypeClass.ANY_32;
                }

                return m_PlainCodedVariableConventions.GetCodedOperandType(m_Propagation.SourceDataType);
            }
        }

        public TypeClass PlainDataType
        {
            // The plain type is the source type as is, so for ANY_32 the plain and coded types are
            // equal.
            get { return m_Propagation.SourceDataType; }
        }

        public bool HasBSignatureName
        {
            get { return m_Propagation.BSignatureName != null; }
        }

        public string BSignatureName
        {
            get
            {
                // Same guard as CodedVariable: a null B-signature name throws instead of being
                // returned.
                if (!HasBSignatureName)
                {
                    throw new InvalidOperationException("This PropagationMacro has no bsigngature name. Please ask HasBSignatureName before accessing!");
                }

                return m_Propagation.BSignatureName;
            }
        }

        private IFCompilerIntrinsicInstruction GetMacro(ICompilerMacroInformation macroInfo)
        {
            // Single point where macro information is turned into an intrinsic instruction.
            return m_MacroCodeGenerator.GetMacro(macroInfo);
        }
    }
}
