/*
 * Decorator over a V12 FLD content writer whose nets are NetGetBlockNameLREFToPartV12 instances.
 * GetNewBaseNet passes on the ident manager and compile unit ref id. It also passes a callback
 * that adds the real net to the decorated writer when invoked, and the PartToLREF factory, so
 * parts are created as the PartToLREF types that the net's conversion casts to.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.GetBlockName.LREFToPart.V12
{
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
    using System;

    internal class FLDGetBlockNameLREFToPartV12 : FLDBaseV12
    {
        private readonly IIdentManager m_IdentManager;

        private readonly int m_CompileUnitRefId;

        public FLDGetBlockNameLREFToPartV12(IErrorFeedback errorFeedback, IExchangeFLDContentV12 fldExchangeToDecorate, IIdentManager identManager, int compileUnitRefId)
            : base(errorFeedback, fldExchangeToDecorate)
        {
            if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }
            m_IdentManager = identManager;
            m_CompileUnitRefId = compileUnitRefId;
        }

        protected override NetBaseV12 GetNewBaseNet()
        {
            return new NetGetBlockNameLREFToPartV12(
                                () => { return FldExchangeToDecorate.AddNet(); },
                                new PartToLREF.V12.Impl.FactoryGetBlockNamePartToLREFV12(),
                                m_IdentManager, m_CompileUnitRefId, ErrorFeedback);
        }
    }
}
