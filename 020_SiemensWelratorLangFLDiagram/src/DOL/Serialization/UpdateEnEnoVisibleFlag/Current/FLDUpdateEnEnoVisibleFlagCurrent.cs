using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateEnEnoVisibleFlag.Current.Impl;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateEnEnoVisibleFlag.Current
{
    /// <summary>
    /// This class decorates the whole FLD-net.
    /// It receives a net exchange conform callbacks from serialization (a so called NetExchange)
    /// and maps all calls (callbacks) appropriately to FLD-api calls.
    /// This decorator will create additional forwarding objects which correlate 1:1 to 
    /// the FLD-API super structure. 
    /// </summary>
    class FLDUpdateEnEnoVisibleFlagCurrent
       : FLDBaseCurrent
    {
        /// <summary>
        /// Passed on to every net this decorator creates.
        /// </summary>
        IIdentManager m_IdentManager;

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FLDUpdateEnEnoVisibleFlagCurrent"/> class.
        /// </summary>
        /// <param name="fldExchangeToDecorate">
        /// Already constructed object which will be decorated by this new object created here.
        /// Lifetime of this decorated/forwarding Net.Exchange is (must be) longer than lifetime of
        /// this Net.Base.
        /// </param>
        /// <exception cref="ArgumentNullException">Thrown if 'identManager' is null.</exception>

        public FLDUpdateEnEnoVisibleFlagCurrent
                                (
                                    IExchangeFLDContentCurrent fldExchangeToDecorate,
                                    IErrorFeedback               errorFeedback,
                                    SerializationSzenario        szenario,
                                    IIdentManager    identManager
                                )
            :
            base(errorFeedback, fldExchangeToDecorate, szenario)
            
        {
            // Fails at construction rather than when the first net is created.
            if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }            
            m_IdentManager = identManager;
        }

        #endregion constructors

        #region implementing the decorator bridge

        /// <summary>
        /// Each net uses the flag factory, so its instructions and wires get the visibility
        /// decorators.
        /// </summary>
        protected override NetBaseCurrent GetNewBaseNet()
        {
            return new NetUpdateEnEnoVisibleFlagCurrent
                                                (
                                                    () => FldExchangeToDecorate.AddNet(),
                                                    ErrorFeedback,
                                                    new FactoryUpdateEnEnoVisibleFlagCurrent(),
                                                    m_IdentManager
                                                );
            
        }
        #endregion implementing the decorator bridge
    }
}
