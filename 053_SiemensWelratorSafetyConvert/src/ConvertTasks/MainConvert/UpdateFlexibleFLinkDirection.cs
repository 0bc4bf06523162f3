/*
 * On F-CPUs whose type information reports IsPlus, reads the direction stored as an expando string
 * on each communication cover schema, writes it to the schema's Direction property and removes the
 * expando.
 */
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.MainConvert
{
   /// <summary>
   /// This task is used to move Expandos for the <see cref="ICommunicationCoverSchema.Direction"/> property to the new core object attribute.
   /// </summary>
   internal class UpdateFlexibleFLinkDirection : BaseConvertTask<MainConvertContext>
   {
      /// <summary>
      /// Full attribute name under which the direction is held in the schema's expando information
      /// data.
      /// </summary>
      internal const string DirectionNameExpando =
         "Siemens.Simatic.Safety.Tia.FOM.Supplements.Functional.Cores.CommunicationCoverSchema.Direction";

      public override void Run()
      {
         if (Context.IsFCpu && Context.FCpu.TypeInformation.IsPlus)
         {
            var communicationCovers = Context.FCpu.FailsafeProgram.GetAllFExtensionBlocks().OfType<ICommunicationCoverSchema>()
                                             .ToList(); // Intermediary list we can safely enumerate
            MoveDirectionExpando(communicationCovers);
         }
      }

      private void MoveDirectionExpando(IEnumerable<ICommunicationCoverSchema> communicationCovers)
      {
         foreach (ICommunicationCoverSchema schema in communicationCovers)
         {
            Automation.ObjectFrame.IGenericAttributeSet expandoInfos =
               schema.ExtractEncapsulatedCoreObject().GetGenericAttributeSet<IExpandoInformationData>(true);
            
            // The value is parsed with the case-sensitive Enum.TryParse; a missing, empty,
            // non-string or unparsable value leaves Direction unchanged.
            string directionStr = expandoInfos.GetAttribute(DirectionNameExpando) as string;
            if (!string.IsNullOrEmpty(directionStr) && System.Enum.TryParse(directionStr, out Direction direction))
            {
               schema.Direction = direction;
            }
            // The expando is cleared for every schema whether or not parsing succeeded, so an
            // unparsable direction is dropped.
            expandoInfos.SetAttribute(DirectionNameExpando, null);
         }
      }
   }
}
