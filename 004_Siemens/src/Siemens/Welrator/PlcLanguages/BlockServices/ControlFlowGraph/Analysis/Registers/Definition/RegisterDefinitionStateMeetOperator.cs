/*
 * Supplies the two meet operators the register definition analyzer uses to merge a predecessor's
 * out state into a section's in state. Both merge with the state's | operator, store the result in
 * the section's In and return it. Meet also sets RLO to Undefined when control passes between STL
 * and FLD sections; MeetClassic never alters the predecessor state.
 */
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Docking;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Registers.Definition
{
   internal static class RegisterDefinitionStateMeetOperator
   {
      public static RegisterDefinitionState Meet(IStatementBasedSectionSolution<RegisterDefinitionState> sectionToCalculate, IStatementBasedSectionSolution<RegisterDefinitionState> predecessor)
      {
         RegisterDefinitionState predecessorOutState = predecessor.Out;

         // The check is symmetric, so STL to FLD and FLD to STL both count, and any other language
         // pair keeps RLO as it was.
         if (IsLanguageTransition(sectionToCalculate.CompileUnitSection.Language, predecessor.CompileUnitSection.Language))
         {
            // Only the local copy changes; the predecessor's own Out is never reassigned.
            predecessorOutState = new RegisterDefinitionStateBuilder(predecessorOutState)
                                  .Set(Register.RLO, DefinitionState.Undefined)
                                  .Build();
         }

         return sectionToCalculate.In = sectionToCalculate.In | predecessorOutState;
      }

      public static RegisterDefinitionState MeetClassic(IStatementBasedSectionSolution<RegisterDefinitionState> sectionToCalculate, IStatementBasedSectionSolution<RegisterDefinitionState> predecessor)
      {
         return sectionToCalculate.In = sectionToCalculate.In | predecessor.Out;
      }

      private static bool IsLanguageTransition(SectionLanguage lhs, SectionLanguage rhs)
      {
         return (lhs == SectionLanguage.Stl && rhs == SectionLanguage.Fld) ||
                (lhs == SectionLanguage.Fld && rhs == SectionLanguage.Stl);
      }
   }
}
