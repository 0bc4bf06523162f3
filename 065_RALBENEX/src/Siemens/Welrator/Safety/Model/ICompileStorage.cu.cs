using System;
using System.CodeDom.Compiler;

namespace Siemens.Welrator.Safety.Model
{
	[CLSCompliant(false)]
	[GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
	public interface ICompileStorage : Siemens.Automation.ObjectFrame.IAttributeSet
	{
		/// <summary>
		/// Attribute
		/// </summary>
		bool KhpStoreConsistent
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		[CLSCompliant(false)]
		ulong FailsafeCompileSignature64
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		System.DateTime KhpCompileTimeOfPlain
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		bool UsePersistedBSignatureDescriptor
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		[CLSCompliant(false)]
		uint LocalDataByteSize
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		Siemens.Automation.ObjectFrame.CoreXmlBlob BSignaturePersistence
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		Siemens.Automation.ObjectFrame.CoreXmlBlob CodedAdditionalStorage
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		Siemens.Automation.ObjectFrame.CoreXmlBlob CodedGlobalTreeStorage
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		Siemens.Automation.ObjectFrame.CoreXmlBlob CodedTreeStorage
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		Siemens.Automation.ObjectFrame.CoreXmlBlob CompilerBlockVersion
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		Siemens.Automation.ObjectFrame.CoreXmlBlob FunctionalSignatureStorage
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		Siemens.Automation.ObjectFrame.CoreXmlBlob PlainAdditionalStorage
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		Siemens.Automation.ObjectFrame.CoreXmlBlob PlainTreeStorage
		{
			get;
			set;
		}
	}
}
