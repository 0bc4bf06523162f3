using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Visualization;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts
{
	/// <summary>
	/// Base for signature parts. Child parts are the observed elements, and the part's value is
	/// built from them plus its own optional PartSignature.
	/// </summary>
	internal abstract class BaseFSignaturePart : ObservedObserver<IFSignaturePart>, IFSignaturePart, IObservedObserver, IComparable<BaseFSignaturePart>, IFSignaturePartCalculatable, IEnumerable<IFSignaturePart>, IEnumerable, IVisualizable, IFSignaturePartVisualizable
	{
		public abstract IFSignatureValue PartSignature { get; }

		protected IFEFSignatureCalculationDataProvider ConcerningElement { get; private set;  }
		public FSignatureBitWidth BitWidth { get; private set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="BaseFSignaturePart"/> class.
		/// </summary>
		/// <param name="fElement">The f element.</param>
		/// <param name="typeSuffix">The type suffix.</param>
		/// <param name="signatureBitWidth"></param>
		/// <param name="orderAlgorithm">The order algorithm.</param>
		/// <exception cref="System.ArgumentNullException">
		/// fElement
		/// or
		/// typeSuffix
		/// </exception>
		protected BaseFSignaturePart(IFEFSignatureCalculationDataProvider fElement, string typeSuffix, FSignatureBitWidth signatureBitWidth, FSignatureOrderAlgorithm orderAlgorithm = FSignatureOrderAlgorithm.OrderInvariant)
			: base(fElement != null ? fElement.Name : string.Empty)
		{
			if (fElement == null) throw new ArgumentNullException("fElement");
			if (typeSuffix == null) throw new ArgumentNullException("typeSuffix");
			ConcerningElement = fElement;
			BitWidth = signatureBitWidth;
			OrderAlgorithm = orderAlgorithm;
			// Replaces the temporary identifier from the base constructor. Subclass constructors
			// add child parts only after this, so keys are final.
			Initialize(typeSuffix);
		}

		/// <summary>
		/// Initializes the identifier with the specified suffix.
		/// </summary>
		/// <param name="suffix">The type suffix.</param>
		public void Initialize(string suffix)
		{
			if (ConcerningElement != null)
			{
				// Example: element name "Motor", PositionID 3 and suffix "DT" give "Motor_3_DT".
				// The suffix separates several part types of one element.
				Identifier = string.Format("{0}_{1}_{2}", ConcerningElement.Name, ConcerningElement.PositionID.ToString(), suffix);
			}
		}

		/// <summary>
		/// Adds the calculation value.
		/// </summary>
		/// <param name="calculatorFactory"></param>
		/// <param name="signatureTypeGroup"></param>
		/// <param name="crcCalculator">The crc calculator.</param>
		/// <returns></returns>
		public virtual bool AddCalculationValue(IFSignatureCalculatorFactory calculatorFactory, FSignatureTypeGroup signatureTypeGroup,
			ref IFSignatureCrc crcCalculator)
		{
			var result = true;

			// &= does not short-circuit, so every child still feeds the CRC even after one has
			// returned false.
			foreach (IFSignaturePartCalculatable part in Parts.OfType<IFSignaturePartCalculatable>())
			{
				result &= part.AddCalculationValue(calculatorFactory, signatureTypeGroup, ref crcCalculator);
			}
			// The own value is fed after all children. Changing this order changes the resulting
			// CRC.
			if (HasPartSignature)
			{
				crcCalculator.CalcFuncSigCRC_NextValue(PartSignature);
			}
			return result;
		}

		/// <summary>
		/// Gets a value indicating whether this instance needs calculation.
		/// </summary>
		/// <value><c>true</c> if this instance needs calculation; otherwise, <c>false</c>.</value>
		public virtual bool NeedsCalculation
		{
			get { return false; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance is calculated.
		/// </summary>
		/// <value><c>true</c> if this instance is calculated; otherwise, <c>false</c>.</value>
		public virtual bool IsCalculated
		{
			get { return true; }
		}

		/// <summary>
		/// Performs the calculate part.
		/// </summary>
		/// <param name="calculatorFactory"></param>
		/// <param name="signatureTypeGroup"></param>
		/// <returns></returns>
		public virtual bool PerformCalculatePart(IFSignatureCalculatorFactory calculatorFactory, FSignatureTypeGroup signatureTypeGroup)
		{
			return true;
		}

		/// <summary>
		/// Gets a value indicating how the part have to be ordered for a calculation
		/// </summary>
		/// <value>The order algorithm.</value>
		public FSignatureOrderAlgorithm OrderAlgorithm { get; private set; }

		/// <summary>
		/// Adds a subpart for the signature calculation
		/// </summary>
		/// <param name="part">The partial function signature</param>
		public void AddSignaturePart(IFSignaturePart part)
		{
			AddObserved(part);
		}

		/// <summary>
		/// Gets a value indicating whether this instance has a own part signature.
		/// </summary>
		/// <value><c>true</c> if this instance has part signature; otherwise, <c>false</c>.</value>
		public virtual bool HasPartSignature { get { return false; } }

		/// <summary>
		/// Gets all parts of this signature part.
		/// </summary>
		/// <value>All parts</value>
		public IEnumerable<IFSignaturePart> Parts
		{
			get { return ObservedElements; }
		}

		/// <summary>
		/// partsResetted.Add returns false for parts already visited, so shared parts and cycles
		/// are reset only once. This instance itself is not added to the set.
		/// </summary>
		public virtual void ReInitializeValues(HashSet<IFSignaturePart> partsResetted, FSignatureBitWidth bitWidth, IFSignatureValue initialValue)
		{
			BitWidth = bitWidth;
			foreach (var part in Parts.Where(partsResetted.Add))
			{
				part.ReInitializeValues(partsResetted, bitWidth,initialValue);
			}
		}

		int IComparable<BaseFSignaturePart>.CompareTo(BaseFSignaturePart other)
		{
			// A null other sorts before this instance. Ordinal comparison keeps the order
			// independent of culture.
			if (other == null) return 1;
			return String.Compare(Identifier, other.Identifier, StringComparison.Ordinal);
		}

		IEnumerator<IFSignaturePart> IEnumerable<IFSignaturePart>.GetEnumerator()
		{
			return ObservedElements.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return ObservedElements.GetEnumerator();
		}

		void IVisualizable.Visualize(IVisualizer visualizer, int level)
		{
			visualizer.Visualize((IFSignaturePart) this, level);
		}

		string IFSignaturePartVisualizable.ElementName
		{
			// Generic type names contain a backtick, for example "List`1". It is replaced by an
			// underscore for display.
			get { return ConcerningElement.Name + " - " + GetType().Name.Replace('`', '_'); }
		}

		string IFSignaturePartVisualizable.Data
		{
			get { return DataForVisualization; }
		}

		bool IFSignaturePartVisualizable.HasData
		{
			get { return HasDataForVisualization;  }
		}

		protected virtual string DataForVisualization
		{
			get { return string.Empty; }
		}

		protected virtual bool HasDataForVisualization
		{
			get { return false; }
		}
	}
}
