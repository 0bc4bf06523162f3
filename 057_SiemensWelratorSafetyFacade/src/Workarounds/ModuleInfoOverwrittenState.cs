/*
 * Stands in for an IFModuleInfo: every module property reads and writes straight through to the
 * inner set, so the wrapper keeps no values of its own. Only CoreObject differs, returning the
 * core object given at construction instead of the inner set's own. CoreObjectOverwrittenState
 * passes itself here, so code that goes from the module info back to its core sees the overridden
 * lifecycle flags.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Safety.Model;
namespace Siemens.Welrator.Safety.Facade.Workarounds
{
	internal class ModuleInfoOverwrittenState : IFModuleInfo, IAttributeSet
	{
		/// <summary>
		/// The inner module info; every property and the reset act on it, so changes made through
		/// the wrapper are visible to any other holder of it.
		/// </summary>
		private readonly IFModuleInfo m_ModuleInfo;

		public bool AutomaticNumber
		{
			get
			{
				return this.m_ModuleInfo.AutomaticNumber;
			}
			set
			{
				this.m_ModuleInfo.AutomaticNumber = value;
			}
		}

		public int ChannelMaskIn
		{
			get
			{
				return this.m_ModuleInfo.ChannelMaskIn;
			}
			set
			{
				this.m_ModuleInfo.ChannelMaskIn = value;
			}
		}

		public int ChannelMaskOut
		{
			get
			{
				return this.m_ModuleInfo.ChannelMaskOut;
			}
			set
			{
				this.m_ModuleInfo.ChannelMaskOut = value;
			}
		}

		public int ChannelPassivation
		{
			get
			{
				return this.m_ModuleInfo.ChannelPassivation;
			}
			set
			{
				this.m_ModuleInfo.ChannelPassivation = value;
			}
		}

		public int ChannelPassivationSupported
		{
			get
			{
				return this.m_ModuleInfo.ChannelPassivationSupported;
			}
			set
			{
				this.m_ModuleInfo.ChannelPassivationSupported = value;
			}
		}

		public int FParVersionMode
		{
			get
			{
				return this.m_ModuleInfo.FParVersionMode;
			}
			set
			{
				this.m_ModuleInfo.FParVersionMode = value;
			}
		}

		public int IDBNr
		{
			get
			{
				return this.m_ModuleInfo.IDBNr;
			}
			set
			{
				this.m_ModuleInfo.IDBNr = value;
			}
		}

		public int LogicalAdr
		{
			get
			{
				return this.m_ModuleInfo.LogicalAdr;
			}
			set
			{
				this.m_ModuleInfo.LogicalAdr = value;
			}
		}

		public int ModuleCRC
		{
			get
			{
				return this.m_ModuleInfo.ModuleCRC;
			}
			set
			{
				this.m_ModuleInfo.ModuleCRC = value;
			}
		}

		public string ModuleId
		{
			get
			{
				return this.m_ModuleInfo.ModuleId;
			}
			set
			{
				this.m_ModuleInfo.ModuleId = value;
			}
		}

		public int ModuleType
		{
			get
			{
				return this.m_ModuleInfo.ModuleType;
			}
			set
			{
				this.m_ModuleInfo.ModuleType = value;
			}
		}

		public int MonitoringTime
		{
			get
			{
				return this.m_ModuleInfo.MonitoringTime;
			}
			set
			{
				this.m_ModuleInfo.MonitoringTime = value;
			}
		}

		public bool UsesOperatorAck
		{
			get
			{
				return this.m_ModuleInfo.UsesOperatorAck;
			}
			set
			{
				this.m_ModuleInfo.UsesOperatorAck = value;
			}
		}

		public uint InputBaseAddress
		{
			get
			{
				return this.m_ModuleInfo.InputBaseAddress;
			}
			set
			{
				this.m_ModuleInfo.InputBaseAddress = value;
			}
		}

		public uint OutputBaseAddress
		{
			get
			{
				return this.m_ModuleInfo.OutputBaseAddress;
			}
			set
			{
				this.m_ModuleInfo.OutputBaseAddress = value;
			}
		}

		public string StoredNameStorage
		{
			get
			{
				return this.m_ModuleInfo.StoredNameStorage;
			}
			set
			{
				this.m_ModuleInfo.StoredNameStorage = value;
			}
		}

		/// <summary>
		/// Get-only auto-property assigned only in the constructor; it is never read from the inner
		/// set.
		/// </summary>
		public ICoreObject CoreObject
		{
			get;
		}

		public ModuleInfoOverwrittenState(IFModuleInfo moduleInfo, ICoreObject moduleInfoCore)
		{
			// Both arguments are required: a null module info or core object throws
			// ArgumentNullException, with the module info checked first.
			this.m_ModuleInfo = (moduleInfo ?? throw new ArgumentNullException("moduleInfo"));
			this.CoreObject = (moduleInfoCore ?? throw new ArgumentNullException("moduleInfoCore"));
		}

		/// <summary>
		/// Calls the reset through the IAttributeSet interface of the inner set; the cast throws
		/// InvalidCastException if the inner object lacks it, and the reset values then show
		/// through every forwarded property.
		/// </summary>
		public void ResetToDefaultValues()
		{
			((IAttributeSet)this.m_ModuleInfo).ResetToDefaultValues();
		}
	}
}
