namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.PlusOptimizer
{
   using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.PlusOptimizer;
   using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
   using System;
   using System.Collections.Generic;

   // The rest of MC7PlusOptimizer: a run over the instructions of the input exchanger, configured by
   // the properties, handing the result to the output and the life times to the life-time exchanger.
   public partial class MC7PlusOptimizer
   {
      /// <summary>
      /// outpath, when not null, is kept as the folder of the run's diagnostic output.
      /// </summary>
      public virtual unsafe void Optimize(IMC7plusExchange2 output, IEnumerable<MC7PlusOptimization> optimizations, string outpath)
      {
         m_Outpath = outpath;
         MC7PlusOptimizerUm* opti = Module1.NewOptimizer();
         try
         {
            InitLocalSlots(opti);
            InitDynDbRange(opti);
            InitInstructionsProperties(opti);
            NativeInstructionList* result = Module1.RunOptimizer(opti, m_Exchanger.GetInstructions(), o => OptimizationAllowed(optimizations, o));
            try
            {
               Module1.ReplayInstructions(result, output);
            }
            finally
            {
               ReleaseInstructionList(result);
            }
            ProvideLifeTimes(Module1.OptimizerLifeTimes(opti));
         }
         finally
         {
            Module1.DeleteOptimizer(opti);
         }
         GC.KeepAlive(this);
      }

      private void ProvideLifeTimes(List<Module1.LifeTimeSlot> slots, Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus.LifeTimes.Kind kind)
      {
         foreach (Module1.LifeTimeSlot slot in slots)
         {
            Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus.LifeTimes.Location location = MaLocation(slot.Location);
            m_LitiOutput.Slot(kind, location, slot.SlotNumber);
            m_LitiOutput.AddressRange(kind, location, slot.SlotNumber, slot.FirstCodeAddress, slot.LastCodeAddress);
         }
      }
   };
}
