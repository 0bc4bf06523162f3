/*
 * Copies expando data stored on each fail-safe block of the context into the block's modeled
 * attribute sets, through an exchangeable copy handler. A first pass over all blocks copies five
 * attribute sets, each with its own mapping. A second pass copies the fail-safe info, and on an
 * F-CPU the runtime group info is copied last, once per CPU. A failed copy only logs a warning
 * naming the CPU, the block and the target, and the task goes on with the next copy.
 */
using Siemens.Welrator.Safety.Convert.ConvertTasks.DataConvert;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.MainConvert
{
   internal class BlockExpandoDataCopyToBlockDataTask : BaseConvertTask<MainConvertContext>
   {
      private readonly IExpandoDataCopyHandler m_DataCopyHandler;

      /// <summary>
      /// The handler can be injected; without one the default ExpandoDataCopyHandler is used.
      /// </summary>
      public BlockExpandoDataCopyToBlockDataTask(IExpandoDataCopyHandler dataHandler = null)
      {
         m_DataCopyHandler = dataHandler ?? new ExpandoDataCopyHandler();
      }

      public override void Run()
      {
         foreach (IFBlock block in Context.AllFBlocks)
         {
            // Each of the five copies is tried on its own, so one failure skips neither the
            // remaining sets of the same block nor other blocks.
            if (!m_DataCopyHandler.CopyExpandoToFBlockInfoAttributeSet<IFBlockInfoExtension>(block, ExpandoDataCopyHandler.ExpandoToFBlockInfoExtensionAttributeSetMapping))
            {
               Context.Log.LogMessage(MessageSeverity.Warning, "Warn_CopyExpandoToAttributeNotSuccess", Context.Cpu.Name, GetBlockName(block), "FBlockInfoExtension");
            }

            if (!m_DataCopyHandler.CopyExpandoToFBlockInfoAttributeSet<ICompileStorage>(block, ExpandoDataCopyHandler.ExpandoToCompileStorageAttributeSetMapping))
            {
               Context.Log.LogMessage(MessageSeverity.Warning, "Warn_CopyExpandoToAttributeNotSuccess", Context.Cpu.Name, GetBlockName(block), "CompileStorage");
            }

            if (!m_DataCopyHandler.CopyExpandoToFBlockInfoAttributeSet<IFBlockFingerprint>(block, ExpandoDataCopyHandler.ExpandoToFBlockFingerprintAttributeSetMapping))
            {
               Context.Log.LogMessage(MessageSeverity.Warning, "Warn_CopyExpandoToAttributeNotSuccess", Context.Cpu.Name, GetBlockName(block), "FBlockFingerprint");
            }

            if (!m_DataCopyHandler.CopyExpandoToFBlockInfoAttributeSet<ILibraryBlockInfo>(block, ExpandoDataCopyHandler.ExpandoToLibraryBlockInfoAttributeSetMapping))
            {
               Context.Log.LogMessage(MessageSeverity.Warning, "Warn_CopyExpandoToAttributeNotSuccess", Context.Cpu.Name, GetBlockName(block), "LibraryBlockInfo");
            }

            if (!m_DataCopyHandler.CopyExpandoToFBlockInfoAttributeSet<IFBlockInfo>(block, ExpandoDataCopyHandler.ExpandoToFBlockInfoAttributeSetMapping))
            {
               Context.Log.LogMessage(MessageSeverity.Warning, "Warn_CopyExpandoToAttributeNotSuccess", Context.Cpu.Name, GetBlockName(block), "FBlockInfo");
            }
         }

         // The fail-safe info pass starts only after the attribute-set pass has finished for every
         // block.
         foreach (IFBlock block in Context.AllFBlocks)
         {
            if (!m_DataCopyHandler.CopyExpandoToFailSafeInfo(block))
            {
               Context.Log.LogMessage(MessageSeverity.Warning, "Warn_CopyExpandoToAttributeNotSuccess", Context.Cpu.Name, GetBlockName(block), "FailSafeInfo");
            }
         }

         if (Context.IsFCpu)
         {
           if (!m_DataCopyHandler.CopyExpandoToRuntimegroupInfo(Context.FCpu))
           {
               // The runtime group info belongs to the CPU, not to a block, so the warning passes
               // an empty block name.
               Context.Log.LogMessage(MessageSeverity.Warning, "Warn_CopyExpandoToAttributeNotSuccess", Context.Cpu.Name, "", "Runtimegroupinfo");
            }
         }
      }

      /// <summary>
      /// Prefers the name of the plain block when the block extension is a coded block that has
      /// one; otherwise, including when there is no extension, the block's own name is reported.
      /// </summary>
      private string GetBlockName(IFBlock block)
      {
         if (block.HasBlockExtension)
         {
            IFCodedBlock codedBlock = block.FBlockExtension as IFCodedBlock;
            if (codedBlock != null && codedBlock.HasPlainBlock)
            {
               return codedBlock.PlainBlock.Name;
            }
         }

         return block.Name;
      }
   }
}
