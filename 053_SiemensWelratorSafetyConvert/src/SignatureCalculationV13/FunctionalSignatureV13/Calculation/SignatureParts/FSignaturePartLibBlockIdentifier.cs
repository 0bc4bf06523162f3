/*
 * Adds a library block's version GUID as a signature value. This happens only for the 64-bit
 * functional signature group, and only for plain library source blocks or CPU communication
 * blocks. In every other case no value is set and HasPartSignature stays false, so the part adds
 * nothing to the CRC.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts
{
    /// <summary>
	/// A signature part that holds the library block identifier
	/// </summary>
	internal class FSignaturePartLibBlockIdentifier : FSignaturePartToCalculate
	{
		public FSignaturePartLibBlockIdentifier(IFSignaturePartFactory signaturePartFactory, IFSignatureFactory fSignatureFactory, IFEFSignatureCalculationDataProvider fElement)
			: base(signaturePartFactory, fSignatureFactory, fElement, FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.LibBlockIdentifier))
		{
		}

		/// <summary>
		/// This is true only after PerformCalculatePart has stored a value.
		/// </summary>
		public override bool HasPartSignature { get { return m_SignatureValue.HasValue; } }

		public override bool PerformCalculatePart(IFSignatureCalculatorFactory calculatorFactory, FSignatureTypeGroup signatureTypeGroup)
		{
			string libIdentifier;

			// For any other group, or for a block that matches neither check, the stored value is
			// not touched and the method still returns true.
			if (signatureTypeGroup == FSignatureTypeGroup.FunctionalSignature64 && TryGetLibBlockIdentifier(out libIdentifier))
			{
				var crc = SignatureFactory.CreateFSignatureCrc(signatureTypeGroup);

				// The stored value is what CalcFuncSigCRC_NextValue returns after the identifier
				// text is fed to a fresh CRC.
				m_SignatureValue = crc.CalcFuncSigCRC_NextValue(libIdentifier);
			}
			return true;
		}

		private bool TryGetLibBlockIdentifier(out string identifier)
		{
			var fBlock = ((IBlockFSignatureCalculationDataProvider) ConcerningElement).GetFBlock();

			// A coded system block qualifies only when it has a plain block that is itself a plain
			// library source block.
			if (IsPlainLibrarySourceBlock(fBlock.FBlockExtension) || IsCpuCommBlock(fBlock.FBlockExtension))
			{
				identifier = fBlock.GetFBlockExtension<IFLibraryBlock>().VersionGuid.ToString();
				return true;
			}
			
			identifier = string.Empty;
			return false;
		}

		private bool IsCpuCommBlock(IFBlockExtension block)
		{
			// All four conditions must hold: the main communication role, this origin, the
			// communication group and the IFCpuComBlock type.
			return block.Role == BlockMainRole.MAIN_COM_BLOCK && block.Origin == BlockOrigin.BE7_REUCK && 
				block.Group == BlockGroup.COMMUNICATION && block is IFCpuComBlock;
		}

		private bool IsPlainLibrarySourceBlock(IFBlockExtension block)
		{
			return block is IFPlainLibrarySourceBlock || 
				(block is IFCodedSystemBlock && ((IFCodedSystemBlock) block).HasPlainBlock && 
				((IFCodedSystemBlock)block).PlainBlock is IFPlainLibrarySourceBlock);

		}

		protected override string DataForVisualization
		{
			get 
			{
				string libIdentifier;

				// The GUID is shown only when a value was calculated and the block still
				// qualifies; otherwise the text N.A. is shown.
				if (HasPartSignature && TryGetLibBlockIdentifier(out libIdentifier))
				{
					return libIdentifier;
				}
				return "N.A.";
			}
		}

		protected override bool HasDataForVisualization
		{
			get
			{
				string libIdentifier;

				if (HasPartSignature && TryGetLibBlockIdentifier(out libIdentifier))
				{
					return true;
				}
				return false;
			}
		}
	}
}
