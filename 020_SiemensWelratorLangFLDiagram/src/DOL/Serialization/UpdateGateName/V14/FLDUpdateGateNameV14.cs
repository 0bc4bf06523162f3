using System;

using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.V14.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using FLDInterface = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateGateName.V14.Impl;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateGateName.V14
{
    /// <summary>
    /// This class decorates the whole FLD-net.
    /// It receives a net exchange conform callbacks from serialization (a so called NetExchange)
    /// and maps all calls (callbacks) appropriately to FLD-api calls.
    /// This decorator will create additional forwarding objects which correlate 1:1 to 
    /// the FLD-API super structure. 
    /// </summary>
    class FLDUpdateGateNameV14 : FLDBaseV14
    {
       
        /// <summary>
        /// Shared with every net created by this decorator so all parts resolve gate names against
        /// the same library.
        /// </summary>
        private readonly FLDInterface.IFLDGateLib m_GateLib;
        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FLDUpdateGateNameV14"/> class. 
        /// </summary>
        /// <exception cref="ArgumentNullException">
        /// Gets thrown if any of the input arguments is value "null".
        /// </exception>
        
        public FLDUpdateGateNameV14(IErrorFeedback errorFeedback, IExchangeFLDContentV14 fldExchangeToDecorate,
                                    FLDInterface.IFLDGateLib gateLib)
            :
            base(errorFeedback, fldExchangeToDecorate)
        {
            // Checked here so a missing library fails at construction rather than when the first
            // net is added.
            if (gateLib == null)
            {
                throw new ArgumentNullException("gateLib");
            }
            m_GateLib = gateLib;
        }

        #endregion constructors

        #region implementing the decorator bridge

        /// <summary>
        /// Each new net gets the gate-name factory, so its parts are created as
        /// PartUpdateGateNameV14 and can be renamed.
        /// </summary>
        protected override NetBaseV14 GetNewBaseNet()
        {
            return new NetUpdateGateNameV14
                                (
                                    () => FldExchangeToDecorate.AddNet(),
                                    new FactoryUpdateGateNameV14(),
                                    ErrorFeedback,
                                    m_GateLib
                                );
            
        }
        #endregion implementing the decorator bridge
    }
}
