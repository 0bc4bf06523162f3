/*
 * Extends PartBaseCurrent for call parts. It collects call-specific values, the block interface
 * ident ref id and the display name, in a CallPartDataCurrent. It also keeps an optional callee
 * reference and an optional instance reference, both created through the net's factory. Negated
 * and invisible parameter pins are added to the inherited part data. Each lifecycle override runs
 * the base part step first and then the same step on every reference that is present, so the
 * phases driven by the net also reach the references. The two references are stored inside the
 * data container rather than in fields of their own.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;

internal class CallPartBaseCurrent : PartBaseCurrent, IExchangeCallPartCurrent, IExchangePartCurrent
{
	private CallPartDataCurrent m_CallPartData = new CallPartDataCurrent();

	protected CallPartDataCurrent CallPartData => m_CallPartData;

	/// <summary>
	/// This cast relies on the decorated part being created by the constructor's delegate, which is
	/// typed to return IExchangeCallPartCurrent.
	/// </summary>
	protected IExchangeCallPartCurrent CallPartExchangeToDecorate => (IExchangeCallPartCurrent)base.PartExchangeToDecorate;

	public ReferenceBaseCurrent CalleeReference
	{
		get
		{
			// The setter accepts only ReferenceBaseCurrent, so a value set through this class
			// comes back unchanged through this cast.
			return (ReferenceBaseCurrent)m_CallPartData.CodeBlockReference;
		}
		protected set
		{
			m_CallPartData.CodeBlockReference = value;
		}
	}

	public ReferenceBaseCurrent InstanceReference
	{
		get
		{
			return (ReferenceBaseCurrent)m_CallPartData.DataBlockReference;
		}
		protected set
		{
			m_CallPartData.DataBlockReference = value;
		}
	}

	public CallPartBaseCurrent(NetBaseCurrent netBase, Func<IExchangeCallPartCurrent> createCallPartExchangeToDecorate)
		: base(netBase, createCallPartExchangeToDecorate)
	{
	}

	/// <summary>
	/// The part data is updated before the references, and a failure skips the later updates.
	/// </summary>
	protected override bool UpdateData()
	{
		bool result = true;
		result = result && base.UpdateData();
		if (CalleeReference != null)
		{
			result = result && ((IUpdateDataCurrent)CalleeReference).UpdateData();
		}
		if (InstanceReference != null)
		{
			result = result && ((IUpdateDataCurrent)InstanceReference).UpdateData();
		}
		return result;
	}

	/// <summary>
	/// The references' create delegates call methods on CallPartExchangeToDecorate, so the part's
	/// own Create runs before them.
	/// </summary>
	protected override void Create()
	{
		base.Create();
		if (CalleeReference != null)
		{
			((ICreateExchangeToDecorateCurrent)CalleeReference).Create();
		}
		if (InstanceReference != null)
		{
			((ICreateExchangeToDecorateCurrent)InstanceReference).Create();
		}
	}

	protected override bool FlushData()
	{
		bool result = true;
		result = result && base.FlushData();
		// The call-part values are copied after the base part flush and before the references
		// flush, so a failed base flush also skips this copy.
		result = result && m_CallPartData.CopyTo(CallPartExchangeToDecorate);
		if (CalleeReference != null)
		{
			result = result && ((IFlushDataCurrent)CalleeReference).FlushData();
		}
		if (InstanceReference != null)
		{
			result = result && ((IFlushDataCurrent)InstanceReference).FlushData();
		}
		return result;
	}

	protected override bool Purge()
	{
		bool result = true;
		result = result && base.Purge();
		if (CalleeReference != null)
		{
			result = result && ((IPurgeDataCurrent)CalleeReference).Purge();
			// Clearing the reference writes into m_CallPartData, which is why that container is
			// set to null only after both references are handled.
			CalleeReference = null;
		}
		if (InstanceReference != null)
		{
			result = result && ((IPurgeDataCurrent)InstanceReference).Purge();
			InstanceReference = null;
		}
		// Once the container is gone, the reference properties and the Add methods of this object
		// must not be used again.
		m_CallPartData = null;
		return result;
	}

	public bool AddBlockInterfaceInfoIdentRefId(int refId)
	{
		m_CallPartData.BlockInterfaceInfoIdentRefId = refId;
		return true;
	}

	public IExchangeReferenceCurrent AddCalleeReference()
	{
		// Each call replaces any earlier callee reference, and only the last one takes part in the
		// update, flush and purge steps. The decorated AddCalleeReference runs only when the
		// reference invokes the delegate.
		CalleeReference = base.NetBase.Factory.GetNewReferenceBase(base.NetBase, () => CallPartExchangeToDecorate.AddCalleeReference());
		return CalleeReference;
	}

	public IExchangeReferenceCurrent AddInstanceReference()
	{
		InstanceReference = base.NetBase.Factory.GetNewReferenceBase(base.NetBase, () => CallPartExchangeToDecorate.AddInstanceReference());
		return InstanceReference;
	}

	/// <summary>
	/// Each call appends an entry holding only the pin name, with no duplicate check, so negating
	/// the same pin twice gives two entries.
	/// </summary>
	public bool AddNegationForParameterConnection(string pinName)
	{
		base.PartData.NegatedConnections.Add(new ConnectionToCallPartParameterDataCurrent
		{
			ConnectionName = pinName
		});
		return true;
	}

	public bool AddInvisibleForParameterConnection(string pinName)
	{
		base.PartData.InvisibleConnections.Add(new ConnectionToCallPartParameterDataCurrent
		{
			ConnectionName = pinName
		});
		return true;
	}

	/// <summary>
	/// Each call overwrites the display name, and only the last value is flushed.
	/// </summary>
	public bool AddDisplayName(string displayString)
	{
		CallPartData.DisplayName = displayString;
		return true;
	}
}
