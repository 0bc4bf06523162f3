/*
 * Decorates a current FLD exchange content for serialization and supplies FLDBaseCurrent with
 * plain NetBaseCurrent nets built with the PartSymbolToAssignmentAttempt factory, not a dedicated
 * net subclass.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.PartSymbolToAssignmentAttempt.Current.Impl;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.PartSymbolToAssignmentAttempt.Current
{
    internal class FLDPartSymbolToAssignmentAttempt : FLDBaseCurrent
    {
        public FLDPartSymbolToAssignmentAttempt
        (
            IErrorFeedback errorFeedback,
            IExchangeFLDContentCurrent fldExchangeToDecorate,
            SerializationSzenario szenario
        ) :
            base(errorFeedback, fldExchangeToDecorate, szenario)
        { }

        protected override NetBaseCurrent GetNewBaseNet()
        {
            // NetBaseCurrent takes the error feedback before the factory, unlike
            // NetPartScale_XToScaleCurrent. The AddNet lambda is deferred, so no net is added to
            // the decorated exchange until the net calls it.
            return new NetBaseCurrent
            (
                () => FldExchangeToDecorate.AddNet(),
                ErrorFeedback,
                new FactoryPartSymbolToAssignmentAttempt()
            );
        }
    }
}
