/*
 * Represents a call to another block as a functional element of the calling code block, so the
 * call can take part in the signature calculation. Each value it reports comes from the ident data
 * access passed in: the identity value, the referenced data type and, through the call-specific
 * view, the called F block. It never reports an impact, and it counts as a global, functionally
 * relevant reference object. Derived types can replace the identity values while keeping this
 * wiring.
 */
using System;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    internal class CalledBlockFunctionalElement : IntrinsicFunctionalElement,
        IReferenceObjectOwner, 
        IIdentOwner,
        ISatelliteElement,
        IBlockFSignatureCalculationDataProvider
    {
        /// <summary>
        /// Set only in the constructor, which rejects null, so every member that reads it can rely
        /// on it being present.
        /// </summary>
        protected readonly IIdentDataAccess m_IdentDataAccess;

        public CalledBlockFunctionalElement(
            ICodeBlockFunctionalElement parentElement, 
            IFunctionalElement declaringElement,
            IIdentDataAccess identDataAccess,
            IFSignatureFactory fSignatureFactory)
            : base(parentElement, fSignatureFactory)
        {
            // The null check runs after the base constructor has already run, because the base
            // call comes first.
            if (identDataAccess == null)
            {
                throw new ArgumentNullException("identDataAccess");
            }

            m_IdentDataAccess = identDataAccess;
            // The declaring element is stored as given, without a null check.
            BaseElement = declaringElement;
        }

        /// <summary>
        /// A call contributes no impact of its own.
        /// </summary>
        public override bool HasImpact
        {
            get { return false; }
        }

        protected override IFSignatureValue IdentityValue
        {
            get
            {
                return m_IdentDataAccess.GetIdentityValue();
            }
        }

        /// <summary>
        /// Always true, because the constructor rejects a null ident data access and the field is
        /// readonly.
        /// </summary>
        bool IIdentOwner.HasIdent
        {
            get { return m_IdentDataAccess != null; }
        }

        IIdentDataAccess IIdentOwner.IdentDataAccess
        {
            get
            {
                return m_IdentDataAccess;
            }
        }
        public virtual bool IsGlobal
        {
            get { return true; }
        }

        public virtual uint ReferencedDataType
        {
            get { return m_IdentDataAccess.CommonOperandType; }
        }

        public virtual IFunctionalElement ReferencedObject
        {
            get;
            set;
        }
        public virtual bool IsFunctionalRelevant
        {
            get { return true; }
        }

        public virtual FunctionalElementType GetReferenceObjectType()
        {
            return FunctionalElementType.ReferenceObject;
        }

        public IFunctionalElement BaseElement { get; }
        
        public override void Visualize(Visualization.IVisualizer visualizer, int level)
        {
            visualizer.Visualize((BaseFunctionalElement)this, level);
        }

        #region IBlockFSignatureCalculationDataProvider members

        /// <summary>
        /// The ident data access must also be an ICallIdentDataAccess, or the cast throws
        /// InvalidCastException. The result is null when the called block is not an IFBlock.
        /// </summary>
        IFBlock IBlockFSignatureCalculationDataProvider.GetFBlock()
        {
            ICallIdentDataAccess callIdentDataAccess = (ICallIdentDataAccess) m_IdentDataAccess;
            return callIdentDataAccess.CalledBlock as IFBlock;
        }
        #endregion
    }
}
