/*
 * Builds an instruction task card service for a view frame. Create checks the view and plcInfo and
 * fetches the task card service from the view. It makes a new InstructionService and
 * FavouritesManager on this object's WorkingContext and bundles them with the other values into a
 * DiContainerServices. A DiContainer built on that bundle then creates and initializes the
 * service, and each call builds its own set of these objects.
 */
using System;
using Siemens.Automation.FrameApplication;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.Lang.PlcLibrary.UI.InstructionTaskcard
{
   using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction;

   internal class SplInstructionTaskcardServiceFactory : DlcBase, ISplInstructionTaskcardServiceFactory
   {
      public ISplInstructionTaskcardService Create(IViewFrame view, VELVOTROInfo plcInfo, ProgrammingLanguage programmingLanguage)
      {
         if(view == null)
         {
            throw new ArgumentNullException(nameof(view));
         }
         if(plcInfo == null)
         {
            throw new ArgumentNullException(nameof(plcInfo));
         }

         // A view without this service is rejected with an ArgumentException naming the view
         // parameter, since the service is later handed to the task card service's Initialize.
         var taskCardService = view.GetService<ITaskCardService>();
         if(taskCardService == null)
         {
            throw new ArgumentException("Could not get service '"+typeof(ITaskCardService).FullName+"' from view frame.", nameof(view));
         }

         var instructionService = new InstructionService(WorkingContext);
         var favoritesManager = new FavouritesManager(WorkingContext);
         var diContainer = CreateDiContainer(plcInfo, programmingLanguage, instructionService, favoritesManager, taskCardService);
         return diContainer.CreateSplInstructionTaskcardService();
      }

      private static DiContainer CreateDiContainer(VELVOTROInfo plcInfo, ProgrammingLanguage programmingLanguage,
                                                   InstructionService instructionService, FavouritesManager favoritesManager, ITaskCardService taskCardService)
      {
         var services =  new DiContainerServices(instructionService, favoritesManager, taskCardService, plcInfo, programmingLanguage);
         return new DiContainer(services);
      }

      /// <summary>
      /// Immutable holder that satisfies DiContainer.IServices by returning exactly the values
      /// given to its constructor. It checks nothing itself; the null checks happen in Create
      /// before it is built.
      /// </summary>
      private class DiContainerServices : DiContainer.IServices
      {
         public InstructionService        InstructionService   { get; }
         public FavouritesManager         FavoritesManager     { get; }
         public ITaskCardService          TaskCardService      { get; }
         public VELVOTROInfo                  PlcInfo              { get; }
         public ProgrammingLanguage       ProgrammingLanguage  { get; }

         public DiContainerServices(InstructionService instructionService, FavouritesManager favoritesManager, ITaskCardService taskCardService,
                                    VELVOTROInfo plcInfo, ProgrammingLanguage programmingLanguage)
         {
            InstructionService = instructionService;
            FavoritesManager = favoritesManager;
            TaskCardService = taskCardService;
            PlcInfo = plcInfo;
            ProgrammingLanguage = programmingLanguage;
         }
      }
   }
}
