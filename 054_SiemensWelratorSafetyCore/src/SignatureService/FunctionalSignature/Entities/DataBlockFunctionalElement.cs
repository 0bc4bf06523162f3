using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
	/// <summary>
	/// This class represents a data block functional element of the item tree
	/// </summary>
	internal sealed class DataBlockFunctionalElement : BaseFunctionalElement, IDataBlockFunctionalElement, IBlockFSignatureCalculationDataProvider
	{
		#region Properties

		/// <summary>
		/// Gets access to the data block which corresponding to this functional element
		/// </summary>
		public IFDataBlock DataBlock
		{
			get;
			private set;
		}

		/// <inheritdoc/>
		public override object AccessKey
		{
			get
			{
				// The key is the name set in Initialize, which is the plain block's name and not
				// necessarily DataBlock.Name.
				return Name;
			}
		}

		/// <inheritdoc />
		public IFBlock FBlock => DataBlock;

		/// <summary>
		/// Gets the plain DB.
		/// This can be the object DB or optionally a DB with "original constants" if one exists (=> DBE)
		/// </summary>
		private IFBlock PlainFBlock
		{
			get
			{
				// The plain block is used only when the extension is both IFHasDataBlock and
				// IFCodedBlock and reports HasPlainBlock; in every other case the data block
				// stands for itself.
				if (DataBlock.FBlockExtension is IFHasDataBlock && DataBlock.FBlockExtension is IFCodedBlock
					&& ((IFCodedBlock)DataBlock.FBlockExtension).HasPlainBlock)
				{
					return ((IFCodedBlock)DataBlock.FBlockExtension).PlainBlock.GetFBlock<IFDataBlock>();
				}

				return DataBlock;
			}
		}

		/// <summary>
		/// Gets the element signature value of this functional element
		/// </summary>
		public IFSignatureValue BlockSignature => GetFElementFSignature(FSignatureType.ElementSignature).SignatureValue;

		#endregion

		/// <summary>
		/// Constructor...
		/// </summary>
		/// <param name="parent">Parent functional element</param>
		/// <param name="fSignatureFactory">The factory for generating and releasing the f-signatures</param>
		public DataBlockFunctionalElement(IContainerFunctionalElement parent, IFSignatureFactory fSignatureFactory)
			: base(parent, fSignatureFactory)
		{
		}

		/// <summary>
		/// Initializes the functional element by the given parameters
		/// </summary>
		/// <param name="feType">The type of this functional element</param>
		/// <param name="validSignatures">The valid signatures of this functional element</param>
		/// <param name="dataBlock">The data block corresponding to this element</param>
		public void Initialize(FunctionalElementType feType, SignatureValidity validSignatures, IFDataBlock dataBlock)
		{
			// DataBlock must be assigned first because PlainFBlock reads it; the element name then
			// comes from the plain block, so it can differ from DataBlock.Name.
			DataBlock = dataBlock;
			Initialize(feType, validSignatures, PlainFBlock.Name);
		}

		/// <summary>
		/// Gets the data block of this functional element
		/// </summary>
		IFBlock IBlockFSignatureCalculationDataProvider.GetFBlock()
		{
			// This is always the data block itself, even when a plain block exists.
			return DataBlock;
		}

		/// <summary>
		/// Gets the plain data block of this functional element
		/// </summary>
		IFBlock IBlockFSignatureCalculationDataProvider.GetPlainBlock()
		{
			// This returns the same object as GetFBlock when no plain block exists.
			return PlainFBlock;
		}

		/// <inheritdoc />
		public IFBlock GetFBlockWithInterface() => DataBlock;

		/// <inheritdoc/>
		public override void Visualize(IVisualizer visualizer, int level)
		{
			visualizer.Visualize(this, level);
		}
	}
}
