/*
 * Declares a label type for V14 that adds nothing to ReferenceFromV14; all behavior is inherited.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.From.V14.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Reference;
using Siemens.Welrator.Lang.Model;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.From.V14.Impl
{
    internal class LabelFromV14 : ReferenceFromV14
    {
        #region Init

        /// <summary>
        /// Hands both arguments unchanged to the base constructor and does no setup of its own.
        /// </summary>
        public LabelFromV14(IExchangeReferenceCurrent exchangeReference, IDependencyFromV14 dependency)
            : base(exchangeReference, dependency)
        {
        }

        #endregion

    }
}
