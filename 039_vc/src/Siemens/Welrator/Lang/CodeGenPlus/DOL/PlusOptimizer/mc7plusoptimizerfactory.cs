/*
 * Each call to CreateMC7PlusOptimizer returns a new optimizer with its own exchanger, owned by the
 * caller.
 */
namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.PlusOptimizer
{
   using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.PlusOptimizer;

   public class MC7PlusOptimizerFactory: IMC7PlusOptimizerFactory
   {
      public virtual IMC7PlusOptimizer CreateMC7PlusOptimizer()
      {
         return new MC7PlusOptimizer();
      }
   };
}
