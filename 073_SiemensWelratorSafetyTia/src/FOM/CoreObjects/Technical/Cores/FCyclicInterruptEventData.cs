using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
	#region Cyclic interrupt event data

	internal class FCyclicInterruptEventData : FEventDataBase
	{
		public FCyclicInterruptEventData(ICoreObject coreObject, IFailsafeObjectFactory failsafeObjectFactory, IOBEventBase eventBase)
			: base(coreObject, failsafeObjectFactory, eventBase)
		{
		}

		/// <summary>
		/// Cyclic time.
		/// </summary>
		public override int Cycletime
		{
			// Returns -1 when the wrapped event is not a cyclic interrupt event.
			get { return (null == GetCyclicInterruptEventData()) ? -1 : GetCyclicInterruptEventData().CyclicTime; }
			// Only valid for a cyclic interrupt event; for any other event type the cast yields
			// null and the assignment throws.
			set { GetCyclicInterruptEventData().CyclicTime = value; }
		}

		/// <summary>
		/// Phaseshift.
		/// </summary>
		public override int Phaseshift
		{
			// Returns -1 for any non-cyclic event, as Cycletime does.
			get { return (null == GetCyclicInterruptEventData()) ? -1 : GetCyclicInterruptEventData().PhaseShift; }
			set { GetCyclicInterruptEventData().PhaseShift = value; }
		}


		/// <summary>
		/// Cast the inner object to a cyclic interrupt event.
		/// </summary>
		/// <returns>The inner object as cyclic interrupt event, or null.</returns>
		private IOBCyclicInterruptEvent GetCyclicInterruptEventData()
		{
			// A failed cast returns null instead of throwing.
			return EventBase as IOBCyclicInterruptEvent;
		}
	}
	#endregion
}
