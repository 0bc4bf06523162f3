/*
 * Wraps an F data block as a functional element. Initialize stores the block and names the element
 * after the block's plain counterpart when the block is coded and has one. The identity CRC and
 * both block accessors still use the stored block itself. AccessKey is that name, and
 * BlockSignature reads the element signature value from GetFElementFSignature.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.FSignatureComparer;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Visualization;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
	using System;
	using Siemens.Welrator.Safety.Interface.SSignature;
	using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
	using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
	using Siemens.Welrator.Safety.Interface.FOM;
	using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

	/// <summary>
	/// Implementation of a DataBlock functional element.
	/// </summary>
	internal sealed class DataBlockFunctionalElement :
		BaseFunctionalElement,
		IDataBlockFunctionalElement,
		IBlockFSignatureCalculationDataProvider
	{
		public Siemens.Welrator.Safety.Interface.FOM.IFDataBlock DataBlock { get; private set; }

		public override object AccessKey
		{
			get
			{
				// Whatever Name holds after Initialize, which received PlainFBlock.Name, so a
				// coded block is keyed by its plain block's name.
				return Name;
			}
		}

		protected override IFSignatureValue IdentityValue
		{
			get
			{
				return CalcIdentityValue();
			}
		}

		public Siemens.Welrator.Safety.Interface.FOM.IFBlock FBlock
		{
			get
			{
				return DataBlock;
			}
		}

		private Siemens.Welrator.Safety.Interface.FOM.IFBlock PlainFBlock
		{
			get
			{
				// All three conditions must hold: the extension implements both IFHasDataBlock and
				// IFCodedBlock, and reports HasPlainBlock. Only then is the plain block fetched as
				// an IFDataBlock.
				if ((DataBlock.FBlockExtension is Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFHasDataBlock) && (DataBlock.FBlockExtension is Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFCodedBlock) && ((Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFCodedBlock)DataBlock.FBlockExtension).HasPlainBlock)
				{ return ((Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFCodedBlock)DataBlock.FBlockExtension).PlainBlock.GetFBlock<IFDataBlock>(); }

				// Uncoded blocks, and coded ones without a plain block, fall back to the stored
				// block.
				return DataBlock;
			}
		}

		public IFSignatureValue BlockSignature
		{
			get
			{
				// Value of the ElementSignature entry, as opposed to the identity CRC.
				return GetFElementFSignature(FSignatureType.ElementSignature).SignatureValue;
			}
		}

		public DataBlockFunctionalElement(IContainerFunctionalElement parent, IFSignatureFactory fSignatureFactory)
			: base(parent, fSignatureFactory)
		{ }
		public void Initialize(FunctionalElementType feType, int validSignatures, IFDataBlock dataBlock)
		{
			// Must be assigned before the next line, since PlainFBlock dereferences DataBlock.
			DataBlock = dataBlock;
			Initialize(feType, validSignatures, PlainFBlock.Name);
		}
		private IFSignatureValue CalcIdentityValue()
		{
			var SigCrc = SignatureFactory.CreateFSignatureCrc(FSignatureOrderAlgorithm.OrderInvariant);
			// Uses DataBlock.Name, not the element Name. For a coded block, the identity therefore
			// follows the coded block while the element is named after the plain one.
			SigCrc.CalcFuncSigCRC_NextValue(DataBlock.Name);
			return SigCrc.CurrentValue;
		}
		Siemens.Welrator.Safety.Interface.FOM.IFBlock IBlockFSignatureCalculationDataProvider.GetFBlock()
		{
			// Like FBlock, this returns the stored block, never its plain counterpart.
			return DataBlock;
		}

		public override void Visualize(IVisualizer visualizer, int level)
		{
			// Unlike the reference element, this forwards the nesting level to the visualizer.
			visualizer.Visualize(this, level);
		}
	}
}
