/*
 * Models a read of a data-block element as a functional element that is always a DB state
 * reference object. Its identity and type name both come from the source's ident data access.
 * Without an ident, requesting either one throws FunctionalSignatureCalculationException.
 * OnInitialize passes the ident to the used I/O module detector, and the F-module usage properties
 * only forward that detector's answers, so they depend on that step. The data-block accessor
 * members count the read as using a data block only when the ident is a DB access that is not a
 * multi-instance access. The name and information provider members throw InvalidOperationException
 * otherwise.
 */
using System;
using System.Collections.Generic;

using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Visualization;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
	/// <summary>
	/// This element represents a read access to a DB element.
	/// </summary>
	/// <typeparam name="TSource">Denotes the source element for this element.</typeparam>
	/// <seealso cref="AttributedReferenceObjectOwnerFunctionalElement{TSource}" />
	/// <seealso cref="IIOModuleUsage" />
	/// <seealso cref="IDataBlockAccessor" />
	internal class AttributedDBReadAccessFunctionalElement<TSource>: AttributedReferenceObjectOwnerFunctionalElement<TSource>, IIOModuleUsage, IDataBlockAccessor
		where TSource: class, ISourceElement
	{
		private readonly IUsedIOModuleDetector m_UsedIOModuleDetector;

		public AttributedDBReadAccessFunctionalElement(ICodeBlockFunctionalElement parent, IFSignatureFactory fSignatureFactory, IUsedIOModuleDetector usedIoModuleDetector) 
			: base(parent, fSignatureFactory)
		{
			// The detector backs OnInitialize and both F-module properties, so a null is rejected
			// at construction.
			if(usedIoModuleDetector == null)
			{
				throw new ArgumentNullException("usedIoModuleDetector");
			}
			m_UsedIOModuleDetector = usedIoModuleDetector;
		}

		protected override IFSignatureValue IdentityValue
		{
			get
			{
				if(SourceData.HasIdent)
				{
					return SourceData.IdentDataAccess.GetIdentityValue();
				}
				else
				{
					throw new FunctionalSignatureCalculationException("DBReadAccessElement " + Name + " has no ident to create an identityvalue");
				}
			}
		}

		protected override void OnInitialize()
		{
			// Without an ident the detector is left uninitialized and no exception is raised here,
			// unlike in IdentityValue and GetTypeSpecificationName.
			if(SourceData.HasIdent)
			{
				m_UsedIOModuleDetector.Initialize(SourceData.IdentDataAccess);
			}
		}

		protected override string GetTypeSpecificationName(TSource sourceData)
		{
			if(sourceData.HasIdent)
			{
				return sourceData.IdentDataAccess.FETypeName;
			}
			else
			{
				// The message names the gate type because there is no ident to describe the
				// element.
				throw new FunctionalSignatureCalculationException(string.Format("DBReadAccessElement {0} has no ident to create a type based name", sourceData.GateType));
			}
		}

		public override FunctionalElementType GetReferenceObjectType()
		{
			return FunctionalElementType.DBStateReferenceObject;
		}

		#region IDataBlockAccessor Members

		bool IDataBlockAccessor.UsesDataBlock
		{
			// The type check guards the casts in the two members below. Any other kind of ident
			// data access, or a null one, yields false.
			get { return SourceData.IdentDataAccess is IDbAccessIdentDataAccess && !((IDbAccessIdentDataAccess)SourceData.IdentDataAccess).IsMultiInstAccess; }
		}

		string IDataBlockAccessor.DataBlockName
		{
			get
			{
				if(!((IDataBlockAccessor)this).UsesDataBlock)
				{
					throw new InvalidOperationException("This instance does not use a datablock. Ask UsesDataBlock prior to call this method.");
				}
				return ((IDbAccessIdentDataAccess)SourceData.IdentDataAccess).GetDbName();
			}
		}

		IDataBlockInformationProvider IDataBlockAccessor.GetDataBlockInformationProvider()
		{
			if(!((IDataBlockAccessor)this).UsesDataBlock)
			{
				throw new InvalidOperationException("This instance does not use a datablock. Ask UsesDataBlock prior to call this method.");
			}
			IDataBlockInformationProvider result;
			// The lookup goes through the parent code block and uses the DB name from the ident,
			// the same value DataBlockName returns. A miss is raised as a calculation error
			// instead of returning null.
			if(((ICodeBlockFunctionalElement)ParentElement).GetDataBlockInformationProvider(((IDbAccessIdentDataAccess)SourceData.IdentDataAccess).GetDbName(), out result))
			{
				return result;
			}
			throw new FunctionalSignatureCalculationException("A used data block could not be found in the list of failsafe blocks of the current runtimegroup.");
		}
		#endregion

		public override void Visualize(IVisualizer visualizer, int level)
		{
			if(visualizer == null)
			{
				throw new ArgumentNullException("visualizer");
			}

			// Passes this with its own static type so overload resolution picks the visualizer
			// overload for DB read accesses, if one exists.
			visualizer.Visualize(this, level);
		}

		#region IIOModuleUsage members

		/// <summary>
		/// Indication if this BodyElement uses a F-Module.
		/// </summary>
		public bool UsesFModule
		{
			get { return m_UsedIOModuleDetector.UsesFModule; }
		}

		/// <summary>
		/// Gets the list of used fModules
		/// </summary>
		public IEnumerable<IFModule> UsedFModules
		{
			get { return m_UsedIOModuleDetector.UsedFModules; }
		}

		#endregion
	}
}
