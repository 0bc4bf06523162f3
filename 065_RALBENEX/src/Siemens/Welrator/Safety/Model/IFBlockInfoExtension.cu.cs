using System;
using System.CodeDom.Compiler;

namespace Siemens.Welrator.Safety.Model
{
	[CLSCompliant(false)]
	[GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
	public interface IFBlockInfoExtension : Siemens.Automation.ObjectFrame.IAttributeSet
	{
		/// <summary>
		/// Attribute
		/// </summary>
		[CLSCompliant(false)]
		uint FailsafeHardwareSignatureConvert
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		int PropagationSignature
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		int FunctionalSignature
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		[CLSCompliant(false)]
		ulong FunctionalSignature64
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		ArrayOfUnsignedBytes FBlockIdentity
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		ArrayOfCompilerSelectorElements PrivateCompilerSelectors
		{
			get;
			set;
		}
	}
}
