/*
 * Reads the hardware-configuration values of an F-module from a calculation context and returns
 * each one as a byte array for the hardware signature CRC. GetData looks up the requested
 * component in a per-instance dictionary and runs the matching static getter; the calculator calls
 * it once per component, in its own fixed order. Most numeric values are converted to UInt16
 * first, so their byte length stays fixed. The passivation kind is zeroed unless the module passes
 * the qualifier check. Bytes come in machine byte order, and the calculator reverses them on
 * little-endian machines before running the CRC.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using IFCpu = Siemens.Welrator.Safety.Interface.FOM.IFCpu;
using IFModuleDataStructure = Siemens.Welrator.Safety.Interface.FOM.IFModuleDataStructure;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.HardwareData.Functional
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
   internal class FhsValueAccessorViaHwcn : IHardwareParameterAccessor
   {
      #region Constants

      #endregion
      #region Properties
      /// <summary>
      /// Tags every value from this accessor as Hwcn; the calculator writes this tag next to each
      /// value in its debug trace.
      /// </summary>
      public FhwsCalculationProviderSource Source => FhwsCalculationProviderSource.Hwcn;

      #endregion
      /// <summary>
      /// GetData supports exactly these eight components; the UniqueId getter also supplies the CRC
      /// start value when the calculator prefers this accessor.
      /// </summary>
      private readonly IDictionary<FHSComponents, Func<IFhwsCalculationContext, byte[]>>
         m_AccessorDictionary = new Dictionary<FHSComponents, Func<IFhwsCalculationContext, byte[]>>
            {
               {FHSComponents.UniqueId, GetCrc1},
               {FHSComponents.PassivationKind, GetPassivationKind},
               {FHSComponents.StartInputAddress, GetInputStartAddress},
               {FHSComponents.StartOutputAddress, GetOutputStartAddress},
               {FHSComponents.SlotNumber, GetSlotNumber},
               {FHSComponents.SubSlotNumber, GetSubSlotNumber},
               {FHSComponents.IoStructureDescriptionCrc7, GetIoStructureDescCrc},
               {FHSComponents.IoStructureDescriptionVersion, GetIoStructureDescVersion}
            };

      #region Methods
      public byte[] GetData(IFhwsCalculationContext calculationContext, FHSComponents fhsValueComponents)
      {
         if (calculationContext == null)
         {
            throw new ArgumentNullException("calculationContext");
         }

         Func<IFhwsCalculationContext, byte[]> accessFunction;
         // A component without an entry here falls through to the InvalidOperationException below.
         if (m_AccessorDictionary.TryGetValue(fhsValueComponents, out accessFunction))
         {
            return accessFunction(calculationContext);
         }
         throw new InvalidOperationException("FHS component value of wrong datatype detected");
      }

      /// <summary>
      /// CRC of the translation, never use HW id because hwcn updates
      /// are possible 
      /// </summary>
      public static byte[] GetCrc1(IFhwsCalculationContext calculationContext)
      {
         if (calculationContext == null)
         {
            throw new ArgumentNullException("calculationContext");
         }
         // Each getter checks only the context itself; FModule and its information objects are
         // read without checks, so the context must carry a module.
         return BitConverter.GetBytes(calculationContext.FModule.ModuleInformation.ModuleCRC);
      }

      public static byte[] GetPassivationKind(IFhwsCalculationContext calculationContext)
      {
         if (calculationContext == null)
         {
            throw new ArgumentNullException("calculationContext");
         }

         //1.5.1	 Passivation use case
         //If the chosen F-Parameterset is an Siemens qualifier then the F_par_CRC is calculated over the timestamp ignoring the passivation kind
         //if (F - Passivation = 1) : BIT8/9 = 0 in F_Check_msg byte
         //Else F_par_CRC = CRC_F_par over both F_Check_msg byte and signature
         //Else no information regarding quailifier can be derived from the returned values, 
         //the application developer order needs to be used to consider the passivation kind
         if (HasSiemensQualifier(calculationContext.FModule))
         {
            // Convert.ToUInt16 fixes the result at two bytes, the same length as the zero array
            // returned otherwise, so the CRC input length does not depend on the branch; a value
            // above 65535 throws OverflowException.
            return BitConverter.GetBytes(Convert.ToUInt16(calculationContext.FModule.ModuleInformation.ChannelPassivation));
         }
         return new byte[2];
      }

      public static byte[] GetInputStartAddress(IFhwsCalculationContext calculationContext)
      {
         if (calculationContext == null)
         {
            throw new ArgumentNullException("calculationContext");
         }
         // A module that is not an input reports its output start address here, so for an
         // output-only module both address components carry the same value.
         if (calculationContext.FModule.IsInput)
         {
            return BitConverter.GetBytes(calculationContext.FModule.AddressLogic.GetStartAddress(OperandRange.InputRange).ByteAdr);
         }
         return BitConverter.GetBytes(calculationContext.FModule.AddressLogic.GetStartAddress(OperandRange.OutputRange).ByteAdr);
      }

      public static byte[] GetOutputStartAddress(IFhwsCalculationContext calculationContext)
      {
         if (calculationContext == null)
         {
            throw new ArgumentNullException("calculationContext");
         }

         // This mirrors the input case: an input-only module reports its input start address for
         // this component as well.
         if (calculationContext.FModule.IsOutput)
         {
            return BitConverter.GetBytes(calculationContext.FModule.AddressLogic.GetStartAddress(OperandRange.OutputRange).ByteAdr);
         }
         return BitConverter.GetBytes(calculationContext.FModule.AddressLogic.GetStartAddress(OperandRange.InputRange).ByteAdr);
      }


      public static byte[] GetSlotNumber(IFhwsCalculationContext calculationContext)
      {
         if (calculationContext == null)
         {
            throw new ArgumentNullException("calculationContext");
         }

         // The UInt16 conversion keeps slot, subslot and version at two bytes each; values that do
         // not fit throw instead of being truncated.
         return BitConverter.GetBytes(Convert.ToUInt16(calculationContext.FModule.ModuleInformationExtension.SlotNumber));
      }

      public static byte[] GetSubSlotNumber(IFhwsCalculationContext calculationContext)
      {
         if (calculationContext == null)
         {
            throw new ArgumentNullException("calculationContext");
         }

         return BitConverter.GetBytes(Convert.ToUInt16(calculationContext.FModule.ModuleInformationExtension.SubSlotNumber));
      }

      public static byte[] GetIoStructureDescVersion(IFhwsCalculationContext calculationContext)
      {
         if (calculationContext == null)
         {
            throw new ArgumentNullException("calculationContext");
         }

         return BitConverter.GetBytes(Convert.ToUInt16(calculationContext.FModule.DataStructure.DataStructureVersion));
      }

      public static byte[] GetIoStructureDescCrc(IFhwsCalculationContext calculationContext)
      {
         if (calculationContext == null)
         {
            throw new ArgumentNullException("calculationContext");
         }

         // This value is not narrowed, so its byte length follows the property's own type.
         return BitConverter.GetBytes(calculationContext.FModule.ModuleInformationExtension.Crc7Hwcn);
      }

      private static bool IsRioMode(IFModuleInformationExtension extension)
      {
         return extension.F_Passivation == 1;
      }


      /// <summary>
      /// All three conditions must hold: the module is not in RIO mode, the channel passivation
      /// supported flag equals 1, and the CRC seed is not supported. For example, F_Passivation
      /// equal to 1 alone makes this false and zeroes the passivation kind.
      /// </summary>
      private static bool HasSiemensQualifier(IFModule fModule)
      {
         return !IsRioMode(fModule.ModuleInformationExtension)
                && fModule.ModuleInformation.ChannelPassivationSupported == 1
                && fModule.ModuleInformationExtension.F_CRC_Seed_Supported == false;
      }

      #endregion
   }
}
