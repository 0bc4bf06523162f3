using System.CodeDom.Compiler;

namespace Siemens.Welrator.Safety.Model
{
	[GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
	public interface IFIODataStructure : Siemens.Automation.ObjectFrame.IAttributeSet
	{
		/// <summary>
		/// Attribute
		/// </summary>
		int CountByteBoolIn1v1
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		int CountByteBoolOut
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		int CountByteCompositeIn
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		int CountByteCompositeOut
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		int CountByteU8U8In
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		int CountByteU8U8Out
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		int CountChannelBoolIn1v1
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		int CountChannelBoolOut
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		int CountChannelDIntIn
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		int CountChannelDIntOut
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		int CountChannelIntIn
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		int CountChannelIntOut
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		int CountChannelRealIn
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		int CountChannelRealOut
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		int DataStructureVersion
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		long FIOStructureDescCRC
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		int LengthByteInWithFailsafe
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		int LengthByteOutWithFailsafe
		{
			get;
			set;
		}
	}
}
