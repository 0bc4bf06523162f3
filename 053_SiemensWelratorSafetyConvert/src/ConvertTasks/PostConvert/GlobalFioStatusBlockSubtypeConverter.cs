/*
 * Repairs standard blocks that may be the Global-FIO-Status block after conversion, working on
 * each candidate's core object and its expando attribute set. When the activation flag is set, the
 * block gets the status subtype, a linked info object is built from the two expando
 * hardware-signature values, and the three expando attributes are cleared. A second check then
 * runs on the same block. Any block with that subtype but no linked info object gets a default
 * info object and a warning in the log.
 */
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using static Siemens.Welrator.Safety.Interface.F_Strings;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Lang.Upgrade.Interface;
using Siemens.Welrator.Safety.Tia.LoadService;
using Siemens.Welrator.Safety.Convert.Shared.Tasks;
using AttributeValueInfo = global::Siemens.Automation.ObjectFrame.Meta.AttributeValueInfo;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.PostConvert
{
    /// <summary>
    /// Assigns the Global-FIO-Status-Block subtype to standard blocks whose expando attributes mark them as the
    /// Global-FIO-Status-Block, moves the expando values into proper Global-FIO-Status-Block information and
    /// recreates default information where a Global-FIO-Status-Block lacks it.
    /// </summary>
    internal class GlobalFioStatusBlockSubtypeConverter : BaseConvertTask<MainConvertContext>
    {
        public override void Run()
        {
            // The filter excludes failsafe blocks and visits only blocks whose language and block
            // type fit a potential status block.
            foreach (var block in Context.AllBlocks.Where(IsPotentialGlobalFioStatusBlocksToRepairFilter))
            {
                var coreObject = block.ExtractEncapsulatedCoreObject();
                if (IsGlobalFioStatusExpandoActivated(coreObject))
                {
                    block.SubType = BlockTypePostfix.GlobalFailsafeIoStatusComplete;
                    CreateGlobalFioStatusBlockFromExpandoValues(coreObject);
                    RemoveExpandoAttributes(coreObject);
                }

                // This check runs after the expando step, so a block converted just above is
                // tested with its new subtype and any link that step created. A block that already
                // had the subtype before conversion is checked too.
                if (IsGlobalFioStatusBlocksInfoMissing(block))
                {
                    CreateDefaultGlobalFioStatusBlock(coreObject);
                    Context.Log.LogMessage(MessageSeverity.Warning, "Warn_RecreateGlobalFioStatusBlock", block.Name);
                }
            }
        }

        private bool IsPotentialGlobalFioStatusBlocksToRepairFilter(IOfflineBlockBase block)
        {
            return !(block is IFBlock) && OnlineFioStatusBlockRegenerationData.IsPotentialGlobalFioStatusBlock(block.Language, block.BlockType);
        }

        private bool IsGlobalFioStatusExpandoActivated(ICoreObject coreObject)
        {
            var expandoSet = coreObject.GetGenericAttributeSet<ICoreExpandoAttributes>(true);
            var expandoValue = expandoSet.GetAttribute(m_IsActivatedAttribute);
            // A missing attribute reads as null and counts as not activated. A stored value that
            // is not a bool would make the unboxing cast throw.
            return expandoValue != null && (bool) expandoValue;
        }

        private bool IsGlobalFioStatusBlocksInfoMissing(IOfflineBlockBase block)
        {
            return block.SubType == BlockTypePostfix.GlobalFailsafeIoStatusComplete &&
                   block.ExtractEncapsulatedCoreObject().GetLinkedObject(GlobalFIOStatusBlockInfo.InRelations.CodeBlockToGlobalFIOStatusBlock) == null;
        }

        private void CreateGlobalFioStatusBlock(ICoreObject coreObject, object hardwareSignatureDuringGeneration, object hardwareSignatureType)
        {
            // The info object is created in the code block's own context and linked to that code
            // block.
            var globalFioStatusBlockInformation = GlobalFIOStatusBlockInfo.CreateInstance(coreObject.Context, coreObject);
            globalFioStatusBlockInformation.AddLink(GlobalFIOStatusBlockInfo.GlobalFIOStatusBlockToCodeBlock, coreObject);
            // The attribute set is found by the interface's full name, and both hardware-signature
            // values are written together in one SetAttributes call. The values are passed on as
            // given, including null when an expando attribute was absent.
            var globalFioStatusBlockInformationSetInfo = globalFioStatusBlockInformation.GetObjectType().AttributeSets[typeof(IGlobalFIOStatusBlockInfo).FullName];
            var attributeValueInfos = new[]
                                      {
                                          new AttributeValueInfo(globalFioStatusBlockInformationSetInfo, nameof(IGlobalFIOStatusBlockInfo.HardwareSignatureDuringGeneration), hardwareSignatureDuringGeneration),
                                          new AttributeValueInfo(globalFioStatusBlockInformationSetInfo, nameof(IGlobalFIOStatusBlockInfo.HardwareSignatureType), hardwareSignatureType)
                                      };
            globalFioStatusBlockInformation.SetAttributes(attributeValueInfos);
        }

        private void CreateGlobalFioStatusBlockFromExpandoValues(ICoreObject coreObject)
        {
            var expandoSet = coreObject.GetGenericAttributeSet<ICoreExpandoAttributes>(true);
            CreateGlobalFioStatusBlock(coreObject, expandoSet.GetAttribute(m_HardwareSignatureDuringGenerationAttribute), expandoSet.GetAttribute(m_HardwareSignatureTypeAttribute));
        }

        private void CreateDefaultGlobalFioStatusBlock(ICoreObject coreObject)
        {
            // Convert.ToUInt32 makes the default signature a boxed uint instead of the int that a
            // bare 0 would box to. The signature type defaults to cyclic.
            CreateGlobalFioStatusBlock(coreObject, System.Convert.ToUInt32(0), HardwareSignatureTypes.Cyclic);
        }

        private void RemoveExpandoAttributes(ICoreObject coreObject)
        {
            var expandoSet = coreObject.GetGenericAttributeSet<ICoreExpandoAttributes>(true);
            // All three attributes are cleared, the activation flag included. A later pass
            // therefore reads null and skips the expando step for this block.
            expandoSet.SetAttribute(m_HardwareSignatureDuringGenerationAttribute, null);
            expandoSet.SetAttribute(m_HardwareSignatureTypeAttribute, null);
            expandoSet.SetAttribute(m_IsActivatedAttribute, null);
        }

        /// <summary>
        /// Full names of the expando attributes that are read and cleared above.
        /// </summary>
        private readonly string m_HardwareSignatureDuringGenerationAttribute = "Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals.HardwareSignatureGenerationRelelvance.HardwareSignatureDuringGeneration";
        private readonly string m_HardwareSignatureTypeAttribute = "Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals.HardwareSignatureGenerationRelelvance.HardwareSignatureType";
        private readonly string m_IsActivatedAttribute = "Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals.HardwareSignatureGenerationRelelvance.IsActivated";
        private const    string HardwareSignatureGenerationRelevanceNamespace = "Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals.HardwareSignatureGenerationRelelvance";
    }
}
