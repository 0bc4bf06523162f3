/*
 * Decorates V12 FLD content so that every net decorator it creates is a
 * NetGetBlockNamePartToLREFV12 built with FactoryGetBlockNamePartToLREFV12. That factory wraps
 * parts and instruction parts in the GetBlockName-specific decorators and gives references, call
 * parts and wires the base V12 decorators. The constructor rejects a null ident manager and stores
 * it with the compile-unit reference id. Both are handed unchanged to each net decorator, together
 * with the error feedback inherited from FLDBaseV12. Net exchange objects are not created up
 * front: each net decorator receives a delegate that calls AddNet on the decorated content only
 * when the delegate is invoked.
 */
using System;

using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.GetBlockName.PartToLREF.V12.Impl;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.GetBlockName.PartToLREF.V12
{
    /// <summary>
    /// Decorate FLD data to handle 'GetBlockName' parts.
    /// </summary>
    internal class FLDGetBlockNamePartToLREFV12 : FLDBaseV12
    {
        /// <summary>
        /// Set once in the constructor and passed to every net decorator created by GetNewBaseNet.
        /// </summary>
        private readonly IIdentManager m_IdentManager;
        /// <summary>
        /// Any int is accepted, including zero or negative values, because it is only stored and
        /// forwarded.
        /// </summary>
        private readonly int m_CompileUnitRefId;

        /// <summary>
        /// Decorate FLD data to handle 'GetBlockName' parts.
        /// </summary>
        /// <param name="errorFeedback">Error feedback</param>
        /// <param name="fldExchangeToDecorate">FLD data to decorate</param>
        /// <param name="identManager">Ident manager</param>
        /// <param name="compileUnitRefId">Compile-Unit reference id</param>
        public FLDGetBlockNamePartToLREFV12(IErrorFeedback errorFeedback,
                                            IExchangeFLDContentV12 fldExchangeToDecorate,
                                            IIdentManager identManager,
                                            int compileUnitRefId)
            : base(errorFeedback, fldExchangeToDecorate)
        {
            // The base constructor has already run at this point, so a null ident manager is
            // rejected only after FLDBaseV12 has taken the feedback and content.
            if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }

            m_IdentManager = identManager;
            m_CompileUnitRefId = compileUnitRefId;
        }

        /// <summary>
        /// Creates new decorators for nets
        /// </summary>
        /// <returns>NetGetBlockNamePartToLREFV12</returns>
        protected override NetBaseV12 GetNewBaseNet()
        {
            // Each call builds its own factory instance, so no two nets share a factory object.
            return new NetGetBlockNamePartToLREFV12(delegate { return FldExchangeToDecorate.AddNet(); },
                                            new FactoryGetBlockNamePartToLREFV12(),
                                            m_IdentManager,
                                            m_CompileUnitRefId,
                                            ErrorFeedback);
        }
    }
}
