/*
 * Decorates an IExchangeFLDContentCurrent so that each net is collected in a NetBaseCurrent and
 * then written to the decorated content. AddNet stores one NetBaseCurrent as the current net, and
 * Done processes it in a fixed order: update, create, flush and purge, then forward Done to the
 * decorated content. Because each step is joined with &&, a step that returns false stops all
 * later steps. Subclasses can override any step or supply another net type through GetNewBaseNet.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current;

internal abstract class FLDBaseCurrent : IExchangeFLDContentCurrent
{
	protected IExchangeFLDContentCurrent FldExchangeToDecorate { get; }

	/// <summary>
	/// Holds only the most recently added net, so a second AddNet before Done replaces the first
	/// one, and Done never processes the replaced net.
	/// </summary>
	protected NetBaseCurrent ExchangeNet { get; set; }

	protected IErrorFeedback ErrorFeedback { get; }

	protected SerializationSzenario Szenario { get; }

	protected FLDBaseCurrent(IErrorFeedback errorFeedback, IExchangeFLDContentCurrent fldExchangeToDecorate, SerializationSzenario szenario)
	{
		ErrorFeedback = errorFeedback ?? throw new ArgumentNullException("errorFeedback");
		FldExchangeToDecorate = fldExchangeToDecorate ?? throw new ArgumentNullException("fldExchangeToDecorate");
		Szenario = szenario;
	}

	public IExchangeNetCurrent AddNet()
	{
		NetBaseCurrent exchangeNet = GetNewBaseNet();
		ExchangeNet = exchangeNet;
		return ExchangeNet;
	}

	protected virtual NetBaseCurrent GetNewBaseNet()
	{
		// A delegate is passed instead of an inner net, so the decorated AddNet is invoked only
		// when NetBaseCurrent calls it.
		return new NetBaseCurrent(() => FldExchangeToDecorate.AddNet(), ErrorFeedback, new FactoryCurrent());
	}

	protected virtual bool UpdateData()
	{
		return ((IUpdateDataCurrent)ExchangeNet).UpdateData();
	}

	protected virtual bool CreateExchangeToDecorate()
	{
		return ((ICreateExchangeToDecorateCurrent)ExchangeNet).Create();
	}

	protected virtual bool FlushData()
	{
		return ((IFlushDataCurrent)ExchangeNet).FlushData();
	}

	protected virtual bool Purge()
	{
		bool result = true && ((IPurgeDataCurrent)ExchangeNet).Purge();
		// Clearing the net makes a later Done with no new AddNet return true without doing
		// anything.
		ExchangeNet = null;
		return result;
	}

	protected virtual bool ForwardDone()
	{
		bool result = true;
		// The non-short-circuit & makes the decorated Done run here in every case.
		return result & FldExchangeToDecorate.Done();
	}

	public bool Done()
	{
		bool result = true;
		// If no net was added since the last Done, nothing is flushed and Done is not forwarded.
		if (ExchangeNet != null)
		{
			result = result && UpdateData();
			result = result && CreateExchangeToDecorate();
			result = result && FlushData();
			result = result && Purge();
			result = result && ForwardDone();
		}
		return result;
	}
}
