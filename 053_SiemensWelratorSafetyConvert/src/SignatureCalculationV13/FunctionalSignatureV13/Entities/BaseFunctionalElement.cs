/*
 * Provides the common base for elements in the signature calculation tree. It keeps the factory
 * and the parent reference given at construction, and builds the signature list, impact list and
 * compensation dictionary on first use. Initialize must run after construction and before the
 * element is used: it sets the name, the Identifier (and with it AccessKey) and the FSignatures
 * container. Most of the calculation interfaces are implemented explicitly and forward to these
 * members. Calculation itself is delegated to a calculator that the factory picks by the element's
 * runtime type.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Visualization;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    /// <summary>
    /// Base class for the element hierarchy to keep references to its parent node in the calculation tree
    /// </summary>
    internal abstract class BaseFunctionalElement :
        IFunctionalElement,
        IFEFSignatureCalculationDataProvider,
        IFSignatureCalculationDataProvider,
        IFSignatureCalculationPartProvider,
        IFSignatureCalculatableElement,
        IFSignatureContentDefinable
    {
        #region fields

        /// <summary>
        /// The child element or structural data provider that is used to calculate impacts
        /// </summary>
        private ImpactList m_ImpactList;

        /// <summary>
        /// The child element or structural data provider that is used to calculate list signatures for signatures and calltree
        /// </summary>
        protected SignatureList m_SignatureList;

        /// <summary>
        /// This stays null until the CompensationValues getter first runs; HasCompensationValues
        /// tests for null so that a read does not allocate the dictionary.
        /// </summary>
        private IDictionary<FSignatureType, IFSignatureValue> m_CompensationValues;

        protected string m_BaseName;

        #endregion

        #region properties

        /// <summary>
        /// Each subclass supplies this value; containers return the factory's empty signature
        /// value.
        /// </summary>
        protected abstract IFSignatureValue IdentityValue { get; }

        protected IFSignatureFactory SignatureFactory { get; private set; }

        public virtual IFSignatureContainer FSignatures { get; private set; }

        public FunctionalElementType FEType { get; private set; }

        /// <summary>
        /// The parent's AddChildElement assigns this as the child's zero-based insertion index.
        /// </summary>
        public uint PositionID { get; set; }

        public IContainerFunctionalElement ParentElement { get; private set; }

        public bool IsNegated { get; set; }

        /// <summary>
        /// This is false by default; subclasses that contribute impacts override it.
        /// </summary>
        public virtual bool HasImpact
        {
            get { return false; }
        }

        public virtual string Identifier { get; protected set; }

        protected virtual IFSignatureValue SystemIdentityValue
        {
            get { return this.SignatureFactory.GetEmptySignatureValue(); }
        }

        /// <summary>
        /// This defaults to 0 and is exposed to calculators as OpType.
        /// </summary>
        protected virtual uint DataType { get { return 0; } }

        /// <summary>
        /// Built on first access with the order-invariant algorithm, so referenced signatures can
        /// be added before anything else touches the list.
        /// </summary>
        public virtual SignatureList Signatures
        {
            get
            {
                if (this.m_SignatureList == null)
                {
                    this.m_SignatureList = new SignatureList(this, this.SignatureFactory, FSignatureOrderAlgorithm.OrderInvariant);
                }
                return this.m_SignatureList;
            }
        }


        public ImpactList Impacts
        {
            get
            {
                if (this.m_ImpactList == null)
                {
                    this.m_ImpactList = new ImpactList(this, this.SignatureFactory);
                }
                return this.m_ImpactList;
            }
        }

        public virtual string Name { get { return this.m_BaseName; } }

        /// <summary>
        /// The parent container stores this element under this key; it is null until Initialize has
        /// set Identifier.
        /// </summary>
        public virtual object AccessKey { get { return this.Identifier; } }

        private bool HasCompensationValues()
        {
            return this.m_CompensationValues != null;
        }

        private IDictionary<FSignatureType, IFSignatureValue> CompensationValues
        {
            // The getter creates and caches the dictionary on first access, which also makes
            // HasCompensationValues true from then on.
            get { return (this.m_CompensationValues = this.m_CompensationValues ?? new Dictionary<FSignatureType, IFSignatureValue>()); }
        }

        #endregion

        #region ctor

        /// <summary>
        /// Only the factory is checked. A null parent is accepted, but the reference-position
        /// lookups below then fail.
        /// </summary>
        protected BaseFunctionalElement(IContainerFunctionalElement parent, IFSignatureFactory fSignatureFactory)
        {
            if (fSignatureFactory == null) throw new ArgumentNullException("fSignatureFactory");

            this.SignatureFactory = fSignatureFactory;
            this.ParentElement = parent;
            IsNegated = false;
        }

        #endregion

        /// <summary>
        /// Must be called once before the element is added to a container or used for calculation,
        /// since AccessKey, Name and FSignatures are unset until then.
        /// </summary>
        public void Initialize(FunctionalElementType feType, int validSignatures, string baseName)
        {
            this.FEType = feType;
            this.m_BaseName = baseName;
            // This needs m_BaseName, which is why the name is assigned on the line before.
            Identifier = this.GetPureFEIdentifier();
            // validSignatures goes to the factory and decides which signature types IsValid
            // accepts later.
            FSignatures = this.SignatureFactory.CreateFSignatureContainer(this, validSignatures);
            // The V13 provider returns no compensation values, so CompensationValues stays unset.
            var providerForgetCompensationValues = this.SignatureFactory.GetFSignatureCompensationValueProvider();
            providerForgetCompensationValues.GetCompensationValues();
        }

        /// <summary>
        /// A type the container does not accept throws FunctionalSignatureCalculationException
        /// rather than returning null.
        /// </summary>
        public IFSignatureProvider GetFElementFSignature(FSignatureType sigType)
        {
            if (FSignatures.IsValid(sigType))
                return FSignatures.GetSignature(sigType);

            throw new FunctionalSignatureCalculationException(string.Format("The invalid signaturetype '{0}' was requested from element '{1}'", sigType, Name));
        }

        public void AddReferencedSignature(IFSignatureProvider signature)
        {
            Signatures.AddSignature(signature);
        }

        /// <summary>
        /// Concatenates the hash code, the runtime type name and the base name; for example, hash
        /// 12345, type Foo and base name x give "12345Foox".
        /// </summary>
        private string GetPureFEIdentifier()
        {
            return GetHashCode().ToString(CultureInfo.InvariantCulture) + GetType().Name + m_BaseName;
        }

        #region IFSignatureCalculationPartProvider

        IFSignaturePart IFSignatureCalculationPartProvider.GetListSignaturePart()
        {
            return this.Signatures;
        }

        IFSignaturePart IFSignatureCalculationPartProvider.GetImpactSignaturePart()
        {
            return this.Impacts;
        }

        /// <summary>
        /// Uses the same validity check and message as GetFElementFSignature, but returns the
        /// signature as a part.
        /// </summary>
        IFSignaturePart IFSignatureCalculationPartProvider.GetFSignaturePart(FSignatureType sigType)
        {
            if (FSignatures.IsValid(sigType))
                return FSignatures.GetSignature(sigType).AsPart();

            throw new FunctionalSignatureCalculationException(string.Format("The invalid signaturetype '{0}' was requested from element '{1}'", sigType, Name));
        }

        #endregion

        #region IFEFSignatureCalculationDataProvider

        IFSignatureValue IFEFSignatureCalculationDataProvider.GetIdentityValue()
        {
            return this.IdentityValue;
        }

        /// <summary>
        /// Both position lookups cast the parent to ICodeBlockFunctionalElement and query it by
        /// Name. They throw if the parent is of another type, or is null.
        /// </summary>
        uint IFEFSignatureCalculationDataProvider.GetGlobalReferencePosition()
        {
            return ((ICodeBlockFunctionalElement)this.ParentElement).GetGlobalReferencePosition(Name);
        }

        uint IFEFSignatureCalculationDataProvider.GetFirstUsagePosition()
        {
            return ((ICodeBlockFunctionalElement)this.ParentElement).GetLocalReferencePosition(Name);
        }

        uint IFEFSignatureCalculationDataProvider.NegationValue
        {
            // Picks one of two fixed constants depending on IsNegated.
            get { return IsNegated ? 48673u : 1; }
        }

        uint IFEFSignatureCalculationDataProvider.OpType
        {
            get { return this.DataType; }
        }


        IFSignatureValue IFEFSignatureCalculationDataProvider.GetSystemIdentityValue()
        {
            return this.SystemIdentityValue;
        }

        /// <summary>
        /// Tests for null first, so the check never creates the dictionary.
        /// </summary>
        bool IFEFSignatureCalculationDataProvider.HasCompensationValue(FSignatureType type)
        {
            return this.HasCompensationValues() && this.CompensationValues.ContainsKey(type);
        }

        IFSignatureValue IFEFSignatureCalculationDataProvider.GetCompensationValue(FSignatureType type)
        {
            // Only the dictionary's existence is tested here. A key that is missing from an
            // existing dictionary falls through to the Dictionary indexer, which throws
            // KeyNotFoundException.
            if (HasCompensationValues()) return this.CompensationValues[type];
            throw new FunctionalSignatureCalculationException("Tried to evtalin not existent compensationvalue. Call 'HasCompensationValue(FSignatureType)' before!");
        }

        #endregion

        #region IFSignatureCalculationDataProvider

        IEnumerable<IFSignature> IFSignatureCalculationDataProvider.GetRelevantSignatures(FSignatureTypeGroup signatureTypeGroup)
        {
            return FSignatures.GetRelevantSignatures(signatureTypeGroup);
        }

        #endregion

        #region IFSignatureCalculatableElement

        bool IFSignatureCalculatableElement.PerformCalculate(IFSignatureCalculatorFactory fSignatureCalculatorFactory, FSignatureTypeGroup fSignatureTypeGroup)
        {
            // The calculator is chosen by the runtime type, so each subclass is calculated by the
            // calculator registered for it, with this element passed as the data source.
            return fSignatureCalculatorFactory.GetCalculator(GetType()).Calculate(this, fSignatureTypeGroup);
        }

        #endregion

        #region IFSignatureContentDefinable

        /// <summary>
        /// Routing through GetFSignaturePart means an invalid signature type throws the same
        /// calculation exception before any part is added.
        /// </summary>
        void IFSignatureContentDefinable.AddSignaturePart(FSignatureType sigType, IFSignaturePart part)
        {
            ((IFSignatureCalculationPartProvider)this).GetFSignaturePart(sigType).AddSignaturePart(part);
        }

        #endregion

        #region IVisualizable

        public virtual void Visualize(IVisualizer visualizer, int level)
        {
            visualizer.Visualize(this, level);
        }

        #endregion
    }
}
