/*
 * Declares a label variant of ReferenceFromV11 that adds no state or behaviour of its own.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.From.V11
{
    using ExchangeInterface.V12;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.From.V11.Dependency;

    internal class LabelFromV11 : ReferenceFromV11
    {
        /// <summary>
        /// Passes both arguments unchanged to the base constructor and does no checks here.
        /// </summary>
        public LabelFromV11(IExchangeReferenceV12 exchangeReference, IDependency dependency)
            : base(exchangeReference, dependency) { }
    }
}
