/*
 * Adapts the current FLD exchange interface onto an FLG exchange object by buffering each net in a
 * NetToFLG and writing it out only when Done is called. Create builds a chain of wrappers: the
 * core FLDToFLG sits innermost, a logger wraps it, and a pin-name-to-pin-number converter wraps
 * the logger, so callers talk to the converter first. AddNet must come before any net content, and
 * Done must come last, because nothing reaches the FLG object until that final flush.
 */
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLG.ToFLG
{
    /*
     * This class does:
     * - all necessary conversions from DOL.Exchange.Current to FLG.Exchange
     * - nothing more.
     */
    internal class FLDToFLG : ExchangeInterface.Current.IExchangeFLDContentCurrent
    {
        /// <summary>
        /// FLG exchange object that every buffered value is finally written to; it also supplies
        /// the FLG-side net for each AddNet call.
        /// </summary>
        Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG.Exchange.IExchangeFLDContentForFLG m_FLGExchangeToDecorate;
        Feedback.Interface.IErrorFeedback m_ErrorFeedback;
        /// <summary>
        /// Stays null until AddNet is called; Done uses that null to tell whether there is anything
        /// to flush.
        /// </summary>
        Impl.NetToFLG m_NetToFLG;

        /// <summary>
        /// Protected so that instances are built through Create, which adds the wrapping
        /// decorators; both arguments are required and a null throws ArgumentNullException.
        /// </summary>
        protected FLDToFLG(Feedback.Interface.IErrorFeedback errorFeedback, Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG.Exchange.IExchangeFLDContentForFLG flgExchangeToDecorate)
        {
            if (null == errorFeedback)
            {
                throw new ArgumentNullException("errorFeedback");
            }
            if (null == flgExchangeToDecorate)
            {
                throw new ArgumentNullException("flgExchangeToDecorate");
            }
            m_ErrorFeedback = errorFeedback;
            m_FLGExchangeToDecorate = flgExchangeToDecorate;
        }

        public static ExchangeInterface.Current.IExchangeFLDContentCurrent Create(
            Feedback.Interface.IErrorFeedback errorFeedback,
            Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager identManager,
            Welrator.PlcLanguages.BlockLogic.ICompileUnit compileUnit,
            Welrator.PlcLanguages.BlockLogic.Compiler.IOperandTypeStringConverter operandTypeStringConverter,
            Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG.Exchange.IExchangeFLDContentForFLG flgExchangeToDecorate,
            FLDNetSerialization.Interface.SerializationSzenario szenario)
        {
            // The plain converter is built first and then wrapped twice; the last wrapper assigned
            // is the one returned, so it sees every call first.
            ExchangeInterface.Current.IExchangeFLDContentCurrent retVal = new FLDToFLG(errorFeedback, flgExchangeToDecorate);
            // A null compile unit is logged with reference id 0 instead of failing.
            retVal = Logger.Current.FLDLoggerCurrent.Create(errorFeedback, retVal, szenario, "FLDToFLG", identManager, compileUnit != null ? compileUnit.RefID : 0);
            retVal = new CREFPinNameToPinNumber.Current.FLDCREFPinNameToPinNumberCurrent(errorFeedback, retVal, identManager, szenario);
            return retVal;
        }

        #region IExchangeFLDContentCurrent Members

        public ExchangeInterface.Current.IExchangeNetCurrent AddNet()
        {
            // Every call creates a FLG-side net and a new NetToFLG with its own factory, and
            // stores it in m_NetToFLG in place of any earlier one.
            m_NetToFLG = new Impl.NetToFLG(
                m_ErrorFeedback,
                m_FLGExchangeToDecorate.AddNet(),
                new Impl.FactoryToFLG()
                );
            return m_NetToFLG;
        }

        /// <summary>
        /// Returns true without touching the FLG object when no net was ever added.
        /// </summary>
        public bool Done()
        {
            bool retVal = true;
            if (null != m_NetToFLG)
            {
                // The buffered net is flushed into the FLG net before the FLG object is finalized,
                // so the values are present when it completes.
                retVal &= m_NetToFLG.UpdateAndFlushData();
                // The && skips finalizing the FLG object when the flush reported failure, and in
                // that case false is returned.
                retVal = retVal && m_FLGExchangeToDecorate.Done();
            }
            return retVal;
        }

        #endregion IExchangeFLDContentCurrent Members
    } // class
}
