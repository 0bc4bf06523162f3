/*
 * Holds the state and signature plumbing shared by functional elements: a required signature
 * factory, an optional parent container, lazily built signature and impact lists, identity parts
 * keyed by identity type, and compensation values keyed by signature type. Initialize has to run
 * before any FSignature access, because it sets the type and base name, derives Identifier from
 * the base name, gets the FSignature container from the factory and then reloads compensation
 * values through a provider that the factory returns for this element. Calculation goes to a
 * calculator that the factory looks up by this element's runtime type. Reference positions are
 * read from the parent by this element's Name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    [DebuggerDisplay("Name= {Name} ")]
    internal abstract class BaseFunctionalElement :  
        IFunctionalElement, 
        IFEFSignatureCalculationDataProvider, 
        IFSignatureCalculationDataProvider,
        IFSignatureCalculationPartProvider,
        IFSignatureCalculatableElement,
        IFSignatureContentDefinable,
        IFSignatureCompensatable,
        IVisualizable
    {
        protected BaseFunctionalElement(IContainerFunctionalElement parent, IFSignatureFactory fSignatureFactory)
        {
            // The factory is required because Signatures, Impacts, Initialize and
            // ReloadCompensationValues all use it, while the parent is stored unchecked and may be
            // null.
            if (fSignatureFactory == null) throw new ArgumentNullException("fSignatureFactory");

            SignatureFactory = fSignatureFactory;
            ParentElement = parent;

            // Elements start non-negated, so NegationValue yields 1 until a caller sets IsNegated.
            IsNegated = false;
        }

        protected IFSignatureFactory SignatureFactory { get; private set; }

        /// <summary>
        /// This is null until Initialize assigns it, so GetFElementFSignature, GetFSignaturePart
        /// and GetRelevantSignatures throw NullReferenceException if called earlier.
        /// </summary>
        public virtual IFSignatureContainer FSignatures { get; private set; }
        public FunctionalElementType FEType { get; private set; }

        /// <summary>
        /// BaseContainerFunctionalElement.AddChildElement sets this to the container's child count
        /// before adding, so the first child gets 0, the second 1, and so on.
        /// </summary>
        public UInt32 PositionID
        {
            get; set;
        }

        /// <SUMMARY>
        /// The parent container of this element.
        /// </SUMMARY>
        public IContainerFunctionalElement ParentElement
        {
            get;
            private set;
        }

        public bool IsNegated
        {
            get;
            set;
        }

        public virtual Boolean HasImpact
        {
            get { return false; }
        }

        /// <SUMMARY>
        /// Generates a unique identifier for the element
        /// </SUMMARY>
        public virtual string Identifier
        {
            get; protected set;
        }
        #region OpType
        /// <summary>
        /// Base elements report 0, which reaches calculators as OpType; subclasses override it to
        /// supply their own value.
        /// </summary>
        protected virtual uint DataType
        {
            get
            {
                return 0;
            }
        }



        #endregion

        public virtual SignatureList Signatures
        {
            get
            {
                // Created on first access with the order-invariant algorithm and then reused, so
                // every caller adds to and reads the same list.
                if (m_SignatureList == null)
                {
                    m_SignatureList = new SignatureList(this, SignatureFactory, FSignatureOrderAlgorithm.OrderInvariant);
                }
                return m_SignatureList;
            }
        }

        public ImpactList Impacts
        {
            get
            {
                // Built lazily in the same way as Signatures, with the same factory.
                return m_ImpactList ?? (m_ImpactList = new ImpactList(this, SignatureFactory));
            }
        }

        private ImpactList m_ImpactList;

        protected SignatureList m_SignatureList;

        public virtual string Name { get { return m_BaseName; } }
        /// <summary>
        /// The container casts this key to its TKey when adding the element, so it stays null until
        /// Initialize has set Identifier.
        /// </summary>
        public virtual Object AccessKey { get { return Identifier; } }

        

        /// <summary>
        /// The order matters: m_BaseName must be set before GetPureFEIdentifier because the
        /// identifier ends with it, and FSignatures is created before the compensation values are
        /// reloaded.
        /// </summary>
        public void Initialize(FunctionalElementType feType, SignatureValidity validSignatures, String baseName)
        {
            FEType = feType;

            m_BaseName = baseName;

            Identifier = GetPureFEIdentifier();

            FSignatures = SignatureFactory.CreateFSignatureContainer(this, validSignatures);
            ((IFSignatureCompensatable)this).ReloadCompensationValues();
        }

        /// <summary>
        /// A signature type that the container marks invalid throws
        /// FunctionalSignatureCalculationException rather than returning null.
        /// </summary>
        public IFSignatureProvider GetFElementFSignature(FSignatureType sigType)
        {
            if (this.FSignatures.IsValid(sigType))
            {
                return this.FSignatures.GetSignature(sigType);
            }
            else
            {
                throw new FunctionalSignatureCalculationException(String.Format("The invalid signaturetype '{0}' was requested from element '{1}'", sigType, Name));
            }
        }

        public void AddReferencedSignature(IFSignatureProvider signature)
        {
            Signatures.AddSignature(signature);
        }

        protected string m_BaseName;

        private IDictionary<FSignatureType, IFSignatureValue> m_CompensationValues;

        private readonly IDictionary<IdentityType, IFSignaturePart> m_Identities = new Dictionary<IdentityType, IFSignaturePart>();

        

        /// <SUMMARY>
        /// Gets the pure identifier generated by type hash code, type name and name. This is unique for each different element.
        /// </SUMMARY>
        private String GetPureFEIdentifier()
        {
            // Concatenates three parts with no separator, so for example hash code 4711, type name
            // "Foo" and base name "X" give "4711FooX"; the string is not meant to be split back
            // into its parts.
            return GetHashCode().ToString(CultureInfo.InvariantCulture) + GetType().Name + m_BaseName;
        }

        #region IFSignatureCalculationPartProvider Members

        IFSignaturePart IFSignatureCalculationPartProvider.GetListSignaturePart()
        {
            return Signatures;
        }

        IFSignaturePart IFSignatureCalculationPartProvider.GetImpactSignaturePart()
        {
            return Impacts;
        }

        /// <summary>
        /// Applies the same validity check as GetFElementFSignature but returns the signature as a
        /// part, which AddSignaturePart then extends.
        /// </summary>
        IFSignaturePart IFSignatureCalculationPartProvider.GetFSignaturePart(FSignatureType sigType)
        {
            if (this.FSignatures.IsValid(sigType))
            {
                return this.FSignatures.GetSignature(sigType).AsPart();
            }
            else
            {
                throw new FunctionalSignatureCalculationException(String.Format("The invalid signaturetype '{0}' was requested from element '{1}'", sigType, Name));
            }
        }

        /// <summary>
        /// Throws if no part was registered for this type through AddIdentityPart; callers can test
        /// with HasIdentityPart first.
        /// </summary>
        public virtual IFSignaturePart GetIdentityPart(IdentityType identityType)
        {
            if (!m_Identities.ContainsKey(identityType))
            {
                throw new FunctionalSignatureException(String.Format("Functional element '{0}' without identity '{1}' detected", Name, identityType));
            }

            return (m_Identities[identityType]);
        }

        public virtual Boolean HasIdentityPart(IdentityType identityType)
        {
            return (m_Identities.ContainsKey(identityType));
        }
        #endregion

        #region IFEFSignatureCalculationDataProvider Members
        //Hierbei handelt es sich nun um die Positionen der Referenzen innerhalb der Codebausteine
        UInt32 IFEFSignatureCalculationDataProvider.GetGlobalReferencePosition()
        {
            // Both position lookups cast the parent to ICodeBlockFunctionalElement, so an element
            // whose parent is another kind of container throws InvalidCastException, and one
            // without a parent throws NullReferenceException.
            return ((ICodeBlockFunctionalElement)ParentElement).GetGlobalReferencePosition(Name);
        }

        UInt32 IFEFSignatureCalculationDataProvider.GetFirstUsagePosition()
        {
            return ((ICodeBlockFunctionalElement)ParentElement).GetLocalReferencePosition(Name);
        }

        UInt32 IFEFSignatureCalculationDataProvider.NegationValue
        {
            // Gives 1 for a plain element and the fixed constant 48673 for a negated one.
            get { return IsNegated ? 48673u : 1u; }
        }

        UInt32 IFEFSignatureCalculationDataProvider.OpType { get { return DataType; } }

        Boolean IFEFSignatureCalculationDataProvider.HasCompensationValue(FSignatureType type)
        {
            // Tests the field first so that a query does not allocate the dictionary.
            return HasCompensationValues() && CompensationValues.ContainsKey(type);
        }

        Boolean HasCompensationValues()
        {
            return m_CompensationValues != null;
        }

        IFSignatureValue IFEFSignatureCalculationDataProvider.GetCompensationValue(FSignatureType type)
        {
            if (HasCompensationValues())
            {
                // Only the dictionary's existence is checked, so a type that was never defined
                // makes the indexer throw KeyNotFoundException; HasCompensationValue checks both.
                return CompensationValues[type];
            }
            throw new FunctionalSignatureCalculationException("Tried to evtalin not existent compensationvalue. Call 'HasCompensationValue(FSignatureType)' before!");
        }

        IDictionary<FSignatureType, IFSignatureValue> CompensationValues
        {
            get
            {
                // Created on first use; because Initialize calls ReloadCompensationValues, which
                // clears through this property, the dictionary exists after Initialize even if the
                // provider defines no values.
                return m_CompensationValues ?? (m_CompensationValues = new Dictionary<FSignatureType, IFSignatureValue>());
            }
        }

        //The GetRelevantSignatures of CDataProvider are for getting/retrieving signature properties
        IEnumerable<Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components.IFSignature> IFSignatureCalculationDataProvider.GetRelevantSignatures(FSignatureTypeGroup signatureTypeGroup)
        {
            return this.FSignatures.GetRelevantSignatures(signatureTypeGroup);
        }
        #endregion

        #region IFEFSignatureCalculatableElement Members

        Boolean IFSignatureCalculatableElement.PerformCalculate(IFSignatureCalculatorFactory fSignatureCalculatorFactory, FSignatureTypeGroup fSignatureTypeGroup)
        {
            // The calculator is chosen by the runtime subclass type, and its boolean result is
            // returned unchanged.
            return fSignatureCalculatorFactory.GetCalculator(GetType()).Calculate(this, fSignatureTypeGroup);
        }
        #endregion

        #region IFSignatureCompensatable Members

        void IFSignatureCompensatable.DefineCompensationValue(FSignatureType type, IFSignatureValue value)
        {
            // Assigning through the indexer replaces an earlier value for the same type instead of
            // throwing.
            CompensationValues[type] = value;
        }

        void IFSignatureCompensatable.ReloadCompensationValues()
        {
            // Clearing first keeps values from an earlier load from surviving the reload.
            CompensationValues.Clear();

            SignatureFactory.GetFSignatureCompensationValueProvider(this).GetCompensationValues(this);
        }
        #endregion

        #region IFSignatureContentDefinable Members

        /// <summary>
        /// Goes through GetFSignaturePart, so an invalid signature type throws the same calculation
        /// exception.
        /// </summary>
        void IFSignatureContentDefinable.AddSignaturePart(FSignatureType sigType, IFSignaturePart part)
        {
            ((IFSignatureCalculationPartProvider)this).GetFSignaturePart(sigType).AddSignaturePart(part);
        }

        void IFSignatureContentDefinable.AddIdentityPart(IdentityType identityType, IFSignaturePart part)
        {
            // Dictionary.Add throws ArgumentException if an identity part is registered twice for
            // the same type.
            m_Identities.Add(identityType, part);
        }

        #endregion

        #region Visualization

        public virtual void Visualize(IVisualizer visualizer, int level)
        {
            visualizer.Visualize(this, level);
        }

        #endregion
    }
}
