/*
 * Implements a break job: it records a code trigger, a data trigger, a register mask and a list of
 * values to read at the break. Each setting is kept locally and is also forwarded to the
 * underlying TIS break job when base.TisJob already exists. FillJob later replays the stored state
 * onto the TIS job in a fixed order: code address, then data address, then every stored value. It
 * returns null on success or the "BL_DEBUG" key at the first failing call. Install refuses devices
 * that cannot run this job type, and otherwise copies the stored addresses into the Trigger before
 * calling the base Install.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug
{
	using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
	using Siemens.Welrator.PlcLanguages.TisServer;

	public class DebugBreakJob : DebugJob, IDebugBreakJob
	{
		private DebugValueList m_ValueList;

		private DebugCodeAddress m_CodeAddress;

		private DebugDataAddress m_DataAddress;

		private RegisterMask m_RegisterMask;

		internal IDebugValueList ValueList
		{
			get
			{
				return this.m_ValueList;
			}
		}

		internal IDebugCodeAddress CodeAddress
		{
			get
			{
				return this.m_CodeAddress;
			}
		}

		internal IDebugDataAddress DataAddress
		{
			get
			{
				return this.m_DataAddress;
			}
		}

		public DebugBreakJob()
		{
			this.m_ValueList = null;
			this.m_CodeAddress = null;
			this.m_DataAddress = null;
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates the list on first use. Without a TisJob the value is initialised with a null
		/// handle but still stored, so FillJob can attach a real handle later. A failed TIS append
		/// returns null and adds nothing to the list.
		/// </summary>
		IDebugValue IDebugBreakJob.AppendValue(IDebugDataAddress DataAddress)
		{
			if (this.m_ValueList == null)
			{
				this.m_ValueList = new DebugValueList();
			}
			ITisValue tisValue = null;
			if (base.TisJob != null)
			{
				TisResult tisResult = ((ITisBreakJob)base.TisJob).AppendValue(((DebugDataAddress)DataAddress).TisDataAddress, out tisValue);
				if (tisResult != TisResult.TIS_OK)
				{
					return null;
				}
			}
			DebugValue debugValue = new DebugValue();
			debugValue.Init(tisValue, this, (DebugDevice)base.Device);
			debugValue.DataAddress = DataAddress;
			this.m_ValueList.Append(debugValue);
			return debugValue;
		}

		/// <summary>
		/// Local state and the Trigger are updated before the TIS call, so they keep the new
		/// address even when that call throws. The TIS call uses a direct cast, so the address must
		/// be a DebugCodeAddress there.
		/// </summary>
		void IDebugBreakJob.SetCodeAddress(TriggerMode iMode, TriggerEvent iEvent, IDebugCodeAddress codeAddress, RegisterMask iRegisterMask)
		{
			base.Trigger.SetMode(iMode, 0);
			base.Trigger.Event = iEvent;
			this.m_CodeAddress = codeAddress as DebugCodeAddress;
			this.m_RegisterMask = iRegisterMask;
			if (base.TisJob != null)
			{
				TisResult tisResult = ((ITisBreakJob)base.TisJob).SetCodeAddress(iMode, iEvent, ((DebugCodeAddress)codeAddress).TisCodeAddress, iRegisterMask);
				if (tisResult != TisResult.TIS_OK)
				{
					throw new DebugServiceException("SetCodeAddress failed.");
				}
			}
		}

		/// <summary>
		/// This mirrors SetCodeAddress for a data trigger, using the Trigger's Access setting
		/// instead of its Event.
		/// </summary>
		void IDebugBreakJob.SetDataAddress(TriggerMode iMode, TriggerAccess iAccess, IDebugDataAddress dataAddress, RegisterMask iRegisterMask)
		{
			base.Trigger.SetMode(iMode, 0);
			base.Trigger.Access = iAccess;
			this.m_DataAddress = dataAddress as DebugDataAddress;
			this.m_RegisterMask = iRegisterMask;
			if (base.TisJob != null)
			{
				TisResult tisResult = ((ITisBreakJob)base.TisJob).SetDataAddress(iMode, iAccess, ((DebugDataAddress)dataAddress).TisDataAddress, iRegisterMask);
				if (tisResult != TisResult.TIS_OK)
				{
					throw new DebugServiceException("SetDataAddress failed.");
				}
			}
		}

		public override void Install()
		{
			// When the device cannot run this job type, the BL_CANNOT_BREAK message is sent and
			// the base Install is skipped.
			if (!((DebugDevice)base.Device).CanJob(this.JobType))
			{
				base.SendErrorMessage("BL_CANNOT_BREAK", Siemens.Automation.CommonServices.DisplayStrategy.All, null);
				return;
			}
			// Only addresses that have been set replace the Trigger's existing ones.
			if (this.m_CodeAddress != null)
			{
				base.Trigger.CodeAddress = this.m_CodeAddress;
			}
			if (this.m_DataAddress != null)
			{
				base.Trigger.DataAddress = this.m_DataAddress;
			}
			base.Install();
		}

		/// <summary>
		/// FillJob requires a non-null TisJob. It takes the mode and event or access back from the
		/// Trigger, so changes made to the Trigger after SetCodeAddress or SetDataAddress are what
		/// gets sent.
		/// </summary>
		internal override string FillJob()
		{
			TisResult tisResult = TisResult.TIS_OK;
			if (this.m_CodeAddress != null)
			{
				int mode;
				tisResult = ((ITisBreakJob)base.TisJob).SetCodeAddress(base.Trigger.GetMode(out mode), base.Trigger.Event, this.m_CodeAddress.TisCodeAddress, this.m_RegisterMask);
				if (tisResult != TisResult.TIS_OK)
				{
					return "BL_DEBUG";
				}
			}
			if (this.m_DataAddress != null)
			{
				int mode2;
				tisResult = ((ITisBreakJob)base.TisJob).SetDataAddress(base.Trigger.GetMode(out mode2), base.Trigger.Access, this.m_DataAddress.TisDataAddress, this.m_RegisterMask);
				if (tisResult != TisResult.TIS_OK)
				{
					return "BL_DEBUG";
				}
			}
			if (this.m_ValueList != null)
			{
				foreach (DebugValue debugValue in this.m_ValueList)
				{
					ITisValue tisValue = null;
					tisResult = ((ITisBreakJob)base.TisJob).AppendValue(((DebugDataAddress)debugValue.DataAddress).TisDataAddress, out tisValue);
					// A missing handle counts as failure. Any values after the failing one keep
					// their earlier handles.
					if (tisResult != TisResult.TIS_OK || tisValue == null)
					{
						return "BL_DEBUG";
					}
					debugValue.Init(tisValue, this, (DebugDevice)base.Device);
				}
			}
			return null;
		}
	}
}
