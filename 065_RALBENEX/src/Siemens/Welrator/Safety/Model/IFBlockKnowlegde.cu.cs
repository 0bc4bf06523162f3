using System.CodeDom.Compiler;

namespace Siemens.Welrator.Safety.Model
{
	[GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
	public interface IFBlockKnowlegde : Siemens.Automation.ObjectFrame.IAttributeSet
	{
		/// <summary>
		/// Attribute
		/// </summary>
		int KnowledgeVersion
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		string ReferenzKnowledeBase
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		int FailsafeBlockType
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		int FailsafeType
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		bool IsFLibBlock
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		string FLibReferenz
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		int FailsafeSubtype
		{
			get;
			set;
		}
	}
}
