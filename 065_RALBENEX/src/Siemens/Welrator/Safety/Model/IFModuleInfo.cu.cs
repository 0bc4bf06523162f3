using System;
using System.CodeDom.Compiler;

namespace Siemens.Welrator.Safety.Model
{
	[CLSCompliant(false)]
	[GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
	public interface IFModuleInfo : Siemens.Automation.ObjectFrame.IAttributeSet
	{
		/// <summary>
		/// Attribute
		/// </summary>
		[CLSCompliant(false)]
		uint InputBaseAddress
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		[CLSCompliant(false)]
		uint OutputBaseAddress
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		int IDBNr
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		int ChannelMaskIn
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		int ChannelMaskOut
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		int FParVersionMode
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		bool UsesOperatorAck
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		int ModuleCRC
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		int LogicalAdr
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		bool AutomaticNumber
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		int ModuleType
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		int ChannelPassivationSupported
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		int ChannelPassivation
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		string StoredNameStorage
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		string ModuleId
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		int MonitoringTime
		{
			get;
			set;
		}
	}
}
