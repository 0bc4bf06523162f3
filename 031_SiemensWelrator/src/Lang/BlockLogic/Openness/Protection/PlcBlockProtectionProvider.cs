using System;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic._CommandHandling._AccessControl;
using Siemens.Automation.CommonServices.CommonObjectIdService.Provider;
using Siemens.Automation.AdvancedProtection;

namespace Siemens.Welrator.Lang.BlockLogic.Openness.Protection
{
   #region PlcBlockProtectionProvider

   /// <summary>
   /// Protection provider implementation for both blocks and data blocks.
   /// </summary>
   internal class PlcBlockProtectionProvider : ServiceBase, IAdvancedBlockProtectionProvider, IBlockProtectionProvider
   {
      /// <summary>
      /// Gets the browsable type name.
      /// </summary>
      public override string TypeName
      {
         get
         {
            return "Siemens.Welrator.Lang.Openness.Protection.PlcBlockProtectionProvider";
         }
      }

      /// <summary>
      /// The parent relation name is not applicable.
      /// </summary>
      protected override string ParentRelationName
      {
         get
         {
            return string.Empty;
         }
      }

      /// <summary>
      /// Gets the DLC id which is able to resolve this browsable.
      /// </summary>
      public override string ResolverDlcId
      {
         get
         {
            return "PlcBlockProtectionProvider";
         }
      }

      /// <summary>
      /// Gets the block instance.
      /// </summary>
      public IBlock Block { get; }

      /// <summary>
      /// Gets the service.
      /// </summary>
      public Siemens.Automation.AdvancedProtection.IAdvancedProtectionService AdvancedProtectionService { get; }

      /// <summary>
      /// Initializes a new instance of the <see cref="PlcBlockProtectionProvider"/> class.
      /// </summary>
      /// <param name="parent">The parent is the block.</param>
      /// <param name="workingContext">The working context.</param>
      /// <param name="block">The block instance.</param>
      /// <param name="advancedProtectionService">The service.</param>
      internal PlcBlockProtectionProvider(IBrowsable parent, IWorkingContext workingContext, IBlock block,
         Siemens.Automation.AdvancedProtection.IAdvancedProtectionService advancedProtectionService)
         : base(parent, workingContext)
      {
         // Both dependencies are checked before any member is set, so a provider never exists
         // without a block and a protection service.
         if (Equals(block, null))
         {
            throw new ArgumentNullException("block");
         }

         if (Equals(advancedProtectionService, null))
         {
            throw new ArgumentNullException("advancedProtectionService");
         }
         Block = block;
         AdvancedProtectionService = advancedProtectionService;
      }

      /// <summary>
      /// Provides a service that is represented by this browsable.
      /// </summary>
      protected override object OnGetService(Type serviceType)
      {
         // Unknown service types fall through to null rather than to the base, which already
         // returned this for any interface the provider implements.
         object result = null;

         // Browsing and working context requests resolve to the provider itself, since it is both
         // the browsable and the context holder.
         if (serviceType == typeof(IBrowsable) || serviceType == typeof(IWorkingContextProvider))
         {
            result = this;
         }
         else if (serviceType == typeof(ICommonObjectIdSupport))
         {
            // Object id support is delegated to the block's core object, so ids written through
            // this provider are those of the block; this cast throws if the block is not a
            // business logic object.
            result = ((IBusinessLogicObject)Block).CoreObject.GetCoreService(typeof(ICommonObjectIdSupport));
         }

         return result;
      }
   }
   #endregion
}
