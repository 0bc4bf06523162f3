using System;

using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Interface.FOM;
using IVisualizer = global::Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Visualization.IVisualizer;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
	/// <summary>
	/// Represents the functional part of a '@System' data block.
	/// </summary>
	/// <seealso cref="BaseFunctionalElement" />
	/// <seealso cref="IDataBlockFunctionalElement" />
	/// <seealso cref="IBlockFSignatureCalculationDataProvider" />
	internal class SystemDataBlockFunctionalElement : BaseFunctionalElement, IDataBlockFunctionalElement, IBlockFSignatureCalculationDataProvider
	{
		private readonly IBlockInterfaceSignatureCalculator m_BlockInterfaceSignatureCalculator;

		/// <summary>
		/// Null until Initialize runs; the identity values and block interfaces depend on it.
		/// </summary>
		public IFDataBlock DataBlock { get; private set; }

		/// <summary>
		/// Keyed by name, like system code blocks.
		/// </summary>
		public override object AccessKey
		{
            get { return Name; }
        }

		protected override IFSignatureValue IdentityValue
		{
			get {  return CalcIdentityValue(); }
		}

		protected override IFSignatureValue SystemIdentityValue
		{
			get { return CalcSystemIdentityValue(); }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SystemDataBlockFunctionalElement" /> class.
		/// </summary>
		/// <param name="parent">The parent element.</param>
		/// <param name="blockInterfaceSignatureCalculator">The calculator to get the signature of the system block.</param>
		public SystemDataBlockFunctionalElement(IContainerFunctionalElement parent, IBlockInterfaceSignatureCalculator blockInterfaceSignatureCalculator,
			IFSignatureFactory fSignatureFactory)
			: base(parent, fSignatureFactory)
		{
			if(blockInterfaceSignatureCalculator == null)
			{
				throw new ArgumentNullException("blockInterfaceSignatureCalculator");
			}
			m_BlockInterfaceSignatureCalculator = blockInterfaceSignatureCalculator;
		}

		/// <summary>
		/// Initializes the specified functional element type.
		/// </summary>
		/// <param name="feType">Functional element type.</param>
		/// <param name="validSignatures">Valid signatures.</param>
		/// <param name="dataBlock">The FDataBlock object.</param>
		public void Initialize(FunctionalElementType feType, int validSignatures, IFDataBlock dataBlock)
		{
			DataBlock = dataBlock;
			base.Initialize(feType, validSignatures, DataBlock.Name);
		}

		private IFSignatureValue CalcIdentityValue()
		{
			// The identity uses only the block name in an order-invariant CRC, so it stays the
			// same while the name is unchanged and ignores the block's content.
			IFSignatureCrc signatureCalculator = SignatureFactory.CreateFSignatureCrc(FSignatureOrderAlgorithm.OrderInvariant);
			signatureCalculator.CalcFuncSigCRC_NextValue(DataBlock.Name);
			return signatureCalculator.CurrentValue;
		}

		/// <summary>
		/// Internal implementation of the system identity calculation.
		/// </summary>
		/// <returns>The calculated system identifier of this system datablock.</returns>
		protected virtual IFSignatureValue CalcSystemIdentityValue()
		{
			IFSignatureCrc crc = SignatureFactory.CreateFSignatureCrc(FSignatureTypeGroup.SystemSignature);
			return m_BlockInterfaceSignatureCalculator.CalculateInterfaceSignature(crc, DataBlock, FSignatureTypeGroup.SystemSignature);
		}

		#region IBlockFSignatureCalculationDataProvider members

		IFBlock IBlockFSignatureCalculationDataProvider.GetFBlock()
		{
			return DataBlock;
		}

		#endregion

        #region IBlockFunctionalElement Members

        IFSignatureValue IBlockFunctionalElement.BlockSignature
        {
            get
            {
                // The block signature is the stored system signature of this element, not a fresh
                // calculation.
                return GetFElementFSignature(FSignatureType.SystemSignature).SignatureValue;
            }
        }

        IFBlock IBlockFunctionalElement.FBlock
        {
            get { return DataBlock; }
        }

        #endregion

        public override void Visualize(IVisualizer visualizer, int level)
		{
			visualizer.Visualize(this, level);
		}
	}
}
