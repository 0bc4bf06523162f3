using System.CodeDom.Compiler;

namespace Siemens.Welrator.Safety.Model
{
	[GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
	public interface IFCoverInformation : Siemens.Automation.ObjectFrame.IAttributeSet
	{
		/// <summary>
		/// Attribute
		/// </summary>
		int CoverSchemaType
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		Siemens.Automation.ObjectFrame.CoreXmlBlob CoverCriteria
		{
			get;
			set;
		}
	}
}
