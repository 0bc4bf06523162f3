using System.CodeDom.Compiler;

namespace Siemens.Welrator.Safety.Model
{
	[GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
	public interface IFBlockFingerprint : Siemens.Automation.ObjectFrame.IAttributeSet
	{
		/// <summary>
		/// Attribute
		/// </summary>
		int BlockMainRole
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		int BlockGroup
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		int BlockNameType
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		int BlockOrigin
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		int BlockChecksum
		{
			get;
			set;
		}
	}
}
