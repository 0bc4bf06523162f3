/*
 * Wraps a V11 exchange reference so it can be used as a V12 reference; the class declares nothing
 * beyond its constructor, so all behaviour comes from ReferenceToV11.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V11;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.To.V11.Dependency;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.To.V11
{
    class LabelToV11 : ReferenceToV11, IExchangeReferenceV12, IUpdateAndFlushData
    {
        /// <summary>
        /// Passes both arguments unchanged to the base constructor and does nothing more.
        /// </summary>
        public LabelToV11(IExchangeReferenceV11 exchangeReference, IDependency dependency)
            : base(exchangeReference, dependency)
        {
        }
    }
}
