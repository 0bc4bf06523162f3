/*
 * Names the provider object type for the object frame. It holds the type id, the full name, the
 * outgoing relation ids, the ids pointing back (in InRelations), and a creator that places an
 * instance below a parent with no create parameters. The server interface and the three function
 * or data blocks have a counterpart in InRelations. The signal UDTs, the user type data links and
 * the link to the failsafe info have none.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Private;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.Safety.Model
{
	/// <summary>
	/// Type information for SafetyOverOpcUaProvider, the F-OPC UA provider the controller target's failsafe info holds (FOpcUaProvider's core object).
	/// Its link to the failsafe info carries the id FailsafeInfo's InRelations give it; the other ids are its own.
	/// </summary>
	public static class SafetyOverOpcUaProvider
	{
		public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(6319100);

		public static readonly string FullName = "Siemens.Welrator.Safety.Model.SafetyOverOpcUaProvider";

		/// <summary>
		/// The provider's link back to the failsafe info, separate from
		/// FailsafeInfo.FailsafeInfoToSafetyOverOpcUaProvider, which points the other way; its id
		/// sits apart from the run 6319171 to 6319182 that the other relations use.
		/// </summary>
		public static readonly RelationId SafetyOverOpcUaProviderToFailsafeInfo = GeneratedCodeHelper.CreateRelationId(6319107);
		public static readonly RelationId ProviderToServerInterface = GeneratedCodeHelper.CreateRelationId(6319171);
		public static readonly RelationId ProviderToInputSignalsUdt = GeneratedCodeHelper.CreateRelationId(6319172);
		public static readonly RelationId ProviderToOutputSignalsUdt = GeneratedCodeHelper.CreateRelationId(6319173);
		public static readonly RelationId SafetyOverOpcUaProviderToCoverFunctionBlock = GeneratedCodeHelper.CreateRelationId(6319174);
		public static readonly RelationId SafetyOverOpcUaProviderToCoverInstanceDataBlock = GeneratedCodeHelper.CreateRelationId(6319175);
		public static readonly RelationId SafetyOverOpcUaProviderToDiagnosticFunctionBlock = GeneratedCodeHelper.CreateRelationId(6319176);
		public static readonly RelationId SafetyOverOpcUaProviderToUserTypeData = GeneratedCodeHelper.CreateRelationId(6319177);
		public static readonly RelationId SafetyOverOpcUaProviderToNonSafetyUserTypeData = GeneratedCodeHelper.CreateRelationId(6319178);

		public static class InRelations
		{
			public static readonly RelationId ServerInterfaceToProvider = GeneratedCodeHelper.CreateRelationId(6319179);
			public static readonly RelationId CoverFunctionBlockToSafetyOverOpcUaProvider = GeneratedCodeHelper.CreateRelationId(6319180);
			public static readonly RelationId CoverInstanceDataBlockToSafetyOverOpcUaProvider = GeneratedCodeHelper.CreateRelationId(6319181);
			public static readonly RelationId DiagnosticFunctionBlockToSafetyOverOpcUaProvider = GeneratedCodeHelper.CreateRelationId(6319182);
		}

		/// <summary>
		/// Always passes null create parameters; no overload here takes them.
		/// </summary>
		public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent)
		{
			return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, null);
		}
	}
}
