/*
 * Builds net, wire and call-part objects that turn named connections to call parts into
 * connections addressed by pin number when a net's data is updated. The factory returns
 * CREF-specific call parts and wires, while the other kinds stay the base types. The net feeds its
 * call parts and wires to NetCREFPinNameToPinNumberAlgo before the base update. The algorithm
 * reaches connections through the wire's wrapper enumeration and asks the wire to swap a given
 * connection for a numbered one.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CREFPinNameToPinNumber.Algorithm.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CREFPinNameToPinNumber.Algorithm.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.Connection;

namespace Siemens.Welrator.Lang.FLDiagram.EOM.FLDEOM.CREFPinNameToPinNumber.Impl
{
	internal class FactoryCREFPinNameToPinNumberCurrent : FactoryCurrent
	{
		public FactoryCREFPinNameToPinNumberCurrent()
		{
		}

		public override ReferenceBaseCurrent GetNewReferenceBase(NetBaseCurrent netBase, Func<IExchangeReferenceCurrent> createReferenceExchangeToDecorate)
		{
			return new ReferenceBaseCurrent(netBase, createReferenceExchangeToDecorate);
		}

		public override PartBaseCurrent GetNewPartBase(NetBaseCurrent netBase, Func<IExchangePartCurrent> createPartExchangeToDecorate)
		{
			return new PartBaseCurrent(netBase, createPartExchangeToDecorate);
		}

		public override CallPartBaseCurrent GetNewCallPartBase(NetBaseCurrent netBase, Func<IExchangeCallPartCurrent> createPartExchangeToDecorate)
		{
			// Only call parts and wires get the CREF-specific types, and the net's update looks
			// for exactly these.
			return new CallPartCREFPinNameToPinNumberCurrent(netBase, createPartExchangeToDecorate);
		}

		public override InstructionPartBaseCurrent GetNewInstructionPartBase(NetBaseCurrent netBase, Func<IExchangeInstructionPartCurrent> createInstructionPartExchangeToDecorate)
		{
			return new InstructionPartBaseCurrent(netBase, createInstructionPartExchangeToDecorate);
		}

		public override WireBaseCurrent GetNewWireBase(NetBaseCurrent netBase, Func<IExchangeWireCurrent> crateWireExchangeToDecorate)
		{
			return new WireCREFPinNameToPinNumberCurrent(netBase, crateWireExchangeToDecorate);
		}
	}

	internal class NetCREFPinNameToPinNumberCurrent : NetBaseCurrent
	{
		private Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager m_IdentManager;

		public NetCREFPinNameToPinNumberCurrent(Func<IExchangeNetCurrent> createExchangeToDecorateForFLD, FactoryCurrent factory, Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager identManager, Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface.IErrorFeedback errorFeedback)
			: base(createExchangeToDecorateForFLD, errorFeedback, factory)
		{
			if (identManager == null)
				throw new ArgumentNullException("identManager");

			m_IdentManager = identManager;
		}

		public Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager IdentManager
		{
			get { return m_IdentManager; }
		}

		protected override bool UpdateData()
		{
			bool result = true;
			// The single & makes base.UpdateData run even when the algorithm fails, and the result
			// is true only if both succeed.
			return result &= (new NetCREFPinNameToPinNumberAlgo(IdentManager, ErrorFeedback)).Update(GetAllCREFs(),
																									 GetAllWires())
							 & base.UpdateData();
		}

		private System.Collections.Generic.IEnumerable<IWireCREFPinNameToPinNumberAlgo> GetAllWires()
		{
			// The foreach casts every wire in Wires, so each must be a
			// WireCREFPinNameToPinNumberCurrent or an InvalidCastException is thrown. Both
			// enumerations are lazy and run when the algorithm reads them.
			foreach (WireCREFPinNameToPinNumberCurrent wire in Wires)
				yield return wire;
		}

		private System.Collections.Generic.IEnumerable<ICallPartCREFPinNameToPinNumberAlgo> GetAllCREFs()
		{
			foreach (PartBaseCurrent part in Parts)
			{
				// Parts of other types are skipped.
				CallPartCREFPinNameToPinNumberCurrent callPart = part as CallPartCREFPinNameToPinNumberCurrent;
				if (callPart != null)
					yield return callPart;
			}
		}
	}

	internal class WireCREFPinNameToPinNumberCurrent : WireBaseCurrent, IWireCREFPinNameToPinNumberAlgo
	{
		public WireCREFPinNameToPinNumberCurrent(NetBaseCurrent netBase, Func<IExchangeWireCurrent> createWireExchangeToDecorate)
			: base(netBase, createWireExchangeToDecorate)
		{ }

		System.Collections.Generic.IEnumerable<IConCREFPinNameToPinNumberAlgo> IWireCREFPinNameToPinNumberAlgo.Connections
		{
			get
			{
				// A new wrapper is created per connection on each enumeration. The wrapper's Con
				// is what ChangeNameConToNumberedCon later looks up.
				foreach (IBaseConnectionCurrent con in WireData.Connections)
					yield return new ConWrapperCurrent(con);
			}
		}

		private bool ChangeConInList(int pinNumber, ConnectionToPartDataCurrent baseCon, System.Collections.Generic.IList<IBaseConnectionCurrent> cons)
		{
			bool result = false;
			// IndexOf uses the connections' own equality. A connection not in the list leaves the
			// list as it is, and the method returns false.
			int conInListIndex = cons.IndexOf(baseCon);
			if (conInListIndex >= 0)
			{
				result = true;

				//change
				ConnectionToCallPartParameterDataCurrent newCon = new ConnectionToCallPartParameterDataCurrent();
				newCon.CommentId = baseCon.CommentId;
				newCon.CommentString = baseCon.CommentString;
				// The pin number becomes the connection name; pin 2, for example, gives
				// ConnectionName "2". The comment id, comment string and part UID are carried
				// over.
				newCon.ConnectionName = (pinNumber).ToString();
				newCon.PartUId = baseCon.PartUId;

				// Replacing at the same index keeps the wire's connection order.
				cons.RemoveAt(conInListIndex);
				cons.Insert(conInListIndex, newCon);
			}
			return result;
		}

		public bool ChangeNameConToNumberedCon(IConCREFPinNameToPinNumberAlgo con, int pinNumber)
		{
			bool found = false;
			ConWrapperCurrent con_ = con as ConWrapperCurrent;
			if (con_ != null)
			{
				// The wrapped connection must be a ConnectionToPartDataCurrent, or the cast
				// throws.
				ConnectionToPartDataCurrent baseCon = (ConnectionToPartDataCurrent)con_.Con;
				found = ChangeConInList(pinNumber, baseCon, WireData.Connections);
			}

			//if con was not found it must not be changed
			if (!found)
			{
				found = false;
				// A connection not on this wire, or a con not made by this wire's wrapper, is
				// reported as RequestedConnectionDoesNotExistAtPart with no extra data. The call
				// returns true in either case.
				Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface.ErrorFeedbackExtension.LogPartError(NetBase.ErrorFeedback,
				Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface.ErrorKind.RequestedConnectionDoesNotExistAtPart,
				null);
			}

			return true;
		}
	}
}
