/*
 * Represents a call of a library block. Its identity is not a CRC over names but the functional
 * signature already stored in the called block's IBlockSignatureSupplement, wrapped as a signature
 * value. The call's identity therefore follows that block's signature. The variable name is the
 * library part display name, and the operand type is always TypeClass.ILibraryBlock. The version
 * GUID is exposed through ILibElementGUIDProvider.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.SignatureService;
using IFSignatureValue = Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.IFSignatureValue;
using BaseIdentDataAccess = global::Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories.IdentDataAccess.BaseIdentDataAccess;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
    internal class LibCallIdentDataAccess : BaseIdentDataAccess, ICallIdentDataAccess, ILibElementGUIDProvider
    {
        /// <summary>
        /// True only when the called code block is an IFFunctionBlock.
        /// </summary>
        public bool IsPlainFBCall
        {
            get
            {
                return ((ILibBlockCallWrapper)IdentWrapper).CodeBlock is IFFunctionBlock;
            }
        }

        public LibCallIdentDataAccess(IFunctionalSignatureBlFactory functionalSignatureBlFactory, ILibBlockCallWrapper identWrapper, bool isPlain)
            : base(functionalSignatureBlFactory, identWrapper, isPlain)
        {
        }

        public string GetBlockName()
        {
            return ((ILibBlockCallWrapper)IdentWrapper).CodeBlock.BlockName;
        }

        public IOfflineBlockBase CalledBlock
        {
            get { return ((ILibBlockCallWrapper)IdentWrapper).CodeBlock; }
        }

        string ILibElementGUIDProvider.GetVersionGuid()
        {
            return ((ILibBlockCallWrapper)IdentWrapper).VersionGuid.ToString();
        }

        public override string FETypeName
        {
            get
            {
                // The displayed name is the code block's BlockName, cleaned by IdentNameFormatter.
                return IdentNameFormatter.GetCleanName(GetBlockName());
            }
        }

        public override IFSignatureValue GetIdentityValue()
        {
            var block = CalledBlock;

            // Reads the called block's supplement on every call; nothing is cached.
            var fsig = FSignatureFactory.CreateFSignatureValue(block.GetSupplement<IBlockSignatureSupplement>().FunctionalSignature.Value);
            return fsig;
        }

        public override string VariableName
        {
            get
            {
                // The direct cast throws InvalidCastException when the called block is not an
                // IFBlock.
                return ((IFBlock)CalledBlock).GetFBlockExtension<IFLibraryBlock>().LibraryPartDisplayName;
            }
        }

        public override TypeClass OperandType
        {
            get { return TypeClass.ILibraryBlock; }
        }
    }
}
