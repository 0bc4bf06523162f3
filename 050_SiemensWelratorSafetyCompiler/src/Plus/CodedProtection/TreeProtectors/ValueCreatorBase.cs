/*
 * Base for the value creators that fill the signature parameters of a macro instruction.
 * Subclasses implement CreateValues and combine the protected helpers. Add and AddZeroBTemp bind
 * an interface value into a section and then write its B signatures. AddDOffset and
 * AddDOffsetWithDdG set the single D offset parameter, and AddDCorr sets DCorr from a block
 * extension. Each B signature parameter is found through its interface parameter, so the binding
 * must succeed before any B signature is written.
 */
using System;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.ParameterDefinitions.BSignature;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.ParameterDefinitions.DSignature;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using InterfaceParameterDefinitions = global::Siemens.Welrator.Safety.Interface.InterfaceParameterDefinitions;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    internal abstract class ValueCreatorBase : IValueCreator
    {
        /// <summary>
        /// Private, unlike the other two factories, so subclasses reach it only through
        /// CreateInterfaceValue.
        /// </summary>
        private readonly IInterfaceValueFactory m_InterfaceValueFactory;

        protected ValueCreatorBase(
            IInterfaceValueFactory interfaceValueFactory,
            ICodedProtectionValueFactory codedProtectionValueFactory,
            IIdentifierMappingFactory identifierMappingFactory)
        {
            if (interfaceValueFactory == null)
            {
                throw new ArgumentNullException("interfaceValueFactory");
            }

            if (codedProtectionValueFactory == null)
            {
                throw new ArgumentNullException("codedProtectionValueFactory");
            }

            if (identifierMappingFactory == null)
            {
                throw new ArgumentNullException("identifierMappingFactory");
            }

            m_InterfaceValueFactory = interfaceValueFactory;
            CodedProtectionValueFactory = codedProtectionValueFactory;
            IdentifierMappingFactory = identifierMappingFactory;
        }

        public abstract void CreateValues(IMacroInstruction macroInstruction);

        /// <summary>
        /// Set once in the constructor, which rejects null, so it is never null afterwards.
        /// </summary>
        protected ICodedProtectionValueFactory CodedProtectionValueFactory
        {
            get;
            private set;
        }

        protected IIdentifierMappingFactory IdentifierMappingFactory
        { 
            get;
            private set;
        }

        private IDSignatureValue CreateDSignatureOffset(int value)
        {
            return CodedProtectionValueFactory.CreateDSignature(value);
        }

        /// <summary>
        /// Builds a tag interface value with the flag false, the form the subclasses use for
        /// compile interface members.
        /// </summary>
        protected IInterfaceValue CreateInterfaceValue(ICompileInterfaceMember dataMember, ICodedTree codedTree)
        {
            return m_InterfaceValueFactory.CreateInterfaceValue(
                dataMember,
                codedTree,
                false,
                InterfaceValueType.Tag);
        }

        /// <summary>
        /// temp becomes the only signature of the temp B parameter, and a null temp leaves that
        /// parameter unchanged. With clearInstanceBs, an existing instance B parameter gets an
        /// empty signature set. If no interface parameter can be found or taken, nothing is
        /// written.
        /// </summary>
        protected void Add(
            InterfaceSection section,
            IInterfaceValue value,
            IMacroInstruction macroInstruction,
            IBSignature temp,
            bool clearInstanceBs = true)
        {
            IInterfaceParameter parameter;
            if (TryFindOrAddNextInterface(value, section, macroInstruction, out parameter))
            {
                if (temp != null)
                {
                    AddB(parameter, macroInstruction, BSignatureType.Temp, temp);
                }

                if (clearInstanceBs)
                {
                    AddPossibleZeroB(parameter, macroInstruction, BSignatureType.Instance);
                }
            }
        }

        /// <summary>
        /// Same binding as Add, but the temp B parameter always gets a value built from an empty
        /// list, since AddB receives no signatures.
        /// </summary>
        protected void AddZeroBTemp(
            InterfaceSection section,
            IInterfaceValue value,
            IMacroInstruction macroInstruction,
            bool clearInstanceBs = true)
        {
            IInterfaceParameter parameter;
            if (TryFindOrAddNextInterface(value, section, macroInstruction, out parameter))
            {
                AddB(parameter, macroInstruction, BSignatureType.Temp);

                if (clearInstanceBs)
                {
                    AddPossibleZeroB(parameter, macroInstruction, BSignatureType.Instance);
                }
            }
        }

        /// <summary>
        /// Looked up with Single, so the instruction must carry exactly one D offset parameter.
        /// </summary>
        protected void AddDOffset(int value, IMacroInstruction macroInstruction)
        {
            var dOffsetParameter = macroInstruction.AllParameters.Single(
                DSignatureParameterDefinitions.DOffset);

            dOffsetParameter.Value = (IValue)CreateDSignatureOffset(value);
        }

        protected void AddDOffsetWithDdG(IMacroInstruction macroInstruction)
        {
            var dOffsetParameter = macroInstruction.AllParameters.Single(
                DSignatureParameterDefinitions.DOffset);

            // The offset value is PosDDg applied to the operand type of the D offset parameter's
            // own data type.
            dOffsetParameter.Value =(IValue)CreateDSignatureOffset(ProtectionConstants.PosDDg(dOffsetParameter.DataType.OperandType));
        }

        protected void AddDCorr(ICodedProtectionBlockExtension codedProtectionBlockExtension, IMacroInstruction macroInstruction)
        {
            macroInstruction.AllParameters.OfType<IDSignatureParameter>(
                DSignatureParameterDefinitions.DCorr).Single().Value
                    = (IValue)CodedProtectionValueFactory.CreateDSignature(codedProtectionBlockExtension.DCorrSignature);
        }

        /// <summary>
        /// Unlike AddPossibleZeroB, this requires exactly one B parameter for the type and
        /// interface parameter. The params array lets callers pass no signatures to get an empty B
        /// value.
        /// </summary>
        private void AddB(
            IInterfaceParameter parameter,
            IMacroInstruction macroInstruction,
            BSignatureType bSignatureType,
            params IBSignature[] signatures)
        {
            var bSignatureParameter = macroInstruction.AllParameters.Single(
                BSignatureParameterDefinitions.ByTypeAndParameter(bSignatureType, parameter));

            bSignatureParameter.Value =
                CodedProtectionValueFactory.CreateBSignatureValue(signatures);
        }

        private void AddPossibleZeroB(
            IInterfaceParameter parameter,
            IMacroInstruction macroInstruction,
            BSignatureType bSignatureType)
        {
            // The instance B parameter is optional, so a missing one is skipped rather than
            // treated as an error.
            var bSignatureParameter = macroInstruction.AllParameters.SingleOrDefault(
                BSignatureParameterDefinitions.ByTypeAndParameter(bSignatureType, parameter));
        
            if (bSignatureParameter != null)
            {
                bSignatureParameter.Value = CodedProtectionValueFactory.CreateBSignatureValue(
                    Enumerable.Empty<IBSignature>());
            }
        }

        private bool TryFindOrAddNextInterface(
            IInterfaceValue value,
            InterfaceSection section,
            IMacroInstruction instruction,
            out IInterfaceParameter foundParameter)
        {
            // A section parameter that already matches this value by BySectionInterfaceValue is
            // reused before any other parameter is taken.
            foundParameter =
                instruction.InterfaceParameters.SingleOrDefault(
                    InterfaceParameterDefinitions.BySectionInterfaceValue(section, value));

            if (foundParameter != null)
            {
                return true;
            }

            // Otherwise take the lowest SectionIndex among the parameters matched by
            // BySectionValue(section, false). With candidates at indices 3 and 1, the one at 1
            // receives value.
            var filteredAndOrderedInputs = instruction.InterfaceParameters
                    .OfType<IInterfaceParameter>(InterfaceParameterDefinitions.BySectionValue(section, false))
                    .OrderBy(x => x.SectionIndex);

            if (filteredAndOrderedInputs.FirstOrDefault() != null)
            {
                foundParameter = filteredAndOrderedInputs.First();
                foundParameter.Value = value;

                return true;
            }

            // No candidate in the section: foundParameter stays null and callers skip all B
            // signature writes.
            return false;
        }
    }
}
