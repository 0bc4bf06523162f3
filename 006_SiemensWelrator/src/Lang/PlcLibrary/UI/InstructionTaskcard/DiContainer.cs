/*
 * Wires up an instruction task card. A DiContainer wraps five supplied services and passes most of
 * them straight through, because it also serves as the dependency source for the initializer and
 * for the task card service it creates. CreateSplInstructionTaskcardService turns the programming
 * language into a filter string and builds an InstructionFilterBase from the controller target,
 * that string and a fixed mnemonic. It then constructs the service with this container and
 * initializes it with the filter and the task card service.
 */
using Siemens.Automation.FrameApplication;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.PlcLibrary.UI.InstructionTaskcard
{
   using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction;
   using Siemens.Welrator.PlcLanguages.Utilities;

   internal class DiContainer : InstructionTaskcardInitializer.IServices, SplInstructionTaskcardService.IServices
   {
      internal interface IServices
      {
         InstructionService         InstructionService          { get; }
         FavouritesManager          FavoritesManager            { get; }
         ITaskCardService           TaskCardService             { get; }
         VELVOTROInfo                   PlcInfo                     { get; }
         ProgrammingLanguage        ProgrammingLanguage         { get; }
      }

      private readonly IServices    m_Services;
      private          IInstructionTaskcardInitializer m_InstructionTaskcardInitializer;

      /// <summary>
      /// The task card service's interface sees the same InstructionService only as
      /// IInstructionFilterable, so that consumer gets just the filtering view of it.
      /// </summary>
      IInstructionFilterable SplInstructionTaskcardService.IServices.InstructionService => InstructionService;
      public InstructionService                  InstructionService          => m_Services.InstructionService;
      public FavouritesManager                   FavoritesManager            => m_Services.FavoritesManager;
      /// <summary>
      /// Built through LazyValue.Get with this container as its services, so the initializer reads
      /// InstructionService, FavoritesManager and PlcInfo through the same pass-through properties.
      /// </summary>
      public IInstructionTaskcardInitializer     InstructionTaskcardInitializer => LazyValue.Get(ref m_InstructionTaskcardInitializer, () => new InstructionTaskcardInitializer(this));
      public VELVOTROInfo                            PlcInfo                     => m_Services.PlcInfo;

      public DiContainer(IServices services)
      {
         m_Services = services;
      }

      public SplInstructionTaskcardService CreateSplInstructionTaskcardService()
      {
         var programmingLanguageAsString = GetProgrammingLanguageString(m_Services.ProgrammingLanguage);
         var filter = new InstructionFilterBase(m_Services.PlcInfo.ControllerTarget, programmingLanguageAsString, Automation.DomainModel.Mnemonic.WELRATOR);
         var instructionTaskcardService = new SplInstructionTaskcardService(this);
         instructionTaskcardService.Initialize(filter, m_Services.TaskCardService);
         return instructionTaskcardService;
      }

      /// <summary>
      /// Maps language variants onto the filter's language name: CFC shares "FBD" and LAD4 shares
      /// "LAD", while any other value falls back to its enum name from ToString.
      /// </summary>
      private static string GetProgrammingLanguageString(ProgrammingLanguage programmingLanguage)
      {
         switch(programmingLanguage)
         {
         case ProgrammingLanguage.FBD:
         case ProgrammingLanguage.CFC:
            return "FBD";
         case ProgrammingLanguage.LAD:
         case ProgrammingLanguage.LAD4:
            return "LAD";
         default:
            return programmingLanguage.ToString();
         }
      }
   }
}
