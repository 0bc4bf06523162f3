/*
 * On CPUs whose type information reports IsPlus, moves the string expandos of every fail-safe
 * block into core XML blobs through an injectable mover, which defaults to
 * BlockStringExpandoToCoreXmlBlobMover; other CPUs are left untouched.
 */
using Siemens.Welrator.Safety.Convert.ConvertTasks.DataConvert;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.MainConvert
{
   internal class BlockExpandoStringToCoreXmlBlobTask : BaseConvertTask<MainConvertContext>
   {
      private readonly IBlockStringExpandoToCoreXmlBlobMover m_Mover;

      public BlockExpandoStringToCoreXmlBlobTask(IBlockStringExpandoToCoreXmlBlobMover mover = null)
      {
         m_Mover = mover ?? new BlockStringExpandoToCoreXmlBlobMover();
      }

      public override void Run()
      {
         if (Context.Cpu.TypeInformation.IsPlus)
         {
            foreach (IFBlock block in Context.AllFBlocks)
            {
               // A false result from the mover is logged under the illegal-characters message key,
               // but only as a warning, and the loop continues with the next block.
               if (!m_Mover.MoveExpandos(block))
               {
                  Context.Log.LogMessage(MessageSeverity.Warning, "Err_IllegalCharsInBlockData", Context.Cpu.Name, GetBlockName(block));
               }
            }
         }
      }

      /// <summary>
      /// Prefers the plain block name of a coded block extension and falls back to the block's own
      /// name.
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
