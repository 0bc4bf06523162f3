/*
 * Models a reference object that sits inside a data block but is not its root. Its identity
 * signature is a CRC of its own Name and not of a database name. Its data type is an identifier
 * stored by the four-argument Initialize, and all data-block questions go to its first local data
 * element. That Initialize must run before DataType is read.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.FSignatureComparer;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Visualization;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
	using System;
	using System.Linq;

	using Siemens.Welrator.Safety.Interface.SSignature;
	using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
	using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

	/// <summary>Represents an accessor for a reference object that is part of a database object but not the root object.
	/// The account for global database accesses and calculates signature values using the name of the reference (in opposite to absolut accesses which consider the database name)</summary>
	internal class DBReferenceObjectFunctionalElement :
		ReferenceObjectFunctionalElement,
		IDataBlockAccessor
	{

		/// <summary>
		/// Identifier of the data type.
		/// </summary>
		private uint m_DataTypeIdentifier;

		public DBReferenceObjectFunctionalElement(ICodeBlockFunctionalElement parent, IFSignatureFactory fSignatureFactory)
		 : base(parent, fSignatureFactory)
		{ }

		protected override IFSignatureValue IdentityValue
		{
			get
			{
				// Order-invariant CRC fed with only the reference Name, so two references with the
				// same name get the same identity value whatever block holds them.
				var SigCrc = SignatureFactory.CreateFSignatureCrc(FSignatureOrderAlgorithm.OrderInvariant);
				SigCrc.CalcFuncSigCRC_NextValue(Name);
				return SigCrc.CurrentValue;
			}
		}

		protected override UInt32 DataType
		{
			get
			{
				// Zero, the uint default, until the four-argument Initialize has stored an
				// identifier.
				return m_DataTypeIdentifier;
			}
		}


		public void Initialize(FunctionalElementType feType, Int32 validSignatures, String baseName, UInt32 dataTypeIdentifier)
		{
			// Assigned before the inherited three-argument Initialize runs, so DataType already
			// returns the new identifier during that call.
			m_DataTypeIdentifier = dataTypeIdentifier;
			Initialize(feType, validSignatures, baseName);
		}

		#region Implementation of IDataBlockAccessor
		bool IDataBlockAccessor.UsesDataBlock
		{
			get
			{
				// Only the first local data element is consulted, so LocalDataElements must not be
				// empty or First throws InvalidOperationException. If that element is not an
				// IDataBlockAccessor, the answer is false.
				IDataBlockAccessor Accessor = LocalDataElements.First() as IDataBlockAccessor;
				return (Accessor != null) && Accessor.UsesDataBlock;
			}
		}

		string IDataBlockAccessor.DataBlockName
		{
			get
			{
				// Callers must check UsesDataBlock first. When it holds, the name comes from the
				// same first element the check used.
				if (!((IDataBlockAccessor)this).UsesDataBlock)
				{ throw new InvalidOperationException("This instance does not use a datablock. Ask UsesDataBlock prior to call this method."); }
				return ((IDataBlockAccessor)LocalDataElements.First()).DataBlockName;
			}
		}

		IDataBlockInformationProvider IDataBlockAccessor.GetDataBlockInformationProvider()
		{
			// Same guard as DataBlockName; the provider is also taken from the first local data
			// element.
			if (!((IDataBlockAccessor)this).UsesDataBlock)
			{ throw new InvalidOperationException("This instance does not use a datablock. Ask UsesDataBlock prior to call this method."); }
			return ((IDataBlockAccessor)LocalDataElements.First()).GetDataBlockInformationProvider();
		}
		#endregion

		public override void Visualize(IVisualizer visualizer, int level)
		{
			// Hands only this element to the visualizer; the level argument is not forwarded.
			visualizer.Visualize(this);
		}
	}
}
