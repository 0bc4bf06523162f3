/*
 * Rebuilds the links between failsafe module infos, channel infos and cover blocks from offline
 * data, one cover module at a time. Regenerate visits each module from the regeneration data and
 * keeps going after a failure, returning false if any module failed. For each module the
 * user-relevant cover schema is found by generated name and its type and criteria are saved. The
 * module info is then linked to that schema, its instance data block and its driver
 * multi-instance, and each channel is linked to its channel multi-instance; a shadow cover is
 * handled the same way when present. Finally the module's schemata are linked to the CPU's
 * failsafe info and the periphery instance block name is repaired.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Safety.Interface.FDriver;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Factories;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.F_Cover;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Common.OfflineDataBasedUploadRegeneration
{
	internal class CoverRegenerator : ICoverRegenerator
	{
		private readonly IFCpu m_FCpu;
		private readonly ICoverEntityFactory m_CoverEntityFactory;
		private readonly IFDriverService m_FDriverService;

		private ICoverCriteriaPersistence m_CoverCriteriaPersistence;

		/// <summary>
		/// Created on first use from the entity factory and then reused for every later save.
		/// </summary>
		private ICoverCriteriaPersistence CoverCriteriaPersistence
		{
			get { return m_CoverCriteriaPersistence ?? (m_CoverCriteriaPersistence = m_CoverEntityFactory.CreateCoverCriteriaPersistence()); }
		}

		private readonly ICoverRegenerationData m_CoverRegenerationData;
		private readonly ICoverBlockNameGenerator m_CoverBlockNameGenerator;
		private readonly ICoverSchemaTypePersistance m_CoverSchemaTypePersistance;

		internal CoverRegenerator(IFCpu fCpu,
			ICoverRegenerationData coverRegenerationData,
			ICoverSchemaTypePersistance coverSchemaTypePersistance,
			ICoverBlockNameGenerator coverBlockNameGenerator,
			ICoverEntityFactory coverEntityFactory,
			IFDriverService fDriverService)
		{
			m_FCpu = fCpu;
			m_CoverRegenerationData = coverRegenerationData;
			m_CoverSchemaTypePersistance = coverSchemaTypePersistance;
			m_CoverBlockNameGenerator = coverBlockNameGenerator;
			m_CoverEntityFactory = coverEntityFactory;
			m_FDriverService = fDriverService;
		}

		public bool Regenerate()
		{
			// Starts true and is cleared by any failing module; failures do not stop the loop, and
			// links already added for a failing module are not removed.
			bool result = true;
			foreach (var coverModule in m_CoverRegenerationData.CoverModules)
			{
				if (!RegenerateCoverModule(coverModule)) result = false;
			}
			return result;
		}

		private bool RegenerateCoverModule(ICoverModule coverModule)
		{
			IFCodeBlock cover;
			// A missing user-relevant schema fails the module before any link is added.
			if (!TryRegenerateCoverSchemaPersistence(coverModule.UserRelevantCriteria, out cover))
			{
				return false;
			}

			var moduleInfoCoreObject = GetModuleInfo(coverModule.Module);

			if (!(RegenerateUserrelevantCoverModel(moduleInfoCoreObject, cover, coverModule)))
			{
				return false;
			}

			// With shadow criteria the DO driver multi-instance comes from the shadow schema;
			// otherwise it is looked up among the user-relevant schema's own members.
			if (coverModule.HasShadowUserCriteria)
			{
				if (!(RegenerateShadowCover(coverModule, moduleInfoCoreObject)))
				{
					return false;
                }
			}
			else
			{
				IFBlock multiInstanceBlock;
				var memberInfos = m_CoverRegenerationData.GetMultiinstanceMembers(cover);
				var driverMultiInstanceName = m_CoverBlockNameGenerator.GetModuleDriverMultiInstanceNameFor(Direction.DO);
				if (!TryGetMultiinstanceBlockFor(memberInfos, driverMultiInstanceName, out multiInstanceBlock))
				{
					return false;
				}
				moduleInfoCoreObject.AddLink(FModuleInfo.FModuleInfosToBlockInfoDriverSchema,
					multiInstanceBlock.BlockInfo.ExtractEncapsulatedCoreObject());
			}

			// Reached only when every earlier step for this module succeeded.
			RelinkCoverSchemataToFailsafeInfo(coverModule);
			// The instance block name repair runs after all links for the module are in place.
			m_FDriverService.RepairPeripheryInstanceDataBlockName(m_FCpu, coverModule.Module);
			return true;
		}

		private bool RegenerateUserrelevantCoverModel(ICoreObject moduleInfoCoreObject, IFCodeBlock userCover, ICoverModule coverModule)
		{
			// The schema link is added first, so it stays even when no instance block is found
			// later.
			moduleInfoCoreObject.AddLink(FModuleInfo.FModuleInfoToCoverFunctionBlock, userCover.ExtractEncapsulatedCoreObject());

			IFInstanceDataBlock userRelevantCoverInstanceDataBlock;
			// The instance block is looked up by the module's input base address first, then by
			// the generated user-relevant name; for example input address 256 is looked up under
			// the key "256".
			if (!TryGetCoverInstanceDataBlockByStartAddress(coverModule.Module.ModuleInformation.InputBaseAddress,
					out userRelevantCoverInstanceDataBlock))
			{
				string peripheryUserIdbName = m_CoverBlockNameGenerator.GetUserrelevantCoverIdbNameFor(coverModule.Module);
				if (!TryGetCoverInstanceDataBlockByName(peripheryUserIdbName, out userRelevantCoverInstanceDataBlock))
				{
					return false;
				}
			}
			// Module parameters are written before the channel links, so they stay set even if a
			// later step fails.
			RegenerateModuleInfoParamtersFor(coverModule, userRelevantCoverInstanceDataBlock, userRelevantCoverInstanceDataBlock.Name);

			// Each relevant channel needs a matching multi-instance member in the user cover, or
			// the whole module fails.
			if (
				!RegenerateCoverChannelModelFor(
					m_CoverRegenerationData.GetChannelsRelevantForUserRelevantSchema(coverModule),
					m_CoverRegenerationData.GetMultiinstanceMembers(userCover), userRelevantCoverInstanceDataBlock))
			{
				return false;
			}

			IFBlock multiInstanceBlock;
			// The user-relevant schema supplies the DI driver multi-instance.
			var driverMultiInstanceName = m_CoverBlockNameGenerator.GetModuleDriverMultiInstanceNameFor(Direction.DI);
			if (
				!TryGetMultiinstanceBlockFor(m_CoverRegenerationData.GetMultiinstanceMembers(userCover),
					driverMultiInstanceName, out multiInstanceBlock))
			{
				return false;
			}
			moduleInfoCoreObject.AddLink(FModuleInfo.FModuleInfosToBlockInfoDriverSchema,
				multiInstanceBlock.BlockInfo.ExtractEncapsulatedCoreObject());
			moduleInfoCoreObject.AddLink(FModuleInfo.FModuleInfoToCoverInstanceDataBlock,
				userRelevantCoverInstanceDataBlock.ExtractEncapsulatedCoreObject());
			return true;
		}

		private bool RegenerateShadowCover(ICoverModule coverModule, ICoreObject moduleInfoCoreObject)
		{
			IFCodeBlock shadowCover;
			if (!TryRegenerateCoverSchemaPersistence(coverModule.ShadowCriteria, out shadowCover))
			{
				return false;
			}
			moduleInfoCoreObject.AddLink(FModuleInfo.FModuleInfoToSecondCoverFunctionBlock,
				shadowCover.BlockInfo.ExtractEncapsulatedCoreObject());

			IFInstanceDataBlock shadowCoverInstanceDataBlock;
			// Same address-then-name lookup as for the user-relevant block, but the address lookup
			// uses the shadow instance blocks.
			if (!TryGetShadowCoverInstanceDataBlockByStartAddress(coverModule.Module.ModuleInformation.InputBaseAddress,
				out shadowCoverInstanceDataBlock))
			{
				string peripheryShadowIdbName = m_CoverBlockNameGenerator.GetShadowCoverIdbNameFor(coverModule.Module);
				if (!TryGetCoverInstanceDataBlockByName(peripheryShadowIdbName, out shadowCoverInstanceDataBlock))
				{
					return false;
				}
			}
			moduleInfoCoreObject.AddLink(FModuleInfo.FModuleInfoToSecondCoverInstanceDataBlock,
				shadowCoverInstanceDataBlock.BlockInfo.ExtractEncapsulatedCoreObject());

			// The shadow schema's multi-instance members serve both the channel links and the DO
			// driver lookup below.
			var members = m_CoverRegenerationData.GetMultiinstanceMembers(shadowCover);
			if (!RegenerateCoverChannelModelFor(m_CoverRegenerationData.GetChannelsRelevantForShadowSchema(coverModule), members,
				shadowCoverInstanceDataBlock))
			{
				return false;
			}

			IFBlock multiInstanceBlock;
			var memberInfos = m_CoverRegenerationData.GetMultiinstanceMembers(shadowCover);
			var driverMultiInstanceName = m_CoverBlockNameGenerator.GetModuleDriverMultiInstanceNameFor(Direction.DO);
			if (!TryGetMultiinstanceBlockFor(memberInfos, driverMultiInstanceName, out multiInstanceBlock))
			{
				return false;
			}
			moduleInfoCoreObject.AddLink(FModuleInfo.FModuleInfosToBlockInfoDriverSchema,
				multiInstanceBlock.BlockInfo.ExtractEncapsulatedCoreObject());
			return true;
		}

		/// <summary>
		/// The name is generated from the criteria and looked up among the periphery code blocks;
		/// only when it is found are the schema type and a criteria entity saved for it.
		/// </summary>
		private bool TryRegenerateCoverSchemaPersistence(ICoverCriteria coverCriteria, out IFCodeBlock coverSchema)
		{
			var fNameForSimaticManager = m_CoverBlockNameGenerator.GetFCoverNameFor(coverCriteria);
			if (!m_CoverRegenerationData.PeripheryCodeBlocks.TryGetValue(fNameForSimaticManager, out coverSchema))
			{
				return false;
			}
			m_CoverSchemaTypePersistance.Save(coverSchema, CoverSchemaType.UserRelevantSchema);

			// The criteria entity derived from the module's criteria is stored against the found
			// schema block.
			var criteria = m_CoverEntityFactory.CreateCoverCriteriaForCodeBlock(coverCriteria);
			CoverCriteriaPersistence.Save(criteria, coverSchema);
			return true;
		}

		private void RelinkCoverSchemataToFailsafeInfo(ICoverModule coverModule)
		{
			var failsafeInfo = m_FCpu.CpuModel.FailsafeInfoCore;

			foreach (var coverSchema in coverModule.CoverSchemata)
			{
				// Each schema the module lists is linked to the CPU-wide failsafe info, so these
				// links accumulate over all modules.
				failsafeInfo.AddLink(Model.FailsafeInfo.FailsafeInfoToCoverSchemaCodeBlocks, coverSchema.ExtractEncapsulatedCoreObject());
			}
		}

		private ICoreObject GetModuleInfo(IFModule module)
		{
			return module.GetAdditionalCoreObject(AdditionalCoreObjects.ModuleInfo);
		}

		/// <summary>
		/// Succeeds only when the name is a member, that member has a multi-instance block, and
		/// that block is an IFBlock; in every other case the out value is null.
		/// </summary>
		private bool TryGetMultiinstanceBlockFor(IDictionary<string, IFDataMember> staticMultiInstanceDataMembers, string multiInstanceName, out IFBlock multiInstanceFBlock)
		{
			multiInstanceFBlock = null;
			IFDataMember memberInfo;
			if (!staticMultiInstanceDataMembers.TryGetValue(multiInstanceName, out memberInfo))
			{
				return false;
			}

			IOfflineBlockBase multiInstanceBlock;
			if (!memberInfo.TryGetMultiInstanceBlock(out multiInstanceBlock))
			{
				return false;
			}

			multiInstanceFBlock = multiInstanceBlock as IFBlock;
			return multiInstanceFBlock != null;
		}

		private bool TryGetCoverInstanceDataBlockByName(string peripheryUserIdbName, out IFInstanceDataBlock userRelevantCoverInstanceDataBlock)
		{
			return m_CoverRegenerationData.TryGetInstanceDataBlockByName(peripheryUserIdbName, out userRelevantCoverInstanceDataBlock);
		}

		private bool TryGetCoverInstanceDataBlockByStartAddress(uint startAddress, out IFInstanceDataBlock coverInstanceDataBlock)
		{
			// Address keys are the decimal text of the address, so lookups depend on the address
			// dictionaries being keyed the same way.
			var startAddressKey = startAddress.ToString();
			return m_CoverRegenerationData.PeripheryUserRelevantInstanceBlocksByStartAddress.TryGetValue(startAddressKey, out coverInstanceDataBlock);
		}

		private bool TryGetShadowCoverInstanceDataBlockByStartAddress(uint startAddress,
			out IFInstanceDataBlock coverInstanceDataBlock)
		{
			var startAddressKey = startAddress.ToString();
			return m_CoverRegenerationData.PeripheryShadowInstanceBlocksByStartAddress.TryGetValue(startAddressKey, out coverInstanceDataBlock);
		}

		private void RegenerateModuleInfoParamtersFor(ICoverModule coverModule, IFInstanceDataBlock userCoverInstanceDataBlock,
			string userrelevantCoverIdbName)
		{
			// The stored original name is the found instance block's own name, as passed by the
			// caller.
			coverModule.Module.StoredOriginalIdbName = userrelevantCoverIdbName;
			// The automatic number comes from the hardware configuration attribute for this
			// module.
			coverModule.Module.AutomaticNumber = m_CoverRegenerationData.GetHwcnAttributeAutomaticNumberFor(coverModule);
			// The IDB number is copied from the found instance block's block number.
			coverModule.Module.IDBNr = userCoverInstanceDataBlock.BlockNumber;
		}

		private bool RegenerateCoverChannelModelFor(IEnumerable<ICoverChannel> channels,
			IDictionary<string, IFDataMember> staticMultiInstanceDataMembers,
			IFInstanceDataBlock userCoverInstanceDataBlock)
		{
			// Stops at the first channel without a matching member and leaves earlier channels'
			// links in place; an empty channel list succeeds.
			foreach (var coverChannel in channels)
			{
				string driverChannelMultiInstanceName = m_CoverBlockNameGenerator.GetChannelDriverMultiInstanceNameFor(coverChannel.ChannelNumberOfMyDirection);
				IFBlock channelMultiinstanceBlock;
				if (!TryGetMultiinstanceBlockFor(staticMultiInstanceDataMembers, driverChannelMultiInstanceName, out channelMultiinstanceBlock))
				{
					return false;
				}

				// Each channel links to its own multi-instance block as its function block and to
				// the cover's shared instance block as its instance data block.
				coverChannel.Channel.ExtractEncapsulatedCoreObject().AddLink(FChannelInfo.FChannelInfoToChannelFunctionBlock, channelMultiinstanceBlock.ExtractEncapsulatedCoreObject());
				coverChannel.Channel.ExtractEncapsulatedCoreObject().AddLink(FChannelInfo.FChannelInfoToChannelInstanceDataBlock, userCoverInstanceDataBlock.ExtractEncapsulatedCoreObject());
				m_CoverSchemaTypePersistance.Save(channelMultiinstanceBlock, CoverSchemaType.ChannelIsG120Schema);
				// Only channels whose criteria need analog conversion get the extra convert schema
				// link; the cast throws if the returned schema is not a cover concept schema.
				if (coverChannel.CoverChannelCriteria.QAnalogConvertNeeded)
				{
					var asCoverConceptSchema = (ICoverConceptSchema)coverChannel.CoverInstance.Schema.GetQAnalogConvertSchemaFor(coverChannel);
					var qAnalogConvertBlock = asCoverConceptSchema.Block;
					coverChannel.Channel.ExtractEncapsulatedCoreObject().AddLink(FChannelInfo.FChannelInfoToQAnalogConvertSchema, qAnalogConvertBlock.ExtractEncapsulatedCoreObject());
					m_CoverSchemaTypePersistance.Save(qAnalogConvertBlock, CoverSchemaType.QAnalogConvertSchema);
				}
			}
			return true;
		}
	}
}
