using System;
using System.CodeDom.Compiler;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Private;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.Safety.Model
{
	/// <summary>
	/// Type information for OnlineFailsafeInfo
	/// </summary>	
	[GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
	public static class OnlineFailsafeInfo
	{
		/// <summary>
		/// Identifier
		/// </summary>
		public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(6298131);

		/// <summary>
		/// Returns the full name off the object
		/// </summary>
		public static readonly string FullName = "Siemens.Welrator.Safety.Model.OnlineFailsafeInfo"; 

		/// <summary>
		/// Identifier
		/// </summary>
		public static readonly RelationId Children = GeneratedCodeHelper.CreateRelationId(73729);

		/// <summary>
		/// Identifier
		/// </summary>
		[Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided", false)]
		public static readonly RelationId Comment = GeneratedCodeHelper.CreateRelationId(73743);

		/// <summary>
		/// Identifier
		/// </summary>
		public static readonly RelationId CoreObject2IdentContainer = GeneratedCodeHelper.CreateRelationId(2236930);

		/// <summary>
		/// Identifier
		/// </summary>
		public static readonly RelationId DerivesTo = GeneratedCodeHelper.CreateRelationId(73739);

		/// <summary>
		/// Identifier
		/// </summary>
		public static readonly RelationId Environment = GeneratedCodeHelper.CreateRelationId(73740);

		/// <summary>
		/// Identifier
		/// </summary>
		public static readonly RelationId InverseConsumer = GeneratedCodeHelper.CreateRelationId(151589);

		/// <summary>
		/// Identifier
		/// </summary>
		public static readonly RelationId InverseEntry = GeneratedCodeHelper.CreateRelationId(172546);

		/// <summary>
		/// Identifier
		/// </summary>
		public static readonly RelationId InverseInterfaceItems = GeneratedCodeHelper.CreateRelationId(233998);

		/// <summary>
		/// Identifier
		/// </summary>
		public static readonly RelationId InverseProvider = GeneratedCodeHelper.CreateRelationId(151587);

		/// <summary>
		/// Identifier
		/// </summary>
		public static readonly RelationId InverseReferences = GeneratedCodeHelper.CreateRelationId(73771);

		/// <summary>
		/// Identifier
		/// </summary>
		public static readonly RelationId InverseResourceAllocatorObjects = GeneratedCodeHelper.CreateRelationId(73783);

		/// <summary>
		/// Identifier
		/// </summary>
		public static readonly RelationId InvisiblePartInverse = GeneratedCodeHelper.CreateRelationId(73779);

		/// <summary>
		/// Identifier
		/// </summary>
		public static readonly RelationId IsDerivedFrom = GeneratedCodeHelper.CreateRelationId(73738);

		/// <summary>
		/// Identifier
		/// </summary>
		public static readonly RelationId IsInstanceOf = GeneratedCodeHelper.CreateRelationId(73736);

		/// <summary>
		/// Identifier
		/// </summary>
		public static readonly RelationId IsTypeOf = GeneratedCodeHelper.CreateRelationId(73737);

		/// <summary>
		/// Identifier
		/// </summary>
		public static readonly RelationId Parent = GeneratedCodeHelper.CreateRelationId(73730);

		/// <summary>
		/// Identifier
		/// </summary>
		public static readonly RelationId PartInverse = GeneratedCodeHelper.CreateRelationId(73775);

		/// <summary>
		/// Identifier
		/// </summary>
		public static readonly RelationId RelatedPackage = GeneratedCodeHelper.CreateRelationId(270340);

		/// <summary>
		/// Identifier
		/// </summary>
		public static readonly RelationId ScopedLinkMaintainer = GeneratedCodeHelper.CreateRelationId(151598);

		/// <summary>
		/// Identifier
		/// </summary>
		public static readonly RelationId SourceDocument = GeneratedCodeHelper.CreateRelationId(2240004);

		/// <summary>
		/// Identifier
		/// </summary>
		public static readonly RelationId TRefParent = GeneratedCodeHelper.CreateRelationId(73746);

		/// <summary>
		/// Identifier
		/// </summary>
		public static readonly RelationId Target = GeneratedCodeHelper.CreateRelationId(73731);

		/// <summary>
		/// Identifier
		/// </summary>
		public static readonly RelationId TextualReferences = GeneratedCodeHelper.CreateRelationId(73745);

		/// <summary>
		/// Identifier
		/// </summary>
		public static readonly RelationId UDTInstSupervisionContainer = GeneratedCodeHelper.CreateRelationId(4464667);

		/// <summary>
		/// Identifier
		/// </summary>
		public static readonly RelationId VisiblePartInverse = GeneratedCodeHelper.CreateRelationId(73777);

		/// <summary>
		/// Identifier
		/// </summary>
		public static readonly RelationId FailsafeInfoToCompilationInfos = GeneratedCodeHelper.CreateRelationId(6302252);

		/// <summary>
		/// Identifier
		/// </summary>
		public static readonly RelationId FailsafeInfoToControl1CodeBlock = GeneratedCodeHelper.CreateRelationId(6302283);

		/// <summary>
		/// Identifier
		/// </summary>
		public static readonly RelationId FailsafeInfoToControl2CodeBlock = GeneratedCodeHelper.CreateRelationId(6302285);

		/// <summary>
		/// Identifier
		/// </summary>
		public static readonly RelationId FailsafeInfoToControlDCodeBlock = GeneratedCodeHelper.CreateRelationId(6302287);

		/// <summary>
		/// Identifier
		/// </summary>
		public static readonly RelationId FailsafeInfoToControllerTarget = GeneratedCodeHelper.CreateRelationId(6302267);

		/// <summary>
		/// Identifier
		/// </summary>
		public static readonly RelationId FailsafeInfoToCoverSchemaCodeBlocks = GeneratedCodeHelper.CreateRelationId(6302672);

		/// <summary>
		/// Identifier
		/// </summary>
		public static readonly RelationId FailsafeInfoToFCommunication = GeneratedCodeHelper.CreateRelationId(6318852);

		/// <summary>
		/// Identifier
		/// </summary>
		public static readonly RelationId FailsafeInfoToFCtrlRuntimeCodeBlock = GeneratedCodeHelper.CreateRelationId(6302676);

		/// <summary>
		/// Identifier
		/// </summary>
		public static readonly RelationId FailsafeInfoToFEtLISchemaCodeBlock = GeneratedCodeHelper.CreateRelationId(6302674);

		/// <summary>
		/// Identifier
		/// </summary>
		public static readonly RelationId FailsafeInfoToFKey = GeneratedCodeHelper.CreateRelationId(6302292);

		/// <summary>
		/// Identifier
		/// </summary>
		public static readonly RelationId FailsafeInfoToFModuleInfos = GeneratedCodeHelper.CreateRelationId(6302302);

		/// <summary>
		/// Identifier
		/// </summary>
		public static readonly RelationId FailsafeInfoToFSignatures = GeneratedCodeHelper.CreateRelationId(6302275);

		/// <summary>
		/// Identifier
		/// </summary>
		[Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided", false)]
		public static readonly RelationId FailsafeInfoToFailsafeMigrationInfo = GeneratedCodeHelper.CreateRelationId(6302279);

		/// <summary>
		/// Identifier
		/// </summary>
		public static readonly RelationId FailsafeInfoToFailsafeProgramSettings = GeneratedCodeHelper.CreateRelationId(6302271);

		/// <summary>
		/// Identifier
		/// </summary>
		public static readonly RelationId FailsafeInfoToRuntimegroupInfos = GeneratedCodeHelper.CreateRelationId(6302320);

		/// <summary>
		/// Identifier
		/// </summary>
		public static readonly RelationId FailsafeInfoToSafetyOverOpcUaConsumer = GeneratedCodeHelper.CreateRelationId(6319141);

		/// <summary>
		/// Identifier
		/// </summary>
		public static readonly RelationId FailsafeInfoToSafetyOverOpcUaProvider = GeneratedCodeHelper.CreateRelationId(6319108);

		/// <summary>
		/// Identifier
		/// </summary>
		public static readonly RelationId FailsafeInfoToSystemInfoDataBlock = GeneratedCodeHelper.CreateRelationId(6302289);

    
		/// <summary>
		/// Contains relation identifiers for relations that point to this type
		/// </summary>
		[GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
		public static class InRelations
		{
			/// <summary>
			/// Identifier
			/// </summary>
			public static readonly RelationId RelatedObject = GeneratedCodeHelper.CreateRelationId(270339);

			/// <summary>
			/// Identifier
			/// </summary>
			public static readonly RelationId InterfaceItems = GeneratedCodeHelper.CreateRelationId(233997);

			/// <summary>
			/// Identifier
			/// </summary>
			public static readonly RelationId ControllerTargetToFailsafeInfo = GeneratedCodeHelper.CreateRelationId(6302268);

			/// <summary>
			/// Identifier
			/// </summary>
			public static readonly RelationId Consumer = GeneratedCodeHelper.CreateRelationId(151588);

			/// <summary>
			/// Identifier
			/// </summary>
			public static readonly RelationId InverseScopedLinkMaintainer = GeneratedCodeHelper.CreateRelationId(151597);

			/// <summary>
			/// Identifier
			/// </summary>
			public static readonly RelationId Provider = GeneratedCodeHelper.CreateRelationId(151586);

			/// <summary>
			/// Identifier
			/// </summary>
			public static readonly RelationId Entry = GeneratedCodeHelper.CreateRelationId(172545);

			/// <summary>
			/// Identifier
			/// </summary>
			public static readonly RelationId InvisibleParts = GeneratedCodeHelper.CreateRelationId(73778);

			/// <summary>
			/// Identifier
			/// </summary>
			public static readonly RelationId Parts = GeneratedCodeHelper.CreateRelationId(73774);

			/// <summary>
			/// Identifier
			/// </summary>
			public static readonly RelationId VisibleParts = GeneratedCodeHelper.CreateRelationId(73776);

			/// <summary>
			/// Identifier
			/// </summary>
			public static readonly RelationId Children = GeneratedCodeHelper.CreateRelationId(73729);

			/// <summary>
			/// Identifier
			/// </summary>
			public static readonly RelationId DerivesTo = GeneratedCodeHelper.CreateRelationId(73739);

			/// <summary>
			/// Identifier
			/// </summary>
			public static readonly RelationId IsDerivedFrom = GeneratedCodeHelper.CreateRelationId(73738);

			/// <summary>
			/// Identifier
			/// </summary>
			public static readonly RelationId IsInstanceOf = GeneratedCodeHelper.CreateRelationId(73736);

			/// <summary>
			/// Identifier
			/// </summary>
			public static readonly RelationId IsTypeOf = GeneratedCodeHelper.CreateRelationId(73737);

			/// <summary>
			/// Identifier
			/// </summary>
			public static readonly RelationId Parent = GeneratedCodeHelper.CreateRelationId(73730);

			/// <summary>
			/// Identifier
			/// </summary>
			public static readonly RelationId TRefParent = GeneratedCodeHelper.CreateRelationId(73746);

			/// <summary>
			/// Identifier
			/// </summary>
			public static readonly RelationId TextualReferences = GeneratedCodeHelper.CreateRelationId(73745);

			/// <summary>
			/// Identifier
			/// </summary>
			public static readonly RelationId InverseTarget = GeneratedCodeHelper.CreateRelationId(73756);

			/// <summary>
			/// Identifier
			/// </summary>
			public static readonly RelationId InverseComment = GeneratedCodeHelper.CreateRelationId(73744);

			/// <summary>
			/// Identifier
			/// </summary>
			public static readonly RelationId References = GeneratedCodeHelper.CreateRelationId(73770);

			/// <summary>
			/// Identifier
			/// </summary>
			public static readonly RelationId ResourceAllocatorObjects = GeneratedCodeHelper.CreateRelationId(73782);

			/// <summary>
			/// Identifier
			/// </summary>
			public static readonly RelationId Control1CodeBlockToFailsafeInfo = GeneratedCodeHelper.CreateRelationId(6302284);

			/// <summary>
			/// Identifier
			/// </summary>
			public static readonly RelationId Control2CodeBlockToFailsafeInfo = GeneratedCodeHelper.CreateRelationId(6302286);

			/// <summary>
			/// Identifier
			/// </summary>
			public static readonly RelationId ControlDCodeBlockToFailsafeInfo = GeneratedCodeHelper.CreateRelationId(6302288);

			/// <summary>
			/// Identifier
			/// </summary>
			public static readonly RelationId CovertSchemaCodeBlockToFailsafeInfo = GeneratedCodeHelper.CreateRelationId(6302673);

			/// <summary>
			/// Identifier
			/// </summary>
			public static readonly RelationId FCtrlRuntimeCodeBlockToFailsafeInfo = GeneratedCodeHelper.CreateRelationId(6302677);

			/// <summary>
			/// Identifier
			/// </summary>
			public static readonly RelationId FEtLISchemaCodeBlockToFailsafeInfo = GeneratedCodeHelper.CreateRelationId(6302675);

			/// <summary>
			/// Identifier
			/// </summary>
			public static readonly RelationId SystemInfoDataBlockToFailsafeInfo = GeneratedCodeHelper.CreateRelationId(6302290);

			/// <summary>
			/// Identifier
			/// </summary>
			public static readonly RelationId DocumentHandleDataToCoreObject = GeneratedCodeHelper.CreateRelationId(2240003);

			/// <summary>
			/// Identifier
			/// </summary>
			public static readonly RelationId IdentContainerInverse = GeneratedCodeHelper.CreateRelationId(2236929);

			/// <summary>
			/// Identifier
			/// </summary>
			public static readonly RelationId ParentObject = GeneratedCodeHelper.CreateRelationId(4464666);

			/// <summary>
			/// Identifier
			/// </summary>
			public static readonly RelationId FCommunicationToFailsafeInfo = GeneratedCodeHelper.CreateRelationId(6318851);

			/// <summary>
			/// Identifier
			/// </summary>
			public static readonly RelationId FKeyToFailsafeInfo = GeneratedCodeHelper.CreateRelationId(6302291);

			/// <summary>
			/// Identifier
			/// </summary>
			public static readonly RelationId FModuleInfoToFailsafeInfo = GeneratedCodeHelper.CreateRelationId(6302301);

			/// <summary>
			/// Identifier
			/// </summary>
			public static readonly RelationId FSignatureToFailsafeInfo = GeneratedCodeHelper.CreateRelationId(6302276);

			/// <summary>
			/// Identifier
			/// </summary>
			public static readonly RelationId CompilationInfoToFailsafeInfo = GeneratedCodeHelper.CreateRelationId(6302251);

			/// <summary>
			/// Identifier
			/// </summary>
			public static readonly RelationId FailsafeMigrationInfoToFailsafeInfo = GeneratedCodeHelper.CreateRelationId(6302280);

			/// <summary>
			/// Identifier
			/// </summary>
			public static readonly RelationId FailsafeProgramSettingsToFailsafeInfo = GeneratedCodeHelper.CreateRelationId(6302272);

			/// <summary>
			/// Identifier
			/// </summary>
			public static readonly RelationId RuntimegroupInfoToFailsafeInfo = GeneratedCodeHelper.CreateRelationId(6302319);

			/// <summary>
			/// Identifier
			/// </summary>
			public static readonly RelationId SafetyOverOpcUaConsumerToFailsafeInfo = GeneratedCodeHelper.CreateRelationId(6319140);

			/// <summary>
			/// Identifier
			/// </summary>
			public static readonly RelationId SafetyOverOpcUaProviderToFailsafeInfo = GeneratedCodeHelper.CreateRelationId(6319107);
		}

		/// <summary>
		/// Creates a new instance of the type
		/// </summary>
		public static ICoreObject CreateInstance(ICoreContext context)
		{
    		return GeneratedCodeHelper.CreateInstance(context, TypeId, null, null);
		}

		/// <summary>
		/// Creates a new instance of the type
		/// </summary>
		public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent)
		{
    		return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, null);
		}

		/// <summary>
		/// Creates a new instance of the type
		/// </summary>
		public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent, ICreateParams createParams)
		{
    		return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, createParams);
		}

		/// <summary>
		/// Creates new instances of the type
		/// </summary>
		public static ICoreObjectCollection CreateInstances(ICoreContext context, ICoreObject parent, int count)
		{
    		return GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, null);
		}

		/// <summary>
		/// Creates new instances of the type
		/// </summary>
		public static ICoreObjectCollection CreateInstances(ICoreContext context, ICoreObject parent, int count, ICreateParams createParams)
		{
    		return GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, createParams);
		}
	}
}
