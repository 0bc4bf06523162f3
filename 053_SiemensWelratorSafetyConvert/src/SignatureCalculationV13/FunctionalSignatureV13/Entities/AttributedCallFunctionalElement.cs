/*
 * Models a block call as a functional element whose identity and system identity are looked up
 * from the library identifier accessor using the call's source data, and which reports itself as
 * global. It has impact only when the call has an instance data block. The data-block accessor
 * members depend on UsesDataBlock, which is true only for a call that has an instance data block
 * and is not a multi-instance. DataBlockName and GetDataBlockInformationProvider throw
 * InvalidOperationException otherwise, so callers must check UsesDataBlock first. The information
 * provider is found through the parent code block, keyed by the instance DB's variable name.
 */
using System;

using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.LibAccess;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Visualization;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
	/// <summary>
	/// Represents the functional aspect of a call instance.
	/// </summary>
	/// <typeparam name="TSource">Denotes the source element for this call, which must be a block call.</typeparam>
	/// <seealso cref="AttributedReferenceObjectOwnerFunctionalElement{TSource}" />
	/// <seealso cref="IDataBlockAccessor" />
	/// <seealso cref="IInstanceDBCallUser" />
	/// <seealso cref="IBlockCaller" />
	abstract class AttributedCallFunctionalElement<TSource> : AttributedReferenceObjectOwnerFunctionalElement<TSource>, IDataBlockAccessor, IInstanceDBCallUser, IBlockCaller
		where TSource:class, ISourceElement
	{

		protected AttributedCallFunctionalElement(ICodeBlockFunctionalElement parent, ILibIdentifierAccessor libIdentifierAccessor, IFSignatureFactory fSignatureFactory)
			: base(parent, fSignatureFactory)
		{
			// The accessor is queried on every read of IdentityValue and SystemIdentityValue, so a
			// null is rejected here instead of failing later during signature calculation.
			if(libIdentifierAccessor == null)
			{
				throw new ArgumentNullException("libIdentifierAccessor");
			}
			LibIdentifierAccessor = libIdentifierAccessor;
		}

		private ILibIdentifierAccessor LibIdentifierAccessor { get; set; }

		protected override IFSignatureValue IdentityValue
		{
			get { return LibIdentifierAccessor.GetMacroFunctionalIdentifier(SourceData); }
		}

		protected override IFSignatureValue SystemIdentityValue
		{
			get { return LibIdentifierAccessor.GetMacroSystemVersionIdentifier(SourceData); }
		}

		public override bool HasImpact
		{
			get { return SourceData.CallHasInstanceDataBlock; }
		}

		protected override string GetTypeSpecificationName(TSource sourceData)
		{
			return sourceData.GateType.ToString();
		}

		public IIdentDataAccess CallInstanceDBDataAccess { get { return SourceData.InstanceDataBlockIdentDataAccess; } }

		public override bool IsGlobal
		{
			get { return true;}
		}

		#region IDataBlockAccessor implementation

		bool IDataBlockAccessor.UsesDataBlock
		{
			// Both conditions are required: a multi-instance call with an instance DB reports
			// false here, so the two members below throw for it.
			get { return SourceData.CallHasInstanceDataBlock && !SourceData.CallHasMultiInstance; }
		}

		string IDataBlockAccessor.DataBlockName
		{
			get
			{
				if(!((IDataBlockAccessor)this).UsesDataBlock)
				{
					throw new InvalidOperationException("This instance does not use a datablock. Ask UsesDataBlock prior to call this method.");
				}
				return CallInstanceDBDataAccess.VariableName;
			}
		}

		IDataBlockInformationProvider IDataBlockAccessor.GetDataBlockInformationProvider()
		{
			if(!((IDataBlockAccessor)this).UsesDataBlock)
			{
				throw new InvalidOperationException("This instance does not use a datablock. Ask UsesDataBlock prior to call this method.");
			}
			IDataBlockInformationProvider result;
			// Casts back to the code block type the constructor requires for the parent, and uses
			// the variable name as key, the same value DataBlockName returns.
			if(((ICodeBlockFunctionalElement)ParentElement).GetDataBlockInformationProvider(CallInstanceDBDataAccess.VariableName, out result))
			{
				return result;
			}
			// A failed lookup becomes a calculation error instead of handing a null provider to
			// the caller.
			throw new FunctionalSignatureCalculationException("A datablock used by a call could not be found in the list of failsafe blocks of the current runtimegroup.");
		}


		#endregion

		#region IBlockCaller Members

		public IIdentDataAccess CalledBlockIdentDataAccess
		{
			get { return SourceData.IdentDataAccess; }
		}

		#endregion

		public override void Visualize(IVisualizer visualizer, int level)
		{
			if(visualizer == null)
			{
				throw new ArgumentNullException("visualizer");
			}

			visualizer.Visualize(this, level);
		}
	}

	internal class AttributedCodedCallFunctionalElement<TSource>:AttributedCallFunctionalElement<TSource>
		where TSource:class, ISourceElement
	{
		public AttributedCodedCallFunctionalElement(ICodeBlockFunctionalElement parent, ILibIdentifierAccessor libIdentifierAccessor, IFSignatureFactory fSignatureFactory):
			base(parent, libIdentifierAccessor, fSignatureFactory){}

		/// <summary>
		/// This repeats the base override so that this is passed with its derived static type,
		/// letting overload resolution pick a Visualize overload for the coded call where the
		/// visualizer has one.
		/// </summary>
		public override void Visualize(IVisualizer visualizer, int level)
		{
			if(visualizer == null)
			{
				throw new ArgumentNullException("visualizer");
			}

			visualizer.Visualize(this, level);
		}
	}
}
