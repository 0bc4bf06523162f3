using System;
using System.CodeDom.Compiler;

namespace Siemens.Welrator.Safety.Model
{
	[CLSCompliant(false)]
	[GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
	public interface IFChannelInfo : Siemens.Automation.ObjectFrame.IAttributeSet
	{
		/// <summary>
		/// Attribute
		/// </summary>
		[CLSCompliant(false)]
		uint ChannelNumber
		{
			get;
			set;
		}
	}
}
