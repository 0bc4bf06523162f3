using System.CodeDom.Compiler;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.Model.ProDiag
{
	/// <summary>
	/// The type of the supervision container of a PLC data type, beside SupervisionContainerData. The meta
	/// model's number of the type is not in this tree; this one is free in it.
	/// </summary>
	[GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
	public static class UDTTypeSupervisionContainerData
	{
		public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(4460553);
		public static readonly string FullName = "Siemens.Welrator.Lang.Model.ProDiag.UDTTypeSupervisionContainerData";

		public static class InRelations
		{
			/// <summary>The relation from a PLC data type to its supervision container; the one UserTypeData names.</summary>
			public static readonly RelationId UDTTypeSupervisionContainer = GeneratedCodeHelper.CreateRelationId(4464664);
		}
	}
}
