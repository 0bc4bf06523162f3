/*
 * Decorates an IExchangeWireEOM. The Add methods buffer a uid, a powerline flag, connections, view
 * info and a layer in a WireDataCurrent. Create gets the decorated wire from the constructor's
 * delegate, FlushData writes the whole buffer into it with one CopyTo call, and Purge drops both.
 * Create has to come before FlushData; otherwise FlushData logs WireDoesNotExist and returns
 * false. Only UpdateData forwards to a virtual method. Create, FlushData and Purge are implemented
 * directly on their interfaces, so a subclass can change them only by re-implementing the
 * interface.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.EOM.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.EOM.Impl;

[System.Diagnostics.DebuggerDisplay("UId={WireData.UId ?? 0}, Connections={WireData.Connections.Count}, {GetType().FullName}")]
internal class WireBaseEOM : IExchangeWireEOM, IFlushDataEOM, IUpdateDataEOM, IIntegerUIdElementEOM, IPurgeDataEOM, ICreateExchangeToDecorateEOM
{
	private NetBaseEOM m_NetBase;

	private IExchangeWireEOM m_WireExchangeToDecorate;

	private Func<IExchangeWireEOM> m_CreateWireExchangeToDecorate;

	private WireDataCurrent m_WireData = new WireDataCurrent();

	protected NetBaseEOM NetBase => m_NetBase;

	protected IExchangeWireEOM WireExchangeToDecorate => m_WireExchangeToDecorate;

	protected WireDataCurrent WireData => m_WireData;

	/// <summary>
	/// Exposes the owning net through its exchange interface.
	/// </summary>
	public IExchangeNetEOM Parent => NetBase;

	public int? UId => m_WireData.UId;

	public IList<IBaseConnectionCurrent> Connections => m_WireData.Connections;

	public bool? IsPowerline => m_WireData.IsPowerline;

	public WireBaseEOM(NetBaseEOM netBase, Func<IExchangeWireEOM> createWireExchangeToDecorate)
	{
		m_NetBase = netBase ?? throw new ArgumentNullException("netBase");
		m_CreateWireExchangeToDecorate = createWireExchangeToDecorate ?? throw new ArgumentNullException("createWireExchangeToDecorate");
	}

	protected virtual bool UpdateData()
	{
		return true;
	}

	/// <summary>
	/// The explicit interface method forwards to the protected virtual UpdateData, so an
	/// override of that method is reached through IUpdateDataEOM.
	/// </summary>
	bool IUpdateDataEOM.UpdateData()
	{
		return UpdateData();
	}

	bool IFlushDataEOM.FlushData()
	{
		bool result = true;
		// Catches a flush before Create, or after Purge cleared the decorated wire, and reports it
		// instead of copying.
		if (m_WireExchangeToDecorate == null)
		{
			ErrorFeedbackExtension.LogWireError(NetBase.ErrorFeedback, ErrorKind.WireDoesNotExist);
			result = false;
		}
		// The && keeps CopyTo from being called when the decorated wire is missing.
		result = result && m_WireData.CopyTo(m_WireExchangeToDecorate);
		return result;
	}

	bool IPurgeDataEOM.Purge()
	{
		bool result = true;
		// After Purge the Add methods must not be called, and a further flush reports
		// WireDoesNotExist.
		m_WireData = null;
		m_WireExchangeToDecorate = null;
		return result;
	}

	bool ICreateExchangeToDecorateEOM.Create()
	{
		bool result = true;
		m_WireExchangeToDecorate = m_CreateWireExchangeToDecorate();
		return result;
	}

	public bool AddUId(int uId)
	{
		m_WireData.UId = uId;
		return true;
	}

	public bool AddIsPowerline(bool isPowerline)
	{
		m_WireData.IsPowerline = isPowerline;
		return true;
	}

	/// <summary>
	/// Connections are appended in call order with no duplicate check. A reference is recorded by
	/// its uid alone, while the two methods below record a pin name, a part uid and a comment id.
	/// </summary>
	public bool AddConnectionToReference(int referenceUId)
	{
		m_WireData.Connections.Add(new ConnectionToReferenceDataCurrent
		{
			ReferenceUId = referenceUId
		});
		return true;
	}

	public bool AddConnectionToPart(string pinName, int partUId, int commentId)
	{
		m_WireData.Connections.Add(new ConnectionToPartDataCurrent
		{
			ConnectionName = pinName,
			PartUId = partUId,
			CommentId = commentId
		});
		return true;
	}

	public bool AddConnectionToCallPartParameter(string pinName, int partUId, int commentId)
	{
		m_WireData.Connections.Add(new ConnectionToCallPartParameterDataCurrent
		{
			ConnectionName = pinName,
			PartUId = partUId,
			CommentId = commentId
		});
		return true;
	}

	/// <summary>
	/// Each call replaces the earlier view info, so a wire carries only one, and the last one is
	/// flushed.
	/// </summary>
	public bool AddViewInfo(bool start, int heigth, int width, int xpos, int ypos)
	{
		m_WireData.ViewInfo = new ViewInfoDataCurrent
		{
			Start = start,
			Heigth = heigth,
			Width = width,
			XPos = xpos,
			YPos = ypos
		};
		return true;
	}

	/// <summary>
	/// The layer is overwritten on each call, and only the last value is copied on flush.
	/// </summary>
	public bool AddLayer(ElementLayer layer)
	{
		m_WireData.Layer = layer;
		return true;
	}
}
