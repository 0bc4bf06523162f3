/*
 * Represents a call to another block inside a code block's functional-element tree, built from
 * call ident data: it carries no impact, acts as a global reference named after the called block,
 * and supplies the called block to signature calculation. Every block lookup casts the ident data
 * access to ICallIdentDataAccess, so the object passed in must implement that interface.
 * BaseElement records the declaring element, and ReferencedObject is left for callers to set.
 */
using System;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.SignatureService;
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    internal class CalledBlockFunctionalElement : IntrinsicFunctionalElement, IReferenceObjectOwner, IIdentOwner, ISatelliteElement, IBlockFSignatureCalculationDataProvider, IBlockInterfaceFSignatureCalculationDataProvider, IFEFSignatureCalculationDataProvider, IFSignatureCalculationDataProvider, IIdentBasedFSignatureCalculationDataProvider
    {
        public CalledBlockFunctionalElement(ICodeBlockFunctionalElement parentElement, IFunctionalElement declaringElement, IIdentDataAccess identDataAccess, IFSignatureFactory fSignatureFactory)
            : base(parentElement, fSignatureFactory)
        {
            // Rejecting null here keeps m_IdentDataAccess non-null for the object's lifetime, so
            // IIdentOwner.HasIdent always reports true.
            if (identDataAccess == null)
            {
                throw new ArgumentNullException("identDataAccess");
            }

            m_IdentDataAccess = identDataAccess;
            BaseElement = declaringElement;
        }

        private string CalleeName
        {
            get { return ((ICallIdentDataAccess)m_IdentDataAccess).GetBlockName(); }
        }

        /// <summary>
        /// Reported as false unconditionally, so the call element itself contributes no impact.
        /// </summary>
        public override bool HasImpact
        {
            get { return false; }
        }

        private IFBlock PlainFBlock
        {
            get
            {
                // A coded system block that has a plain counterpart is replaced by that plain
                // block's FBlock. Any other called block is returned as an IFBlock, or as null if
                // it is not one.
                var codedSourceBlock = ((ICallIdentDataAccess)m_IdentDataAccess).CalledBlock as IFCodedSystemBlock;
                if (codedSourceBlock != null && codedSourceBlock.HasPlainBlock)
                {
                    return codedSourceBlock.PlainBlock.FBlock;
                }
                return ((ICallIdentDataAccess)m_IdentDataAccess).CalledBlock as IFBlock;
            }
        }

        bool IIdentOwner.HasIdent
        {
            get { return m_IdentDataAccess != null; }
        }
        IIdentDataAccess IIdentOwner.IdentDataAccess
        {
            get { return m_IdentDataAccess; }
        }

        public virtual bool IsGlobal
        {
            get { return true; }
        }
        public virtual string ReferenceName
        {
            get { return CalleeName; }
        }
        /// <summary>
        /// The data type reported for the reference comes from the ident's common operand type
        /// rather than from the called block.
        /// </summary>
        public virtual uint ReferencedDataType
        {
            get { return m_IdentDataAccess.CommonOperandType; }
        }
        public virtual IFunctionalElement ReferencedObject { get; set; }

        public virtual bool IsFunctionalRelevant
        {
            get { return true; }
        }

        public virtual FunctionalElementType GetReferenceObjectType()
        {
            return FunctionalElementType.ReferenceObject;
        }

        public IFunctionalElement BaseElement { get; }

        public override void Visualize(IVisualizer visualizer, int level)
        {
            visualizer.Visualize((BaseFunctionalElement)this, level);
        }

        IIdentDataAccess IIdentBasedFSignatureCalculationDataProvider.GetIdentDataAccess()
        {
            return m_IdentDataAccess;
        }

        /// <summary>
        /// Unlike GetPlainBlock, this returns the called block itself, even when it is a coded
        /// system block with a plain counterpart.
        /// </summary>
        IFBlock IBlockFSignatureCalculationDataProvider.GetFBlock()
        {
            return ((ICallIdentDataAccess)m_IdentDataAccess).CalledBlock as IFBlock;
        }

        IFBlock IBlockFSignatureCalculationDataProvider.GetPlainBlock()
        {
            return PlainFBlock;
        }
        public IFBlock GetFBlockWithInterface()
        {
            return ((ICallIdentDataAccess)m_IdentDataAccess).CalledBlock as IFBlock;
        }

        protected readonly IIdentDataAccess m_IdentDataAccess;
    }
}
