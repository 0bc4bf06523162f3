using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    /// <summary>
    /// This A GenericInstruction contains all informations for a failsafe gate.
    /// </summary>
    [DebuggerDisplay("{DebugString(),nq}")]
    internal class GenericInstruction : InstructionBase, IGenericInstruction
    {
        private bool m_IsLocked;
        private IInstructionSection m_Section;

        private readonly IGenericInstructionBuildProfile m_InstructionBuildProfile;
        private readonly IInstructionBlock m_CodeBlock;
        private readonly IDataMemberResolverInternal m_DataMemberResolverInternal;
        private readonly ICallInstructionFactory m_CallInstructionFactory;
        private readonly ICallParameter m_CallParameter;
        private ICodedCall m_CodedCall;
        private readonly List<IMacroInstruction> m_MacrosForPreSecion;

        /// <summary>
        /// The failsafe gate type of the instruction
        /// Such as FST_F_INP_SF
        /// </summary>
        public FGateType AdditionalGateType
        {
            get;
            set;
        } = FGateType.NotDefined;

        public GenericInstruction(IInstructionCollection parent, InstructionType instructionType, IGenericInstructionBuildProfile instructionBuildProfile, GateType gateType, IInstructionBlock codeBlock, IDataMemberResolverInternal dataMemberResolverInternal, ICallInstructionFactory callInstructionFactory) : base(parent, instructionType)
        {
            // Only the build profile is checked for null. The code block, resolver and call
            // factory may be null, and are first used by the call-only members.
            m_InstructionBuildProfile = instructionBuildProfile ?? throw new ArgumentNullException(nameof(instructionBuildProfile));
            m_CodeBlock = codeBlock;
            m_DataMemberResolverInternal = dataMemberResolverInternal;
            m_CallInstructionFactory = callInstructionFactory;
            GateType = gateType;
            AllParameters = new Siemens.Welrator.Safety.Interface.InstructionParameterCollection<IInstructionParameter>(instructionBuildProfile.GetOutsideParameter());
            // Interface parameters are a filtered view of AllParameters. Both collections are
            // fixed at construction and come from the profile's outside parameters.
            InterfaceParameters = new Siemens.Welrator.Safety.Interface.InstructionParameterCollection<IInterfaceParameter>(AllParameters.OfType<IInterfaceParameter>());
            m_MacrosForPreSecion = new List<IMacroInstruction>();
            IsCall = instructionBuildProfile.IsCall;

            if (IsCall)
            {
                // Single() throws unless a call profile yields exactly one call parameter. That
                // keeps CallParameter non-null whenever IsCall is true.
                m_CallParameter = InterfaceParameters.OfType<ICallParameter>().Single();
            }
        }

        /// <summary>
        ///   <para>Interface for visitor pattern</para>
        /// </summary>
        /// <returns>
        ///   <para>TResult</para>
        /// </returns>
        /// <param name="visitor">
        ///   <para>Visitor</para>
        /// </param>
        /// <param name="data">
        ///   <para>Additional data</para>
        /// </param>
        /// <exception cref="T:System.ArgumentNullException">
        ///   <para>visitor is null</para>
        /// </exception>
        public override TResult Visit<TIn, TResult>(IInstructionVisitor<TIn, TResult> visitor, TIn data)
        {
            if (visitor == null)
            {
                throw new ArgumentNullException(nameof(visitor));
            }

            return visitor.Accept(data, this);
        }

        /// <summary>
        ///   <para>Interface for locking operation</para>
        /// </summary>
        /// <exception cref="T:System.InvalidOperationException">
        ///   <para>Already locked</para>
        /// </exception>
        public void Lock()
        {
            // Lock may run only once. A second call would fetch the section again and insert the
            // macros a second time.
            if (m_IsLocked)
            {
                throw new InvalidOperationException("This GenericInstruction has already been locked!");
            }

            m_IsLocked = true;
            // The section is fetched only once, at lock time. Before Lock, Section throws instead
            // of returning null.
            m_Section = m_InstructionBuildProfile.GetSection();

            //Add intros in front of whole instructions section
            foreach (IMacroInstruction macroInstruction in m_MacrosForPreSecion)
            {
                // Each macro is inserted at index 0, so after the loop the pre-section macros
                // stand in reverse order of adding. For example, with A then B added, the section
                // starts B, A.
                m_Section.Insert(0, macroInstruction);
            }

            //Free memory
            m_MacrosForPreSecion.Clear();
        }

        /// <summary>
        ///   <para>The failsafe expanding section</para>
        /// </summary>
        public IInstructionSection Section
        {
            get
            {
                CheckForLocked();
                return m_Section;
            }
        }

        /// <summary>
        /// Flag if the GenericInstruction is a call and thus contains a call parameter
        /// </summary>
        public bool IsCall
        {
            get;
        }

        /// <summary>
        /// The call parameter
        /// </summary>
        /// <exception cref="T:System.InvalidOperationException">
        ///   <para>Only call have a CallParameter.</para>
        /// </exception>
        public ICallParameter CallParameter
        {
            get
            {
                if (!IsCall)
                {
                    throw new InvalidOperationException("This GenericInstruction is no call!");
                }

                return m_CallParameter;
            }
        }

        /// <summary>
        /// The code block which is called
        /// </summary>
        /// <exception cref="T:System.InvalidOperationException">
        ///   <para>Only call have a CalledBlock.</para>
        /// </exception>
        public IInstructionBlock CalledBlock
        {
            get
            {
                if (!IsCall)
                {
                    throw new InvalidOperationException("This GenericInstruction is no call!");
                }

                return m_CodeBlock;
            }
        }

        /// <summary>
        /// Tries to return the coded data member for the passed interface parameter of the called instruction
        /// </summary>
        /// <param name="interfaceParameter">The interface parameter</param>
        /// <param name="dataMember">The coded data member for the passed interface parameter</param>
        /// <returns>True if the coded data member for the passed interface parameter could be determined, false otherwise.</returns>
        /// <exception cref="InvalidOperationException">Thrown if no call is be called.</exception>
        public bool TryGetCodedDataMember(IInterfaceParameter interfaceParameter, out ICompileInterfaceMember dataMember)
        {
            if (!IsCall)
            {
                throw new InvalidOperationException("This GenericInstruction is no call!");
            }

            return m_InstructionBuildProfile.TryGetCodedDataMember(interfaceParameter, out dataMember);
        }

        /// <summary>
        /// Returns the coded data member for the passed interface parameter of the called instruction.
        /// </summary>
        /// <param name="interfaceParameter">The interface parameter</param>
        /// <returns>the coded data member for the passed mapped interface parameter of the called instruction.</returns>
        /// <exception cref="ArgumentNullException">If the interface parameter is null.</exception>
        /// <exception cref="InvalidOperationException">If no GenericInstruction is not a call or no coded member could be found.</exception>
        public ICompileInterfaceMember GetCodedDataMember(IInterfaceParameter interfaceParameter)
        {
            if (interfaceParameter == null)
            {
                throw new ArgumentNullException(nameof(interfaceParameter));
            }

            if (!TryGetCodedDataMember(interfaceParameter, out ICompileInterfaceMember codedDataMember))
            {
                throw new InvalidOperationException("No coded member for interface parameter " + interfaceParameter.Name + " found.");
            }

            return codedDataMember;
        }

        /// <summary>
        /// Tries to return the plain (tool interface) data member for the passed interface parameter of the called instruction
        /// </summary>
        /// <param name="interfaceParameter">The interface parameter</param>
        /// <param name="plainDataMember">The plain (tool interface) data member for the passed interface parameter</param>
        /// <returns>True if the plain (tool interface) data member for the passed interface parameter could be determined, false otherwise.</returns>
        /// <exception cref="InvalidOperationException">Thrown if no call is be called.</exception>
        public bool TryGetPlainDataMember(IInterfaceParameter interfaceParameter, out ICompileInterfaceMember plainDataMember)
        {
            if (!IsCall)
            {
                throw new InvalidOperationException("This GenericInstruction is no call!");
            }

            return m_InstructionBuildProfile.TryGetPlainDataMember(interfaceParameter, out plainDataMember);
        }

        /// <summary>
        /// The finally called instruction.
        /// The instruction is either a call or a macro instruction.
        /// </summary>
        public IMacroInstruction CallInstruction
        {
            get
            {
                // The section must hold exactly one inner-call subsection, and that subsection
                // exactly one Call or CallOne macro. Otherwise Single() throws. The cast requires
                // every instruction in that subsection to be a macro instruction. Reading Section
                // first means this throws before Lock.
                return ((IInstructionComposite)Section.OfType<IInstructionSection>()
                    .Single(t => t.TreeSectionDefinition == TreeSectionNames.InnerCall))
                    .Instructions.Cast<IMacroInstruction>().Single(t => t.GateType == GateType.Call || t.GateType == GateType.CallOne);
            }
        }

        /// <summary>
        /// Returns the interface parameter which is mapped to the passed parameter data member.
        /// </summary>
        /// <param name="parameterDataMember">The parameter data member to be mapped.</param>
        /// <returns>The interface parameter which is mapped to the passed parameter data member.</returns>
        public IInterfaceParameter GetInterfaceParameter(ICompileInterfaceMember parameterDataMember)
        {
            // The member is first mapped back onto the called block. A member of another block
            // fails here with FCompilerException, before the profile is asked.
            parameterDataMember = ResolveDatamemberLocally(parameterDataMember);

            if (!m_InstructionBuildProfile.TryGetMappedParameter(parameterDataMember, out IInterfaceParameter interfaceParameter))
            {
                throw new FCompilerException("Failed to get mapped interface parameter " + parameterDataMember.Name + ".");
            }

            return interfaceParameter;
        }

        public bool TryGetInterfaceParameter(ICompileInterfaceMember parameterDataMember, out IInterfaceParameter interfaceParameter)
        {
            // The out value is set first because the && can stop before TryGetMappedParameter
            // assigns it.
            interfaceParameter = null;
            return TryResolveDatamemberLocally(parameterDataMember, out parameterDataMember) &&
                   m_InstructionBuildProfile.TryGetMappedParameter(parameterDataMember, out interfaceParameter);
        }

        public IEnumerable<IMacroInstruction> PreSectionMacros
        {
            get
            {
                // This is readable only before Lock. Afterwards the macros live in Section and the
                // list is empty.
                CheckForUnLocked("Property PreSectionMacros");
                return m_MacrosForPreSecion;
            }
        }
        public void AddMacroForPreSection(IMacroInstruction macro)
        {
            // A null macro is refused here so it can never reach Section.Insert during Lock.
            if (macro == null) throw new ArgumentNullException(nameof(macro));

            // Adding after Lock is refused, because Lock has already copied the list into the
            // section.
            CheckForUnLocked("Method AddMacroForPreSection");
            m_MacrosForPreSecion.Add(macro);
        }

        private void CheckForUnLocked(string access)
        {
            if (m_IsLocked)
                throw new InvalidOperationException("The GenericInstruction has already been locked! Access To'" + access + "' is forbidden!");
        }

        public ICodedCall CodedCall
        {
            get
            {
                if (!IsCall)
                {
                    throw new InvalidOperationException("This GenericInstruction is no call!");
                }

                // The coded call is created on first access and then reused. Every later read
                // returns the same instance.
                return m_CodedCall ?? (m_CodedCall = m_CallInstructionFactory.CreateCodedCall(this));
            }
        }

        /// <summary>
        /// All parameter of this instruction
        /// </summary>
        public IInstructionParameterCollection<IInstructionParameter> AllParameters
        {
            get;
        }

        /// <summary>
        /// All interface parameter of this instruction
        /// </summary>
        public IInstructionParameterCollection<IInterfaceParameter> InterfaceParameters
        {
            get;
        }

        /// <summary>
        /// The built instruction
        /// </summary>
        public IFCompilerIntrinsicInstruction Macro
        {
            get
            {
                // No caching is done here; every read asks the profile again.
                return m_InstructionBuildProfile.GetRepresentingMacro();
            }
        }

        /// <summary>
        /// The gate type of the generic instruction.
        /// </summary>
        public GateType GateType
        {
            get;
        }

        private void CheckForLocked()
        {
            if (!m_IsLocked)
            {
                // This throws FCompilerException, while the other state checks throw
                // InvalidOperationException.
                throw new FCompilerException("The GenericInstruction has not been locked yet!");
            }
        }

        private ICompileInterfaceMember ResolveDatamemberLocally(ICompileInterfaceMember dataMember)
        {
            if (!TryResolveDatamemberLocally(dataMember, out ICompileInterfaceMember result))
            {
                throw new FCompilerException("The data member " + dataMember.Name + " could not be resolved locally to " + m_CodeBlock.Name + ".");
            }

            return result;
        }

        private bool TryResolveDatamemberLocally(ICompileInterfaceMember dataMember, out ICompileInterfaceMember result)
        {
            // This check runs first, so TryGetInterfaceParameter throws rather than returning
            // false for a non-call.
            if (!IsCall)
                throw new FCompilerException("This GenericInstruction is no call!");

            // This method returns false for a member of another block, yet it reads result.Block
            // with no null check.
            result = m_DataMemberResolverInternal.UnResolve(dataMember);

            // Only members that belong to the called block count as resolved locally.
            if (!result.Block.Equals(m_CodeBlock.Block))
            {
                result = null;
            }

            return result != null;
        }

        protected override string DebugString()
        {
            var sb = new System.Text.StringBuilder(base.DebugString());
            sb.Append($" GateType={this.GateType}");
            sb.Append($" Locked={this.m_IsLocked}");
            if (this.IsCall)
            {
                // This reads CallParameter only when IsCall is true, because that getter throws
                // for a non-call.
                sb.Append($" CalledInstance={this.CallParameter.Value.Callable.InstanceName}");
            }
            return sb.ToString();
        }
    }
}
