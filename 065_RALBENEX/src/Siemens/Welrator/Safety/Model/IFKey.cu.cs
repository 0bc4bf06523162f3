using System.CodeDom.Compiler;

namespace Siemens.Welrator.Safety.Model
{
	[GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
	public interface IFKey : Siemens.Automation.ObjectFrame.IAttributeSet
	{
		/// <summary>
		/// Attribute
		/// </summary>
		ArrayOfKeys Keys
		{
			get;
			set;
		}
	}
}
