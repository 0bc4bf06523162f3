/*
 * Adds two macros that carry a block's call-check variable through propagation: one at the start,
 * appended to the init section, and one at the end, placed in the block's DynamizeEnd section.
 * Both macros are resolved by GetPropagationMacro from the init section's macro target
 * information. Each gets its B-signature parameter set to one signature mapped from the call-check
 * variable with the fixed type bZero. Only the end macro also receives the call-check variable as
 * its Input parameter. The block extension is fetched from the supplement-caching factory on each
 * wiring call rather than being kept in a field.
 */
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.ParameterDefinitions.BSignature;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System.Linq;
using InterfaceParameterDefinitions = global::Siemens.Welrator.Safety.Interface.InterfaceParameterDefinitions;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Propagation
{
    internal class CallCheckPropagationInserter : IBlockPropagationInserter
    {
        private readonly IProtectionInstructionFactory m_InstructionFactory;
        private readonly ICodedProtectionValueFactory m_ValueCreatorFactory;
        private readonly IInterfaceValueFactory m_InterfaceValueFactory;
        private readonly ISupplementCachingFailsafeObjectFactory m_FomFactory;
        private readonly IIdentifierMappingFactory m_IdentifierMappingFactory;

        public CallCheckPropagationInserter(IProtectionInstructionFactory instructionFactory,
                                            ICodedProtectionValueFactory valueCreatorFactory,
                                            IInterfaceValueFactory interfaceValueFactory,
                                            ISupplementCachingFailsafeObjectFactory fomFactory,
                                            IIdentifierMappingFactory identifierMappingFactory)
        {
            m_InstructionFactory = instructionFactory;
            m_ValueCreatorFactory = valueCreatorFactory;
            m_InterfaceValueFactory = interfaceValueFactory;
            m_FomFactory = fomFactory;
            m_IdentifierMappingFactory = identifierMappingFactory;
        }

        public void InsertBlockPropagationAtBegin(IPropagationCreatorData data)
        {
            // The start macro is looked up as Flx/InitAnd with a Bool source type class and an
            // unknown destination.
            var ppdcinMacro = GetPropagationMacro(data, MacroLookupIds.Flx, MacroSelectorIds.InitAnd, TypeClass.Bool, TypeClass.Unknown);
            WireDiMacroForCallCheckPropagationInit(ppdcinMacro, data);

            // Appended after wiring, so it follows whatever the init section already holds.
            data.InitSection.Add(ppdcinMacro);
        }

        public void InsertBlockPropagationAtEnd(IPropagationCreatorData data, IInstructionBlock instructionBlock)
        {
            // The end macro uses FlxInternal/And with both type classes unknown;
            // GetPropagationMacro still creates it with the init section as parent, although it is
            // added to DynamizeEnd below.
            var ppdcinMacro = GetPropagationMacro(data, MacroLookupIds.FlxInternal, MacroSelectorIds.And, TypeClass.Unknown, TypeClass.Unknown);
            WirePropagationCallCheckInternalMacro(ppdcinMacro, data);

            // Single throws unless the instruction block holds exactly one DynamizeEnd section, so
            // that section must exist before this runs.
            instructionBlock.OfType<IInstructionSection>().Single(t => t.TreeSectionDefinition == TreeSectionNames.DynamizeEnd).Add(ppdcinMacro);
        }

        /// <summary>
        /// Wires only the B-signature; the init macro gets no Input value.
        /// </summary>
        private void WireDiMacroForCallCheckPropagationInit(IMacroInstruction initDiMacroForCallCheckVariable, IPropagationCreatorData data)
        {
            var blockExtensions = m_FomFactory.Create<ICodedProtectionBlockExtension>(data.Block);
            WireBLastOfCallCheck(initDiMacroForCallCheckVariable, blockExtensions);
        }

        private void WirePropagationCallCheckInternalMacro(IMacroInstruction ppdcinMacro, IPropagationCreatorData data)
        {
            // Single throws unless the macro defines exactly one Input interface parameter.
            var macroParam = ppdcinMacro.InterfaceParameters.Single(InterfaceParameterDefinitions.Input);
            var blockExtensions = m_FomFactory.Create<ICodedProtectionBlockExtension>(data.Block);

            // The interface value is built in the macro's own coded tree.
            macroParam.Value = m_InterfaceValueFactory.CreateInterfaceValue(blockExtensions.CallCheckVariable, ppdcinMacro.CodedTree);

            WireBLastOfCallCheck(ppdcinMacro, blockExtensions);
        }

        private void WireBLastOfCallCheck(IMacroInstruction macro, ICodedProtectionBlockExtension block)
        {
            // Searches AllParameters rather than only the interface parameters; Single throws
            // unless exactly one B-signature parameter exists.
            var macroBSignatureParam = macro.AllParameters.Single(BSignatureParameterDefinitions.BSignature);
            macroBSignatureParam.Value = GetBLastOfCallCheck(block);
        }

        private IBSignatureValue GetBLastOfCallCheck(ICodedProtectionBlockExtension block)
        {
            // The mapping pairs the call-check variable with the fixed type bZero, and the
            // resulting signature is wrapped as a one-element array into the value.
            var bSig = m_IdentifierMappingFactory.CreateBSignatureMapping(block.CallCheckVariable, FailsafeFixedBSignatureType.bZero).GetOrCreateBSignature();
            return m_ValueCreatorFactory.CreateBSignatureValue(new IBSignature[] { bSig, });
        }

        private IMacroInstruction GetPropagationMacro(IPropagationCreatorData data,
                                                      MacroLookupIds lookupIds,
                                                      MacroSelectorIds macroSelector,
                                                      TypeClass src,
                                                      TypeClass dest)
        {

            // For both the start and the end macro, the target information comes from the init
            // section's coded tree, and the instruction is created under the init section with no
            // gate type.
            var macro = m_InstructionFactory.GetMacroById(data.InitSection.CodedTree.MacroTargetInformation, lookupIds, macroSelector, src, dest);
            return m_InstructionFactory.CreateMacroInstruction(data.InitSection, macro, FGateType.None);

        }
    }
}
