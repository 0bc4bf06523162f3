using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.SwitchBox.CompareSymbolToText.Current.Impl
{
    /// <summary>
    /// NetDecorator that holds the serialization scenario for the symbol to text mapping
    /// </summary>
    internal class NetCompareSymbolToTextCurrent : NetBaseCurrent
    {
        /// <summary>
        /// The scenario is fixed for the lifetime of the net and is read by every part created
        /// under it.
        /// </summary>
        private SerializationSzenario m_Szenario;

        #region constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="createExchangeToDecorateForFLD">a mehtod delegate pointing to the method to create the Exchange instance</param>
        /// <param name="errorFeedback">error feedback mechanism</param>
        /// <param name="factory">factory instance that creates the new Decorator objects</param>
        /// <param name="szenario">the serialization scenario</param>
        public NetCompareSymbolToTextCurrent(Func<IExchangeNetCurrent> createExchangeToDecorateForFLD,
            IErrorFeedback errorFeedback, FactoryCurrent factory,
            SerializationSzenario szenario)
            : base(createExchangeToDecorateForFLD, errorFeedback, factory)
        {
            // It is stored as given. Parts use it to decide on upper-casing.
            this.m_Szenario = szenario;
        }
        #endregion

        #region public section

        /// <summary>
        /// This is read-only, so all parts of one net see the same scenario.
        /// </summary>
        public SerializationSzenario Szenario
        {
            get
            {
                return this.m_Szenario;
            }
        }

        #endregion
    }
}
