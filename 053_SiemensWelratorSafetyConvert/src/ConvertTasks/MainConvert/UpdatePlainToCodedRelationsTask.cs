/*
 * Moves three plain-to-coded relations of every fail-safe block from the block's core object onto
 * its block info object. For each source link, the block's block info gets a destination link to
 * the linked object's block info. Afterwards all source links are removed, and a block without
 * such links is left as it is.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.MainConvert
{
   internal class UpdatePlainToCodedRelationsTask : BaseConvertTask<MainConvertContext>
   {
      public override void Run()
      {
         foreach (IFBlock block in Context.AllFBlocks)
         {
            RelinkRelation(block, GeneralBlockSourceData.FromPlainToCodedAlwaysCopy, FBlockInfo.FromPlainToCodedAlwaysCopy);
            RelinkRelation(block, GeneralBlockSourceData.FromPlainToCodedNeverCopy, FBlockInfo.FromPlainToCodedNeverCopy);
            RelinkRelation(block, GeneralBlockSourceData.FromCodedToCorrectionElementsNeverCopy, FBlockInfo.FromCodedToCorrectionElementsNeverCopy);
         }
      }

      private static void RelinkRelation(IFBlock block, Siemens.Automation.ObjectFrame.Meta.RelationId sourceRelation, Siemens.Automation.ObjectFrame.Meta.RelationId destinationRelation)
      {
         ICoreObject blockAsCore = block.ExtractEncapsulatedCoreObject();
         if (blockAsCore.HasLinkedObjects(sourceRelation))
         {
            foreach (ICoreObject linkedBlock in blockAsCore.GetLinkedObjects(sourceRelation))
            {
               ICoreObject blockAInfo = blockAsCore.GetBlockInfo();
               ICoreObject blockBInfo = linkedBlock.GetBlockInfo();
               // Example: block A linked to B and C gives A's block info two links, one to B's
               // block info and one to C's.
               blockAInfo.AddLink(destinationRelation, blockBInfo);
            }

            blockAsCore.RemoveLinks(sourceRelation);
         }
      }
   }
}
