/*
 * Fills each D signature parameter of a macro instruction that matches SignatureOrTempNoValue with
 * the temp D variable of the parent block for that parameter's data type. The parent block is cast
 * to IFBlock, so an instruction whose block is not an IFBlock throws InvalidCastException. The
 * coded protection extension is requested from the caching factory once per matching parameter.
 */
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.ParameterDefinitions.DSignature;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using DataType = Siemens.Welrator.Safety.Interface.Trees.Coded.DataType;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    internal class TempDValueCreator : ValueCreatorBase
    {
        private readonly ISupplementCachingFailsafeObjectFactory m_SupplementCachingFailsafeObjectFactory;

        public TempDValueCreator(
            IInterfaceValueFactory interfaceValueFactory,
            ICodedProtectionValueFactory codedProtectionValueFactory,
            IIdentifierMappingFactory identifierMappingFactory,
            ISupplementCachingFailsafeObjectFactory supplementCachingFailsafeObjectFactory) :
            base(interfaceValueFactory, codedProtectionValueFactory, identifierMappingFactory)
        {
            m_SupplementCachingFailsafeObjectFactory = supplementCachingFailsafeObjectFactory;
        }

        public override void CreateValues(IMacroInstruction macroInstruction)
        {
            // When no parameter matches, the loop body never runs and the block is never cast.
            var singatureParameters =
                macroInstruction.AllParameters.OfType<IDSignatureParameter>(
                    DSignatureParameterDefinitions.SignatureOrTempNoValue);
            
            // Signatures are chosen by data type alone, so two parameters of the same data type
            // both get a signature made from the same temp D variable.
            foreach (var signatureParameter in singatureParameters)
            {
                var dataType = signatureParameter.DataType;

                var signatureValue = CreateValueOfTempD((IFBlock)macroInstruction.ParentInstructionBlock.Block, dataType);
                signatureParameter.Value = signatureValue;
            }
        }

        /// <summary>
        /// Looks up the temp D variable by data type in the extension's TempDVariables and wraps it
        /// as a D signature value.
        /// </summary>
        private IDSignatureValue CreateValueOfTempD(IFBlock fBlock, DataType dataType)
        {
            var block = m_SupplementCachingFailsafeObjectFactory.Create<ICodedProtectionBlockExtension>(fBlock);
            return CodedProtectionValueFactory.CreateDSignature(block.TempDVariables[dataType]);
        }
    }
}
