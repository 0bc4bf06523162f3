using System.CodeDom.Compiler;

namespace Siemens.Welrator.Safety.Model
{
	[GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
	public interface IFBlockClassicPrintData : Siemens.Automation.ObjectFrame.IAttributeSet
	{
		/// <summary>
		/// Attribute
		/// </summary>
		string StartvalSignature
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		ArrayOfFCalleeParameterPrintDataElements FCalleeParameterPrintData
		{
			get;
			set;
		}
	}
}
