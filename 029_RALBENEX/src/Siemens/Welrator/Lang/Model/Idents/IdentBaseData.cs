using System.CodeDom.Compiler;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.Model.Idents
{
	/// <summary>
	/// The base type every ident object type derives from (queries select all idents as DERIVED from it). The meta
	/// model's number of the type is not in this tree; this one is free in it.
	/// </summary>
	[GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
	public static class IdentBaseData
	{
		public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2232834);
		public static readonly string FullName = "Siemens.Welrator.Lang.Model.Idents.IdentBaseData";
	}
}
