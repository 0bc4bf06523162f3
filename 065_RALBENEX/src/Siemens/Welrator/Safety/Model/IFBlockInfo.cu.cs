using System;
using System.CodeDom.Compiler;

namespace Siemens.Welrator.Safety.Model
{
	[CLSCompliant(false)]
	[GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
	public interface IFBlockInfo : Siemens.Automation.ObjectFrame.IAttributeSet
	{
		/// <summary>
		/// Attribute
		/// </summary>
		[CLSCompliant(false)]
		uint BlockNumber
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		bool IsHiddenFromUser
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		short BlockType
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		short BlockLanguage
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		string BlockName
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		string BlockHeaderName
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		string OriginalBlockName
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		[Obsolete("The attribute is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided", false)]
		bool ComesFromMigration
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		bool OpensWithoutCreationOfTagsForSimpleAccess
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		string UsedInRuntimeGroup
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		[CLSCompliant(false)]
		uint InterfaceChecksum
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		System.DateTime InterfaceTimestamp
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		string BlockVersion
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		string BlockFamily
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		short BlockMC7Signature
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		string BlockClassicSymbolicName
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		Siemens.Automation.ObjectFrame.CoreXmlBlob OldBlockNameLookupTable
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		Siemens.Automation.ObjectFrame.CoreXmlBlob OldOriginalBlockNameLookupTable
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		Siemens.Automation.ObjectFrame.CoreXmlBlob GlobalAndCallTreeStorage
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		int BufferLenForCrcCalculation
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		bool BlockFAttribut
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		string LibraryBlockComment
		{
			get;
			set;
		}
		/// <summary>
		/// Attribute
		/// </summary>
		string CodeGenerationFingerprint
		{
			get;
			set;
		}
	}
}
