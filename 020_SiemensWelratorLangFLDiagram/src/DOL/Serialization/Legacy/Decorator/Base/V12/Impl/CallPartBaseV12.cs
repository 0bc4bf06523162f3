/*
 * Buffers a call part's settings (call box usage, the block interface ident ref id, the display
 * name, negated or invisible parameter pins) in a CallPartDataV12 container and holds a callee
 * reference and an instance reference built through the net's factory. The overridden phases
 * extend the base part's: UpdateData and Create act on the references, FlushData copies the
 * container into the decorated call part and flushes the references, and Purge releases the
 * references and the container. Each bool phase chains its steps with &&, so a false result skips
 * the steps after it.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.RepairCallBoxUsage;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl
{
	internal class CallPartBaseV12 : PartBaseV12, IExchangeCallPartV12
	{

		private CallPartDataV12 m_CallPartData = new CallPartDataV12();

		public CallPartBaseV12(NetBaseV12 netBase, Func<IExchangeCallPartV12> createCallPartExchangeToDecorate)
			: base(netBase, createCallPartExchangeToDecorate)
		{ }

		protected CallPartDataV12 CallPartData => m_CallPartData;
		protected IExchangeCallPartV12 CallPartExchangeToDecorate => (IExchangeCallPartV12)PartExchangeToDecorate;

		public ReferenceBaseV12 CalleeReference
		{
			// The null-conditional makes this getter return null instead of throwing once Purge
			// has set the container to null.
			get => (ReferenceBaseV12)m_CallPartData?.CodeBlockReference;
			protected set => m_CallPartData.CodeBlockReference = value;
		}
		public ReferenceBaseV12 InstanceReference
		{
			get => (ReferenceBaseV12)m_CallPartData.DataBlockReference;
			protected set => m_CallPartData.DataBlockReference = value;
		}

		protected override bool UpdateData()
		{
			var updateDataSuccess = true;

			if (CalleeReference != null)
				updateDataSuccess = updateDataSuccess && ((IUpdateDataV12)CalleeReference).UpdateData();

			if (InstanceReference != null)
				updateDataSuccess = updateDataSuccess && ((IUpdateDataV12)InstanceReference).UpdateData();

			return updateDataSuccess;
		}

		protected override void Create()
		{
			base.Create();

			if (CalleeReference != null)
				((ICreateExchangeToDecorateV12)CalleeReference).Create();

			if (InstanceReference != null)
				((ICreateExchangeToDecorateV12)InstanceReference).Create();
		}
		protected override bool FlushData()
		{

			var flushSuccess = true;
			flushSuccess = flushSuccess && base.FlushData();
			// Copies the buffered call data into the decorated call part; this runs only if the
			// base flush succeeded.
			flushSuccess = flushSuccess && m_CallPartData.CopyTo(CallPartExchangeToDecorate);

			if (CalleeReference != null)
				flushSuccess = flushSuccess && ((IFlushDataV12)CalleeReference).FlushData();
			if (InstanceReference != null)
				flushSuccess = flushSuccess && ((IFlushDataV12)InstanceReference).FlushData();

			return flushSuccess;
		}

		protected override bool Purge()
		{
			var purgeSuccess = true;
			// If base.Purge returns false, the && skips each reference's Purge, but both
			// references are still set to null below.
			purgeSuccess = purgeSuccess && base.Purge();

			if (CalleeReference != null)
			{
				purgeSuccess = purgeSuccess && ((IPurgeDataV12)CalleeReference).Purge();
				// Cleared before the container is set to null at the end, because this setter
				// writes into m_CallPartData.
				CalleeReference = null;
			}
			if (InstanceReference != null)
			{
				purgeSuccess = purgeSuccess && ((IPurgeDataV12)InstanceReference).Purge();
				InstanceReference = null;
			}
			m_CallPartData = null;
			return purgeSuccess;
		}

		public bool AddCallType(CallBoxUsage callBoxUsage)
		{
			m_CallPartData.CallBoxUsage = callBoxUsage;
			return true;
		}

		public bool AddBlockInterfaceInfoIdentRefId(int refId)
		{
			m_CallPartData.BlockInterfaceInfoIdentRefId = refId;
			return true;
		}

		public IExchangeReferenceV12 AddCalleeReference()
		{
			// The lambda delays the decorated exchange's AddCalleeReference until the reference
			// invokes it; a second call replaces the earlier reference.
			CalleeReference = NetBase.Factory.GetNewReferenceBase(NetBase, () => CallPartExchangeToDecorate.AddCalleeReference());
			return CalleeReference;
		}

		public IExchangeReferenceV12 AddInstanceReference()
		{
			InstanceReference = NetBase.Factory.GetNewReferenceBase(NetBase, () => CallPartExchangeToDecorate.AddInstanceReference());
			return InstanceReference;
		}

		public bool AddNegationForParameterConnection(string pinName)
		{
			// Negated pins go into the base part's data rather than the call part container, so
			// base.FlushData carries them.
			PartData.NegatedConnections.Add(new DataContainer.V12.Connection.ConnectionToCallPartParameterDataV12() { ConnectionName = pinName });
			return true;
		}

		public bool AddInvisibleForParameterConnection(string pinName)
		{
			PartData.InvisibleConnections.Add(new DataContainer.V12.Connection.ConnectionToCallPartParameterDataV12() { ConnectionName = pinName });

			return true;
		}

		public bool AddDisplayName(string displayString)
		{
			CallPartData.DisplayName = displayString;
			return true;
		}
	}
}
