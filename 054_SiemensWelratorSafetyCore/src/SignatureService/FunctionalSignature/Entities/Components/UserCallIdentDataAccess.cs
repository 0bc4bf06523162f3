/*
 * Provides identity data for a call to a user block, and the called block's original name serves
 * both as the type name and as the input of the identity CRC.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
	class UserCallIdentDataAccess : BaseIdentDataAccess, ICallIdentDataAccess
	{
		public UserCallIdentDataAccess(IFunctionalSignatureBlFactory functionalSignatureBlFactory, ICodeBlockCallWrapper identWrapper, bool isPlain)
			: base(functionalSignatureBlFactory, identWrapper, isPlain)
		{
		}

		public string GetBlockName()
		{
			return CalledBlock.OriginalBlockName;
		}

		public bool IsPlainFBCall
		{
			get { return CalledBlock.BlockType == BlockClass.PlainFBDataBlock; }
		}

		/// <summary>
		/// Fetched from the base class on every access instead of being stored.
		/// </summary>
		public IOfflineBlockBase CalledBlock
		{
			get
			{
				return GetCalledBlock();
			}
		}

		public override string FETypeName
		{
			get
			{
				return IdentNameFormatter.GetCleanName(GetBlockName());
			}
		}

		/// <summary>
		/// The CRC covers the raw original block name, while FETypeName uses its cleaned form.
		/// </summary>
		public override IFSignatureValue GetIdentityValue()
		{
			var crc = FSignatureFactory.CreateFSignatureCrc(FSignatureOrderAlgorithm.OrderInvariant);
			crc.CalcFuncSigCRC_NextValue(GetBlockName());
			return crc.CurrentValue;
		}

		/// <summary>
		/// Reported as a structure for every call, whatever block is called.
		/// </summary>
		public override TypeClass OperandType
		{
			get
			{
				return TypeClass.STRUCT; // FBs are always non uniform
			}
		}
	}
}
