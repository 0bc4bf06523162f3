using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using System;
using System.Linq;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.V14
{
    /// <summary>
    /// This class holds one decorator for the FLD exchange class. It decorates an exchange class and could be
    /// extended to deal with the incoming data and extract it. 
    /// 
    /// For Symbol, a specialized base exists there. For Block and Network, use this class. However, some changes
    /// might be useful, then just inherit from this class, have a look at the FBoxDecoratorBase for example implementation.
    /// </summary>
    /// <remarks>
    /// A exchange Decorator class wraps an exchange class, which is supposed to be serialized somehow. The concept is
    /// based on the decorator pattern. https://en.wikipedia.org/wiki/Decorator_pattern
    /// 
    /// Having universal decorator base class, allows reusage of most methods, since those decorators holds more less the
    /// same interface and therefor, the things they do to decorate looks more less the same.
    /// </remarks>
    internal abstract class FLDBaseV14 : IExchangeFLDContentV14
    {
        /// <summary>
        /// Holds one instance of the net decorator.
        /// </summary>
        Impl.NetBaseV14 m_ExchangeNet;
        /// <summary>
        /// The exchange instance, to wrap.
        /// </summary>
        private IExchangeFLDContentV14 m_FldExchangeToDecorate;
        /// <summary>
        /// Error feedback instance of further use in the component because the constructor only gets logged on failed first time.
        /// </summary>
        private IErrorFeedback m_ErrorFeedback;

        /// <summary>
        /// Initializes a new instance of the FLDBaseV14 class. 
        /// 
        /// Usually inhreiting classes should overwrite GetNewBaseNet method and set their own base net instance.
        /// </summary>
        /// <param name="errorFeedback">The error feedback instance the components of the serialization subsystem will log their errors to.</param>
        /// <param name="fldExchangeToDecorate">The interface implementation of the exchange component to read the data from.</param>
        protected FLDBaseV14(IErrorFeedback errorFeedback, IExchangeFLDContentV14 fldExchangeToDecorate)
        {
            // Both dependencies are checked up front, so later methods use the fields without null
            // checks.
            if (errorFeedback == null)
            {
                throw new ArgumentNullException("errorFeedback");
            }

            if (fldExchangeToDecorate == null)
            {
                throw new ArgumentNullException("fldExchangeToDecorate");
            }

            m_ErrorFeedback = errorFeedback;
            m_FldExchangeToDecorate = fldExchangeToDecorate;
        }

        /// <summary>
        /// Gets the exchange instance to decorate.
        /// </summary>
        protected IExchangeFLDContentV14 FldExchangeToDecorate
        {
            get { return m_FldExchangeToDecorate; }
        }

        /// <summary>
        /// Gets/Sets the NetBase instance of this object.
        /// </summary>
        protected Impl.NetBaseV14 ExchangeNet
        {
            get { return m_ExchangeNet; }
            set { m_ExchangeNet = value; }
        }

        /// <summary>
        /// Gets the error feedback.
        /// </summary>
        protected IErrorFeedback ErrorFeedback
        {
            get { return m_ErrorFeedback; }
        }

        /// <summary>
        /// This method returns a net base instance pointer. Inherit this class and overwrite this method to provide a new net base instance of
        /// your kind, if you would like to customize more things in the net decorator classes.
        /// </summary>
        /// <returns>A new Net decorator object reference is returned.</returns>
        protected virtual Impl.NetBaseV14 GetNewBaseNet()
        {
            // The net creates the wrapped exchange net lazily through this delegate, so AddNet on
            // the wrapped object runs only when the decorator tree is created.
            return new Impl.NetBaseV14(
                () => { return FldExchangeToDecorate.AddNet(); }, ErrorFeedback, new Impl.FactoryV14()
            );
        }

        /// <summary>
        /// Instructs the ExcangeNet to update the base net with it's data. Then returns the result.
        /// </summary>
        /// <returns>True, if data could be read correctly.</returns>
        protected virtual bool UpdateData()
        {
            // These casts assume that NetBaseV14 implements the internal interfaces. They also
            // throw if no net was added, so they are only called after the null check in Done.
            return ((Interface.IUpdateDataV14)m_ExchangeNet).UpdateData();
        }

        /// <summary>
        /// Instructs the ExcangeNet to create it's exchange to decorate
        /// </summary>
        /// <returns>True, if data could be read correctly.</returns>
        protected virtual bool CreateExchangeToDecorate()
        {
            return ((Interface.ICreateExchangeToDecorateV14)m_ExchangeNet).Create();
        }

        /// <summary>
        /// Forwards the data from the decorator to the exchange parent. But not the Done signal.
        /// </summary>
        /// <returns>True, if copying was done correctly.</returns>
        protected virtual bool FlushData()
        {
            return ((Interface.IFlushDataV14)m_ExchangeNet).FlushData();
        }

        /// <summary>
        /// Purges all the data from the net instance. Data is not available after that anymore. Recommended
        /// to call this method after FlushData method.
        /// </summary>
        /// <returns>True, if flushing was done succesfully.</returns>
        protected virtual bool Purge()
        {
            // The net reference is cleared even if Purge fails, so a second Done call does
            // nothing.
            bool worked = true;
            worked = worked && ((Interface.IPurgeDataV14)m_ExchangeNet).Purge();
            m_ExchangeNet = null;
            return worked;
        }

        /// <summary>
        /// This method just forwards a called Done() method to the encapsulated exchange object.
        /// </summary>
        /// <returns>True, if executed succesfully.</returns>
        protected virtual bool ForwardDone()
        {
            bool worked = true;
            // If an earlier step failed, Done is never forwarded to the wrapped exchange.
            worked = worked && m_FldExchangeToDecorate.Done();
            return worked;
        }

        /// <summary>
        /// Adds an exchange net to the decorator and calls the method to set all Base elements for this object.
        /// </summary>
        /// <returns>New exchange net is returned.</returns>
        public IExchangeNetV14 AddNet()
        {
            // Each call replaces the previous net. Only the last added net is processed in Done.
            Impl.NetBaseV14 feedback = this.GetNewBaseNet();
            m_ExchangeNet = feedback;
            return m_ExchangeNet;
        }

        /// <summary>
        /// This method reads the data which was set by the call to AddNet and FlushData before.
        /// 
        /// It calls the Internal Interface methods which will just read the data directly from an exchange object IExchangeNetV14
        /// which already includes the decorated exchange objects.
        /// 
        /// Afterwards it calls the same Done method to the encapsulated exchange object.
        /// </summary>
        /// <returns>True, if executed succesfully.</returns>
        public bool Done()
        {
            bool worked = true;

            // If AddNet was never called, Done returns true and does not forward Done to the
            // wrapped object.
            if (m_ExchangeNet != null)
            {
                // The order matters. Data is read, the wrapped objects are created, data is copied
                // into them, local state is released, and only then does the receiver get Done.
                // Short-circuiting stops at the first step that fails.
                worked = worked && this.UpdateData();
                worked = worked && this.CreateExchangeToDecorate();
                worked = worked && this.FlushData();
                worked = worked && this.Purge();
                worked = worked && this.ForwardDone();
            }
            return worked;
        }

    }
}
