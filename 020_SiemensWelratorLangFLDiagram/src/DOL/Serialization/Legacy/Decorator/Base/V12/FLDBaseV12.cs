using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12
{
	/// <summary>
	/// abstract version of the fld exchange which catches the IExchangeFLDContent interface and distributes it to the fld exchange which will be decorated in a second step.
	/// </summary>
	internal abstract class FLDBaseV12 : IExchangeFLDContentV12
	{
		#region Fields

		/// <summary>
		/// The exchange net which can be filled as soon as the user calls the AddNet.
		/// </summary>
		private NetBaseV12 m_ExchangeNet;
		/// <summary>
		/// The exchange which is to be decorated.
		/// </summary>
		private IExchangeFLDContentV12 m_FldExchangeToDecorate;
		/// <summary>
		/// A feedback object.
		/// </summary>
		private IErrorFeedback m_ErrorFeedback;

		#endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FLDBaseV12" /> class.
        /// </summary>
        /// <param name="errorFeedback">The error feedback.</param>
        /// <param name="fldExchangeToDecorate">The fld exchange to decorate.</param>
        protected FLDBaseV12(IErrorFeedback errorFeedback, IExchangeFLDContentV12 fldExchangeToDecorate)
		{
			// Both dependencies are required up front because every later step uses them without
			// null checks.
			if (errorFeedback == null)
				throw new ArgumentNullException("errorFeedback");

			if (fldExchangeToDecorate == null)
				throw new ArgumentNullException("fldExchangeToDecorate");

			m_ErrorFeedback = errorFeedback;
			m_FldExchangeToDecorate = fldExchangeToDecorate;
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// Gets the fld exchange to decorate.
		/// </summary>
		protected IExchangeFLDContentV12 FldExchangeToDecorate => m_FldExchangeToDecorate;

		/// <summary>
		/// Gets or sets the exchange net.
		/// </summary>
		protected NetBaseV12 ExchangeNet
		{
			get => m_ExchangeNet;
			set => m_ExchangeNet = value;
		}

		/// <summary>
		/// Gets the error feedback.
		/// </summary>
		protected IErrorFeedback ErrorFeedback => m_ErrorFeedback;

		#endregion Properties

		#region Methods

		/// <summary>
		/// Gets the new base net.
		/// </summary>
		protected virtual NetBaseV12 GetNewBaseNet()
		{
			// The decorated net is not created here; the lambda defers
			// FldExchangeToDecorate.AddNet until the net's Create step runs.
			return new NetBaseV12(() => FldExchangeToDecorate.AddNet(), ErrorFeedback, new FactoryV12());
		}

		/// <summary>
		/// Updates the data.
		/// </summary>
		protected virtual bool UpdateData()
		{
			return ((IUpdateDataV12)m_ExchangeNet).UpdateData();
		}

		/// <summary>
		/// Creates the exchange to decorate.
		/// </summary>
		protected virtual bool CreateExchangeToDecorate()
		{
			return ((ICreateExchangeToDecorateV12)m_ExchangeNet).Create();
		}

		/// <summary>
		/// Flushes the data.
		/// </summary>
		protected virtual bool FlushData()
		{
			return ((IFlushDataV12)m_ExchangeNet).FlushData();
		}

		/// <summary>
		/// Purges this instance.
		/// </summary>
		protected virtual bool Purge()
		{
			var returnValue = true && ((IPurgeDataV12)m_ExchangeNet).Purge();
			// Clearing the net makes a repeated Done return true without touching the decorated
			// exchange again.
			m_ExchangeNet = null;

			return returnValue;
		}
		
		/// <summary>
		/// Forwards the done.
		/// </summary>
		protected virtual bool ForwardDone()
		{
			var returnValue = true;

			return returnValue && FldExchangeToDecorate.Done();
		}

		#endregion Methods

		#region IExchangeFLDContentV12 Members

		/// <summary>
		/// Adds the net.
		/// </summary>
		public IExchangeNetV12 AddNet()
		{
			// Each call replaces the stored net, so only the most recently added net is processed
			// by Done; earlier ones are no longer referenced here.
			var exchangeNetBase = GetNewBaseNet();
			m_ExchangeNet = exchangeNetBase;
			return m_ExchangeNet;
		}

		/// <summary>
		/// Creates all exchange-objects and calls Done on all.
		/// </summary>
		public bool Done()
		{
			var returnValue = true;

			// With no net added, Done returns true and never calls Done on the decorated exchange.
			if (m_ExchangeNet != null)
			{
				// The order matters: data is updated, the decorated objects are created, the data
				// is copied into them, the wrapper is cleared, and only then is Done forwarded.
				// Because of the && short-circuit, a false result skips every later step.
				returnValue = returnValue && UpdateData();
				returnValue = returnValue && CreateExchangeToDecorate();
				returnValue = returnValue && FlushData();
				returnValue = returnValue && Purge();
				returnValue = returnValue && ForwardDone();
			}

			return returnValue;
		}

		#endregion IExchangeFLDContentV12 Members
	}
}
