/*
 * On F-CPUs whose type information reports IsPlus, takes the UDT link kept as an expando on the
 * block info of each communication cover schema's F-block. It assigns that link to the schema's
 * Udt through the failsafe object factory and then clears the expando. Unlike the direction value,
 * this expando lives on the F-block's block info, not on the schema's own core object.
 */
using System;
using System.Linq;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.MainConvert
{
   /// <summary>
   /// Purpose is to update Udt link for all the flexible flink communication covers and clean-up the expandos for the flexible flink communication covers
   /// </summary>
   internal class UpdateFlexibleFLinkUdtLinks : BaseConvertTask<MainConvertContext>
   {
      internal const string UdtLinkNameExpando =
         "Siemens.Simatic.Safety.Tia.FOM.Supplements.Functional.Cores.CommunicationCoverSchema.UdtLink";

      private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

      public UpdateFlexibleFLinkUdtLinks(IFailsafeObjectFactory failsafeObjectFactory)
      {
         if (failsafeObjectFactory == null)
         {
            throw new ArgumentNullException(nameof(failsafeObjectFactory));
         }

         m_FailsafeObjectFactory = failsafeObjectFactory;
      }

      public override void Run()
      {
         if (Context.IsFCpu && Context.FCpu.TypeInformation.IsPlus)
         {
            foreach (ICommunicationCoverSchema schema in Context.FCpu.FailsafeProgram.GetAllFExtensionBlocks().OfType<ICommunicationCoverSchema>())
            {
               UpdateUdtLink(schema);
            }
         }
      }

      private void UpdateUdtLink(ICommunicationCoverSchema schema)
      {
         Automation.ObjectFrame.IGenericAttributeSet expandoInfos =
            GetBlockInfo(schema).GetGenericAttributeSet<IFBlockInfoExpando>(true);
         var linkedUdt = expandoInfos.GetAttribute(UdtLinkNameExpando) as ICoreObject;
         // The link is adopted only if the stored value is a core object that is valid and not a
         // TRef; any other value, including null, leaves Udt unchanged.
         if (linkedUdt != null && linkedUdt.IsValid && !linkedUdt.IsTRef)
         {
            schema.Udt = m_FailsafeObjectFactory.Create<IUdt>(linkedUdt);
         }

         // Cleared in every case, so a rejected link is dropped rather than kept for a later run.
         expandoInfos.SetAttribute(UdtLinkNameExpando, null);
      }

      private ICoreObject GetBlockInfo(ICommunicationCoverSchema schema)
      {
         return schema.FBlock.ExtractEncapsulatedCoreObject().GetBlockInfo();
      }
   }
}
