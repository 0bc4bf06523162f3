using System;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;
using Siemens.Welrator.Safety.Interface.SignatureService;
using FSignatureType = Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.FSignatureType;
using FReferenceType = Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.FReferenceType;
using IFSignatureVisualizable = Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization.IFSignatureVisualizable;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
    /// <summary>
    /// Proxying class for Functional Signature which also provides referencing functionalities for <see cref="IFSignatureVisualizable"/>
    /// </summary>
    internal class FSignatureProxy : IFSignatureProvider, IFSignatureVisualizable, IVisualizable
    {
        private readonly IFSignature m_Signature;

        public FSignatureProxy(IFSignature signature, FReferenceType referenceType)
        {
            m_Signature = signature ?? throw new ArgumentNullException(nameof(signature));
            RefType = referenceType;
        }

        /// <summary>
        /// Identifier of the signature
        /// </summary>
        public string Identifier => m_Signature.Identifier;
        /// <summary>
        /// Value of the signature
        /// </summary>
        public IFSignatureValue SignatureValue => m_Signature.SignatureValue;

        /// <summary>
        /// Gets the functional signature of the proxy
        /// </summary>
        public IFSignature GetFSignature()
        {
            return m_Signature;
        }

        public IFSignature AsTarget()
        {
            return m_Signature;
        }

        /// <summary>
        /// This delegates to the wrapped signature, so the part returned is that signature's part,
        /// not the proxy.
        /// </summary>
        public IFSignaturePart AsPart()
        {
            return m_Signature.AsPart();
        }

        /// <summary>
        /// Returns the ReferenceType of the proxy
        /// </summary>
        public FReferenceType RefType { get; }
        /// <summary>
        /// Returns the <see cref="SignatureType"/> of the proxy
        /// </summary>
        FSignatureType IFSignatureVisualizable.SigType => m_Signature.SignatureType;
        /// <summary>
        /// <see cref="IFunctionalElement.Name"/> of the proxied <see cref="IFSignature"/>
        /// </summary>
        string IFSignatureVisualizable.Name => ((IFSignatureVisualizable)m_Signature).Name;

        #region Visualizable

        void IVisualizable.Visualize(IVisualizer visualizer, int level)
        {
            visualizer.Visualize(this, level);
        }

        #endregion
    }
}
