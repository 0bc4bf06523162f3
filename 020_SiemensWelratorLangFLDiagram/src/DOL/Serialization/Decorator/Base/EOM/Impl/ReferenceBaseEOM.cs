/*
 * Decorates an IExchangeReferenceEOM. AddUId and AddIdentData buffer their values, Create gets the
 * decorated reference from the constructor's delegate, FlushData writes the buffered ident data
 * and uid into it, and Purge releases the buffer and the decorated reference. Create must run
 * before FlushData, because FlushData calls methods on the object that Create stored. UpdateData
 * only returns true. Each lifecycle interface method forwards to a protected virtual method, so
 * subclasses change a step by overriding that method.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.EOM.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.EOM.Impl;

/// <summary>
/// Unset values show as 0 or an empty name in the debugger rather than as null.
/// </summary>
[System.Diagnostics.DebuggerDisplay("UId={ReferenceData.UId ?? 0}, RefId={ReferenceData.RefId ?? 0}, DisplayName={ReferenceData.DisplayString ?? \"\"}, {GetType().FullName}")]
internal class ReferenceBaseEOM : IExchangeReferenceEOM, IFlushDataEOM, IUpdateDataEOM, IIntegerUIdElementEOM, IPurgeDataEOM, ICreateExchangeToDecorateEOM
{
	private NetBaseEOM m_NetBase;

	private IExchangeReferenceEOM m_ReferenceExchangeToDecorate;

	private Func<IExchangeReferenceEOM> m_CreateReferenceExchangeToDecorate;

	/// <summary>
	/// The ident data is kept outside the data container; a second AddIdentData replaces the first,
	/// and Purge leaves this field set.
	/// </summary>
	private IIdentDataEOM m_IdentData;

	private ReferenceDataCurrent m_ReferenceData = new ReferenceDataCurrent();

	protected ReferenceDataCurrent ReferenceData => m_ReferenceData;

	protected NetBaseEOM NetBase => m_NetBase;

	protected IErrorFeedback ErrorFeedback => m_NetBase.ErrorFeedback;

	protected IIdentDataEOM IdentData => m_IdentData;

	public int? UId => m_ReferenceData.UId;

	public ReferenceBaseEOM(NetBaseEOM netBase, Func<IExchangeReferenceEOM> createReferenceExchangeToDecorate)
	{
		m_NetBase = netBase ?? throw new ArgumentNullException("netBase");
		m_CreateReferenceExchangeToDecorate = createReferenceExchangeToDecorate ?? throw new ArgumentNullException("createReferenceExchangeToDecorate");
	}

	protected virtual bool FlushData()
	{
		bool succeeded = true;
		// A missing data container, as after Purge, is reported as ReferenceDoesNotExist and marks
		// the flush as failed.
		if (m_ReferenceData == null)
		{
			ErrorFeedbackExtension.LogReferenceError(NetBase.ErrorFeedback, ErrorKind.ReferenceDoesNotExist);
			succeeded = false;
		}
		if (m_IdentData != null)
		{
			succeeded = succeeded && m_ReferenceExchangeToDecorate.AddIdentData(m_IdentData);
		}
		// The uid is passed on only if AddUId was called; for example, AddUId(7) here leads to
		// AddUId(7) on the decorated reference.
		if (m_ReferenceData.UId.HasValue)
		{
			succeeded = succeeded && m_ReferenceExchangeToDecorate.AddUId(m_ReferenceData.UId.Value);
		}
		if (m_IdentData != null)
		{
			succeeded = succeeded && m_ReferenceExchangeToDecorate.AddIdentData(m_IdentData);
		}
		return succeeded;
	}

	protected virtual bool UpdateData()
	{
		return true;
	}

	protected virtual bool Purge()
	{
		bool result = true;
		m_ReferenceData = null;
		m_ReferenceExchangeToDecorate = null;
		return result;
	}

	public bool AddUId(int uId)
	{
		m_ReferenceData.UId = uId;
		return true;
	}

	public bool AddIdentData(IIdentDataEOM identData)
	{
		m_IdentData = identData;
		return true;
	}

	bool IUpdateDataEOM.UpdateData()
	{
		return UpdateData();
	}

	bool IFlushDataEOM.FlushData()
	{
		return FlushData();
	}

	bool IPurgeDataEOM.Purge()
	{
		return Purge();
	}

	bool ICreateExchangeToDecorateEOM.Create()
	{
		bool result = true;
		// This always returns true; calling it again replaces the decorated reference with a new
		// one from the delegate.
		m_ReferenceExchangeToDecorate = m_CreateReferenceExchangeToDecorate();
		return result;
	}
}
