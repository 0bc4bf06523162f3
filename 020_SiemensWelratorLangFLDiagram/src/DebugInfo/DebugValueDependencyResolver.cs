/*
 * Supplies debug values with the services they depend on: the debug job's device, the working
 * context and the code block. The constructor needs a working context, taken from its argument or
 * else from the code block. The service-backed properties create their service on first access and
 * cache it for later calls. The methods that use the device return null while there is no debug
 * job or no device, so callers must handle a null result.
 */
using System;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.ValueFormatting;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.TisServer;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
	/// <summary>
	/// Internal dependency resolver.
	/// </summary>
	internal sealed class DebugValueDependencyResolver : IDebugValueDependencyResolver
	{
		/// <summary>
		/// Set once in the constructor; the job and the code block may be null, but the working
		/// context never is once construction succeeds.
		/// </summary>
		private readonly Mnemonic m_Mnemonic;
		private readonly IDebugJob m_DebugJob;
		private readonly ICodeBlock m_CodeBlock;
		private readonly Siemens.Automation.Basics.IWorkingContext m_WorkingContext;
		/// <summary>
		/// These four are filled lazily by the properties below and stay null until first use.
		/// </summary>
		private IDebugDataAddressFormatDefinitions m_DebugDataAddressFormatDefinitions;
		private ITisClassicServer m_TisClassicServer;
		private IBlockLogicExtractionInterface m_BlockLogicExtractionInterface;
		private IValueFormatterInternal m_ValueFormatter;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="debugJob"></param>
		/// <param name="mnemonic"></param>
		/// <param name="codeBlock"></param>
		/// <param name="workingContext"></param>
		public DebugValueDependencyResolver(IDebugJob debugJob, Mnemonic mnemonic, ICodeBlock codeBlock, Siemens.Automation.Basics.IWorkingContext workingContext)
		{
			// some cases were working context is not accessible
			this.m_DebugJob = debugJob;
			this.m_Mnemonic = mnemonic;
			this.m_CodeBlock = codeBlock;

			// The argument wins over the code block's locator; with both missing, the check below
			// throws.
			this.m_WorkingContext = workingContext ?? codeBlock?.DlcLocater().WorkingContext;

			if (this.m_WorkingContext == null)
			{
				throw new ArgumentException("can't find IWorkingContext", nameof(workingContext));
			}
		}

		#region members

		// value used in the debugging device
		private IDebugJob DebugJob { get { return this.m_DebugJob; } }

		// working context where the object DebugValue is use.
		private Siemens.Automation.Basics.IWorkingContext WorkingContext { get { return this.m_WorkingContext; } }

		// TisServer
		private ITisClassicServer TisClassicServer { get { return this.m_TisClassicServer ?? (this.m_TisClassicServer = (ITisClassicServer)(this.WorkingContext.DlcManager.Load("Siemens.Simatic.PlcLanguages.TisServer"))); } }

		// DOL interface to get block parameter.
		private IBlockLogicExtractionInterface BlockLogicExtractionInterface { get { return this.m_BlockLogicExtractionInterface ?? (this.m_BlockLogicExtractionInterface = this.WorkingContext.DlcResolver.Get<IBlockLogicExtractionInterface>()); } }

		#endregion

		#region DependencyResolver

		/// <summary>
		/// The result is cached only once it is non-null, so while there is no job or device this
		/// returns null and tries again on the next call.
		/// </summary>
		public IDebugDataAddressFormatDefinitions DebugDataAddressFormatDefinitions
		{
			get
			{
				if (this.m_DebugDataAddressFormatDefinitions == null)
				{
					if (this.DebugJob != null)
					{
						if (this.DebugJob.Device != null)
						{
							// The device's feature-set service is stored as the format
							// definitions; if the device returns null, nothing sticks in the
							// cache.
							IDebugFeatureSet kFeautureSet = (IDebugFeatureSet)this.DebugJob.Device.GetService(typeof(IDebugFeatureSet));
							this.m_DebugDataAddressFormatDefinitions = kFeautureSet;
						}
					}
				}

				return this.m_DebugDataAddressFormatDefinitions;
			}
		}

		public Mnemonic Mnemonic => this.m_Mnemonic;

		/// <summary>
		/// Returns the LittleEndian attribute of the code block's PLC; m_CodeBlock must not be null
		/// here, because unlike other members it is read without a null check.
		/// </summary>
		public bool IsNativeBigEndianPLC => m_CodeBlock.PLC.MDD.TisAttributes.LittleEndian;

		public IValueFormatterInternal ValueFormatter
		{
			get
			{
				if (this.m_ValueFormatter == null)
				{
					// The factory is resolved only on the first call; the formatter it creates is
					// reused afterwards, and the cast throws InvalidCastException if the formatter
					// does not implement IValueFormatterInternal.
					var fac = this.WorkingContext.DlcResolver.Get<IValueFormatterFactory>();
					this.m_ValueFormatter = (IValueFormatterInternal)fac.CreateValueFormatter();
				}
				return this.m_ValueFormatter;
            }
		}

		#endregion

		/// <summary>
		/// Builds the value from a raw buffer on the device; the mnemonic argument replaces the
		/// device's mnemonic only when it has a value.
		/// </summary>
		public IDebugValue CreateNewDebugValueFromDebugDevice(byte[] buffer, Mnemonic? mnemonic)
		{
			IDebugValue debugValue = null;

			if (this.DebugJob != null)
			{
				// Dont care about Fc/Posdata value!!
				if (this.DebugJob.Device != null)
				{
					debugValue = this.DebugJob.Device.CreateDebugValue(buffer);

					if (mnemonic.HasValue)
					{
						debugValue.Mnemonic = mnemonic.Value;
					}
				}
			}

			return debugValue;
		}

		/// <summary>
		/// Same pattern as the buffer overload, but the device builds the value from a constant.
		/// </summary>
		public IDebugValue CreateNewDebugValueFromDebugDevice(IConstant constant, Mnemonic? mnemonic)
		{
			IDebugValue debugValue = null;

			if (this.DebugJob != null)
			{
				// Dont care about Fc/Posdata value!!
				if (this.DebugJob.Device != null)
				{
					debugValue = this.DebugJob.Device.CreateDebugValue(constant);

					if (mnemonic.HasValue)
					{
						debugValue.Mnemonic = mnemonic.Value;
					}
				}
			}

			return debugValue;
		}

		public IDebugDataAddress GetNewDebugDataAddress()
		{
			IDebugDataAddress dataAddress = null;

			if (this.DebugJob != null && this.DebugJob.Device != null)
			{
				// The address is created without an operand, so the caller fills it in afterwards.
				dataAddress = this.DebugJob.Device.CreateDataAddress((IOperand)null);
			}

			return dataAddress;
		}

		public IInitInfo CreateNewIInitInfo()
		{
			// The extraction interface is resolved from the working context on first use and
			// cached.
			return this.BlockLogicExtractionInterface.CreateInitInfo();
		}

		public byte[] GetImmediateLongTableFromBinary()
		{
			byte[] edt = null;

			// Returns null when there is no code block or no binary; a binary of any other type
			// makes the cast throw.
			var binary = (IPlusLoadableCodeBlockBinary)this.m_CodeBlock?.LoadableBinary;

			if (binary != null)
			{
				edt = binary.ImmediateLongTable;
			}

			return edt;
		}

		public ITisEndianBuffer CreateNewEndianBuffer(bool little)
		{
			ITisEndianBuffer funcEdt = null;

			if (this.WorkingContext != null)
			{
				if (this.TisClassicServer != null)
				{
					// The TIS server is loaded through the DLC manager on first access; a null
					// server makes this return null.
					funcEdt = this.TisClassicServer.CreateEndianBuffer(little);
				}
			}

			return funcEdt;
		}
	}
}
