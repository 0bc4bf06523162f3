/*
 * Turns a source instruction into a functional element chosen by its detected kind.
 * TryGetFunctionalElement first asks the detection registered for the instruction's static type
 * which FunctionalElementType it represents. It then looks up the valid-signature mask for that
 * type and lets the shared BL factory create the matching element. Finally it initializes the
 * element from the instruction. Type detections are registered once, in the constructor, after the
 * base constructor has set BLFactory, so every lookup after construction can use them.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories
{
	/// <summary>
	/// A factory used to generate functional elements that are based on attribute information.
	/// The real target type is known when initializing the element.
	/// </summary>
	internal class AttributedFunctionalElementFactory : BaseFunctionalElementFactory
	{
		/// <summary>
		/// Maps the static source type to the detection that classifies instructions of that type;
		/// filled once by InitalizeTypeDetections.
		/// </summary>
		private IDictionary<Type, IFunctionalElementDetection> m_TypeDetections;

		/// <summary>
		/// Constructor based on blFactory for all needed data.
		/// </summary>
		/// <param name="blFactory"> A business logic factory with all needed data. </param>
		public AttributedFunctionalElementFactory(IFunctionalSignatureBlFactory blFactory) : base(blFactory)
		{
			// Runs after the base constructor, which has already set BLFactory and rejected a null
			// factory, so the detection can be fetched from it here.
			InitalizeTypeDetections();
		}

		#region IFunctionalElementFactory
		/// <summary>
		/// <see cref="IFunctionalElementFactory.TryGetFunctionalElement{TSource}"/>
		/// </summary>
		public override bool TryGetFunctionalElement<TSource>(ICodeBlockFunctionalElement parentFElement, TSource sourceInstruction, out IFunctionalElement functionalElement)
		{
			functionalElement = null;
			// The generic TSource, not the runtime type of sourceInstruction, selects the
			// detection, so TSource must be a type registered in m_TypeDetections.
			FunctionalElementType elementType = DetectFunctionalElementType<TSource>(sourceInstruction);
			// The mask is fetched before the switch, so it is looked up even for an Undefined
			// element that ends up not being created.
			int validSignatureMask = m_ValidSignatures.GetSignatureMaskByType(elementType);
			// Several kinds share one creator: InvokeLib and InvokeLibCommBlock both yield a lib
			// call, input local and ref yield local data, and output local and ref yield output
			// data.
			switch (elementType)
			{
				case FunctionalElementType.InvokeBlock:
					functionalElement = BLFactory.GetUserCallFunctionalElement<TSource>(parentFElement, BLFactory.GetLibIdentifierAccessor());
					break;
				case FunctionalElementType.InvokeLib:
				case FunctionalElementType.InvokeLibCommBlock:
					functionalElement = BLFactory.GetLibCallFunctionalElement<TSource>(parentFElement, BLFactory.GetLibIdentifierAccessor());
					break;
				case FunctionalElementType.InputLocal:
				case FunctionalElementType.InputRef:
					functionalElement = BLFactory.GetLocalDataFunctionalElement<TSource>(parentFElement);
					break;
				case FunctionalElementType.DBReadAccess:
					functionalElement = BLFactory.GetDBReadAccessFunctionalElement<TSource>(parentFElement); 
					break;
				case FunctionalElementType.DBState:
					functionalElement = BLFactory.GetDBStateFunctionalElement<TSource>(parentFElement);
					break;
				case FunctionalElementType.Macro:
					functionalElement = BLFactory.GetMacroFunctionalElement<TSource>(parentFElement, BLFactory.GetLibIdentifierAccessor());
					break;
				case FunctionalElementType.ProxyObject:
					functionalElement = BLFactory.GetProxyFunctionalElement<TSource>(parentFElement);
					break;
				case FunctionalElementType.TabOperand:
					functionalElement = BLFactory.GetTabOperandFunctionalElement<TSource>(parentFElement, BLFactory.GetLibIdentifierAccessor());
					break;
				case FunctionalElementType.OutputLocal:
				case FunctionalElementType.OutputRef:
					functionalElement = BLFactory.GetOutputDataFunctionalElement<TSource>(parentFElement);
					break;
				case FunctionalElementType.Jump:
					functionalElement = BLFactory.GetJumpFunctionalElement<TSource>(parentFElement, BLFactory.GetLibIdentifierAccessor());
					break;
				case FunctionalElementType.Label:
					functionalElement = BLFactory.GetLabelFunctionalElement<TSource>(parentFElement);
					break;
				case FunctionalElementType.Neutral:
					functionalElement = BLFactory.GetNeutralFunctionalElement<TSource>(parentFElement);
					break;
				case FunctionalElementType.InvokeSystemBlock:
					functionalElement = BLFactory.GetCodedCallFunctionalElement<TSource>(parentFElement, BLFactory.GetLibIdentifierAccessor());
					break;
				// Undefined leaves functionalElement null, so no element is initialized and the
				// method returns false.
				case FunctionalElementType.Undefined:
					break;
				// Any type value not listed above still yields an element, created by the default
				// creator.
				default:
					functionalElement = BLFactory.GetDefaultFunctionalElement<TSource>(parentFElement);
					break;
			}
			// The created element must derive from AttributedBaseFunctionalElement of the same
			// TSource, or the cast throws InvalidCastException; initialization passes the detected
			// type, its mask and the source instruction.
			if (functionalElement != null)
			{
				((AttributedBaseFunctionalElement<TSource>)functionalElement).InitializeFromSource(elementType, validSignatureMask, sourceInstruction);
			}
			// Reports true only when a creator returned a non-null element.
			return functionalElement != null;
		}
		#endregion

		/// <summary>
		/// Delegates classification to the detection registered for TSource; the element itself is
		/// passed only as ISourceElement.
		/// </summary>
		private FunctionalElementType DetectFunctionalElementType<TSource>(ISourceElement sourceElement)
		{
			return GetTypeDetection<TSource>().DetectFunctionalElementType(sourceElement);
		}

		private void InitalizeTypeDetections()
		{
			// Only the IFNodeInfo detection is registered, taken from the BL factory.
			m_TypeDetections = new Dictionary<Type, IFunctionalElementDetection>(3);
			m_TypeDetections.Add(typeof(IFNodeInfo), BLFactory.GetNodeBasedFunctionalElementDetection());
		}

		private IFunctionalElementDetection GetTypeDetection<TSource>()
		{
			// Dictionary indexing throws KeyNotFoundException when TSource has no registered
			// detection; it does not fall back to a default.
			return m_TypeDetections[typeof(TSource)];
		}

		
	}
}
