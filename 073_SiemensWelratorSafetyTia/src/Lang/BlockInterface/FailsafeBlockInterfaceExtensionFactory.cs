/*
 * Decides which interface extensions a block gets. A block that is a user data type on a Plus PLC
 * and is classified as failsafe compliant gets FailsafeUdtInterfaceExtensions, built with a
 * SupportedTypeChecker. A failsafe block that is not an online object is passed on to the
 * implementation registered under IBlockInterfaceExtensionFactory. Every other block gets null.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;

namespace Siemens.Welrator.Safety.Tia.Lang.BlockInterface
{
   internal sealed class FailsafeBlockInterfaceExtensionFactory : AbstractDlc, IBlockInterfaceExtensionFactory
   {
      private IFailsafeBasicBlockLogic BasicBlockLogic => this.Resolve<IFailsafeBasicBlockLogic>();
      private IClassifier FClassifier => this.Resolve<IClassifier>();

      private FailsafeBlockInterfaceExtensionFactory() { }

      BlockInterfaceExtensions IBlockInterfaceExtensionFactory.GetExtensions(ICoreObject block)
      {
         if (block == null)
         {
            throw new ArgumentNullException(nameof(block), "Failsafe Interface extension was call without valid block: block = null!");
         }

         if (block.IsTypeOf(typeof(UserTypeData)) && block.GetTarget().IsPlusPLC())
         {
            var classifierResult = FClassifier.HasDomainProperty(block, "FailsafeCompliant");

            // The cast to bool runs only after HasDomainProperty returns Success, so a block
            // without the property never reaches GetDomainPropertyValue. A UDT that fails this
            // test falls through to the failsafe block check.
            if (classifierResult == ClassifierResult.Success && (bool)FClassifier.GetDomainPropertyValue(block, "FailsafeCompliant"))
            {
               return new FailsafeUdtInterfaceExtensions(block, new SupportedTypeChecker(this.Resolve<IFailsafeObjectFactory>(), Resolve<IFailsafeKnowHowFactory>()));
            }
         }

         if (BasicBlockLogic.IsFBlock(block))
         {
            if (!block.IsOnlineObject())
            {
               // This resolves the implementation that OnPostAttach registers under the same
               // interface, so the work is handed on to it rather than to this class again.
               return this.Resolve<IBlockInterfaceExtensionFactory>().GetExtensions(block);
            }
         }

         // Returned for a non-compliant UDT, a UDT on a target that is not a Plus PLC, an online
         // failsafe block, or any block that is not a failsafe block.
         return null;
      }

      protected override void OnPostAttach()
      {
         base.Register<IClassifier>(Dlcs.FailsafeClassifierService);
         base.Register<IFailsafeBasicBlockLogic>(Dlcs.BasicFBlockHandler);
         base.Register<IFailsafeKnowHowFactory>(Dlcs.FailsafeKnowHowFactory);
         base.Register<IBlockInterfaceExtensionFactory>(Dlcs.FailsafeBlockInterfaceExtensionFactoryImpl);
      }
   }

}
