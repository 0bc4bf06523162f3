/*
 * Creates or reopens the request cover schema function block of one consumer and shapes its
 * interface through CoverGeneratorBase. CreateCoverSchema makes a new empty cover schema with the
 * COVER_4x00 identity. Otherwise GetUnlockedCoverSchema takes the consumer's existing request
 * schema and unlocks it. Either result is cached in ConsumerSchema. Members whose algorithm is
 * OPC_UA_Safety_Data are typed with the consumer's safety or non-safety UDT. On disposal the
 * block's editing is ended, its instance data blocks are refreshed, and the block is locked unless
 * KeepBlockEditable is set.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.Runtime.Cover;
using Siemens.Welrator.Safety.Runtime.FDriver.F_Cover.BL.CoverGeneration;

namespace Siemens.Welrator.Safety.OpcUa.Client.Compile
{
	/// <summary>
	/// Class for generating and switching datablocks used for ISafeOP functionality.
	/// </summary>
	internal class ConsumerRequestCoverGenerator : CoverGeneratorBase, IConsumerRequestCoverGenerator
	{
		private IFCpu FCpu { get; }
		private IFOpcUaConsumer Consumer { get; }
		private IBlockGenerationService BlockGenerationService { get; }
		private ISupplementCachingFailsafeObjectFactory SupplementFactory { get; }
		private IFailsafeKnowHowProtection FailsafeKnowHowProtection { get; }
		/// <summary>
		/// The cached schema is set once, by CreateCoverSchema or by the first
		/// GetUnlockedCoverSchema call. Later calls reuse it without unlocking again.
		/// </summary>
		private IFOpcConsumerRequestSchema ConsumerSchema { get; set; }
		private bool KeepBlockEditable { get; }
		private IFailsafeLibraryService LibraryService { get; }
		private IConsumerNameGenerator BlockNameGenerator { get; }

		public ConsumerRequestCoverGenerator(
			IFOpcUaConsumer consumer,
			IEnumerable<IMemberInfo> memberInfos,
			IBlockGenerationService blockGenerationService,
			IMemberSectionToBlockSectionMap memberSectionToBlockSectionMap,
			IDataMemberResolver dataMemberResolver,
			ISupplementCachingFailsafeObjectFactory supplementFactory,
			IFailsafeKnowHowProtection failsafeKnowHowProtection,
			ICoverVariableInitialize coverVariableInitialize,
			IFailsafeLibraryService libraryService,
			ICompileBlockNumbersFinder blockNumbersFinder,
			IConsumerNameGenerator blockNameGenerator,
			bool keepBlockEditable) :
			base(memberInfos, memberSectionToBlockSectionMap, dataMemberResolver, coverVariableInitialize, libraryService, blockNumbersFinder)
		{
			Consumer = consumer ?? throw new ArgumentNullException(nameof(consumer));
			BlockGenerationService = blockGenerationService ?? throw new ArgumentNullException(nameof(blockGenerationService));
			SupplementFactory = supplementFactory ?? throw new ArgumentNullException(nameof(supplementFactory));
			FailsafeKnowHowProtection = failsafeKnowHowProtection ?? throw new ArgumentNullException(nameof(failsafeKnowHowProtection));
			LibraryService = libraryService ?? throw new ArgumentNullException(nameof(libraryService));
			BlockNameGenerator = blockNameGenerator ?? throw new ArgumentNullException(nameof(blockNameGenerator));

			// FCpu is read only after the null check on consumer above.
			FCpu = consumer.FCpu;
			KeepBlockEditable = keepBlockEditable;

			// Members with the OPC_UA_Safety_Data algorithm attribute are built by
			// CreateUdtFromOpcUa, so they are typed with the consumer's UDTs.
			Algorithms.Add(AlgorithmAttributeType.OPC_UA_Safety_Data, CreateUdtFromOpcUa);
		}

		/// <inheritdoc/>
		public IFOpcConsumerRequestSchema CreateCoverSchema()
		{
			// This check also loads and unlocks an existing request schema. A consumer that
			// already has one therefore makes this method throw.
			if (GetUnlockedCoverSchema() != null)
			{
				throw new NotImplementedException("This instance of ConsumerRequestCoverGenerator already has a cover schema.");
			}

			string schemaName = BlockNameGenerator.GetConsumerRequestCoverSchemaName(Consumer);
			FBlockIdentity identity = BlockIdentityConstants.GetIdentityByName(BlockName.COVER_4x00);
			IFFunctionBlock block = BlockGenerationService.CreateEmptyCoverSchema(FCpu, schemaName, identity, CoverSchemaType.ISafeOp);
			ConsumerSchema = SupplementFactory.Create<IFOpcConsumerRequestSchema>(block);
			// A newly created block gets know-how protection at once. OnDispose locks it later
			// unless KeepBlockEditable is set.
			FailsafeKnowHowProtection.SetKnowHowProtection(block);
			return ConsumerSchema;
		}

		public void GenerateCompleteInterface()
		{
			AddMembersFor(MemberInfos);
			// Needs a schema from CreateCoverSchema or from the consumer; GetUnlockedCoverSchema
			// returns null otherwise.
			InitializeCodeds(GetUnlockedCoverSchema().FBlock.CompileInterface.Children);
		}

		public void UnLock()
		{
			// Called only for its side effect of loading and unlocking the consumer's existing
			// schema.
			GetUnlockedCoverSchema();
		}

		public void BeginEdit()
		{
			GetOrCreateCoverSchemaInternal().CompileInterface.BeginEdit();
		}

		protected override IFFunctionBlock GetOrCreateCoverSchemaInternal()
		{
			return (IFFunctionBlock)GetUnlockedCoverSchema().FBlock;
		}

		protected override bool IsPlainForUser(IMemberInfo memberInfo)
		{
			if (memberInfo == null)
			{
				throw new ArgumentNullException(nameof(memberInfo));
			}

			// A member counts as plain for the user only if it is graphic-only read-only and its
			// type is local, input or output. Any other member type returns false.
			return memberInfo.VariableSettings.HasFlag(VariableSettings.ReadOnly_GraphicOnly) && (
					memberInfo.MemberType == MemberTypeEnum.var_local ||
					memberInfo.MemberType == MemberTypeEnum.var_input ||
					memberInfo.MemberType == MemberTypeEnum.var_output);
		}

		protected override void OnDispose(bool cachedEditSessionDisposed)
		{
			// Nothing happens when no schema was ever created or loaded.
			if ((ConsumerSchema?.FBlock as IFFunctionBlock) is IFFunctionBlock block)
			{
				// Editing is ended and the instance data block interfaces are updated only when
				// the cached edit session was disposed.
				if (cachedEditSessionDisposed && !KeepBlockEditable)
				{
					block.CompileInterface.EndEdit();
					block.InstanceDataBlocks.ForEach(t =>
					{
						t.BlockInterface.UpdateBlockInterface(false);
					});
				}

				// Locking depends only on KeepBlockEditable, not on whether the edit session was
				// disposed.
				if (!KeepBlockEditable)
				{
					FailsafeKnowHowProtection.LockBlock(block);
				}
			}
		}

		private IFOpcConsumerRequestSchema GetUnlockedCoverSchema()
		{
			// If the consumer has no request schema, ConsumerSchema stays null and callers receive
			// null.
			if (ConsumerSchema == null && Consumer.HasRequestSchema)
			{
				ConsumerSchema = Consumer.RequestSchema;
				FailsafeKnowHowProtection.UnlockBlock(ConsumerSchema.FBlock);
			}

			return ConsumerSchema;
		}

		private void CreateUdtFromOpcUa(IMemberInfo memberInfo, ICompileInterfaceEditSession interfaceEditSession)
		{
			// SAFETY_DATA and PASS_VALUES both use the safety UDT. NON_SAFETY_DATA gets a member
			// only when the consumer has a non-safety UDT. Any other name creates nothing.
			if (memberInfo.Name == "SAFETY_DATA" || memberInfo.Name == "PASS_VALUES")
			{
				CreateSafetyDataUdt(memberInfo, interfaceEditSession, Consumer.SafetyDataUdt);
			}
			else if (memberInfo.Name == "NON_SAFETY_DATA" && Consumer.HasNonSafetyDataUdt)
			{
				CreateSafetyDataUdt(memberInfo, interfaceEditSession, Consumer.NonSafetyDataUdt);
			}
		}

		private void CreateSafetyDataUdt(IMemberInfo memberInfo, ICompileInterfaceEditSession interfaceEditSession, IUdt udt)
		{
			// The block section is mapped from the member's section and member type, and the UDT
			// is referenced by its quoted name.
			IVariableDefinition variableDefinition = VariableDefinition.CreateUdtWithQuotes(
					memberInfo.Name,
					udt,
					MemberSectionToBlockSectionMap.MapForCreation(memberInfo.Section, memberInfo.MemberType),
					memberInfo.VariableSettings);

			UpdateComment(memberInfo, variableDefinition);

			// GetOrCreate is used so a schema reopened from the consumer can already hold this
			// member.
			interfaceEditSession.GetOrCreate(variableDefinition);
		}
	}
}
