using System.CodeDom.Compiler;

namespace Siemens.Welrator.Safety.Model
{
	[GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
	public interface IFCommunicationData : Siemens.Automation.ObjectFrame.IAttributeSet
	{
		/// <summary>
		/// Attribute
		/// </summary>
		int Timeout
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		string UdtName
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		int Direction
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		System.Guid CommunicationGuid
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		System.DateTime CommunicationGuidCreationTime
		{
			get;
			set;
		}
	}
}
