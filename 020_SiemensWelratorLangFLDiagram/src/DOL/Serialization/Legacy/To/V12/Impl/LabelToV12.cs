/*
 * Exposes a V12 exchange reference through the V14 reference interface, taking every member from
 * ReferenceToV12.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.To.V12.Impl
{
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.To.V12.Dependency;

    internal class LabelToV12 : ReferenceToV12, IExchangeReferenceV14, IUpdateAndFlushData
    {
        /// <summary>
        /// Both arguments pass unchanged to the base constructor; no state is added here.
        /// </summary>
        public LabelToV12(IExchangeReferenceV12 exchangeReference, IDependencyV12 dependency)
            : base(exchangeReference, dependency)
        {
        }
    }
}
