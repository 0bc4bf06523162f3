using System.CodeDom.Compiler;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.Model.ProDiag
{
	/// <summary>
	/// The type of the supervision container of an instance of a PLC data type, beside SupervisionContainerData. The meta
	/// model's number of the type is not in this tree; this one is free in it.
	/// </summary>
	[GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
	public static class UDTInstSupervisionContainerData
	{
		public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(4460555);
		public static readonly string FullName = "Siemens.Welrator.Lang.Model.ProDiag.UDTInstSupervisionContainerData";

		public static class InRelations
		{
			/// <summary>The relation from a supervised object (e.g. a tag of the data type) to its container; the one SupervisionContainerData names.</summary>
			public static readonly RelationId UDTInstSupervisionContainer = GeneratedCodeHelper.CreateRelationId(4464667);
		}
	}
}
