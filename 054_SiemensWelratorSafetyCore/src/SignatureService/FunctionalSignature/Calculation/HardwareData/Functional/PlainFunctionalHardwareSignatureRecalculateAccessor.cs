/*
 * Recalculates the functional hardware signature for every F-module of the CPU by delegating to
 * the injected module calculator, and exposes that calculator's trace as debug info.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.HardwareData.Functional
{
   internal class PlainFunctionalHardwareSignatureRecalculateAccessor : IFunctionalHardwareSignatureAccessor,IDebugDataProvider
   {
      private readonly IFCpu m_Cpu;

      public IModuleFunctionalHardwareSignatureCalculator ModuleFunctionalHardwareSignatureCalculator { get; }

      public PlainFunctionalHardwareSignatureRecalculateAccessor(IFCpu cpu, IModuleFunctionalHardwareSignatureCalculator moduleFunctionalHardwareSignatureCalculator)
      {
         if (cpu == null)
         {
            throw new ArgumentNullException("cpu");
         }
         if (moduleFunctionalHardwareSignatureCalculator == null)
         {
            throw new ArgumentNullException("moduleFunctionalHardwareSignatureCalculator");
         }

         m_Cpu = cpu;
         ModuleFunctionalHardwareSignatureCalculator = moduleFunctionalHardwareSignatureCalculator;
      }


      public uint GetFunctionalHardwareSignature()
      {
         IDictionary<IFBlock, uint> blockSignatures;
         // The per-block signatures are discarded and only the total is returned. With
         // ModuleFunctionalHardwareSignatureCalculator, a total of 0 is returned as 1.
         return ModuleFunctionalHardwareSignatureCalculator.CalculateForAllModules(m_Cpu, out blockSignatures);
      }

      IDebugInfoData IDebugDataProvider.GetDebugInfo()
      {
         // ModuleFunctionalHardwareSignatureCalculator's ToString returns its trace only when it
         // was built with debug info, and otherwise returns the default type-name text. The trace
         // is cleared at the start of each full run, so call GetFunctionalHardwareSignature first.
         return DebugInfoData.Create(ModuleFunctionalHardwareSignatureCalculator.ToString());
      }
   }
}
