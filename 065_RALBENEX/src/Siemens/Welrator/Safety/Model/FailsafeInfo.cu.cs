using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Private;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.Safety.Model
{
	/// <summary>
	/// Type information for FailsafeInfo, the controller target's safety information (ISafetyView's FailsafeInfo).
	/// Its relations carry the ids OnlineFailsafeInfo has them under, which that type inherits; the type id is its own.
	/// </summary>
	public static class FailsafeInfo
	{
		public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(6298130);

		public static readonly string FullName = "Siemens.Welrator.Safety.Model.FailsafeInfo";

		public static readonly RelationId FailsafeInfoToCompilationInfos = GeneratedCodeHelper.CreateRelationId(6302252);
		public static readonly RelationId FailsafeInfoToControl1CodeBlock = GeneratedCodeHelper.CreateRelationId(6302283);
		public static readonly RelationId FailsafeInfoToControl2CodeBlock = GeneratedCodeHelper.CreateRelationId(6302285);
		public static readonly RelationId FailsafeInfoToControlDCodeBlock = GeneratedCodeHelper.CreateRelationId(6302287);
		public static readonly RelationId FailsafeInfoToControllerTarget = GeneratedCodeHelper.CreateRelationId(6302267);
		public static readonly RelationId FailsafeInfoToCoverSchemaCodeBlocks = GeneratedCodeHelper.CreateRelationId(6302672);
		public static readonly RelationId FailsafeInfoToFCommunication = GeneratedCodeHelper.CreateRelationId(6318852);
		public static readonly RelationId FailsafeInfoToFCtrlRuntimeCodeBlock = GeneratedCodeHelper.CreateRelationId(6302676);
		public static readonly RelationId FailsafeInfoToFEtLISchemaCodeBlock = GeneratedCodeHelper.CreateRelationId(6302674);
		public static readonly RelationId FailsafeInfoToFKey = GeneratedCodeHelper.CreateRelationId(6302292);
		public static readonly RelationId FailsafeInfoToFModuleInfos = GeneratedCodeHelper.CreateRelationId(6302302);
		public static readonly RelationId FailsafeInfoToFSignatures = GeneratedCodeHelper.CreateRelationId(6302275);
		public static readonly RelationId FailsafeInfoToFailsafeMigrationInfo = GeneratedCodeHelper.CreateRelationId(6302279);
		public static readonly RelationId FailsafeInfoToFailsafeProgramSettings = GeneratedCodeHelper.CreateRelationId(6302271);
		public static readonly RelationId FailsafeInfoToRuntimegroupInfos = GeneratedCodeHelper.CreateRelationId(6302320);
		public static readonly RelationId FailsafeInfoToSafetyOverOpcUaConsumer = GeneratedCodeHelper.CreateRelationId(6319141);
		public static readonly RelationId FailsafeInfoToSafetyOverOpcUaProvider = GeneratedCodeHelper.CreateRelationId(6319108);
		public static readonly RelationId FailsafeInfoToSystemInfoDataBlock = GeneratedCodeHelper.CreateRelationId(6302289);

		public static class InRelations
		{
			public static readonly RelationId ControllerTargetToFailsafeInfo = GeneratedCodeHelper.CreateRelationId(6302268);
			public static readonly RelationId Control1CodeBlockToFailsafeInfo = GeneratedCodeHelper.CreateRelationId(6302284);
			public static readonly RelationId Control2CodeBlockToFailsafeInfo = GeneratedCodeHelper.CreateRelationId(6302286);
			public static readonly RelationId ControlDCodeBlockToFailsafeInfo = GeneratedCodeHelper.CreateRelationId(6302288);
			public static readonly RelationId CovertSchemaCodeBlockToFailsafeInfo = GeneratedCodeHelper.CreateRelationId(6302673);
			public static readonly RelationId FCtrlRuntimeCodeBlockToFailsafeInfo = GeneratedCodeHelper.CreateRelationId(6302677);
			public static readonly RelationId FEtLISchemaCodeBlockToFailsafeInfo = GeneratedCodeHelper.CreateRelationId(6302675);
			public static readonly RelationId SystemInfoDataBlockToFailsafeInfo = GeneratedCodeHelper.CreateRelationId(6302290);
			public static readonly RelationId FCommunicationToFailsafeInfo = GeneratedCodeHelper.CreateRelationId(6318851);
			public static readonly RelationId FKeyToFailsafeInfo = GeneratedCodeHelper.CreateRelationId(6302291);
			public static readonly RelationId FModuleInfoToFailsafeInfo = GeneratedCodeHelper.CreateRelationId(6302301);
			public static readonly RelationId FSignatureToFailsafeInfo = GeneratedCodeHelper.CreateRelationId(6302276);
			public static readonly RelationId CompilationInfoToFailsafeInfo = GeneratedCodeHelper.CreateRelationId(6302251);
			public static readonly RelationId FailsafeMigrationInfoToFailsafeInfo = GeneratedCodeHelper.CreateRelationId(6302280);
			public static readonly RelationId FailsafeProgramSettingsToFailsafeInfo = GeneratedCodeHelper.CreateRelationId(6302272);
			public static readonly RelationId RuntimegroupInfoToFailsafeInfo = GeneratedCodeHelper.CreateRelationId(6302319);
			public static readonly RelationId SafetyOverOpcUaConsumerToFailsafeInfo = GeneratedCodeHelper.CreateRelationId(6319140);
			public static readonly RelationId SafetyOverOpcUaProviderToFailsafeInfo = GeneratedCodeHelper.CreateRelationId(6319107);
		}

		public static ICoreObject CreateInstance(ICoreContext context)
		{
			return GeneratedCodeHelper.CreateInstance(context, TypeId, null, null);
		}

		public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent)
		{
			return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, null);
		}

		public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent, ICreateParams createParams)
		{
			return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, createParams);
		}
	}
}
