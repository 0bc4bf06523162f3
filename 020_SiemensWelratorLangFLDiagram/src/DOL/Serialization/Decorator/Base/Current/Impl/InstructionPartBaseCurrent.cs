/*
 * Extends PartBaseCurrent for instruction parts. It collects the instruction ident ref id, the
 * display flags of the EN and ENO pins, and the name in an InstructionPartDataCurrent, and it
 * holds one optional instance reference. The lifecycle overrides combine the base part step with
 * the reference step, but the order is not the same in each phase. UpdateData handles the
 * reference before the part, Create and FlushData handle the part first, and Purge purges the
 * reference before the base part.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;

internal class InstructionPartBaseCurrent : PartBaseCurrent, IExchangeInstructionPartCurrent, IExchangePartCurrent, IFlushDataCurrent
{
	private ReferenceBaseCurrent m_InstanceReference;

	private InstructionPartDataCurrent m_InstructionData = new InstructionPartDataCurrent();

	protected IExchangeInstructionPartCurrent InstructionExchangeToDecorate => (IExchangeInstructionPartCurrent)base.PartExchangeToDecorate;

	protected InstructionPartDataCurrent InstructionData => m_InstructionData;

	public ReferenceBaseCurrent InstanceReference
	{
		get
		{
			return m_InstanceReference;
		}
		protected set
		{
			m_InstanceReference = value;
		}
	}

	public InstructionPartBaseCurrent(NetBaseCurrent netBase, Func<IExchangeInstructionPartCurrent> createInstructionPartExchangeToDecorate)
		: base(netBase, createInstructionPartExchangeToDecorate)
	{
	}

	protected override bool FlushData()
	{
		bool result = true;
		// The &= always evaluates base.FlushData; after that, && skips the data copy and the
		// reference flush if the base flush failed.
		result &= base.FlushData();
		result = result && m_InstructionData.CopyTo(InstructionExchangeToDecorate);
		if (m_InstanceReference != null)
		{
			result = result && ((IFlushDataCurrent)m_InstanceReference).FlushData();
		}
		return result;
	}

	protected override void Create()
	{
		base.Create();
		if (m_InstanceReference != null)
		{
			((ICreateExchangeToDecorateCurrent)m_InstanceReference).Create();
		}
	}

	protected override bool UpdateData()
	{
		bool result = true;
		if (m_InstanceReference != null)
		{
			result = result && ((IUpdateDataCurrent)m_InstanceReference).UpdateData();
		}
		result = result && base.UpdateData();
		return result;
	}

	/// <summary>
	/// This override also calls base.Purge, so the part data kept by PartBaseCurrent is
	/// released here.
	/// </summary>
	protected override bool Purge()
	{
		bool result = true;
		// The instruction data is dropped even if the reference purge fails, so the Add methods
		// must not be called after Purge.
		m_InstructionData = null;
		if (m_InstanceReference != null)
		{
			result = result && ((IPurgeDataCurrent)m_InstanceReference).Purge();
			m_InstanceReference = null;
		}
		// The &= makes base.Purge run even when the reference purge returned false, so the part
		// data is released in both cases.
		result &= base.Purge();
		return result;
	}

	public IExchangeReferenceCurrent AddInstanceReference()
	{
		// This replaces any earlier instance reference. The decorated AddInstanceReference is
		// called only when the reference invokes the delegate.
		m_InstanceReference = base.NetBase.Factory.GetNewReferenceBase(base.NetBase, () => InstructionExchangeToDecorate.AddInstanceReference());
		return m_InstanceReference;
	}

	public bool AddInstructionIdentRefId(int refId)
	{
		m_InstructionData.InstructionIdentRefId = refId;
		return true;
	}

	/// <summary>
	/// Only the latest flag is kept; AddEno below follows the same rule for the ENO pin.
	/// </summary>
	public bool AddEn(bool isEnPinDisplayed)
	{
		m_InstructionData.IsEnPinDisplayed = isEnPinDisplayed;
		return true;
	}

	public bool AddEno(bool isEnoPinDisplayed)
	{
		m_InstructionData.IsEnoPinDisplayed = isEnoPinDisplayed;
		return true;
	}

	public bool AddName(string displayString)
	{
		m_InstructionData.Name = displayString;
		return true;
	}
}
