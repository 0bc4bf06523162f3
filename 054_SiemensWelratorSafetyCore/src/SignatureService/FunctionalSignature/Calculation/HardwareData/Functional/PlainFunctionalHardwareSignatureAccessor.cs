/*
 * Returns the expected functional hardware signature that is already stored on the CPU, without
 * recalculating anything.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.HardwareData.Functional
{
   internal class PlainFunctionalHardwareSignatureAccessor : IFunctionalHardwareSignatureAccessor,IDebugDataProvider
   {
      private readonly IFCpu m_Cpu;

      public PlainFunctionalHardwareSignatureAccessor(IFCpu cpu)
      {
         if (cpu == null)
         {
            throw new ArgumentNullException("cpu");
         }

         m_Cpu = cpu;
      }

      /// <summary>
      /// There is no per-module calculator behind this accessor, so callers that need per-module
      /// signatures must use the recalculating accessor.
      /// </summary>
      public IModuleFunctionalHardwareSignatureCalculator ModuleFunctionalHardwareSignatureCalculator => throw new NotSupportedException();

      public uint GetFunctionalHardwareSignature()
      {
         return m_Cpu.FunctionalHardwareSignatureExpected;
      }


      Entities.Components.IDebugInfoData IDebugDataProvider.GetDebugInfo()
      {
         // The debug info is the same stored value, rendered as decimal text.
         return Entities.Components.DebugInfoData.Create(m_Cpu.FunctionalHardwareSignatureExpected.ToString());
      }
   }
}
