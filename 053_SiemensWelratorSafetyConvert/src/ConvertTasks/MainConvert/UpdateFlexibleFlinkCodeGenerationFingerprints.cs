/*
 * On F-CPUs whose type information reports IsPlus, recomputes the code-generation block interface
 * fingerprint of each communication cover schema. It then removes the obsolete structured-data CRC
 * expando from each schema. Both steps work on the same materialized list of schemas.
 */
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.MainConvert
{
   /// <summary>
   /// Purpose is to update the CodeGeneration fingerprints for all the flexible flink communication covers (because they are extremely buggy in V20)
   /// and clean-up the expandos for the flexible flink communication covers.
   /// </summary>
   internal class UpdateFlexibleFlinkCodeGenerationFingerprints : BaseConvertTask<MainConvertContext>
   {
      /// <summary>
      /// Full attribute name of the obsolete CRC value in each schema's expando information data.
      /// </summary>
      internal const string StructuredDataCrcWithNameExpando =
         "Siemens.Simatic.Safety.Tia.FOM.Supplements.Functional.Cores.CommunicationCoverSchema.StructuredDataCrcWithName";

      public override void Run()
      {
         if (Context.IsFCpu && Context.FCpu.TypeInformation.IsPlus)
         {
            var communicationCovers = Context.FCpu.FailsafeProgram.GetAllFExtensionBlocks().OfType<ICommunicationCoverSchema>()
                                             .ToList(); // Intermediary list we can safely enumerate

            DoUpdateFlexibleFlinkCodeGenerationFingerprints(communicationCovers);

            RemoveOldFlexibleFlinkStructuredDataCrcWithNameExpandos(communicationCovers);
         }
      }

      private void DoUpdateFlexibleFlinkCodeGenerationFingerprints(IEnumerable<ICommunicationCoverSchema> communicationCovers)
      {
         // Fingerprints are recomputed only when the fail-safe program has a valid overall
         // signature; otherwise the stored fingerprints stay as they are, while Run still removes
         // the expandos.
         if (Context.FCpu.FailsafeProgram.HasValidOverallSignature)
         {
            foreach (ICommunicationCoverSchema schema in communicationCovers)
            {
               schema.CodeGenerationBlockInterfaceFingerprint = schema.CalculateNewCodeGenerationUdtFingerPrint();
            }
         }
      }

      private void RemoveOldFlexibleFlinkStructuredDataCrcWithNameExpandos(IEnumerable<ICommunicationCoverSchema> communicationCovers)
      {
         foreach (ICommunicationCoverSchema schema in communicationCovers)
         {
            Automation.ObjectFrame.IGenericAttributeSet expandoInfos =
               schema.ExtractEncapsulatedCoreObject().GetGenericAttributeSet<IExpandoInformationData>(true);

            // Only entries that are present are cleared, so schemas without the expando are not
            // written to.
            if (expandoInfos != null && expandoInfos.GetAttribute(StructuredDataCrcWithNameExpando) != null)
            {
               expandoInfos.SetAttribute(StructuredDataCrcWithNameExpando, null);
            }
         }
      }
   }
}
