/*
 * Extends the base net decorator with a serialization scenario value. The value is assigned in the
 * constructor and afterwards only read through the Szenario property, so code holding this net can
 * choose its behaviour from it.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.SwitchBox.CompareTextToSymbol.Current.Impl
{
    internal class NetCompareTextToSymbolCurrent : NetBaseCurrent
    {
        #region Private Fields

        /// <summary>
        /// Assigned only in the constructor; nothing shown changes it afterwards.
        /// </summary>
        SerializationSzenario m_Szenario;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// The first three arguments pass unchanged to the base net; the scenario is stored after
        /// the base constructor has run.
        /// </summary>
        public NetCompareTextToSymbolCurrent(Func<IExchangeNetCurrent> createExchangeToDecorateForFLD, IErrorFeedback errorFeedback, FactoryCurrent factory, SerializationSzenario szenario)
            : base(createExchangeToDecorateForFLD, errorFeedback, factory)
        {
            m_Szenario = szenario;
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Gets an enum indicating the szenario of content.
        /// </summary>
        public SerializationSzenario Szenario
        {
            get
            {
                return m_Szenario;
            }
        }

        #endregion Public Properties
    }
}
